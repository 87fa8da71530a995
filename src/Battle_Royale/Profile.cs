/*
 * Keeps the player's persistent account profile: nickname, skins, weapon skins, emojis, slots,
 * currency, upgrades, achievements, offer flags and grenade stocks. ToJson and ParseJson turn it
 * into JSON text and back, using JsonUtility for plain fields and SimpleJSON for dictionaries,
 * then fill grenade counts that older saves lack from the start profile. ToProfileData and
 * ToProfile copy fields to and from ProfileData, with daily records packed as JSON strings.
 * Ownership helpers lazily create missing collections and seed them with catalog defaults from
 * Boot.Data, so even query calls can change the profile.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using static Battle_Royale.Localization;
using SimpleJSON;
using System.Linq;

namespace Battle_Royale
{ 
    [Serializable]
public class Profile:SaveController
{
    public Guid guid;
    public string nick;
    public string skin;
    public int emodji;

    /// <summary>
    /// Maps weapon ID to equipped skin ID. An entry is added with the weapon's default skin the
    /// first time it is read.
    /// </summary>
    public Dictionary<int, int> currentWeaponSkins = new Dictionary<int, int>();  
    public ObscuredInt money;
    public DailyData daily;
    public DailyData dailyChristmas;
    [SerializeField]
    public List<string> skins;
    /// <summary>
    /// Maps weapon ID to owned skin IDs. Each list created in this class starts with the weapon's
    /// default skin.
    /// </summary>
    public Dictionary<int, List<int>> weaponSkins = new Dictionary<int, List<int>>();
    public List<int> emodjis;
    public List<int> slots;
    public ObscuredInt radios;
    public PseudoLanguage lang;
    public List<int> slotsUpgrade;
    public List<int> slotsVehiclesUpgrade;

    public ObscuredBool adsOff;
    public List<int> achievements;

    public ObscuredInt grenadeCount;
    public ObscuredInt smokeGrenadeCount;
    public ObscuredInt flashGrenadeCount;
    public ObscuredInt molotovCount;

    /// <summary>
    /// Offer types with no entry count as allowed; see GetOfferAccess.
    /// </summary>
    public Dictionary<UIOfferBase.OfferType, bool> offersShowAccess = new Dictionary<UIOfferBase.OfferType, bool>();
    ProfileData data = new ProfileData();

    public Profile()
    {
    }

    public string ToJson()
    {
        // JsonUtility does not serialize Dictionary fields, so only the plain fields go through
        // this intermediate object, with obscured values written as plain numbers.
        var convertToJson = new ProfilePlayfabJsonUtilitySerializable
        {
            nick = nick,
            skin = skin,
            emodji = emodji,
            money = money.GetDecrypted(),
            daily = daily,
            skins = skins,
            emodjis = emodjis,
            slots = slots,
            radios = radios.GetDecrypted(),
            slotsUpgrade = slotsUpgrade,
            slotsVehiclesUpgrade = slotsVehiclesUpgrade,
            adsOff = adsOff,
            achievements = achievements,
            dailyChristmas = dailyChristmas,
            grenadeCount = grenadeCount,
            flashGrenadeCount = flashGrenadeCount,
            molotovCount = molotovCount,
            smokeGrenadeCount = smokeGrenadeCount
        };
        var stringConvertedObject = JsonUtility.ToJson(convertToJson);
        var json = JSON.Parse(stringConvertedObject);

        // Dictionaries are appended as JSON objects keyed by the number as text. Equipped skin IDs
        // are written as strings, and ParseJson reads them back with AsInt.
        json.Add("currentWeaponSkins", JSON.Parse("{}"));
        if(currentWeaponSkins!=null)
            foreach(KeyValuePair<int,int> pair in currentWeaponSkins)
            {
                json["currentWeaponSkins"].Add(pair.Key.ToString(), new JSONString(pair.Value.ToString()));
            }

        json.Add("weaponSkins", JSON.Parse("{}"));
        if (weaponSkins != null)
            foreach (KeyValuePair<int, List<int>> pair in weaponSkins)
            {
                // Each owned-skin list is written through JsonListContainer and read back with the
                // same container in ParseJson.
                json["weaponSkins"].Add(pair.Key.ToString(), new JsonListContainer<int>(pair.Value).ToClearJson());
            }

        json.Add("offersShowAccess", JSON.Parse("{}"));
        if (offersShowAccess != null)
            foreach (KeyValuePair<UIOfferBase.OfferType, bool> pair in offersShowAccess)
            {
                // Keys are enum member names and values are the strings True or False. Renaming a
                // member makes Enum.Parse in ParseJson throw for saves that use the old name.
                json["offersShowAccess"].Add(Enum.GetName(typeof(UIOfferBase.OfferType), pair.Key), new JSONString(pair.Value.ToString()));
            }


        return json.ToString();
    }

    /// <summary>
    /// Called last in ParseJson. JsonUtility leaves a field that is absent from the text at 0, so
    /// each grenade count whose key is missing takes the start profile's value. A key that is
    /// present keeps its value, even 0.
    /// </summary>
    private void UpdateGameVersionMigration(JSONNode json)
    {
        ProfileData startProfile = Boot.Data.Game.startProfile;

        if (json["grenadeCount"] == null)
        {
            grenadeCount = startProfile.grenadeCount;
        }

        if (json["smokeGrenadeCount"] == null)
        {
            smokeGrenadeCount = startProfile.smokeGrenadeCount;
        }

        if (json["flashGrenadeCount"] == null)
        {
            flashGrenadeCount = startProfile.flashGrenadeCount;
        }

        if (json["molotovCount"] == null)
        {
            molotovCount = startProfile.molotovCount;
        }
    }

        public void ParseJson(string jsonString)
    {
        // The same text is parsed twice: JsonUtility fills the plain fields, and SimpleJSON
        // supplies the dictionary objects that ToJson appended.
        var convertToProfilePlayfabJson = JsonUtility.FromJson<ProfilePlayfabJsonUtilitySerializable>(jsonString);
        var json = JSON.Parse(jsonString);

        nick = convertToProfilePlayfabJson.nick;
        skin = convertToProfilePlayfabJson.skin;
        emodji = convertToProfilePlayfabJson.emodji;
        money = convertToProfilePlayfabJson.money;
        daily = convertToProfilePlayfabJson.daily;
        skins = convertToProfilePlayfabJson.skins;
        emodjis = convertToProfilePlayfabJson.emodjis;
        slots = convertToProfilePlayfabJson.slots;
        radios = convertToProfilePlayfabJson.radios;
        slotsUpgrade = convertToProfilePlayfabJson.slotsUpgrade;
        slotsVehiclesUpgrade = convertToProfilePlayfabJson.slotsVehiclesUpgrade;
        adsOff = convertToProfilePlayfabJson.adsOff;
        achievements = convertToProfilePlayfabJson.achievements;
        dailyChristmas = convertToProfilePlayfabJson.dailyChristmas;
        grenadeCount = convertToProfilePlayfabJson.grenadeCount;
        flashGrenadeCount = convertToProfilePlayfabJson.flashGrenadeCount;
        molotovCount = convertToProfilePlayfabJson.molotovCount;
        smokeGrenadeCount = convertToProfilePlayfabJson.smokeGrenadeCount;

        // Each dictionary is rebuilt, replacing the old reference. Keys must be integer text, or
        // int.Parse throws FormatException.
        currentWeaponSkins = new Dictionary<int, int>();
        foreach (var key in json["currentWeaponSkins"].Keys)
        {
            currentWeaponSkins.Add(int.Parse(key.Value), json["currentWeaponSkins"][key.Value].AsInt);
        }

        weaponSkins = new Dictionary<int, List<int>>();
        foreach (var key in json["weaponSkins"].Keys)
        {
            weaponSkins.Add(int.Parse(key.Value), new JsonListContainer<int>(json["weaponSkins"][key.Value]).List);
        }

        offersShowAccess = new Dictionary<UIOfferBase.OfferType, bool>();
        foreach (var key in json["offersShowAccess"].Keys)
        {
            offersShowAccess.Add((UIOfferBase.OfferType)Enum.Parse(typeof(UIOfferBase.OfferType), key.Value), json["offersShowAccess"][key.Value].AsBool);
        }

        // Must run after the plain fields are set, because it overwrites grenade counts they just
        // received.
        UpdateGameVersionMigration(json);
    }

    /// <summary>
    /// Picks at random among catalog skins in the given groups that the player does not own.
    /// Integer Random.Range excludes its upper bound, so 4 candidates give an index from 0 to 3.
    /// With no candidates it returns a new empty SkinData, not null.
    /// </summary>
    public SkinData GetVacantSkin(List<SkinData.SkinGroupType> types)
    {
        List<SkinData> list = Boot.Data.Game.skins.Where((s) => (types.Contains(s.groupType) && !skins.Contains(s.name))).ToList();
        if(list.Count > 0)
            return list[UnityEngine.Random.Range(0, list.Count)];
        else
            return new SkinData();
    }

    public WeaponSkinData GetVacantWeaponSkin()
    {
        List<WeaponSkinData> allWeaponSkins = new List<WeaponSkinData>();
        foreach(WeaponData weapon in Boot.Data.Weapons.weapons)
        {
            allWeaponSkins.AddRange(weapon.View.weaponSkins);
        }
        // Skin ID 0 is excluded. HasWeaponSkin adds a default-skin entry for every weapon it
        // checks, so this call fills weaponSkins for the whole catalog.
        List<WeaponSkinData> list = allWeaponSkins.Where((s) => (s.SkinID != 0 && !this.HasWeaponSkin(s.weaponID,s.SkinID))).ToList();
        if (list.Count > 0)
            return list[UnityEngine.Random.Range(0, list.Count)];
        else
            return new WeaponSkinData();
    }

    public void SetOfferAccess(UIOfferBase.OfferType type,bool access)
    {
        if (!offersShowAccess.ContainsKey(type))
            offersShowAccess.Add(type, access);
        offersShowAccess[type] = access;
    }

    public bool GetOfferAccess(UIOfferBase.OfferType type)
    {
        if (offersShowAccess.ContainsKey(type))
            return offersShowAccess[type];
        return true;
    }

    public int GetUpgradeVehiclesLvl(int index)
    {
        // index must be within slotsVehiclesUpgrade, or the List indexer throws
        // ArgumentOutOfRangeException.
        return slotsVehiclesUpgrade[index];
    }

    public void SetWeaponSkin(int weaponID, int skinID)
    {
        if(!Boot.Data.Weapons.HasID(weaponID))
        {
            Debug.LogError("idNotFound");
            return;
        }   
        if(currentWeaponSkins==null)
            currentWeaponSkins = new Dictionary<int, int>();

        // A skin that is not in the weapon's catalog is ignored without a log, unlike an unknown
        // weapon ID.
        if (!Boot.Data.Weapons.HasWeaponSkin(weaponID, skinID)) return;

        if (!currentWeaponSkins.ContainsKey(weaponID))
            currentWeaponSkins.Add(weaponID, Boot.Data.Weapons.GetWeaponById(weaponID).View.defaultSkinID);
        currentWeaponSkins[weaponID] = skinID;
    }

    public int GetWeaponSkin(int weaponID)
    {
        if (!Boot.Data.Weapons.HasID(weaponID))
        {
            Debug.LogError("idNotFound");
            // -1 tells callers the weapon ID is unknown.
            return -1;
        }
        if (currentWeaponSkins == null)
            currentWeaponSkins = new Dictionary<int, int>();
        // A weapon with no choice yet gets its default skin recorded, so later reads and ToJson
        // include it.
        if (!currentWeaponSkins.ContainsKey(weaponID))
            currentWeaponSkins.Add(weaponID, Boot.Data.Weapons.GetWeaponById(weaponID).View.defaultSkinID);
        return currentWeaponSkins[weaponID];
    }

    public int GetGrenadeCount(GrenadeType type)
    {
        switch (type)
        {
            case GrenadeType.Grenade: return grenadeCount;
            case GrenadeType.SmokeGrenade: return smokeGrenadeCount;
            case GrenadeType.FlashGrenade: return flashGrenadeCount;
            case GrenadeType.Molotov: return molotovCount;
            default:
                Debug.LogError("Unknown grenade type: " + type);
                return 0;
        }
    }

    public void AddEmodji(int emodji)
    {
        // A null or empty list is first replaced by one holding only the default emoji, so
        // AddEmodji(7) on null gives [default, 7].
        if (emodjis == null || emodjis.Count == 0) emodjis = new List<int> { Boot.Data.Game.defaultEmodji };
        if (!emodjis.Contains(emodji)) emodjis.Add(emodji);
        else Debug.Log("Not found" + emodjis.Count);
    }

    public void AddSkin(string skin)
    {
        // Seeds the list in the same way as AddEmodji, using the default skin name.
        if (skins == null || skins.Count == 0) skins = new List<string> { Boot.Data.Game.defaultSkin };
        if (!skins.Contains(skin)) skins.Add(skin);
        else Debug.Log("Not found" + skins.Count);
    }

    public void AddWeaponSkin(int weaponID, int skinID)
    {
        if (!Boot.Data.Weapons.HasID(weaponID))
        {
            Debug.LogError("idNotFound");
            return;
        }
        if (weaponSkins == null)
            weaponSkins = new Dictionary<int, List<int>>();
        // A list created here starts with the default skin, so adding skin 3 to an unseen weapon
        // whose default is 0 gives [0, 3].
        if (!weaponSkins.ContainsKey(weaponID))
            weaponSkins.Add(weaponID, new List<int> { Boot.Data.Weapons.GetWeaponById(weaponID).View.defaultSkinID });
        if (weaponSkins[weaponID].Contains(skinID)) return;
        weaponSkins[weaponID].Add(skinID);
    }

    public bool HasWeaponSkin(int weaponID, int skinID)
    {
        if (!Boot.Data.Weapons.HasID(weaponID))
        {
            Debug.LogError("idNotFound");
            return false;
        }
        if(weaponSkins==null)
            weaponSkins = new Dictionary<int, List<int>>();
        // Checking ownership creates the weapon's entry with its default skin, so the default
        // counts as owned without ever being added.
        if (!weaponSkins.ContainsKey(weaponID)) 
            weaponSkins.Add(weaponID, new List<int> { Boot.Data.Weapons.GetWeaponById(weaponID).View.defaultSkinID });
        return weaponSkins[weaponID].Contains(skinID);
    }

    public bool HasSkin(string skin)
    {
        // The list is seeded with the default skin before the check, so HasSkin(defaultSkin) is
        // true on an empty profile.
        if (skins == null || skins.Count == 0) skins = new List<string> { Boot.Data.Game.defaultSkin };
        return skins != null && skins.Contains(skin);
    }

    public bool HasEmodji(int id)
    {
        if (emodjis == null || emodjis.Count == 0) emodjis = new List<int> { Boot.Data.Game.defaultEmodji };
        return emodjis != null && emodjis.Contains(id);
    }

    public void AddSlot(int slot)
    {
        // An empty list is seeded with the default slots first. Contains is not checked, so adding
        // a slot that is already listed appends it again.
        if (slots == null || slots.Count == 0) 
        {
            slots = new List<int>();
            slots.AddRange(Boot.Data.Game.defaultSlots);
        }
        slots.Add(slot);
    }

    public void SetAds(bool val)
    {
        adsOff = val;
    }

    public void SetAchievementProgress(int id, int val)
    {
        // id indexes the achievements list and must be below its Count; the list is not grown.
        achievements[id] = val;
    }

    public bool HasSlot(int slot)
    {
        if (slots == null) slots = new List<int>();
        // Default slots count as owned even when they are absent from slots.
        return slots.Contains(slot) || Boot.Data.Game.defaultSlots.Contains(slot);
    }

    public bool LackSlot(int slot)
    {
        return !HasSlot(slot);
    }

    /// <summary>
    /// This reuses one ProfileData instance and shares list and dictionary references with it.
    /// </summary>
    public ProfileData ToProfileData()
    {
        data.guid = guid;
        data.nick = nick;
        data.skin = skin;
        data.currentWeaponSkins = currentWeaponSkins;
        data.emodji = emodji;
        data.money = money;
        data.skins = skins;
        data.weaponSkins = weaponSkins;
        data.emodjis = emodjis;
        data.slots = slots;
        data.radios = radios;
        data.lang = lang;
        data.slotsUpgrade = slotsUpgrade;
        data.slotsVehiclesUpgrade = slotsVehiclesUpgrade;
        data.adsOff = adsOff;
        data.achievements = achievements;
        // DailyData is carried as JsonUtility text in ProfileData and unpacked again by ToProfile.
        data.daily = JsonUtility.ToJson(daily);
        data.dailyChristmas = JsonUtility.ToJson(dailyChristmas);
        data.grenadeCount = grenadeCount;
        data.smokeGrenadeCount = smokeGrenadeCount;
        data.flashGrenadeCount = flashGrenadeCount;
        data.molotovCount = molotovCount;
        return data;
    }

    /// <summary>
    /// Overwrites this profile from data and returns the same instance. Lists and dictionaries are
    /// taken by reference.
    /// </summary>
    public Profile ToProfile(ProfileData data)
    {
        guid = data.guid;
        nick = data.nick;
        skin = data.skin;
        currentWeaponSkins = data.currentWeaponSkins;
        emodji = data.emodji;
        money = data.money;
        skins = data.skins;
        weaponSkins = data.weaponSkins;
        emodjis = data.emodjis;
        slots = data.slots;
        radios = data.radios;
        lang = data.lang;
        slotsUpgrade = data.slotsUpgrade;
        slotsVehiclesUpgrade = data.slotsVehiclesUpgrade;
        adsOff = data.adsOff;
        achievements = data.achievements;
        // Reverses the JSON packing done in ToProfileData.
        daily = JsonUtility.FromJson<DailyData>(data.daily);
        dailyChristmas = JsonUtility.FromJson<DailyData>(data.dailyChristmas);
        grenadeCount = data.grenadeCount;
        smokeGrenadeCount = data.smokeGrenadeCount;
        flashGrenadeCount = data.flashGrenadeCount;
        molotovCount = data.molotovCount;

        return this;
    }
}
}
