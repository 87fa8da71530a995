namespace Battle_Royale
{
	/// <summary>
	/// Cache bucket of ResourcesManager.
	/// </summary>
	public enum ResourceCategory
	{
		WeaponSkinMaterial
	}
}
