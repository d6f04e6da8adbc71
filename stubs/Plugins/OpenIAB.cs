// Stand-in for the OpenIAB billing plug-in, written from ManagerIAP's calls. No store is part of
// this project: it answers as a store does for a player who has bought nothing. Billing is
// supported, an inventory holds no purchase, a purchase fails and a consume fails. Each request is
// printed through Debug.Log.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OnePF
{
	public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

	public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

	public class Options
	{
		public bool checkInventory = true;
		public SearchStrategy storeSearchStrategy;
		public string[] availableStoreNames = new string[0];
		public string[] prefferedStoreNames = new string[0];
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase
	{
		public string Sku { get; }
		public string DeveloperPayload { get; }
		public int PurchaseState { get; }

		public Purchase(string sku, string developerPayload, int purchaseState)
		{
			Sku = sku;
			DeveloperPayload = developerPayload;
			PurchaseState = purchaseState;
		}
	}

	public class Inventory
	{
		readonly List<Purchase> purchases;
		internal Inventory(IEnumerable<Purchase> purchases) { this.purchases = purchases.ToList(); }
		public Purchase GetPurchase(string sku) { return purchases.FirstOrDefault(p => p.Sku == sku); }
	}

	public static class OpenIABEventManager
	{
		// A real store raises the success events; this stand-in never does.
#pragma warning disable CS0067
		public static event Action billingSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore CS0067

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void InventoryQueried(Inventory inventory) { queryInventorySucceededEvent?.Invoke(inventory); }
		internal static void PurchaseFailed(int code, string error) { purchaseFailedEvent?.Invoke(code, error); }
		internal static void ConsumeFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
	}

	public static class OpenIAB
	{
		// Google's billing response for an unavailable billing service.
		const int BILLING_UNAVAILABLE = 3;
		const string NO_STORE = "No store is reachable from this machine";

		public static void init(Options options)
		{
			Debug.Log("OpenIAB: init (" + string.Join(", ", options.availableStoreNames) + ")");
			OpenIABEventManager.BillingSupported();
		}

		public static void mapSku(string sku, string storeName, string storeSku) { Debug.Log("OpenIAB: map " + sku + " to " + storeName + "/" + storeSku); }

		public static void queryInventory()
		{
			Debug.Log("OpenIAB: query inventory");
			OpenIABEventManager.InventoryQueried(new Inventory(new Purchase[0]));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			Debug.Log("OpenIAB: purchase " + sku);
			OpenIABEventManager.PurchaseFailed(BILLING_UNAVAILABLE, NO_STORE);
		}

		public static void consumeProduct(Purchase purchase)
		{
			Debug.Log("OpenIAB: consume " + purchase.Sku);
			OpenIABEventManager.ConsumeFailed(NO_STORE);
		}

		public static void unbindService() { Debug.Log("OpenIAB: unbind"); }
	}
}
