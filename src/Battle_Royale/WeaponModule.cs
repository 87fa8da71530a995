namespace Battle_Royale
{
	/// <summary>
	/// Weapon attachment. Packed in 4 bits (DataUtils), so Unknown (empty) is 0 and every value is at most 15.
	/// </summary>
	public enum WeaponModule
	{
		Unknown = 0,
		ColimatorAim = 1,
		OpticAim = 2,
		Lcu = 3,
		Silencer = 4,
		Flashlight = 5
	}
}
