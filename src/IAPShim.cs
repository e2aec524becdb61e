using System;
using System.Collections.Generic;
using UnityEngine;

// Google and Amazon have very different ways of displaying and working with products within the game.
// This class was created to make them more homogenous.
// It defines a class called "GenericIAPProduct" where it does so.
public class GenericIAPProduct : IComparable {
    public string productIdentifier;
    public string title;
    public string description;
    public string price;
    public string currencySymbol;
    public string formattedPrice;
    public int SortOrder;
    public int LootAmount;
    public IAPItem.IAPType LootItemType;
    public IAPItem OriginalItem;

    /// <summary>
    /// Orders only by SortOrder. Comparing with any other type throws, so a list mixed with other
    /// types cannot be sorted.
    /// </summary>
    public int CompareTo(object obj) {
        if (obj is GenericIAPProduct) {
            GenericIAPProduct thatGeneric = (GenericIAPProduct)obj;
            return this.SortOrder.CompareTo(thatGeneric.SortOrder);
        }
        throw new ArgumentException("object is not a GenericIAPProduct");
    }
}

// Instead of using IAPs for a particular platform, any non-platform specific mechanisms (amazon/google
// should be accessed through this class.
// Any non-platform IAPs, such as certain bundles (see IAPBundleItem for more detail) usually are handled
// in the platform-specific solution, but no platform is used at all.
public class IAPShim : MonoBehaviour {

    // Android = Google play
    public enum IAPMechanism {
        None,
        GooglePlay,
        Amazon,

        iOS,
        Facebook
    }

    /// <summary>
    /// False until Google Play reports billing support. For every other mechanism, CanMakePurchases
    /// ignores it.
    /// </summary>
    private bool CanPurchase;
    public static IAPShim SharedInstance;
    public IAPMechanism Mechanism;
    private List<AmazonItem> _products;
    private List<GoogleSkuInfo> _googleProducts; 

    private List<GenericIAPProduct> _genericProducts = new List<GenericIAPProduct>();

    /// <summary>
    /// Handed to GoogleIAB.init in Start.
    /// </summary>
    private string googlePublicKey =
"YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    /// <summary>
    /// Handlers are attached on each enable and detached in OnDisable. Mechanism must not change
    /// while enabled, because OnDisable only detaches when it is still GooglePlay.
    /// </summary>
    void OnEnable() {
        Log("IAP: Shim Enabled -- Mechanism: " + Mechanism);
        if (Mechanism == IAPMechanism.GooglePlay) {
            Log("Setting events for GoogleIAB");
            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        }
    }
 
    void Awake() {
        IAPShim.SharedInstance = this;
        Log("IAP: Awake");
    }

	// Use this for initialization
	void Start () {
		Log("IAP: Start");
        // Purchases stay blocked until billingSupportedEvent arrives after init.
        CanPurchase = false;

		Log("ANDROID: " + Mechanism);

		if (Mechanism == IAPMechanism.GooglePlay) {
            Log("GoogleIAB Init");
            // Init starts the chain: billingSupportedEvent, then QueryInventory, then
            // queryInventorySucceededEvent, which rebuilds products and replays owned purchases.
            GoogleIAB.init(googlePublicKey);
		}
	}
	
	void OnDisable() {
        if (Mechanism == IAPMechanism.GooglePlay) {
            Log("GoogleIAB: Remove event callbacks");
            // Remove all event handlers
            GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
            GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        }
	}

    public bool CanMakePurchases() {
        if (Mechanism == IAPMechanism.GooglePlay) {
            // Must wait for billing to be enabled for this
            return CanPurchase;
        }
        return true;	// Simulator and Amazon return true, always
    }

	void OnApplicationQuit() {
        if (Mechanism == IAPMechanism.GooglePlay) {
            // Unbinds the billing service on quit, for Google Play only.
            GoogleIAB.unbindService();
            Log("GoogleIAB: unbind service");
        }
	}

    /// <summary>
    /// This function attempts to convert all *.products from Google (_googleProducts) or Amazon (_products)
    /// to an IAPItem used in the game.  Always run after SetupShim is called with the store-specific
    /// inventory.  This involves putting all the relevant products, regardless of platform, in an IAPItem.
    /// </summary>
    public void ConvertProductsToGeneric() {
        Log("IAP: ConvertProductsToGeneric");
        // Cleared first so that each inventory result replaces the list instead of appending to
        // it.
        _genericProducts.Clear();

        if (Mechanism == IAPMechanism.GooglePlay) {
            foreach (GoogleSkuInfo skuInfo in _googleProducts) {
                Log("got back product [" + skuInfo.productId + "]");
                GenericIAPProduct newProduct = new GenericIAPProduct();
                newProduct.description = skuInfo.description;
                newProduct.price = skuInfo.price;
                newProduct.formattedPrice = skuInfo.price;
                newProduct.title = skuInfo.title;
                newProduct.productIdentifier = skuInfo.productId;
                // Added before matching. A SKU with no matching item keeps a null OriginalItem and
                // SortOrder 0.
                _genericProducts.Add(newProduct);

                // Social and offer-wall loot entries are skipped here. They are added once, with
                // no platform, at the end.
                foreach (LootIAPItem item in StoreManager.SharedInstance.LootIAPItems) {
                    if (item.LootItemType == IAPItem.IAPType.LikeFacebook || item.LootItemType == IAPItem.IAPType.FollowTwitter || item.LootItemType == IAPItem.IAPType.OfferWall)
                        continue;
                    // When several items share a product id, the last match wins. NonLootIAPItems
                    // are scanned after LootIAPItems, so they override them.
                    if (item.LootItemType == IAPItem.IAPType.Android && item.Identifier == skuInfo.productId) {
                        newProduct.SortOrder = item.SortOrder;
                        newProduct.LootAmount = item.LootAmount;
                        newProduct.LootItemType = item.LootItemType;
                        newProduct.OriginalItem = item;
                    }
                }

                foreach (IAPItem item in StoreManager.SharedInstance.NonLootIAPItems) {
                    if (item.LootItemType == IAPItem.IAPType.Android && item.Identifier == skuInfo.productId) {
                        newProduct.SortOrder = item.SortOrder;
                        newProduct.LootItemType = item.LootItemType;
                        newProduct.OriginalItem = item;
                    }
                }
            }
        }

        // The Amazon branch matches by identifier alone, whatever the item type.
        if (Mechanism == IAPMechanism.Amazon) {
            foreach (AmazonItem product in _products) {
                GenericIAPProduct newProduct = new GenericIAPProduct();
                newProduct.description = product.description;
                newProduct.price = product.price;
                newProduct.productIdentifier = product.sku;
                newProduct.formattedPrice = product.price;
                newProduct.title = product.title;
                _genericProducts.Add(newProduct);

                foreach (LootIAPItem item in StoreManager.SharedInstance.LootIAPItems) {
                    if (item.Identifier == newProduct.productIdentifier) {
                        newProduct.SortOrder = item.SortOrder;
                        newProduct.LootAmount = item.LootAmount;
                        newProduct.LootItemType = item.LootItemType;
                        newProduct.OriginalItem = item;
                    }
                }
                foreach (LootIAPItem item in StoreManager.SharedInstance.NonLootIAPItems) {
                    if (item.Identifier == newProduct.productIdentifier) {
                        newProduct.SortOrder = item.SortOrder;
                        newProduct.LootItemType = item.LootItemType;
                        newProduct.OriginalItem = item;
                    }
                }
            }
        }

        // Social and offer-wall entries are listed for every mechanism with an empty price, so
        // they appear even without a store.
        foreach (LootIAPItem item in StoreManager.SharedInstance.LootIAPItems) {
            if (item.LootItemType == IAPItem.IAPType.LikeFacebook || item.LootItemType == IAPItem.IAPType.FollowTwitter || item.LootItemType == IAPItem.IAPType.OfferWall) {
                GenericIAPProduct newProduct = new GenericIAPProduct();
                newProduct.productIdentifier = item.Identifier;
                newProduct.SortOrder = item.SortOrder;
                newProduct.LootAmount = item.LootAmount;
                newProduct.LootItemType = item.LootItemType;
                newProduct.formattedPrice = string.Empty;
                newProduct.OriginalItem = item;
                _genericProducts.Add(newProduct);
            }            
        }
        Log("Done converting products to generic.");
    }

    /// <summary>
    /// Only Google Play starts a purchase here. Other mechanisms do nothing.
    /// </summary>
    public void PurchaseIAP(GenericIAPProduct product) {
        if (Mechanism == IAPMechanism.GooglePlay) {
            Log("IAP: Trying to purchase " + product.productIdentifier);
            GoogleIAB.purchaseProduct(product.productIdentifier);
        }
    }

    /// <summary>
    /// Returns the first IAPProduct with identifier string identifier, [null if not found]
    /// </summary>
    public GenericIAPProduct GetProductByIdentifier(string identifier) {

        // Linear search, where the first match wins when identifiers repeat.
        foreach (GenericIAPProduct product in _genericProducts) {
            if (product.productIdentifier == identifier) {
                return product;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns all IAPProducts known.  User must check IsReady() to wait while nothing or partial contents are returned.
    /// </summary>
    public List<GenericIAPProduct> GetAllIAPProducts() {
        // Returns the live list, which each conversion clears and refills in place.
        return _genericProducts;
    }

    private void Log(string s) {
        Debug.Log(s);
    }

    /// <summary>
    /// Called by Google or Amazon when a purchase is successful.
    /// </summary>
    /// <param name="info">The productIdentifier of the purchased item</param>
    public void PurchaseSuccessful(string info) {
        Log("IAP: Purchase successful!");
        Dictionary<string, string> eventMap = new Dictionary<string, string>();
        eventMap.Add("IAP Code", info);
        AnalyticsManager.logEvent("IAP Success", eventMap, false);

        // The id must already be in the generic list with an OriginalItem, otherwise this line
        // throws. Products must be converted before purchase callbacks arrive.
        GenericIAPProduct prod = GetProductByIdentifier(info);
        prod.OriginalItem.OnPurchased();    // Run said item, whatever it be.
    }

    /// <summary>
    /// Handles being sent a message when a purchase failed
    /// </summary>
    public void PurchaseFailed(string error) {
        Log("IAP: Purchase failed!");
        Dictionary<string, string> eventMap = new Dictionary<string, string>();
        eventMap.Add("Error", error);
        AnalyticsManager.logEvent("IAP Failure", eventMap, false);
        
        DialogManager.SharedInstance.AddOKDialogBox("Transaction Failed!", error);

        // Might have gotten a fail from trying to purchase an item you've already purchased.
        // So query the inventory and see if you actually own it (don't use PurchaseSuccessful to avoid loop
        QueryInventory();
    }

    /// <summary>
    /// Called when a consumable purchase has been consumed.
    /// </summary>
    public void ConsumeSuccessful(string info) {
        Log("IAP: Consume successful!");
        Dictionary<string, string> eventMap = new Dictionary<string, string>();
        eventMap.Add("IAP Code", info);
        AnalyticsManager.logEvent("IAP Consume Success", eventMap, false);

        // Same rule as PurchaseSuccessful: an unknown id or a null OriginalItem throws here.
        GenericIAPProduct prod = GetProductByIdentifier(info);
        prod.OriginalItem.OnConsumed();    // Run said item, whatever it be.
    }

    /// <summary>
    /// Restores purchases
    /// </summary>
    public void RestorePurchases() {
        QueryInventory();
    }

    /// <summary>
    /// General method for setting up the shim
    /// </summary>
    public void SetupShim() {
        Log("IAP: Web/Editor SetupShim");
        // Facebook builds skip conversion and leave the product list as it was.
        if (!ProgressManager.SharedInstance.isFacebook)
            ConvertProductsToGeneric();
    }

    /// <summary>
    /// Consumes all purchases when Google confirms it has done so.
    /// </summary>
    /// <param name="purchases">The list of purchases, in case we wanted more complex logic, in this case, all are consumed</param>
    private void ConsumePurchases(List<GooglePurchase> purchases) {

        // Every owned purchase is replayed through OnPurchased. Unconsumed consumables are
        // consumed again, and owned bundles rely on their ShouldBeDisplayed guards not to grant
        // twice.
        foreach (GooglePurchase purchase in purchases) {
            GenericIAPProduct prod = GetProductByIdentifier(purchase.productId);
            prod.OriginalItem.OnPurchased();
        }

        // Restore success is reported only after all replays have run.
        if (StoreManager.SharedInstance.IsBusyRestoringPurchases()) {
            StoreManager.SharedInstance.RestorePurchasesSucceeded();
        }

    }

    /// <summary>
    /// The IAP inventory has been returned by the store.  These are not IAPProduct IAPs; note, this will
    /// not be the full list, but only those who have been setup with the store and are available for sale
    /// and purchase.
    /// </summary>
    private void SetupShim(List<GoogleSkuInfo> skus)
    {
        Log("Google Play SetupShim");
        // Replaces the SKU list wholesale. It is not merged.
        _googleProducts = skus;

        for (int i = 0; i < skus.Count; ++i) {
            GoogleSkuInfo sku = skus[i];
            Log(string.Format("Product {0}: {1}", i, sku.productId));
        }

		ConvertProductsToGeneric();
	}

    // Event Handlers for Google Play

    // Handle billing being supported (which means that you can check inventory and do other API calls)
    // Execution order: When IAP completes init
    private void billingSupportedEvent() {
        Log("billingSupportedEvent");
        // Purchases are allowed as soon as billing is supported, before the inventory query
        // returns.
        CanPurchase = true;
        QueryInventory();
    }

    /// <summary>
    /// Queries the Android store inventory.  Parses a list of what items are available for sale on the store
    /// and the status of such items.  The result is the preferred inventory for the root application.
    /// Execution order: billingSupportedEvent --> here.
    /// </summary>
    private void QueryInventory() {

        // Only Android items are queried, so social and other item types never reach the store.
        List<string> productKeys = new List<string>();		// Android only.
        foreach (LootIAPItem item in StoreManager.SharedInstance.LootIAPItems) {
            if (item.LootItemType == IAPItem.IAPType.Android)
                productKeys.Add(item.Identifier);
        }

        foreach (IAPItem item in StoreManager.SharedInstance.NonLootIAPItems) {
            if (item.LootItemType == IAPItem.IAPType.Android)
                productKeys.Add(item.Identifier);
        }

        GoogleIAB.queryInventory(productKeys.ToArray());
    }

    /// <summary>
    /// When the market is not supported by the device.  Fail out gracefully.
    /// </summary>
    /// <param name="error">The error.</param>
    private void billingNotSupportedEvent(string error) {
        Log("billingNotSupportedEvent: " + error);
        CanPurchase = false;
    }

    /// <summary>
    /// When the Google Play inventory query succeeds.  Usually, you would loop through the list of purchases
    /// to see what's been bought (ownership) and then loop through the sku list to see what's available for
    /// sale (last 2 SetupShim calls).
    /// Execution order: queryInventory event (likely in billingSupportedEvent) -- executes here --> SetupShim, ConsumePurchases.
    /// </summary>
    /// <param name="purchases">The purchases the user already owns (or previously owned and quantity > 1)</param>
    /// <param name="skus">Billing data for the items available for sale</param>
    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
        // Order matters below. SetupShim rebuilds the product list that ConsumePurchases then
        // looks each purchase up in.
        Log("queryInventorySucceededEvent: " + purchases + skus);

        foreach (GooglePurchase purchase in purchases) {
            Log("Found purchase: " + purchase.productId);
        }

        foreach (GoogleSkuInfo skuInfo in skus) {
            Log("Found SkuInfo: " + skuInfo.productId);
        }

        // Let the shim load up the inventory.
        SetupShim(skus);

        // Since we've successfully queried the inventory, let's consume things that haven't been
        ConsumePurchases(purchases);
    }

    /// <summary>
    /// When the Google Play inventory query fails.  Usually this means they were disconnected from the
    /// internet.  The game should log this as a failure, and especially fail if it was a purchase/restore
    /// that was halted.
    /// </summary>
    /// <param name="error">The error.</param>
    private void queryInventoryFailedEvent(string error) {
        Log("queryInventoryFailedEvent: " + error);

        // Outside a restore, a failed query is only logged.
        if (StoreManager.SharedInstance.IsBusyRestoringPurchases()) {
            StoreManager.SharedInstance.RestorePurchasesFailed();
            PurchaseFailed("Failed to restore purchases.");
        }
    }

    /// <summary>
    /// When a Google Play purchase succeeds, we let the shim know that it finished.  This will allow
    /// IAPShim's PurchaseSuccessful to be called, which reports analytics and updates the store.
    /// Execution order: Each time GoogleIAB.purchaseProduct is called -- succeeds --> here.
    /// </summary>
    private void purchaseSucceededEvent(GooglePurchase purchase) {
        // Grants through OnPurchased straight away. Consumables finish later, in
        // consumePurchaseSucceededEvent.
        Log("purchaseSucceededEvent: " + purchase.productId + ", " + purchase.developerPayload);

        // Starting an item purchase is the same thing as starting to consume it.
        // We would wait for queryInventory to do this, but we want to avoid the case where
        // they have lost the necessary connection to google play.
        // Or simply the satisfaction of instant gratification.
        PurchaseSuccessful(purchase.productId);
    }

    /// <summary>
    /// When a purchase fails.  Here we let the shim know that it failed.
    /// Execution order: Each time GoogleIAB.purchaseProduct is called -- fails --> here.
    /// </summary>
    private void purchaseFailedEvent(string productId) {

        Log("purchaseFailedEvent: " + productId);
        PurchaseFailed("Google Play Purchase Failed.");
    }

    /// <summary>
    /// When an item you call GoogleIAB.consumeProduct on successfully gets consumed on Android, this will be called
    /// and we can fake the shim's ConsumeSucceeded call.
    /// Execution order: purchaseSucceededEvent --> GoogleIAB.consumeProduct --> here.
    /// </summary>
    private void consumePurchaseSucceededEvent(GooglePurchase purchase) {

        Log("consumePurchaseSucceededEvent: " + purchase.productId);
        ConsumeSuccessful(purchase.productId);
    }

    /// <summary>
    /// When a consume event fails.
    /// Execution order: purchaseSucceededEvent --> GoogleIAB.consumeProduct --> here if failed.
    /// </summary>
    private void consumePurchaseFailedEvent(string error) {
        // A failed consume is only logged. The purchase stays owned and is replayed by the next
        // inventory query.
        Log("consumePurchaseFailedEvent: " + error);
    }

    // *********************** AMAZON SHIM ************************** //

    /// <summary>
    /// Amazon-specific setup, which makes Generic Products.
    /// </summary>
    /// <param name="products">Products.</param>
    public void SetupShim(List<AmazonItem> products) {
        // Replaces the Amazon product list, then rebuilds the generic list from it.
        _products = products;

        ConvertProductsToGeneric();
    }

    /// <summary>
    /// Items the data request failed event.
    /// </summary>
    void itemDataRequestFailedEvent() {
        Log("itemDataRequestFailedEvent");
    }

    /// <summary>
    /// Items the data request finished event.
    /// </summary>
    /// <param name="unavailableSkus">Unavailable skus.</param>
    /// <param name="availableItems">Available items.</param>
    void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems) {
        Log("itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count);

        SetupShim(availableItems);
    }

    /// <summary>
    /// Purchases the failed event.
    /// </summary>
    void purchaseFailedEvent() {
        Log("purchaseFailedEvent");
        PurchaseFailed("Amazon Purchase Failed.");
    }

    /// <summary>
    /// Purchases the successful event.
    /// </summary>
    /// <param name="receipt">Receipt.</param>
    void purchaseSuccessfulEvent(AmazonReceipt receipt) {
        Log("purchaseSuccessfulEvent: " + receipt);
        PurchaseSuccessful(receipt.sku);
    }

    /// <summary>
    /// Ons the sdk available event.
    /// </summary>
    /// <param name="isTestMode">If set to <c>true</c> is test mode.</param>
    void onSdkAvailableEvent(bool isTestMode) {
        // CanPurchase is set only outside test mode. CanMakePurchases ignores it for Amazon
        // anyway.
        Log("onSdkAvailableEvent. isTestMode: " + isTestMode);

        // note that this event is sent event if the SDK couldn't be initialized, so check isTestMode to see if everything worked out ok
        if (!isTestMode) {
            // Yes!  It says we can make purchases now!
            CanPurchase = true;
        }
    }
}
