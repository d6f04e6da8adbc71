/*
 * Drives in-app purchasing of one upgrade SKU through OpenIAB on Android, as a scene singleton.
 * Start registers the OpenIAB event handlers, configures the Google store and calls init. Billing
 * support then triggers an inventory query, and its result is cached in inventoryIAB, which
 * purchase, restore and consume all read. Each purchase carries a developer payload saved in
 * ObscuredPrefs, which the success handler checks against the store's reply before unlocking the
 * edition and removing ads. Native alerts go through a plugin object created only on Android.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using OnePF;

public class ManagerIAP : MonoBehaviour {
	#region singleton
	private static ManagerIAP _instance;
	/// <summary>
	/// Set by the first instance's Start; later instances destroy their GameObject, so this keeps
	/// pointing at the first one.
	/// </summary>
	public static ManagerIAP instance { get { return _instance; } }
	#endregion
	#region SKUs
	public const string SKU_PLUS_EDITION = "plus_edition";
	#endregion

	/// <summary>
	/// Only this PurchaseState counts as owned on restore, so any other state falls through to the
	/// canceled-or-refunded alert.
	/// </summary>
	private const int PURCHASE_STATE_PURCHASED = 0;
	/// <summary>
	/// An OnPurchaseFailed code equal to this shows a prompt to use Restore instead of the store's
	/// error text.
	/// </summary>
	private const int BILLING_RESPONSE_ITEM_ALREADY_OWNED = 7;

	/// <summary>
	/// Stays null outside Android, so every alert call is guarded and skipped there.
	/// </summary>
	private AndroidJavaObject plugin;
	/// <summary>
	/// Null before the first query succeeds or after a failed one; restore and consume then return
	/// early.
	/// </summary>
	private Inventory inventoryIAB;
	/// <summary>
	/// True from starting a purchase or consume until its matching success or failure event clears
	/// it, so repeated taps are ignored.
	/// </summary>
	private bool isProcessing;

	public MainUI_PanelMenu mainUI_panelMenu;

	#region funcs
	public void zPurchaseProduct(string sku) {
		if (isProcessing) {
			return;
		}

		// The saved payload is reused when the cached inventory already holds this SKU; otherwise
		// a new one is built and saved before purchasing, because OnPurchaseSucceeded reads it
		// back to verify the reply.
		string devPayload = ObscuredPrefs.GetString(MyStringKey.save_payloadPlusEdition, "Fresh");
		if (inventoryIAB == null ||
			(inventoryIAB != null && inventoryIAB.GetPurchase(sku) == null)) {
				int randInt = UnityEngine.Random.Range(0, 444444444);
			// E.g. device model M, SKU plus_edition and 1234 give
			// "M_GOH!_plus_edition_Payload:1234".
			devPayload = SystemInfo.deviceModel+"_GOH!_"+sku+"_"+"Payload:"+randInt.ToString("D");
			ObscuredPrefs.SetString(MyStringKey.save_payloadPlusEdition, devPayload);
		}

		isProcessing = true;
		OpenIAB.purchaseProduct(sku, devPayload);
	}

	/// <summary>
	/// Works only from the cached inventory and never queries the store, so it does nothing until a
	/// query has succeeded.
	/// </summary>
	public void zRestoreProduct(string sku) {
		if (inventoryIAB == null) {
			return;
		}

		Purchase purchase = inventoryIAB.GetPurchase(sku);
		if (purchase != null && purchase.PurchaseState == PURCHASE_STATE_PURCHASED) {
			handleValidPurchase();
			mainUI_panelMenu.showIAP_Popup("Your transaction has been successfully restored.");
		} else {
			if (purchase == null) {
				if (plugin != null) {
					plugin.Call("showAlertOk","Empty","No Purchase history found. Please check if you are using the same account that was used when you made the purchase. Or change to other account and try purchasing (you don't need to complete the purchase), and then, change back to your original account and try it again.","Ok",string.Empty,string.Empty);
				}
			} else {
				if (plugin != null) {
					plugin.Call("showAlertOk","Invalid Purchase","Cannot restore a canceled or refunded item.","Ok",string.Empty,string.Empty);
				}
			}
		}
	}

	/// <summary>
	/// Starts only when the cached inventory holds a purchase for the SKU; otherwise isProcessing
	/// stays false.
	/// </summary>
	public void zConsumeProduct(string sku) {
		if (isProcessing || inventoryIAB == null) {
			return;
		}

		Purchase purchase = inventoryIAB.GetPurchase(sku);
		if (purchase != null) {
			isProcessing = true;
			OpenIAB.consumeProduct(purchase);
		}
	}

	/// <summary>
	/// Exact, case-sensitive comparison with the payload saved by zPurchaseProduct; "Huh?" is used
	/// only when none is saved.
	/// </summary>
	bool verifyDeveloperPayload(string developerPayload) {
		string devPayload = ObscuredPrefs.GetString(MyStringKey.save_payloadPlusEdition, "Huh?");

		if (string.Equals(devPayload, developerPayload)) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Shared by purchase and restore: stores a fixed marker under save_isPlusEdition, then removes
	/// ads.
	/// </summary>
	void handleValidPurchase() {
		ObscuredPrefs.SetString(MyStringKey.save_isPlusEdition,"1^*)$ad$4Dj9_llIIlllIllIIl34S");
		SuperManagerAds.instance.destroyAllAds();
	}
	#endregion
	#region mgrEvents

	/// <summary>
	/// With checkInventory off in the options, this query is what fills inventoryIAB after
	/// connecting.
	/// </summary>
	void OnBillingSupported() {
		OpenIAB.queryInventory();
	}
	
	
	void OnQueryInventorySucceeded(Inventory inventory) {
		inventoryIAB = inventory;
	}

	/// <summary>
	/// Also makes the next purchase build a new payload, since the cached-purchase check sees no
	/// inventory.
	/// </summary>
	void OnQueryInventoryFailed(string error) {
		inventoryIAB = null;
	}
	
	void OnPurchaseSucceeded(Purchase purchase) {
		// Cleared and re-queried first, so both happen even when the payload check rejects the
		// purchase.
		isProcessing = false;
		OpenIAB.queryInventory();

		// Skipped in the editor. A mismatch consumes the purchase instead of unlocking it;
		// zConsumeProduct isn't blocked because isProcessing was just cleared.
		if (!Application.isEditor && !verifyDeveloperPayload(purchase.DeveloperPayload)) {
			if (plugin != null) {
				plugin.Call("showAlertOk","Invalid Purchase","There's a problem from your purchase. A virus or inappropriate app might have caused this.","Ok",string.Empty,string.Empty);
			}
			zConsumeProduct(purchase.Sku);
			return;
		}

		// Other SKUs pass verification with no effect.
		if (purchase.Sku == SKU_PLUS_EDITION) {
			Debug.Log("Thank you for purchasing +Edition!");
			handleValidPurchase();
			mainUI_panelMenu.showIAP_Popup("You have successfully purchased +Edition. Thank you <3");
		}
	}
	
	void OnPurchaseFailed(int errorCode, string error) {
		isProcessing = false;

		if (plugin != null) {
			if (errorCode == BILLING_RESPONSE_ITEM_ALREADY_OWNED) {
				plugin.Call("showAlertOk","Purchase failed","You already purchased the item. Press Restore button to retrieve the item.","Ok",string.Empty,string.Empty);
			} else {
				plugin.Call("showAlertOk","Purchase failed",error+".","Ok",string.Empty,string.Empty);
			}
		}
	}
	
	void OnConsumeSucceeded(Purchase purchase) {
		isProcessing = false;
		OpenIAB.queryInventory();
	}
	
	void OnConsumeFailed(string error) {
		isProcessing = false;
	}
	#endregion
	private void Start () {
		// Duplicates destroy their GameObject before subscribing to any events.
		if (_instance == null) {
			_instance = this;

			if (Application.platform == RuntimePlatform.Android) {
				AndroidJavaClass pluginClass = new AndroidJavaClass("com.ralletor.android_api_pack.API_Pack");
				plugin = pluginClass.CallStatic<AndroidJavaObject>("Instance");
			}

			// setup events
			OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
			OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
			OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
			OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
			OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
			OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceeded;
			OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailed;

			// map all store skus to the one that we use
			OpenIAB.mapSku(SKU_PLUS_EDITION, OpenIAB_Android.STORE_GOOGLE, SKU_PLUS_EDITION);

			// setup options
			Options options = new Options();
			options.checkInventory = false; // Does not check inventory when there's no purchase flow (e.g., just connecting) to the market.
			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			options.availableStoreNames = new string[]{OpenIAB_Android.STORE_GOOGLE};
			options.prefferedStoreNames = new string[]{OpenIAB_Android.STORE_GOOGLE};
			options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;

			// tell OpenIAB where to obtain base64-encoded public encryption key required for IAB.
			string pieceKey = "GOOGLE_PLAY_PUBLIC_KEY_PART_2";
			string part1 = "GOOGLE_PLAY_PUBLIC_KEY_PART_1";
			string part5 = "GOOGLE_PLAY_PUBLIC_KEY_PART_3";
			string part7 = "GOOGLE_PLAY_PUBLIC_KEY_PART_4";

			// Parts are joined in the order part1, pieceKey, part5, part7.
			options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, part1+pieceKey+part5+part7);

			// prepare OpenIAB
			OpenIAB.init(options);
		} else {
			Destroy(gameObject);
		}
	}
	
	void OnDestroy() {
		// Unbinds billing and removes every handler added in Start so events stop reaching a
		// destroyed object.
		OpenIAB.unbindService();
		
		// remove events on destroy
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
		OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumeSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumeFailed;
	}
}
