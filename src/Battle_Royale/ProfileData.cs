/*
 * Plain-typed mirror of Profile filled by Profile.ToProfileData and read by Profile.ToProfile.
 * Obscured values become ints and bools, and daily records are held as JsonUtility text rather
 * than DailyData objects.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using static Battle_Royale.Localization;

namespace Battle_Royale
{ 
    [Serializable]
public class ProfileData
{
    public Guid guid;
    public string nick;
    public string skin;
    public Dictionary<int,int> currentWeaponSkins;
    public int money;
    /// <summary>
    /// JsonUtility text of a DailyData, unpacked by Profile.ToProfile.
    /// </summary>
    public string daily;
    public string dailyChristmas;

	public int emodji;
	public List<string> skins;
	public Dictionary<int,List<int>> weaponSkins;
	public List<int> emodjis;
	public List<int> slots;
	public int radios;
	public PseudoLanguage lang;
	public List<int> slotsUpgrade;
	public List<int> slotsVehiclesUpgrade;
	public bool adsOff;
	public List<int> achievements;

	public int grenadeCount;
	public int smokeGrenadeCount;
	public int flashGrenadeCount;
	public int molotovCount;
}
}
