namespace Battle_Royale
{
	/// <summary>
	/// Upper-body weapon pose; its number is the Animator int WeaponType_int.
	/// </summary>
	public enum AnimWeapon
	{
		NoWeapon = 0,
		Pistol = 1,
		Unknown = -1
	}
}
