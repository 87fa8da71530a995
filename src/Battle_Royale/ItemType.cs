namespace Battle_Royale
{
	/// <summary>
	/// Kind of a loot entry; its number travels in the raw item packets.
	/// </summary>
	public enum ItemType
	{
		Weapon,
		Medkit,
		Jacket,
		WeaponModule
	}
}
