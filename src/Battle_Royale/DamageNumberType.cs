namespace Battle_Royale
{
	/// <summary>
	/// Style of a floating damage number.
	/// </summary>
	public enum DamageNumberType
	{
		Unknown,
		Default,
		Damage,
		Simple,
		Headshot,
		Armor,
		ArmorBreakDamage
	}
}
