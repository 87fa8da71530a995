/*
 * Serializable id and integer value; GameData keeps lists of these as achievement steps.
 */
using System;

namespace Battle_Royale
{
    [Serializable]
    public class AchievementData
    {
        public string id;
        public int value;
    }
}
