using System;

namespace Battle_Royale
{
	/// <summary>
	/// Break-in values of one vehicle type at one upgrade level: chance and time of the break-in,
	/// the chance the upgrade adds, and the upgrade's price.
	/// </summary>
	[Serializable]
	public class BrakeData
	{
		public int chance;
		public int time;
		public int upgradeChance;
		public int price;
	}
}
