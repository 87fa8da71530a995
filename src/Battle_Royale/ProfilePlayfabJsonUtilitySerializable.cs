using System;
using System.Collections.Generic;

namespace Battle_Royale
{
	/// <summary>
	/// The flat fields of Profile in a form JsonUtility can write and read (the PlayFab copy of the
	/// profile); Profile adds its dictionaries by hand.
	/// </summary>
	[Serializable]
	public class ProfilePlayfabJsonUtilitySerializable
	{
		public string nick;
		public string skin;
		public int emodji;
		public int money;
		public DailyData daily;
		public DailyData dailyChristmas;
		public List<string> skins;
		public List<int> emodjis;
		public List<int> slots;
		public int radios;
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
