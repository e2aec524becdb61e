// Stand-in for Prime31's Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). It answers unpaid: purchases fail unless a test's own call sets TestPaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase {
	public string productId { get; set; }
	public string developerPayload { get; set; }
}

public class GoogleSkuInfo {
	public string title { get; set; }
	public string price { get; set; }
	public string description { get; set; }
	public string productId { get; set; }
}

public class GoogleIABManager {
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	// Each callback reaches the handlers subscribed when it is delivered (next frame).
	internal static void BillingSupported() { ServiceCallbacks.Post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); }); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { ServiceCallbacks.Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }); }
	internal static void QueryInventoryFailed(string error) { ServiceCallbacks.Post(() => { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }); }
	internal static void PurchaseSucceeded(GooglePurchase purchase) { ServiceCallbacks.Post(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }); }
	internal static void PurchaseFailed(string sku) { ServiceCallbacks.Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(sku); }); }
	internal static void ConsumeSucceeded(GooglePurchase purchase) { ServiceCallbacks.Post(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }); }
	internal static void ConsumeFailed(string error) { ServiceCallbacks.Post(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }); }
}

public class GoogleIAB {
	// Test switch: only a test's own code sets it; then purchases are paid and owned until consumed.
	internal static bool TestPaid;
	internal static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	static bool bound;

	internal static void ResetState() {
		TestPaid = false;
		owned.Clear();
		bound = false;
	}

	/// <summary>
	/// The publicKey is ignored, so no purchase signature is checked, and billing is always
	/// reported supported, whereas the plug-in binds to Google Play and may report it unsupported.
	/// </summary>
	public static void init(string publicKey) {
		Debug.Log("GoogleIAB stand-in: billing service bound");
		bound = true;
		GoogleIABManager.BillingSupported();
	}

	public static void unbindService() {
		Debug.Log("GoogleIAB stand-in: billing service unbound");
		bound = false;
	}

	public static void queryInventory(string[] skus) {
		if (!bound) {
			GoogleIABManager.QueryInventoryFailed("Billing service is not bound.");
			return;
		}
		// No store catalogue here: each SKU asked for is answered by its id, without a price.
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			infos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = string.Empty, price = string.Empty });
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(owned), infos);
	}

	/// <summary>
	/// Instead of Google Play's purchase screen, this stub fails every purchase unless TestPaid is
	/// set, and also fails when the SKU is already owned.
	/// </summary>
	public static void purchaseProduct(string sku) {
		if (!bound || !TestPaid || owned.Exists(p => p.productId == sku)) {
			Debug.Log("GoogleIAB stand-in: purchase of " + sku + " not paid");
			GoogleIABManager.PurchaseFailed(sku);
			return;
		}
		GooglePurchase purchase = new GooglePurchase { productId = sku, developerPayload = string.Empty };
		owned.Add(purchase);
		Debug.Log("GoogleIAB stand-in: purchase of " + sku + " paid (test)");
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku) {
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null) {
			GoogleIABManager.ConsumeFailed("Item not owned: " + sku);
			return;
		}
		owned.Remove(purchase);
		GoogleIABManager.ConsumeSucceeded(purchase);
	}
}
