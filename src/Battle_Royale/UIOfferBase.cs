/*
 * Shows one purchasable offer popup and holds the catalogue of offers behind it. A static
 * dictionary maps each OfferType to one shared IOffer object that supplies the store product, the
 * old and new price strings, the savings figure, the message and whether the offer still applies.
 * On spawn the popup picks its entry by the serialized offerType, fills its texts and wires the
 * buy button to that entry. Closing unhooks the language event and destroys the popup, and
 * UpdateOffersActuality walks the same dictionary to revoke access to stale offers before saving.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIOfferBase : BaseObj
	{
		public enum OfferType
		{
			CharOffer,
			AzimovWeaponOffer,
			CamouflageWeaponOffer,
			HohlomaWeaponOffer,
			SpecialOffer,
			CharOffer2,
			CharOffer3,
			CharOffer4,
			CeltWeaponOffer,
			RedDragonWeaponOffer,
			FireWolfWeaponOffer,
			CharOffer5,
		}
		
		/// <summary>
		/// Every OfferType value has exactly one entry, so the offers[offerType] lookups in this
		/// class find a key for any enum value; each entry is one instance shared by every popup of
		/// that type.
		/// </summary>
		public static Dictionary<OfferType, IOffer> offers = new Dictionary<OfferType, IOffer>
		{
			{
				OfferType.CharOffer,
				new CharOffer()
			},
			{
				OfferType.AzimovWeaponOffer,
				new AzimovWeaponSkinsOffer()
			},
			{
				OfferType.CamouflageWeaponOffer,
				new CamouflageWeaponSkinsOffer()
			},
			{
				OfferType.HohlomaWeaponOffer,
				new HohlomaWeaponSkinsOffer()
			},
			{
				OfferType.SpecialOffer,
				new SpecialOffer()
			},
			{
				OfferType.CharOffer2,
				new CharOffer2()
			},
			{
				OfferType.CharOffer3,
				new CharOffer3()
			},
			{
				OfferType.CharOffer4,
				new CharOffer4()
			},
			{
				OfferType.CeltWeaponOffer,
				new CeltWeaponSkinsOffer()
			},
			{
				OfferType.RedDragonWeaponOffer,
				new RedDragonWeaponSkinsOffer()
			},
			{
				OfferType.FireWolfWeaponOffer,
				new FireWolfWeaponSkinsOffer()
			},
			{
				OfferType.CharOffer5,
				new CharOffer5()
			},
		};
		
		/// <summary>
		/// Only ever revokes access (sets it false) for offers whose IsActualOffer is false; it
		/// never grants access back, and it saves to PlayFab once after the loop even if nothing
		/// changed.
		/// </summary>
		public static void UpdateOffersActuality()
		{
			foreach (var offer in offers)
			{
				if (!offer.Value.IsActualOffer())
				{
					Boot.Data.Profile.SetOfferAccess(offer.Key, false);
				}
			}

			Boot.Data.SavePlayFab();
		}
		
		[SerializeField]
		private Text header;
		[SerializeField]
		private Text message;
		[SerializeField]
		private Text oldPrice;
		[SerializeField]
		private Text price;
		[SerializeField]
		private ButtonAdvanced buyButton;
		[SerializeField]
		private ButtonAdvanced closeButton;
		[SerializeField]
		private OfferType offerType;
		
		protected override void OnSpawn()
		{
			// Unhooking before hooking keeps a respawned popup from getting a second handler on
			// the same button or event.
			SetEnabled(true);
			
			closeButton.OnClick -= Close;
			closeButton.OnClick += Close;

			InitLocalization();

			Boot.Localization.OnLanguageChanged -= InitLocalization;
			Boot.Localization.OnLanguageChanged += InitLocalization;

			// The handler is a method of the shared dictionary instance, so removing it matches
			// the earlier subscription from the same entry.
			buyButton.OnClick -= offers[offerType].OnButtonClick;
			buyButton.OnClick += offers[offerType].OnButtonClick;

			// Prices are filled here with the currency code, using the IOffer default of withCode
			// = true.
			oldPrice.text = offers[offerType].GetOldPrice();
			price.text = offers[offerType].GetPrice();
		}

		public void OfferPurchaseCallback()
		{
			// Closes the same way as the close button, passing null because no button triggered
			// it.
			Close(null);
		}
		
		private void Close(ButtonAdvanced button)
		{
			// Unhooking first stops later language changes from calling InitLocalization on this
			// destroyed popup.
			Boot.Localization.OnLanguageChanged -= InitLocalization;
			
			Boot.UIRoot.currentOffer = null;
			// Unity performs Destroy at the end of the frame, after which the collection and
			// unused-asset unload can reclaim the popup.
			Destroy(this.gameObject);
			
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}

		private void InitLocalization()
		{
			header.text = Boot.Localization.Get("stock");
			// Builds three lines; the literal "400" in the localized benefit text is replaced by
			// the offer's Benefit figure, and an offer with an empty message leaves a trailing
			// newline.
			message.text = Boot.Localization.Get("specialOffer") + "\n" + Boot.Localization.Get("benefit").Replace("400", offers[offerType].Benefit()) + "\n" + offers[offerType].OfferMessage();
		}
		
		private void OnCharButtonClick()
		{
			Boot.Purchaser.BuyProductID("com.zalrarel.battlegroundroyale.starter_pack");
		}

		/// <summary>
		/// Offer for a bundle of three character skins, priced against buying those skins one by
		/// one.
		/// </summary>
		private class CharOffer : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				List<IPurchaserItem> items = new List<IPurchaserItem>();
				// The old price is the group price of these three skins as separate items.
				items.Add(Boot.Data.Game.GetSkin("SteelMan"));
				items.Add(Boot.Data.Game.GetSkin("T99"));
				items.Add(Boot.Data.Game.GetSkin("Tachus F"));
				
				return Boot.Purchaser.GetItemsGroupPrice(items, withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.ExoticCharOffer;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_exotic_char_message");
			}

			/// <summary>
			/// Asks for both prices without the currency code, then gives the old price as a
			/// percentage of the new one; e.g. 10 and 4 give 10 / 4 * 100 = 250. A string that does
			/// not parse leaves its value 0, so an unparsed old price yields "0".
			/// </summary>
			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				// A new price of zero or one that does not parse returns "0" instead of dividing
				// by zero.
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				// The offer still applies while the profile lacks at least one of the three skins;
				// owning only some of them keeps it shown.
				return !(Boot.Data.Profile.HasSkin("SteelMan") && Boot.Data.Profile.HasSkin("T99") && Boot.Data.Profile.HasSkin("Tachus F"));
			}
		}

		/// <summary>
		/// Same pattern as CharOffer, for a different three-skin bundle and store product.
		/// </summary>
		private class CharOffer2 : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				List<IPurchaserItem> items = new List<IPurchaserItem>();
				items.Add(Boot.Data.Game.GetSkin("James-711"));
				items.Add(Boot.Data.Game.GetSkin("RockGuy"));
				items.Add(Boot.Data.Game.GetSkin("RoboMan"));
				
				return Boot.Purchaser.GetItemsGroupPrice(items, withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.ExoticCharOffer2;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_exotic_char_message");
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				// decimal Math.Round with zero digits rounds midpoints to even, so 0.99 against
				// 0.4 gives 247.5, which becomes 248.
				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				return !(Boot.Data.Profile.HasSkin("James-711") && Boot.Data.Profile.HasSkin("RockGuy") && Boot.Data.Profile.HasSkin("RoboMan"));
			}
		}

		/// <summary>
		/// Character bundle of only two skins; its old price and actuality check cover just those
		/// two.
		/// </summary>
		private class CharOffer3 : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				List<IPurchaserItem> items = new List<IPurchaserItem>();
				items.Add(Boot.Data.Game.GetSkin("Metro"));
				items.Add(Boot.Data.Game.GetSkin("StalkerDolg"));
				
				return Boot.Purchaser.GetItemsGroupPrice(items, withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.ExoticCharOffer3;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_exotic_char_message");
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				// Returns false only once both skins are owned.
				return !(Boot.Data.Profile.HasSkin("Metro") && Boot.Data.Profile.HasSkin("StalkerDolg"));
			}
		}

		/// <summary>
		/// Three-skin character bundle like CharOffer, with its own product id.
		/// </summary>
		private class CharOffer4 : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				List<IPurchaserItem> items = new List<IPurchaserItem>();
				items.Add(Boot.Data.Game.GetSkin("Jnec"));
				items.Add(Boot.Data.Game.GetSkin("Makri"));
				items.Add(Boot.Data.Game.GetSkin("Soldier88"));
				
				return Boot.Purchaser.GetItemsGroupPrice(items, withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.ExoticCharOffer4;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_exotic_char_message");
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				// Returns false only when all three listed skins are in the profile.
				return !(Boot.Data.Profile.HasSkin("Jnec") && Boot.Data.Profile.HasSkin("Makri") && Boot.Data.Profile.HasSkin("Soldier88"));
			}
		}
		
		/// <summary>
		/// Offer for the Azimov weapon skin set, priced against the set's skins bought one by one.
		/// </summary>
		private class AzimovWeaponSkinsOffer : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				// OfType keeps only the set members that implement IPurchaserItem, and it drops
				// nulls, so the group price covers just those.
				return Boot.Purchaser.GetItemsGroupPrice(Boot.Data.Weapons.GetWeaponSkinsSet(WeaponSkinData.WeaponOfferSet.Azimov).OfType<IPurchaserItem>().ToList(), withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.AzimovSkinWeaponOffer;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_azimov_weapon_skin_message");
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				// Whether the offer still applies is decided entirely by the weapons data for this
				// set.
				return Boot.Data.Weapons.CheckActualWeaponSkinsSetOffer(WeaponSkinData.WeaponOfferSet.Azimov);
			}
		}
		
		/// <summary>
		/// Same weapon-set pattern as the Azimov offer, for the Camouflage set.
		/// </summary>
		private class CamouflageWeaponSkinsOffer : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetItemsGroupPrice(Boot.Data.Weapons.GetWeaponSkinsSet(WeaponSkinData.WeaponOfferSet.Camouflage).OfType<IPurchaserItem>().ToList(), withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.CamouflageSkinWeaponOffer;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_camouflage_weapon_skin_message");
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				// Same ratio as the other offers: an old price of 6 against a new price of 3 gives
				// "200".
				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				return Boot.Data.Weapons.CheckActualWeaponSkinsSetOffer(WeaponSkinData.WeaponOfferSet.Camouflage);
			}
		}
		
		/// <summary>
		/// Weapon-set offer for the Hohloma set; its old price, product and actuality all key off
		/// that set.
		/// </summary>
		private class HohlomaWeaponSkinsOffer : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetItemsGroupPrice(Boot.Data.Weapons.GetWeaponSkinsSet(WeaponSkinData.WeaponOfferSet.Hohloma).OfType<IPurchaserItem>().ToList(), withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.HohlomaSkinWeaponOffer;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_hohloma_weapon_skin_message");
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				return Boot.Data.Weapons.CheckActualWeaponSkinsSetOffer(WeaponSkinData.WeaponOfferSet.Hohloma);
			}
		}

		/// <summary>
		/// Single-product offer with no item list behind it.
		/// </summary>
		private class SpecialOffer : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				// The old price comes from GetFakePrice for the same product, and withCode is not
				// passed through, so Benefit parses whatever string this returns.
				return Boot.Purchaser.GetFakePrice(ProductID());
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.SpecialOffer;
			}
			
			public string OfferMessage()
			{
				// The empty message leaves only the header and benefit lines in the popup text.
				return string.Empty;
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				// Always applies, so UpdateOffersActuality never revokes its access.
				return true;
			}
		}
		
		/// <summary>
		/// Weapon-set offer for the Celt set.
		/// </summary>
		private class CeltWeaponSkinsOffer : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetItemsGroupPrice(Boot.Data.Weapons.GetWeaponSkinsSet(WeaponSkinData.WeaponOfferSet.Celt).OfType<IPurchaserItem>().ToList(), withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.CeltSkinWeaponOffer;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_celt_weapon_skin_message");
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				return Boot.Data.Weapons.CheckActualWeaponSkinsSetOffer(WeaponSkinData.WeaponOfferSet.Celt);
			}
		}
		
		/// <summary>
		/// Weapon-set offer for the RedDragon set.
		/// </summary>
		private class RedDragonWeaponSkinsOffer : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetItemsGroupPrice(Boot.Data.Weapons.GetWeaponSkinsSet(WeaponSkinData.WeaponOfferSet.RedDragon).OfType<IPurchaserItem>().ToList(), withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.RedDragonSkinWeaponOffer;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_red_dragon_weapon_skin_message");
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				// If the old price does not parse but the new one does, this gives 0 / newPrice *
				// 100 = "0".
				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				return Boot.Data.Weapons.CheckActualWeaponSkinsSetOffer(WeaponSkinData.WeaponOfferSet.RedDragon);
			}
		}
		
		/// <summary>
		/// Weapon-set offer for the FireWolf set.
		/// </summary>
		private class FireWolfWeaponSkinsOffer : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetItemsGroupPrice(Boot.Data.Weapons.GetWeaponSkinsSet(WeaponSkinData.WeaponOfferSet.FireWolf).OfType<IPurchaserItem>().ToList(), withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.FireWolfSkinWeaponOffer;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_fire_wolf_weapon_skin_message");
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				return Boot.Data.Weapons.CheckActualWeaponSkinsSetOffer(WeaponSkinData.WeaponOfferSet.FireWolf);
			}
		}
		
		/// <summary>
		/// Three-skin character bundle like CharOffer, with its own three skins and product id.
		/// </summary>
		private class CharOffer5 : IOffer
		{
			public void OnButtonClick(ButtonAdvanced button)
			{
				Boot.Purchaser.BuyProductID(ProductID());
			}

			public string GetOldPrice(bool withCode = true)
			{
				List<IPurchaserItem> items = new List<IPurchaserItem>();
				items.Add(Boot.Data.Game.GetSkin("FutureSoldier_1"));
				items.Add(Boot.Data.Game.GetSkin("FutureSoldier_2"));
				items.Add(Boot.Data.Game.GetSkin("FutureSoldier_3"));
				
				return Boot.Purchaser.GetItemsGroupPrice(items, withCode);
			}
			
			public string GetPrice(bool withCode = true)
			{
				return Boot.Purchaser.GetPrice(ProductID(), withCode);
			}
			
			public string ProductID()
			{
				return Boot.Purchaser.ExoticCharOffer5;
			}
			
			public string OfferMessage()
			{
				return Boot.Localization.Get("offer_exotic_char_message");
			}

			public string Benefit()
			{
				decimal.TryParse(GetOldPrice(false), out var oldPrice);
				decimal.TryParse(GetPrice(false), out var newPrice);
				
				if (newPrice == 0)
				{
					return 0.ToString();
				}

				return System.Math.Round(oldPrice / newPrice * 100, 0).ToString();
			}

			public bool IsActualOffer()
			{
				// Stays applicable until all three of these skins are owned.
				return !(Boot.Data.Profile.HasSkin("FutureSoldier_1") && Boot.Data.Profile.HasSkin("FutureSoldier_2") && Boot.Data.Profile.HasSkin("FutureSoldier_3"));
			}
		}

		/// <summary>
		/// Contract each offer fulfils for the popup and for UpdateOffersActuality; withCode
		/// defaults to true for display, and Benefit implementations call the price methods with
		/// false before parsing.
		/// </summary>
		public interface IOffer
		{
			void OnButtonClick(ButtonAdvanced button);

			string GetOldPrice(bool withCode = true);

			string GetPrice(bool withCode = true);
			
			string ProductID();

			string OfferMessage();

			string Benefit();

			bool IsActualOffer();
		}
	}
}
