namespace Battle_Royale
{
	/// <summary>
	/// Kind of a cross-promotion banner.
	/// </summary>
	public enum AdOfferType
	{
	}
}
