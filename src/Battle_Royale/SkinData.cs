/*
 * Serializable data for skins and emodjis: name, prefab, price, purchase code, speed bonus, perks,
 * purchase kind, group and icons. Skins expose their purchase code as the purchaser id. GameData
 * indexes skins by name and emodjis by id.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Url and button icon for a skin tied to ads.
    /// </summary>
    [Serializable]
    public class AdsSkinData
    {
        public string url;
        public Sprite skinButtuonIcon;
    }

    [Serializable]
    public class SkinData : IPurchaserItem
    {
        public string name;
        public GameObject prefab;
        public ObscuredInt price;
        public string purchase_code;
        /// <summary>
        /// Defaults to 1 when the serialized data does not set it.
        /// </summary>
        public float speedBonus = 1f;
        public List<PerksStats> perks;
        public bool special;
        public PurchaseType purchaseType;
        public bool hidden;
        public AdsSkinData adsSkinData;
        public Sprite icon;

        public SkinGroupType groupType;

        /// <summary>
        /// The purchase code serves as this skin's purchaser id.
        /// </summary>
        public string PurchaserID()
        {
            return purchase_code;
        }

        /// <summary>
        /// Unity serializes enums as their numbers, so renumbering these values would change what
        /// saved data means.
        /// </summary>
        public enum PurchaseType
        {
            InGameCurrency = 0,
            IAP = 1,
            Promo = 2,
            Social = 3,
            ADS = 4
        }

        public enum SkinGroupType
        {
            Simple = 0,
            Special = 1,
            Exotic = 2
        }
    }

    /// <summary>
    /// Emodji entry; GameData requires the id to be unique within its set.
    /// </summary>
    [Serializable]
    public class EmodjiData
    {
        public int id;
        public string name;
        public ObscuredInt price;
        public string purchase_code;

        public bool active;
    }
}
