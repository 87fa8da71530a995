namespace Battle_Royale
{
	/// <summary>
	/// Firing logic of a weapon. The names are written as strings in the weapons JSON.
	/// </summary>
	public enum WeaponMode
	{
		Unknown,
		Melee,
		Firearm,
		Tank,
		JeepMachineGun,
		APC,
		Grenade,
		MaxMode
	}
}
