// Stand-in for the platform app store (in-app billing) that the game's Purchaser talks to: a catalogue of products and prices; every purchase answers unpaid unless a test switched the store to paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
	// One catalogue entry, as the game's data gives it.
	[Serializable]
	public class StoreProduct
	{
		public string id;
		public double price;
		public string currencySymbol;
		public bool consumable;
	}

	public static class AppStore
	{
		private static readonly Dictionary<string, StoreProduct> catalogue = new Dictionary<string, StoreProduct>();
		private static readonly List<string> owned = new List<string>();
		private static bool paid;

		static AppStore()
		{
			EngineHost.Resetting += () =>
			{
				catalogue.Clear();
				owned.Clear();
				paid = false;
				IsInitialized = false;
			};
		}

		public static bool IsInitialized { get; private set; }

		public static void Initialize(IEnumerable<StoreProduct> products)
		{
			foreach (var product in products)
				catalogue[product.id] = product;
			IsInitialized = true;
		}

		// Null when the id is not in the catalogue.
		public static StoreProduct GetProduct(string productId)
		{
			StoreProduct product;
			return productId != null && catalogue.TryGetValue(productId, out product) ? product : null;
		}

		// Answers on the next frame with (productId, paid).
		public static void Purchase(string productId, Action<string, bool> onResult)
		{
			var product = GetProduct(productId);
			bool success = paid && IsInitialized && product != null;
			Debug.Log("Store: purchase " + productId + (success ? ": paid" : ": unpaid"));
			if (success && !product.consumable && !owned.Contains(productId))
				owned.Add(productId);
			NextFrame.Add(() => onResult(productId, success));
		}

		// Answers on the next frame with the non-consumable products bought earlier (none while unpaid).
		public static void RestorePurchases(Action<IList<string>> onRestored)
		{
			var restored = owned.ToArray();
			Debug.Log("Store: restore purchases: " + restored.Length);
			NextFrame.Add(() => onRestored(restored));
		}

		// TEST ONLY: makes later purchases answer paid (or unpaid again). Nothing in the game calls this.
		public static void SetPaidForTests(bool paidForTests)
		{
			paid = paidForTests;
		}
	}
}
