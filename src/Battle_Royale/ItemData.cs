/*
 * Serializable item record: name, type, amount, weapon name and weapon modules. Clone copies all
 * of it into a new record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boot = Battle_Royale.Boot;

namespace Battle_Royale
{
    [Serializable]
    public class ItemData : ICloneable
    {
        public string name;
        public ItemType type;
        public int amount;
        public string weapon;
        public List<WeaponModule> modules;

        /// <summary>
        /// The modules list is rebuilt from an array copy, so adding or removing modules on the
        /// clone leaves the original list unchanged. A null modules list throws.
        /// </summary>
        public object Clone()
        {
            return new ItemData
            {
                name = name,
                type = type,
                amount = amount,
                weapon = weapon,
                modules = new List<WeaponModule>((WeaponModule[])modules.ToArray().Clone())
            };
        }
    }
}
