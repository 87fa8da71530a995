namespace Battle_Royale
{
	/// <summary>
	/// Grenade kind and inventory counter.
	/// </summary>
	public enum GrenadeType
	{
		Grenade,
		SmokeGrenade,
		Molotov,
		FlashGrenade
	}
}
