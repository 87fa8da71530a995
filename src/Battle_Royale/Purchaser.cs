using System.Collections.Generic;

namespace Battle_Royale
{
	/// <summary>
	/// Purchases for real money through the app store: prices, buying, restoring, and the product
	/// ids of the special offers.
	/// </summary>
	public class Purchaser
	{
		// TODO(issue 5): the offers' product ids from the store catalogue.
		public string ExoticCharOffer { get; private set; }
		public string ExoticCharOffer2 { get; private set; }
		public string ExoticCharOffer3 { get; private set; }
		public string ExoticCharOffer4 { get; private set; }
		public string ExoticCharOffer5 { get; private set; }
		public string AzimovSkinWeaponOffer { get; private set; }
		public string CamouflageSkinWeaponOffer { get; private set; }
		public string HohlomaSkinWeaponOffer { get; private set; }
		public string CeltSkinWeaponOffer { get; private set; }
		public string RedDragonSkinWeaponOffer { get; private set; }
		public string FireWolfSkinWeaponOffer { get; private set; }
		public string SpecialOffer { get; private set; }

		public void BuyProductID(string productId)
		{
			// TODO(issue 5)
		}

		public string GetPrice(string productId, bool withCode)
		{
			return string.Empty; // TODO(issue 5)
		}

		public string GetItemsGroupPrice(List<IPurchaserItem> items, bool withCode)
		{
			return string.Empty; // TODO(issue 5)
		}

		public string GetFakePrice(string productId)
		{
			return string.Empty; // TODO(issue 5)
		}

		public void RestorePurchases()
		{
			// TODO(issue 5)
		}
	}
}
