/*
 * Sells consumable in-game items through the Reign in-app purchase API, driven by the flat
 * shopData table. Start turns each table row into a purchase ID, initializes the manager and
 * registers with PostMan. When initialization succeeds, createdCallback requests product info, and
 * productInfoCallback stores each store-formatted price under its button name. A PostMan message
 * naming a shop button starts a Buy. buyAppCallback then awards the item through ConsumeProduct,
 * which posts a reward message, and shows a result box. The waiting flag is set while a
 * product-info or buy request is pending.
 */
using UnityEngine;
using System.Collections;

public class PatteIAP : MsgReceiver {
	private const int BUTTON_NAME_INDEX = 0;
	private const int INFO_INDEX = 1;
	private const int PRODUCT_ID_INDEX = 2;
	private const int PRICE_INDEX = 3;
	private const int CURRENCY_INDEX = 4;

	// locals
	private bool waiting;

	/// <summary>
	/// One status line per purchase ID, indexed by the position Reign reports for that ID, so Start
	/// sizes it to the number of table rows.
	/// </summary>
	private string[] restoreInAppStatusText;
	
	
	private string formatedPriceText;

	/// <summary>
	/// Width of one shopData row; every lookup walks the table in steps of this size, so it must
	/// match the five columns per row.
	/// </summary>
	private int shopDataStep = 5;
	/// <summary>
	/// Rows of button name, display label, product ID, price string and currency symbol; the number
	/// before the first underscore of a product ID is the amount ConsumeProduct awards.
	/// </summary>
	private string[] shopData = {"shopLine1","1000 Gamble Coins","1000_gamble_coins2", "0.99","$",
		"shopLine2","2500 Gamble Coins","2500_gamble_coins", "1.99","$",
		"shopLine3","5000 Gamble Coins","5000_gamble_coins", "2.99","$",
		"shopLine4","25x Wild Bonus","25_wild_bonus", "0.99","$",
		"shopLine5","50x Wild Bonus","50_wild_bonus", "1.49","$",
		"shopLine6","10x Double Booster","10_double_booster", "0.99","$",
		"shopLine7","25x Double Booster","25_double_booster", "1.99","$",
	};

	private System.Collections.Generic.IDictionary<string, string> priceList = new System.Collections.Generic.Dictionary<string, string>();

	// Use this for initialization
	void Start () {
		// Kept across scene loads so the purchase callbacks and the price list outlive the scene
		// that created this object.
		DontDestroyOnLoad(gameObject);
		int size = shopData.Length / shopDataStep;
		Reign.InAppPurchaseID[] inAppIDs = new Reign.InAppPurchaseID[size];

		int index = 0;
		
		for (int i = 0; i < shopData.Length; i += shopDataStep) {
			string productId = shopData[i+2];
			string pReader = shopData[i+3];
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" +GetType() + " start......... " + index + " ....  pid = " + productId + " price " + pReader);
			decimal price = System.Convert.ToDecimal(pReader);
			string cur = shopData[i+4];
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" +GetType() + " start......... " + index + " ....  pid = " + productId + " price " + pReader + " priceNumber " + price + " cur " + cur);
			// IDs are built in table order, so the Nth ID matches the Nth row, which
			// buyAppCallback relies on when it reads a label by index.
			inAppIDs[index++] = new Reign.InAppPurchaseID(productId, price, cur, Reign.InAppPurchaseTypes.Consumable);
		}
		
		if (Debug.isDebugBuild)
			Debug.Log(name + "/" +GetType() + " inAppIDs.Length = " + inAppIDs.Length);
		restoreInAppStatusText = new string[inAppIDs.Length];
		
		// Set up initialization object
		Reign.InAppPurchaseDesc initDesc = new Reign.InAppPurchaseDesc();
		initDesc.Testing = false;
		initDesc.Editor_InAppIDs = inAppIDs;
		
		Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++ google iap ++++++++++++++++++++++++++++++++++++++++++++");
		initDesc.Android_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.GooglePlay;

		initDesc.Android_GooglePlay_InAppIDs = inAppIDs;
		
		initDesc.Android_GooglePlay_Base64Key = "YOUR_GOOGLE_PLAY_BASE64_KEY";
		
	
		// Initialize manager with callback method to be called when manager is ready
		Reign.InAppPurchaseManager.Init(initDesc, new Reign.InAppPurchaseCreatedCallbackMethod(createdCallback));

		// PostMan.Start must already have run, since Register adds to lists that Start creates.
		PostMan.Register (this);
	}

	/// <summary>
	/// The text before the first underscore is parsed as the amount, so "2500_gamble_coins" posts
	/// ShoppingGambleCoins with 2500 and "25_wild_bonus" posts ShoppingWildBonus with 25; an ID
	/// matching none of the substrings posts nothing.
	/// </summary>
	private void ConsumeProduct(string productId) {
		string value;
		int gambleCoins;
		
		if (productId.Contains("gamble_coins")) {
			value = productId.Substring(0, productId.IndexOf('_'));
			gambleCoins = System.Convert.ToInt32(value);
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" +GetType() + " consume product : " + productId + " gambleCoins = " + gambleCoins);
			PostMan.SendMessage("ShoppingGambleCoins", gambleCoins);
		}
		else if (productId.Contains("wild_bonus")) {
			value = productId.Substring(0, productId.IndexOf('_'));
			gambleCoins = System.Convert.ToInt32(value);
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" +GetType() + " consume product : " + productId + " wildBonus = " + gambleCoins);
			PostMan.SendMessage("ShoppingWildBonus", gambleCoins);
		}
		else if (productId.Contains("double_booster")) {
			value = productId.Substring(0, productId.IndexOf('_'));
			gambleCoins = System.Convert.ToInt32(value);
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" +GetType() + " consume product : " + productId + " doubleBooster = " + gambleCoins);
			PostMan.SendMessage("ShoppingDoubleBooster", gambleCoins);
		}
		else if (productId.Contains("tripple_booster")) {
			value = productId.Substring(0, productId.IndexOf('_'));
			gambleCoins = System.Convert.ToInt32(value);
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" +GetType() + " consume product : " + productId + " tripleBooster = " + gambleCoins);
			PostMan.SendMessage("ShoppingTripleBooster", gambleCoins);
		}
	}

	/// <summary>
	/// Linear scan over row starts; returns the product ID column of the first matching row, or
	/// null.
	/// </summary>
	private string GetProductIdByButtonName(string buttonName) {
		for (int i = 0; i < shopData.Length; i += shopDataStep) {
			if (Debug.isDebugBuild)
				Debug.Log(name + " get pid " + i + " name " + shopData[i] + "/" + buttonName + " idcount " + shopData.Length);
			if (shopData[i].Equals(buttonName)) {
				return shopData[i+2];
			}
		}
		return null;
	}

	private string GetButtonNameByProductId(string productId) {
		for (int i = 0; i < shopData.Length; i += shopDataStep) {
			if (shopData[i+2].Equals(productId)) {
				return shopData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null until productInfoCallback has stored a price for that button.
	/// </summary>
	public string GetPriceByButtonName(string buttonName) {
		if (priceList.ContainsKey(buttonName)) {
			return priceList[buttonName];
		} else {
			return null;
		}
	}
	
	private void GoShopping(string productId) {
		if (Debug.isDebugBuild)
			Debug.Log(name + "/" +GetType() + " go shopping for  ..... " + productId);
		waiting = true;
		Reign.InAppPurchaseManager.MainInAppAPI.Buy(productId, new Reign.InAppPurchaseBuyCallbackMethod(buyAppCallback));
	}
	
	private void createdCallback(bool succeeded) {
		if (Debug.isDebugBuild)
			Debug.Log("InAppPurchaseManager createdCallback: " + succeeded + " calling for product info: " + (succeeded && !waiting));
		// Product info is requested only after a successful initialization and while no request is
		// pending.
		if (succeeded && !waiting) {
			waiting = true;
			Reign.InAppPurchaseManager.MainInAppAPI.GetProductInfo(
		        new Reign.InAppPurchaseGetProductInfoCallbackMethod(productInfoCallback));
		}
	}
	
	private void productInfoCallback( Reign.InAppPurchaseInfo[] priceInfos, bool succeeded) {
		waiting = false;
		if (succeeded) {
			foreach (Reign.InAppPurchaseInfo pi in priceInfos) {
				string buttonName = GetButtonNameByProductId(pi.ID);
				// IDs without a table row are skipped; spaces are stripped, so "$ 0.99" is stored
				// as "$0.99".
				if (buttonName != null)
					priceList.Add(buttonName, pi.FormattedPrice.Replace(" ", string.Empty));
			}
		}
	}
	
	/// <summary>
	/// The message box keeps the generic failure text unless the purchase succeeded.
	/// </summary>
	private void buyAppCallback(string inAppID, bool succeeded) {
		waiting = false;
		int index = 0;
		index = Reign.InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
		string counterString = "There was a problem, please try later again.";
		// -1 means Reign does not know the ID, so no status slot is written.
		if (index != -1) {
			restoreInAppStatusText[index] = "Restore Status: " + inAppID + ": " + succeeded + " Index: " + index;
		}
		if (succeeded) { 
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" +GetType() + " buyAppCallback... succeeded : " + inAppID);
			// do consumable stuff here such as award the user with the items 
			// the user just purchased.
			ConsumeProduct(inAppID);
			// The label is column 1 of the row at the reported index, e.g. index 2 reads
			// shopData[11], "5000 Gamble Coins".
			counterString = "You just purchased " + shopData[index * shopDataStep + 1] + "!";
		} else {
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" +GetType() + " buyAppCallback... failed : " + inAppID);
		}
		Reign.MessageBoxManager.Show("Buy Status", counterString);
	}
	
	/// <summary>
	/// Records a restore result in the ID's status slot without awarding anything.
	/// </summary>
	private void restoreAppsCallback(string inAppID, bool succeeded) {
		waiting = false;
		int index = 0;
		index = Reign.InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
		if (index != -1) {
			restoreInAppStatusText[index] = "Restore Status: " + inAppID + ": " + succeeded + " Index: " + index;
			if (Debug.isDebugBuild)
				Debug.Log(restoreInAppStatusText[index]);
		}
	}
	
  void Update () {
	}

	/// <summary>
	/// Acts only on types containing "shopLine" but not "PriceInfo", and always returns false.
	/// </summary>
	public override bool OnMessage(Msg msg) {

		if (!msg.type.Contains ("shopLine"))
			return false;

		if (msg.type.Contains ("PriceInfo"))
			return false;
		
		if (Debug.isDebugBuild)
			Debug.Log(name + "/" +GetType() + " OnMessage: " + msg.type);

		// Drops the last two characters, so "shopLine3" followed by any two characters maps to row
		// shopLine3.
		string buttonName = msg.type.Substring (0, msg.type.Length - 2);

		string productId = GetProductIdByButtonName(buttonName);
		if (productId == null) {
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" +GetType() + " on Message ..... no product for " + msg.type + "/" + productId + "/" + buttonName);
			// An unknown button posts ShopFailed instead of starting a purchase.
			PostMan.SendMessage("ShopFailed");
			return false;
		}
		GoShopping (productId);
		return false;
	}
}
