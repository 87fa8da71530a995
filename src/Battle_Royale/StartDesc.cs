using System;

namespace Battle_Royale
{
	/// <summary>
	/// Start settings of a match: test flags, players and bots, radio drops, and the battle map's
	/// values that MapsConfig fills in.
	/// </summary>
	[Serializable]
	public class StartDesc
	{
		public bool quickTesting;
		public bool playAlone;
		public bool SkipMenu;

		public byte maxPlayers;
		public int minBots;
		public int maxBots;

		public float radioDropHeight;
		public float radioDropSpeed;

		public string mapBattleName;
		public int heliHeight;
		public int heliSpeed;
		public int zoneRadius;
		public int zoneSpawn;
		public int zoneSpeed;
		public int zoneUpSpeed;
		public int zoneUpSpeedRadius;
	}
}
