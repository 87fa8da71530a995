namespace Battle_Royale
{
	/// <summary>
	/// Scope overlay kind.
	/// </summary>
	public enum SniperAimType
	{
		Collimator,
		Acog,
		Awp,
		Osv,
		Orsis,
		Svd
	}
}
