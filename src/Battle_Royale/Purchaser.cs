using System;
using System.Collections.Generic;
using System.Globalization;
using Store;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Purchases for real money through the app store: prices, buying, restoring, and the product
	/// ids of the special offers. The catalogue (Resources/StoreCatalogue) gives each product its
	/// price and what a pack or offer holds; a skin, an emote or a weapon skin is found by its
	/// purchase code in the game's data.
	/// </summary>
	public class Purchaser
	{
		[Serializable]
		private class Product : StoreProduct
		{
			public int money;
			public List<string> skins = new List<string>();
			public WeaponSkinData.WeaponOfferSet weaponSkinSet;
			public bool offer;
			public double fakePrice;
		}

		[Serializable]
		private class Catalogue
		{
			public List<Product> products;
		}

		public Purchaser()
		{
			var catalogue = JsonUtility.FromJson<Catalogue>(Resources.Load<TextAsset>("StoreCatalogue").text);
			AppStore.Initialize(catalogue.products);
		}

		public string ExoticCharOffer { get { return "offer_chars_1"; } }
		public string ExoticCharOffer2 { get { return "offer_chars_2"; } }
		public string ExoticCharOffer3 { get { return "offer_chars_3"; } }
		public string ExoticCharOffer4 { get { return "offer_chars_4"; } }
		public string ExoticCharOffer5 { get { return "offer_chars_5"; } }
		public string AzimovSkinWeaponOffer { get { return "offer_weapons_azimov"; } }
		public string CamouflageSkinWeaponOffer { get { return "offer_weapons_camouflage"; } }
		public string HohlomaSkinWeaponOffer { get { return "offer_weapons_hohloma"; } }
		public string CeltSkinWeaponOffer { get { return "offer_weapons_celt"; } }
		public string RedDragonSkinWeaponOffer { get { return "offer_weapons_red_dragon"; } }
		public string FireWolfSkinWeaponOffer { get { return "offer_weapons_fire_wolf"; } }
		public string SpecialOffer { get { return "offer_special"; } }

		/// <summary>
		/// A paid purchase is granted and handed to the screen it was bought on; an unpaid one
		/// changes nothing.
		/// </summary>
		public void BuyProductID(string productId)
		{
			AppStore.Purchase(productId, (id, paid) =>
			{
				if (paid)
				{
					Grant(id, true);
				}
			});
		}

		public string GetPrice(string productId, bool withCode)
		{
			var product = AppStore.GetProduct(productId);
			return product == null ? string.Empty : Format(product, product.price, withCode);
		}

		/// <summary>
		/// The items' prices added up, in the currency of the first priced item.
		/// </summary>
		public string GetItemsGroupPrice(List<IPurchaserItem> items, bool withCode)
		{
			StoreProduct first = null;
			double sum = 0;
			foreach (var item in items)
			{
				var product = AppStore.GetProduct(item.PurchaserID());
				if (product != null)
				{
					first = first ?? product;
					sum += product.price;
				}
			}
			return first == null ? string.Empty : Format(first, sum, withCode);
		}

		/// <summary>
		/// The crossed-out price of an offer that has no items to add up, as a plain number.
		/// </summary>
		public string GetFakePrice(string productId)
		{
			var product = AppStore.GetProduct(productId) as Product;
			return product == null ? string.Empty : Format(product, product.fakePrice, false);
		}

		/// <summary>
		/// Grants again what was bought for good (not the consumable packs).
		/// </summary>
		public void RestorePurchases()
		{
			AppStore.RestorePurchases(ids =>
			{
				foreach (var id in ids)
				{
					Grant(id, false);
				}
			});
		}

		private string Format(StoreProduct product, double price, bool withCode)
		{
			string text = price.ToString("0.00", CultureInfo.InvariantCulture);
			return withCode ? product.currencySymbol + text : text;
		}

		/// <summary>
		/// Adds the product's goods to the profile; any purchase also turns the ads off. What was
		/// just bought alone is put on, and its screen (or the offer window) takes it up.
		/// </summary>
		private void Grant(string productId, bool bought)
		{
			var data = Boot.Data;
			var product = (Product)AppStore.GetProduct(productId);
			var skin = data.Game.skins.Find(s => s.purchase_code == productId);
			var emodji = data.Game.emodjis.Find(e => e.purchase_code == productId);
			if (skin != null)
			{
				data.Profile.AddSkin(skin.name);
				if (bought)
				{
					data.SetSkin(skin.name);
					Boot.UIRoot.Skins.PurchaseCallBack();
				}
			}
			if (emodji != null)
			{
				data.Profile.AddEmodji(emodji.id);
				if (bought)
				{
					data.SetEmodji(emodji.id);
					Boot.UIRoot.Emodji.PurchaseCallBack();
				}
			}
			if (data.Weapons.HasWeaponSkinPurchaserData(productId))
			{
				var weaponSkin = data.Weapons.GetWeaponSkinPurchaserData(productId);
				data.Profile.AddWeaponSkin(weaponSkin.weapon.weaponID, weaponSkin.skin.SkinID);
				if (bought)
				{
					data.Profile.SetWeaponSkin(weaponSkin.weapon.weaponID, weaponSkin.skin.SkinID);
					Boot.UIRoot.WeaponSkins.PurchaseCallBack();
				}
			}
			product.skins.ForEach(data.Profile.AddSkin);
			if (product.weaponSkinSet != WeaponSkinData.WeaponOfferSet.Nonset)
			{
				data.Weapons.GetWeaponSkinsSet(product.weaponSkinSet).ForEach(s => data.Profile.AddWeaponSkin(s.weaponID, s.SkinID));
			}
			data.Profile.SetAds(true);
			data.AddMoney(product.money);
			Boot.Get<UIMenuMoney>().DisableAdsOff();
			if (bought && product.offer)
			{
				Boot.UIRoot.currentOffer.OfferPurchaseCallback();
			}
		}
	}
}
