namespace Battle_Royale
{
	/// <summary>
	/// Weapon slot. Empty..APC are the slot indices 0..9 (PlayerData.slots[(int)type]); Unknown and MaxType are
	/// sentinels. The names are written as strings in the weapons JSON.
	/// </summary>
	public enum SlotType
	{
		Unknown = -1,
		Empty = 0,
		Melees = 1,
		Pistols = 2,
		Shotguns = 3,
		Automatics = 4,
		Rifles = 5,
		Heavy = 6,
		Tank = 7,
		JeepMachineGun = 8,
		APC = 9,
		Knife = 10,
		MaxType = 11
	}
}
