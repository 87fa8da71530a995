/*
 * Inspector-edited asset that sets how many of each map item the spawner places. GetMapItemCounts
 * maps each prefab name to its count and returns a new dictionary on every call, so callers may
 * change it without touching this asset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the asset creatable from the editor's Create menu under the given path.
/// </summary>
[CreateAssetMenu ( fileName = "MapItemSpawnerConfig", menuName = "Battle Royale Settings/Map Item Spawner Config", order = 1 )]
public class MapItemSpawnerSettings : ScriptableObject 
{
	/// <summary>
	/// Each count sets how many free spawn points receive that item. Zero or a negative value
	/// places none, because the loop runs only while i &lt; count.
	/// </summary>
	[SerializeField] private int MedkitCount;
	[SerializeField] private int JacketsCount;
	[SerializeField] private int WeaponModuleCollimatorAimCount;
	[SerializeField] private int WeaponModuleOpticAimCount;
	[SerializeField] private int WeaponModuleFlashlightCount;
	[SerializeField] private int WeaponModuleSilencerCount;
	[SerializeField] private int WeaponModuleLcuCount;

	/// <summary>
	/// Adding an item needs a field here and a matching entry in GetMapItemCounts.
	/// </summary>
	[SerializeField] private int AssaultRifle_ak47_Count;
	[SerializeField] private int AssaultRifle_m16_Count;

	[SerializeField] private int Rifle_awp_Count;
	[SerializeField] private int Rifle_SVD_Count;

	[SerializeField] private int Heavy_Minigun_Count;
	[SerializeField] private int Heavy_RPK_Count;

	[SerializeField] private int Shotgun_emington_Count;
	[SerializeField] private int Shotgun_Doublebarrel_Count;

	[SerializeField] private int Pistol_glock_Count;
	[SerializeField] private int Pistol_kolt_Count;

	[SerializeField] private int Melee_Machete_Count;
	[SerializeField] private int Melee_Pan_Count;

	[SerializeField] private int Pistol_DesertEagle_Count;
	[SerializeField] private int Pistol_RSH12_Count;

	[SerializeField] private int Melee_bat_Count;
	[SerializeField] private int Melee_fireaxe_Count;

	[SerializeField] private int Heavy_RPD_Count;
	[SerializeField] private int Heavy_HK121MG15_Count;

	[SerializeField] private int Rifle_ORSIS_T5000_Count;
	[SerializeField] private int Rifle_OSV96_Count;

	[SerializeField] private int Shotgun_Sayga_Count;
	[SerializeField] private int Shotgun_UTAS_UTS_15_Count;

	[SerializeField] private int AssaultRifle_SCAR_Count;
	[SerializeField] private int AssaultRifle_VINTOREZ_Count;

	/// <summary>
	/// Keys must equal prefab names under Resources/MapItems, because spawn points pass them to
	/// Boot.Spawn by name. Entries with a count of 0 are still present.
	/// </summary>
	public Dictionary<string, int> GetMapItemCounts ()
	{
		return new Dictionary<string, int> ()
		{
			{ "Medkit", MedkitCount },
			{ "Jacket", JacketsCount },
			{ "WeaponModule_CollimatorAim", WeaponModuleCollimatorAimCount },
			{ "WeaponModule_OpticAim", WeaponModuleOpticAimCount },
			{ "WeaponModule_Flashlight", WeaponModuleFlashlightCount },
			{ "WeaponModule_Silencer", WeaponModuleSilencerCount },
			{ "WeaponModule_ModuleLcu", WeaponModuleLcuCount },

			{ "AssaultRifle_ak47", AssaultRifle_ak47_Count },
			{ "AssaultRifle_m16", AssaultRifle_m16_Count },

			{ "Rifle_awp", Rifle_awp_Count },
			{ "Rifle_SVD", Rifle_SVD_Count },

			{ "Heavy_Minigun", Heavy_Minigun_Count },
			{ "Heavy_RPK", Heavy_RPK_Count },

			{ "Shotgun_emington", Shotgun_emington_Count },
			{ "Shotgun_Doublebarrel", Shotgun_Doublebarrel_Count },

			{ "Pistol_glock", Pistol_glock_Count },
			{ "Pistol_kolt", Pistol_kolt_Count },

			{ "Melee_Machete", Melee_Machete_Count },
			{ "Melee_Pan", Melee_Pan_Count },

			{ "Pistol_DesertEagle", Pistol_DesertEagle_Count },
			{ "Pistol_RSH12", Pistol_RSH12_Count },

			{ "Melee_bat", Melee_bat_Count },
			{ "Melee_fireaxe", Melee_fireaxe_Count },

			{ "Heavy_RPD", Heavy_RPD_Count },
			{ "Heavy_HK121MG15", Heavy_HK121MG15_Count },

			{ "Rifle_ORSIS_T5000", Rifle_ORSIS_T5000_Count },
			{ "Rifle_OSV96", Rifle_OSV96_Count },

			{ "Shotgun_Sayga", Shotgun_Sayga_Count },
			{ "Shotgun_UTAS_UTS_15", Shotgun_UTAS_UTS_15_Count },

			{ "AssaultRifle_SCAR", AssaultRifle_SCAR_Count },
			{ "AssaultRifle_VINTOREZ", AssaultRifle_VINTOREZ_Count },
		};
	}
}
