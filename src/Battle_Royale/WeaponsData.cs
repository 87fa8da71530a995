/*
 * Holds the weapon catalogue: inspector-set views, modules and grenades, plus weapon stats read
 * from a JSON asset, joined by name into lookup tables. Init must run before any lookup. It checks
 * the global switch and dispersion settings, maps enabled views by name and pre-spawns their
 * prefabs, then deserializes the JSON weapons. It validates each weapon against its mode, binds it
 * to its view, and then indexes IAP skins by purchaser code, modules by type and grenades by type.
 * Lookups by weaponID scan weaponMap linearly, while name, module and grenade lookups index
 * dictionaries and throw for unknown keys unless the matching Has method is checked first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Inspector entry pairing a module type with its icon; Init keys these by type, so two entries
    /// with the same type make Dictionary.Add throw.
    /// </summary>
    [System.Serializable]
    public class WeaponModuleData
    {
        [SerializeField] private string name;
        public WeaponModule type;
        public Sprite icon;
    }
    /// <summary>
    /// Pairs an IAP skin with the weapon that owns it; Init creates one for each IAP skin that has
    /// a purchaser ID, and GetWeaponSkinPurchaserData returns it by that ID.
    /// </summary>
    [System.Serializable]
    public class WeaponSkinPurchaserData
    {
        public WeaponData weapon;
        public WeaponSkinData skin;
    }
    /// <summary>
    /// Inspector-side presentation of a weapon, matched to a JSON weapon by equal name. Init skips
    /// entries with disabled set, so a JSON weapon whose view is disabled fails with a "Not Found"
    /// error.
    /// </summary>
    [Serializable]
    public class WeaponView
    {
        public string name;
        public bool disabled;
        public Sprite icon;
        public WeaponRarity rarity;
        public Sprite shadowIcon;
        public bool hasSniperAim;
        public Sprite killLogIcon;
        public GameObject prefab;
        
        public GameObject projectile;
        
        /// <summary>
        /// If left at Unknown, Init rejects the view for any Firearm weapon; meleeAnimation plays
        /// the same role for Melee weapons.
        /// </summary>
        public AnimWeapon animation = AnimWeapon.Unknown;
        public AnimMelee meleeAnimation = AnimMelee.Unknown;
        public Vector3 offset;

        public Vector3 rotation;
        public AudioClip switchSound;
        public AudioClip shotSound;
        public AudioClip shotSilencerSound;
        public AudioClip noAmmoSound;
        public AudioClip reloadSound;
       
        public int defaultSkinID;
        public List<WeaponSkinData> weaponSkins;
        public SniperAimType sniperAimType = SniperAimType.Svd;
       
        /// <summary>
        /// Default for newly created views; serialized values replace it.
        /// </summary>
        public List<WeaponModule> availableModules = new List<WeaponModule> {WeaponModule.ColimatorAim, WeaponModule.Lcu, WeaponModule.OpticAim, WeaponModule.Silencer};
    }

    [Serializable]
    public class GrenadeData
    {
        public string name;
        public GrenadeType grenadeType;
        public Sprite icon;
    }
    
    [Serializable]
    public class WeaponSkinData : IPurchaserItem
    {
        /// <summary>
        /// Nonset is the first member, so a skin with no set assigned has value 0 and counts as
        /// Nonset in GetWeaponSkinsSet.
        /// </summary>
        public enum WeaponOfferSet
        {
            Nonset,
            Azimov,
            Danger,
            Camouflage,
            Hohloma,
            Celt,
            RedDragon,
            FireWolf,
        }
        
        
        [SerializeField]
        private int skinID;
        public int weaponID;
        [SerializeField] private string name = "Default";
        [SerializeField] private string assetObjectPath;
        [SerializeField] private Sprite icon;
        [SerializeField] private SkinData.PurchaseType purchaseType;
        [SerializeField] private string purchaserID;
        [SerializeField] private int price;
        [SerializeField] private WeaponOfferSet offerSet;
        
        
        public string Name => name;
        public int SkinID => skinID;
        public Sprite Icon => icon;
        
        public SkinData.PurchaseType PurchaseType
        {get => purchaseType; set => purchaseType = value;}

        public string PurchaserID
        {
            get => purchaserID;
            set => purchaserID = value;
        }

        public int Price
        {
            get => price;
            set => price = value;
        }

        public WeaponOfferSet OfferSet
        {
            get => offerSet;
            set => offerSet = value;
        }

        /// <summary>
        /// Resource path derived from assetObjectPath by Utils.FullPathToResourcePath, with
        /// "Resources" as the folder name.
        /// </summary>
        public string Path => Utils.FullPathToResourcePath(assetObjectPath,"Resources");
        
        /// <summary>
        /// Implemented explicitly because the class already has a PurchaserID property, and a
        /// public method of the same name cannot sit beside it; both return the same field.
        /// </summary>
        string IPurchaserItem.PurchaserID()
        {
            return purchaserID;
        }
    }

	/// <summary>
	/// One weapon's stats as read from the JSON asset; Init attaches its view by name afterwards.
	/// </summary>
	[Serializable]
	public class WeaponData
    {
        public string name;

        /// <summary>
        /// Private and set only through SetView, so JSON deserialization leaves it null, and View
        /// stays null until Init binds it.
        /// </summary>
        private WeaponView view;
        
        /// <summary>
        /// Read as the enum member's name in JSON, such as a mode written as "Firearm".
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public SlotType slot;
        [JsonConverter(typeof(StringEnumConverter))]
        public WeaponMode mode;
        public float meleeAngle;
        public float damage;
        public int maxAmmo;
        public int clip;
        public float reloadTime;
        public float shotTime;
        public float shotDelay;
        public float shootingAimTime;

        /// <summary>
        /// For Firearm weapons, Init raises values of zero or below to 1.
        /// </summary>
        public int shotNum;
        public float dispersion;

        public float effectiveRange;
        public float maxRange;
        public bool isExplosion;

        public int weaponID;
        public bool hasFlush = true;
        
        [JsonIgnore] public WeaponView View => view;

        public void SetView(WeaponView weaponView)
        {
            view = weaponView;
        }
    }

	[Serializable]
	public class WeaponsData : BaseObj
	{
        public List<GrenadeData> grenadeData = new List<GrenadeData>();
        public List<WeaponView> views;
		public List<WeaponModuleData> modules;
        public TextAsset weaponsJsonAsset;
        public float switchTime;
        public float switchDelay;
        public float dispersionDistance;
        public float dispersionRadius;

        /// <summary>
        /// Filled by Init from the JSON and null until then, so GetWeapon(int) and
        /// GetWeaponSkinsSet need Init first.
        /// </summary>
        [NonSerialized] public List<WeaponData> weapons;
        /// <summary>
        /// After a successful Init, holds names in the same order as weapons, so WeaponIndex and
        /// GetWeapon(int) agree on indices.
        /// </summary>
        [NonSerialized] public List<string> weaponNames = new List<string>();
        [NonSerialized] private Dictionary<string, WeaponView> viewMap = new Dictionary<string, WeaponView>();
        [NonSerialized] private Dictionary<string, WeaponData> weaponMap = new Dictionary<string, WeaponData>();
        [NonSerialized] private Dictionary<GrenadeType, GrenadeData> grenadeMap = new Dictionary<GrenadeType, GrenadeData>();
        /// <summary>
        /// Keyed by skin PurchaserID; only IAP skins with a non-empty ID are present.
        /// </summary>
        [NonSerialized] private Dictionary<string, WeaponSkinPurchaserData> weaponSkinsPurchaser = new Dictionary<string, WeaponSkinPurchaserData>();
        [NonSerialized] private Dictionary<WeaponModule, WeaponModuleData> weaponModulesData = new Dictionary<WeaponModule, WeaponModuleData>();
        [NonSerialized] private bool inited;

        
        /// <summary>
        /// Finds the weapon by ID with a linear scan. FirstOrDefault on a dictionary yields a
        /// default pair whose Value is null when nothing matches, which the check relies on. It
        /// logs and returns false for a missing weapon or skin.
        /// </summary>
        public bool HasWeaponSkin(int weaponID,int skinID)
        {
            var weapon = weaponMap.FirstOrDefault(w => w.Value.weaponID == weaponID);
            if (weapon.Value == null)
            {
                Debug.LogError("Weapon with id:" + weaponID + " not found");
                return false;
            }

            var skin = weapon.Value.View.weaponSkins.FirstOrDefault(s => s.SkinID == skinID);
            if (skin == null)
            {
                Debug.LogError("Skin with id: "+skinID+" not found for weapon with id: "+weaponID+" ("+weapon.Value.name+")");
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when at least one skin in the set is not owned according to Boot.Data.Profile; an
        /// empty set gives false.
        /// </summary>
        public bool CheckActualWeaponSkinsSetOffer(WeaponSkinData.WeaponOfferSet offerSet)
        {
            var skinsSet = Boot.Data.Weapons.GetWeaponSkinsSet(offerSet);
            bool actual = false;
            foreach (var skin in skinsSet)
            {
                if (!Boot.Data.Profile.HasWeaponSkin(skin.weaponID,skin.SkinID))
                {
                    actual = true;
                }
            }

            return actual;
        }
        
        /// <summary>
        /// Same lookup as HasWeaponSkin, but returns the skin, or null after logging when the
        /// weapon or skin is missing.
        /// </summary>
        public WeaponSkinData GetWeaponSkinData(int weaponID,int skinID)
        {
            var weapon = weaponMap.FirstOrDefault(w => w.Value.weaponID == weaponID);
            if (weapon.Value == null)
            {
                Debug.LogError("Weapon with id:" + weaponID + " not found");
                return null;
            }

            var skin = weapon.Value.View.weaponSkins.FirstOrDefault(s => s.SkinID == skinID);
            if (skin == null)
            {
                Debug.LogError("Skin with id: "+skinID+" not found for weapon with id: "+weaponID+" ("+weapon.Value.name+")");
                return null;
            }

            return skin;
        }

        /// <summary>
        /// Returns the view's own list, not a copy, so changes made by callers show in every later
        /// lookup.
        /// </summary>
        public List<WeaponSkinData> GetWeaponSkins(int weaponID)
        {
            var weapon = weaponMap.FirstOrDefault(w => w.Value.weaponID == weaponID);
            if (weapon.Value == null)
            {
                Debug.LogError("Weapon with id:" + weaponID + " not found");
                return null;
            }

            return weapon.Value.View.weaponSkins;
        }
        
        /// <summary>
        /// Quiet form of the ID lookup: no log, only false when no weapon matches.
        /// </summary>
        public bool HasID(int weaponID)
        {
            var weapon = weaponMap.FirstOrDefault(w => w.Value.weaponID == weaponID);
            if (weapon.Value == null)
            {
                return false;
            }

            return true;
        }
        
        public bool HasWeaponSkinPurchaserData(string purchaser_code)
        {
            return weaponSkinsPurchaser.ContainsKey(purchaser_code);
        }
        
        /// <summary>
        /// The indexer throws KeyNotFoundException for unknown codes; HasWeaponSkinPurchaserData
        /// guards it.
        /// </summary>
        public WeaponSkinPurchaserData GetWeaponSkinPurchaserData(string purchaser_code)
        {
            return weaponSkinsPurchaser[purchaser_code];
        }
        
        
        public bool HasView(string name)
        {
            return viewMap.ContainsKey(name);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown or disabled view name; HasView guards it.
        /// </summary>
        public WeaponView GetView(string name)
        {
            return viewMap[name];
        }

        public bool HasWeapon(string name)
        {
            return weaponMap.ContainsKey(name);
        }

        public WeaponData GetWeapon(string name)
        {
            return weaponMap[name];
        }

        public GrenadeData GetGrenade(GrenadeType type)
        {
            return grenadeMap[type];
        }

        /// <summary>
        /// Returns null when no weapon has this ID, since the default pair's Value is null.
        /// </summary>
        public WeaponData GetWeaponById(int id)
        {
            return weaponMap.FirstOrDefault(w => w.Value.weaponID == id).Value;
        }

        public WeaponModuleData GetWeaponModuleData(WeaponModule module)
        {
            return weaponModulesData[module];
        }

        /// <summary>
        /// Collects every skin tagged with the set, weapon by weapon in JSON order.
        /// </summary>
        public List<WeaponSkinData> GetWeaponSkinsSet(WeaponSkinData.WeaponOfferSet offerSet)
        {
            var offerSkins = new List<WeaponSkinData>();

            foreach (var weapon in weapons)
            {
                offerSkins.AddRange(weapon.View.weaponSkins.FindAll(s => s.OfferSet == offerSet));
            }

            return offerSkins;
        }
        

		public WeaponData GetWeapon(int index)
		{
			return weapons[index];
		}

		/// <summary>
		/// Returns -1 for an unknown name.
		/// </summary>
		public int WeaponIndex(string name)
		{
			return weaponNames.IndexOf(name);
		}

		/// <summary>
		/// A second call on the same instance finds the view names already in viewMap and throws a
		/// duplicate-name error.
		/// </summary>
		public void Init()
		{
			// Zero or near-zero counts as invalid through Mathf.Approximately, so each of these
			// settings must be strictly positive.
			if (switchTime < 0f || Mathf.Approximately(switchTime, 0f))
			{
				throw new UnityException(string.Format("Invalid Weapons Switch Time \"{0}\"", switchTime));
			}

			// The delay must lie strictly between 0 and switchTime: with switchTime 0.5, a delay
			// of 0.2 passes and 0.5 throws.
			if (switchDelay < 0f || Mathf.Approximately(switchDelay, 0f) || switchDelay >= switchTime)
			{
				throw new UnityException(string.Format("Invalid Weapons Switch Delay \"{0}\" For Switch Time \"{1}\"", switchDelay, switchTime));
			}

			if (dispersionDistance < 0f || Mathf.Approximately(dispersionDistance, 0f))
			{
				throw new UnityException(string.Format("Invalid Weapons Dispersion Distance \"{0}\"", dispersionDistance));
			}

			if (dispersionRadius < 0f || Mathf.Approximately(dispersionRadius, 0f))
			{
				throw new UnityException(string.Format("Invalid Weapons Dispersion Radius \"{0}\"", dispersionRadius));
			}

			// Views are mapped before the JSON is read because each weapon below is bound to its
			// view by name.
			for (int i = 0; i < views.Count; ++i)
			{
				WeaponView view = views[i];

			    if (view.disabled) continue;
				if (string.IsNullOrEmpty(view.name))
				{
					throw new UnityException(string.Format("Weapon View Name Is Empty"));
				}
				
				if (viewMap.ContainsKey(view.name))
				{
					throw new UnityException(string.Format("Duplicate Weapon View Name \"{0}\"", view.name));
				}

				if (view.prefab == null)
				{
					throw new UnityException(string.Format("Invalid Weapon View Prefab \"{0}\"", view.name));
				}

				viewMap.Add(view.name, view);
				Boot.PreSpawn(view.prefab);
               
			}

		    // Clearing of the WeaponSkinMaterial resource category is deferred by one frame
		    // through Boot.WaitFrames instead of running inline.
		    Boot.WaitFrames(1, () =>
		    {
		        Boot.ResourcesManager.ClearCategory(ResourceCategory.WeaponSkinMaterial);
		    });
			
			
			
			if (weaponsJsonAsset == null || string.IsNullOrEmpty(weaponsJsonAsset.text))
			{
				throw new UnityException(string.Format("Invalid Weapons Json Asset"));
			}

			// Any parse failure is rethrown as a UnityException carrying the inner exception's
			// text.
			try
			{
				weapons = JsonConvert.DeserializeObject<List<WeaponData>>(weaponsJsonAsset.text);
			}
			catch (Exception e)
			{
				throw new UnityException("Weapons Json Deserialize Error: " + e);
			}

			// weaponID must be unique across the JSON; the ID lookups return only the first match,
			// so a duplicate would hide a weapon.
			List<int> weaponIDs = new List<int>();
			
			foreach (WeaponData weapon in weapons)
			{
			    if (weaponIDs.Contains(weapon.weaponID))
			    {
			        throw new UnityException(String.Format("Duplicate WeaponID: "+weapon.weaponID));
			    }
			    weaponIDs.Add(weapon.weaponID);
			    
				if (string.IsNullOrEmpty(weapon.name))
				{
					throw new UnityException(string.Format("Weapon Name Is Empty"));
				}

				if (weaponMap.ContainsKey(weapon.name))
				{
					throw new UnityException(string.Format("Duplicate Weapon Name \"{0}\"", weapon.name));
				}

				// Each weapon needs an enabled view with exactly the same name.
				if (!HasView(weapon.name))
				{
					throw new UnityException(string.Format("Weapon View \"{0}\" Not Found", weapon.name));
				}

				weapon.SetView(GetView(weapon.name));

               
				if (weapon.slot == SlotType.Unknown || weapon.slot == SlotType.MaxType)
				{
					throw new UnityException(string.Format("Invalid Weapon Slot \"{0}\"", weapon.name));
				}

				if (weapon.mode == WeaponMode.Unknown || weapon.mode == WeaponMode.MaxMode)
				{
					throw new UnityException(string.Format("Invalid Weapon Mode \"{0}\"", weapon.name));
				}

				if (weapon.damage < 0f || Mathf.Approximately(weapon.damage, 0f))
				{
					throw new UnityException(string.Format("Invalid Weapon \"{0}\" Damage \"{1}\"", weapon.name, weapon.damage));
				}

				if (weapon.shotTime < 0f || Mathf.Approximately(weapon.shotTime, 0f))
				{
					throw new UnityException(string.Format("Invalid Weapon \"{0}\" Shot Time \"{1}\"", weapon.name, weapon.shotTime));
				}

				// Unlike shotTime, shotDelay may be zero and may equal shotTime: 0.1 with shotTime
				// 0.1 passes, while 0.15 throws.
				if (weapon.shotDelay < 0f || weapon.shotDelay > weapon.shotTime)
				{
					throw new UnityException(string.Format("Invalid Weapon \"{0}\" Shot Delay \"{1}\" For Shot Time \"{2}\"", weapon.name, weapon.shotDelay, weapon.shotTime));
				}

				if (weapon.mode == WeaponMode.Melee)
				{
					if (weapon.View.meleeAnimation == AnimMelee.Unknown)
					{
						throw new UnityException(string.Format("Invalid Weapon View Melee Animation \"{0}\"", weapon.View.name));
					}

					if (weapon.meleeAngle < 0f || Mathf.Approximately(weapon.meleeAngle, 0f))
					{
						throw new UnityException(string.Format("Invalid Weapon \"{0}\" Melee Angle \"{1}\"", weapon.name, weapon.meleeAngle));
					}
				}
				else if (weapon.mode == WeaponMode.Firearm)
				{
					if (weapon.View.animation == AnimWeapon.Unknown)
					{
						throw new UnityException(string.Format("Invalid Weapon View Animation \"{0}\"", weapon.View.name));
					}

					if (weapon.maxAmmo <= 0)
					{
						throw new UnityException(string.Format("Invalid Weapon \"{0}\" Max Ammo \"{1}\"", weapon.name, weapon.maxAmmo));
					}

					// Clip must be from 1 to maxAmmo: with maxAmmo 90, clip 30 passes, while 0 or
					// 120 throws.
					if (weapon.clip <= 0 || weapon.clip > weapon.maxAmmo)
					{
						throw new UnityException(string.Format("Invalid Weapon \"{0}\" Clip \"{1}\" For Max Ammo \"{2}\"", weapon.name, weapon.clip, weapon.maxAmmo));
					}

					if (weapon.reloadTime < 0f || Mathf.Approximately(weapon.reloadTime, 0f))
					{
						throw new UnityException(string.Format("Invalid Weapon \"{0}\" Reload Time \"{1}\"", weapon.name, weapon.reloadTime));
					}

					if (weapon.shotNum <= 0)
					{
						weapon.shotNum = 1;
					}

					if (weapon.dispersion < 0f)
					{
						throw new UnityException(string.Format("Invalid Weapon \"{0}\" Dispersion \"{1}\"", weapon.name, weapon.dispersion));
					}
				}
				else if (weapon.mode != WeaponMode.Tank && weapon.mode != WeaponMode.JeepMachineGun && weapon.mode !=WeaponMode.APC && weapon.mode != WeaponMode.Grenade)
				{
					// Tank, JeepMachineGun, APC and Grenade modes pass without mode-specific
					// checks; any other mode is rejected here.
					throw new UnityException(string.Format("Unsupported Weapon \"{0}\" Mode \"{1}\"", weapon.name, weapon.mode));
				}

				if (weapon.maxRange < 0f || Mathf.Approximately(weapon.maxRange, 0f))
				{
					throw new UnityException(string.Format("Invalid Weapon \"{0}\" Max Range \"{1}\"", weapon.name, weapon.maxRange));
				}

				// effectiveRange must be positive and at most maxRange; equal values pass.
				if (weapon.effectiveRange < 0f || Mathf.Approximately(weapon.effectiveRange, 0f) || weapon.effectiveRange > weapon.maxRange)
				{
					throw new UnityException(string.Format("Invalid Weapon \"{0}\" Effective Range \"{1}\"", weapon.name, weapon.effectiveRange));
				}

				// Any failed check throws before this point, so a completed Init has every JSON
				// weapon in weaponMap and weaponNames.
				weaponMap.Add(weapon.name, weapon);
				weaponNames.Add(weapon.name);

				foreach (var skin in weapon.View.weaponSkins)
				{
				    // IAP skins without a purchaser ID are skipped; two skins sharing an ID make
				    // Dictionary.Add throw ArgumentException.
				    if (skin.PurchaseType == SkinData.PurchaseType.IAP)
				    {
				        var skinData = new WeaponSkinPurchaserData();
				        skinData.skin = skin;
				        skinData.weapon = weapon;
				        if (!string.IsNullOrEmpty(skin.PurchaserID))
				        {
				            weaponSkinsPurchaser.Add(skin.PurchaserID,skinData);
				        }
				    }
				}
			}

			// Duplicate module or grenade types also make Dictionary.Add throw.
			foreach (WeaponModuleData data in modules)
			{
				weaponModulesData.Add(data.type, data);
			}

			foreach (var gData in grenadeData)
			{
				grenadeMap.Add(gData.grenadeType, gData);
			}
			// The four grenade prefabs are pre-spawned by fixed resource paths, apart from the
			// grenadeData entries.
			Boot.PreSpawn<Grenade>("Grenades/Grenade");
			Boot.PreSpawn<Grenade>("Grenades/SmokeGrenade");
			Boot.PreSpawn<Grenade>("Grenades/Molotov");
			Boot.PreSpawn<Grenade>("Grenades/FlashGrenade");
			
			
			inited = true;
		}
	}
}
