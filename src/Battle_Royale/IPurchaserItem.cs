namespace Battle_Royale
{
	/// <summary>
	/// An item sold through the store, by its product id.
	/// </summary>
	public interface IPurchaserItem
	{
		string PurchaserID();
	}
}
