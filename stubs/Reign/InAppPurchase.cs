// Stand-in for the ad / in-app purchase / store / message box plug-in (namespace Reign), not the
// plug-in. This file: in-app purchase. There is no store behind it: prices are the ones the game
// gave at Init, and a purchase never goes through (nobody pays), unless a test has called
// InAppPurchaseManager.ApproveNextPurchase() first. Only what the game's scripts call, plus that
// test hook. Callbacks run synchronously, inside the call that reports them.
using System.Globalization;
using UnityEngine;

namespace Reign
{
	public enum InAppPurchaseTypes { Consumable }
	public enum InAppPurchaseAPIs { GooglePlay }

	public delegate void InAppPurchaseCreatedCallbackMethod(bool succeeded);
	public delegate void InAppPurchaseGetProductInfoCallbackMethod(InAppPurchaseInfo[] priceInfos, bool succeeded);
	public delegate void InAppPurchaseBuyCallbackMethod(string inAppID, bool succeeded);

	/// <summary>A product as the game declares it: id, price, currency symbol, type.</summary>
	public class InAppPurchaseID
	{
		public string ID;
		public decimal Price;
		public string CurrencySymbol;
		public InAppPurchaseTypes Type;

		public InAppPurchaseID(string id, decimal price, string currencySymbol, InAppPurchaseTypes type)
		{
			ID = id;
			Price = price;
			CurrencySymbol = currencySymbol;
			Type = type;
		}
	}

	/// <summary>The store's answer about one product.</summary>
	public class InAppPurchaseInfo
	{
		public string ID;
		public string FormattedPrice;
	}

	public class InAppPurchaseDesc
	{
		public bool Testing;
		public InAppPurchaseID[] Editor_InAppIDs;
		public InAppPurchaseAPIs Android_InAppPurchaseAPI;
		public InAppPurchaseID[] Android_GooglePlay_InAppIDs;
		public string Android_GooglePlay_Base64Key;
	}

	/// <summary>The store for the products given at Init.</summary>
	public class InAppPurchaseAPI
	{
		private readonly InAppPurchaseID[] products;

		internal InAppPurchaseAPI(InAppPurchaseID[] products)
		{
			this.products = products;
		}

		/// <summary>Answers every product with its price formatted as currency symbol and price,
		/// e.g. "$0.99".</summary>
		public void GetProductInfo(InAppPurchaseGetProductInfoCallbackMethod callback)
		{
			InAppPurchaseInfo[] infos = new InAppPurchaseInfo[products.Length];
			for (int i = 0; i < products.Length; i++) {
				infos[i] = new InAppPurchaseInfo {
					ID = products[i].ID,
					FormattedPrice = products[i].CurrencySymbol
						+ products[i].Price.ToString(CultureInfo.InvariantCulture),
				};
			}
			if (callback != null) callback(infos, true);
		}

		/// <summary>The product's index in the list given at Init, or -1.</summary>
		public int GetAppIndexForAppID(string appID)
		{
			for (int i = 0; i < products.Length; i++) {
				if (products[i].ID == appID) return i;
			}
			return -1;
		}

		/// <summary>Answers unpaid: nobody pays this stand-in. Only after a test's
		/// InAppPurchaseManager.ApproveNextPurchase() does this one call succeed (for a known
		/// product).</summary>
		public void Buy(string appID, InAppPurchaseBuyCallbackMethod callback)
		{
			bool approved = InAppPurchaseManager.approveNextPurchase;
			InAppPurchaseManager.approveNextPurchase = false;
			bool succeeded = approved && GetAppIndexForAppID(appID) != -1;
			if (callback != null) callback(appID, succeeded);
		}
	}

	public static class InAppPurchaseManager
	{
		internal static bool approveNextPurchase;

		/// <summary>The store set up by the last Init.</summary>
		public static InAppPurchaseAPI MainInAppAPI;

		/// <summary>Keeps the products for this platform (Android: Android_GooglePlay_InAppIDs,
		/// elsewhere Editor_InAppIDs) as MainInAppAPI and reports whether there were any.</summary>
		public static void Init(InAppPurchaseDesc desc, InAppPurchaseCreatedCallbackMethod createdCallback)
		{
			InAppPurchaseID[] ids = Application.platform == RuntimePlatform.Android
				? desc.Android_GooglePlay_InAppIDs
				: desc.Editor_InAppIDs;
			MainInAppAPI = new InAppPurchaseAPI(ids ?? new InAppPurchaseID[0]);
			if (createdCallback != null) createdCallback(ids != null);
		}

		/// <summary>Test hook, called by no game script and not in a normal run: the next Buy (only
		/// that one) succeeds if its product is known, as if the player had paid. Nothing resets it
		/// but that Buy.</summary>
		public static void ApproveNextPurchase()
		{
			approveNextPurchase = true;
		}
	}
}
