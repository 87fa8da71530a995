namespace Battle_Royale
{
	/// <summary>
	/// Rarity of a weapon, shown as the slot background.
	/// </summary>
	public enum WeaponRarity
	{
		Normal,
		Rare,
		VeryRare,
		Epic
	}
}
