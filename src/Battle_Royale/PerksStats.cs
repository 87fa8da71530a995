/*
 * Serializable perk entry of an index and a float value, used in lists on skins.
 */
using System;

namespace Battle_Royale
{
    [Serializable]
    public class PerksStats
    {
        public int index;
        public float per;
    }
}
