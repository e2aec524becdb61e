/*
 * Builds the scrollable list of store entries and routes their clicks. SetupProducts clears the
 * table's item rows, sorts the store's products, skips social promos already done and items marked
 * hidden, and instantiates one prefab per remaining product, wiring each GetLootItem back to this
 * object and the drag panel. Clicks come back through LootButtonClicked, which opens the offer
 * wall, runs a one-shot social promo with a delayed coin award, or starts a purchase. Scrolling
 * moves Scroller and shifts its clip range in step, while Reposition re-lays out the table and
 * consumes any pending NextScrollToItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetLootGUI : MonoBehaviour {
	/// <summary>
	/// Set in Start to the most recently started instance; null until then.
	/// </summary>
	public static GetLootGUI SharedInstance = null;
	
	void Start ()
	{
		SharedInstance = this;
	}
	
	/// <summary>
	/// Opened when a follow promo row is clicked; the next field is the page opened by the like
	/// promo.
	/// </summary>
	private string TwitterURL = "http://twitter.com/#!/ExampleStudio";
	private string FacebookURL = "http://www.facebook.com/pages/Example-Studio/000000000000000";
	
	/// <summary>
	/// Parent of the rows; SetupProducts removes and re-adds only children that carry a
	/// GetLootItem.
	/// </summary>
	public UITable GetLootItemTable;
	
	// Add the BuyLootButton to this template to determine its behaviour
	public GameObject LootItemPrefab;
	
	// For social networking purposes
	public GameObject FacebookItemPrefab;
	public GameObject TwitterItemPrefab;

	public GameObject OfferWallItemPrefab;

	public UIDraggablePanel PanelToDrag;

	// For Apple review situation
	public UIPanel FallbackPanel;
	
	// Keeping track of promo awards
	private int nextPromoAward = 0;
	
	/// <summary>
	/// Does nothing until a StoreManager exists; when the store can't take purchases, ClickEnable
	/// swaps in the fallback panel and the list is not built.
	/// </summary>
	void Initialize()
	{
		if(null==StoreManager.SharedInstance) return;
		
		if(ClickEnable())
		{
			SetupProducts();
			// Lets any child with an UpdateLootAmount method, such as a LootLabel, refresh at
			// once; no receiver is required.
			BroadcastMessage("UpdateLootAmount", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SetupProducts()
	{
		// Remove all children
		List<GameObject> children = new List<GameObject>();
		// Children are gathered first and destroyed afterwards, and only rows with a GetLootItem;
		// other children, such as entries named FreeOffers, are kept.
		foreach(Transform child in GetLootItemTable.transform)
		{	
			if(null==child.GetComponent<GetLootItem>()) continue;
			
			children.Add(child.gameObject);
		}
		// Destroy takes effect at the end of the frame, so the old rows still sit in the table
		// until then; the delayed Reposition below runs after they are gone.
		children.ForEach(
			delegate(GameObject child) 
			{ Destroy(child); }
		);
		
		// Reorder so any purchased IAPs are last in list
		List<GenericIAPProduct> products = StoreManager.SharedInstance.AllIAPProducts();
		products.Sort();

		// Populate with all buyable shit
		int count = 0;
		int promoCount = 0;
		foreach(GenericIAPProduct product in products)
		{
			// Social promos already completed are dropped and never counted.
			if(product.LootItemType == IAPItem.IAPType.LikeFacebook && ProgressManager.SharedInstance.HasLikedFacebook()) continue;

			if(product.LootItemType == IAPItem.IAPType.FollowTwitter && ProgressManager.SharedInstance.HasFollowedTwitter()) continue;
			// Skip list item if marked for not displaying
			if(null != product.OriginalItem && !product.OriginalItem.ShouldBeDisplayed()) continue;

			// Counts only rows that will be shown, so a skipped product leaves no gap in the
			// numbering passed to SetUp.
			count++;
			
			GameObject prefab;
			
			if(product.LootItemType == IAPItem.IAPType.FollowTwitter)
			{
				prefab = (GameObject) Instantiate(TwitterItemPrefab);
				promoCount++;
				// Promo rows share a separate counter and are named cc01, cc02 and so on in the
				// order they appear.
				prefab.name = "cc0" + promoCount;
			}
			else if (product.LootItemType == IAPItem.IAPType.LikeFacebook)
			{
				prefab = (GameObject) Instantiate(FacebookItemPrefab);
				promoCount++;
				prefab.name = "cc0" + promoCount;
			}
			else if (product.LootItemType == IAPItem.IAPType.OfferWall)
			{
				prefab = (GameObject) Instantiate(OfferWallItemPrefab);
				promoCount++;
				prefab.name = "cc0" + promoCount;
			}
			else
			{
				prefab = (GameObject) Instantiate(LootItemPrefab);
				// Products with no original item get a zero-padded number: count 7 gives 007 IAP
				// Item, count 12 gives 012 IAP Item; products with an original item take that
				// item's name instead.
				string padding = "00";
				if(count > 9) padding = "0";
				if(null!=product.OriginalItem) prefab.name = product.OriginalItem.Name;
				else prefab.name = padding + count + " IAP Item";
			}
			
			// Parenting to the table changes the local transform, hence the reset after SetUp.
			prefab.transform.parent = GetLootItemTable.transform;
			
			GetLootItem getLootItem = prefab.GetComponent<GetLootItem>();
			getLootItem.DragPanel.draggablePanel = PanelToDrag;
			getLootItem.LootGUI = this;
			// LootGUI must be assigned before this call, because for normal items SetUp ends in
			// Collapse, which calls LootGUI.Reposition.
			getLootItem.SetUp(product, count);
			// transform values change when added as child to table
			getLootItem.transform.localPosition = Vector3.zero;
			getLootItem.transform.localEulerAngles = Vector3.zero;
			getLootItem.transform.localScale = new Vector3(1,1,1);
		}
		
		// hide fb and twitter if social == completed
		if (ProgressManager.SharedInstance.HasLikedFacebook() && ProgressManager.SharedInstance.HasFollowedTwitter())
		{
			// With both social promos done, any child whose name contains FreeOffers is
			// deactivated along with its children.
			foreach(Transform child in GetLootItemTable.transform)
			{	
				if(child.gameObject.name.Contains("FreeOffers"))
				{
					child.gameObject.SetActiveRecursively(false);
				}
			}
		}

		// Jumps the list to the top, then lays out the table a tenth of a second later, once the
		// destroyed rows are gone.
		ScrollToPos(0);
		Invoke("Reposition", 0.1f);
	}
	
	/// <summary>
	/// Goes through all the child buy loot items and collapses them and then
	/// repositions everything for visuals.
	/// </summary>
	public void CollapseAll()
	{
		GetLootItem[] items = GetLootItemTable.GetComponentsInChildren<GetLootItem>();
		foreach(GetLootItem item in items)
		{
			item.Collapse();
		}
	}

	/// <summary>
	/// Returns true when the store can purchase. Otherwise, if a DialogManager exists, it shows an
	/// error box, hides this panel, shows FallbackPanel and returns false; with no DialogManager it
	/// still returns true.
	/// </summary>
	public bool ClickEnable()
	{
	   if(!StoreManager.SharedInstance.CanMakePurchases() &&
	      null != DialogManager.SharedInstance)
	   {
	      // Activate the fallback Panel, which makes this dialog not a complete
	      //embarassment.
	      DialogManager.SharedInstance.AddOKDialogBox
	      ("Get Loot Error",
	      "Make sure an internet connection is available to access the store and try again.");
	      
	      //DISPOSE and then.
	      GameMaster.SetGameGUI(gameObject.GetComponent<UIPanel>(), false);
	      
	      GameMaster.SetGameGUI(FallbackPanel, true);
	      
	      return false;
	   }
		return true;
	}

	/// <summary>
	/// Order matters: the offer wall type is checked first, then the two social promos, and
	/// anything else is logged with its product identifier and sent to the store for purchase.
	/// </summary>
	public void LootButtonClicked(GenericIAPProduct IAPProduct)
	{
		if (IAPProduct.LootItemType == IAPItem.IAPType.OfferWall) {
			PromotionManager.Instance.W3IShowOfferWall();
			return;
		}

		if ( IAPProduct.LootItemType == IAPItem.IAPType.FollowTwitter )
		{
			// A pending award blocks another promo click until ShowCoinAwardPopup pays it out and
			// clears nextPromoAward.
			if (nextPromoAward > 0) return;
			AnalyticsManager.logEvent("Twitter Promo", false);
			Application.OpenURL(TwitterURL);
			// The promo is marked done before the award is scheduled, so the rebuild that follows
			// the award can drop this row.
			ProgressManager.SharedInstance.FollowedTwitter();
			DoPromoCoinAward(IAPProduct.LootAmount);
			return;
		}
		if ( IAPProduct.LootItemType == IAPItem.IAPType.LikeFacebook )
		{
			if (nextPromoAward > 0) return;
			AnalyticsManager.logEvent("Facebook Promo", false);
			Application.OpenURL(FacebookURL);
			ProgressManager.SharedInstance.LikedFacebook();
			DoPromoCoinAward(IAPProduct.LootAmount);
			return;
		}
		
		Dictionary<string, string> additionalData = new Dictionary<string, string>();
		additionalData.Add("IAP Code", IAPProduct.productIdentifier);
		AnalyticsManager.logEvent("IAP Viewed", additionalData, false);
		StoreManager.SharedInstance.PurchaseLootIAP(IAPProduct);
	}

	/// <summary>
	/// Stores the amount and shows the popup one second later; a second call before then overwrites
	/// the amount, and its queued popup later finds zero and returns.
	/// </summary>
	public void DoPromoCoinAward(int lootAmount) {
		// Show the panel, and then award the amount
		nextPromoAward = lootAmount;
		Invoke ("ShowCoinAwardPopup", 1f);
	}

	/// <summary>
	/// Pays out the pending award once: 2500 is shown as 2,500, added to the loot total, then
	/// cleared; the list is rebuilt a tenth of a second later.
	/// </summary>
	public void ShowCoinAwardPopup() {
		// Ignore call if there's no award
		if (nextPromoAward == 0) return; 
		// Show the popup
		DialogManager.SharedInstance.AddOKDialogBox("Coins Awarded!", 
		                                            "You've been gifted " + 
		                                            nextPromoAward.ToString("##,0") + 
		                                            " coins!");
		// Award the coins
		ProgressManager.SharedInstance.AddLoot(nextPromoAward, false, true);
		// clear coin tracker
		nextPromoAward = 0;
		// Update the view
		Invoke ("SetupProducts", .1f);
	}
	
	/// <summary>
	/// Will help to ensure that the panels line up perfectly with GUI.
	/// </summary>
	public void Reposition()
	{
		// Lays out the table, then handles a scroll request left in NextScrollToItem, clearing it
		// so it is used only once, and lays out again after scrolling.
		GetLootItemTable.Reposition();

		if (NextScrollToItem != null)
		{
			Debug.Log ("repos child Scrolling to " + NextScrollToItem);
			ScrollToChildNamed (NextScrollToItem);
			NextScrollToItem = null;
			GetLootItemTable.Reposition ();
		}
	}
	/// <summary>
	/// Static, so a request can be set before this list is built; the next Reposition consumes it.
	/// </summary>
	public static string NextScrollToItem;

	/// <summary>
	/// Matches by substring; every matching child triggers a scroll, so the last match decides the
	/// final position.
	/// </summary>
	public void ScrollToChildNamed(string childPartialName)
	{
		foreach(Transform child in GetLootItemTable.transform)
		{	
			if(child.gameObject.name.Contains(childPartialName))
			{
				Debug.Log("Found child: " + child.gameObject.name);
				ScrollToPos(CalculateScrollPos(child.gameObject));
			}
		}
	}
	
	public void ScrollToChild(GameObject child)
	{
		ScrollToPos(CalculateScrollPos(child.gameObject));
	}

	/// <summary>
	/// Returns a y for Scroller that keeps the child in view, held between -childY-270 and
	/// -childY-52. For a child at y -400 the range is 130 to 348: a scroller at 50 moves to 130,
	/// one at 400 moves to 348, and one at 200 stays put.
	/// </summary>
	public float CalculateScrollPos(GameObject child)
	{
		
		Vector3 original = Scroller.transform.localPosition;
		float next = 0;

		if(original.y < -1f*child.transform.localPosition.y - 270)
		{
			next = -1f*child.transform.localPosition.y - 270;
		}
		else if (original.y > -1f*child.transform.localPosition.y - 52)
		{
			next = -1f*child.transform.localPosition.y - 52;
		}
		else
		{
			next = original.y;
		}

		
		return next;
	}
	
	public UIDraggablePanel Scroller;
	
	/// <summary>
	/// Moves Scroller to y = pos and sets the clip centre to -(pos+500), so pos 130 gives -630; the
	/// two values move in opposite directions and their sum stays at -500. RestrictWithinBounds
	/// then pulls the panel back if that leaves it past its content.
	/// </summary>
	public void ScrollToPos( float pos)
	{
		Debug.Log("Scroll to: " + pos);
		Scroller.transform.localPosition = new Vector3(Scroller.transform.localPosition.x, pos, Scroller.transform.localPosition.z);
		UIPanel panel = Scroller.GetComponent<UIPanel>();
		panel.clipRange = new Vector4(panel.clipRange.x, -1f*(pos + 500), panel.clipRange.z, panel.clipRange.w);
		Scroller.RestrictWithinBounds(true);
	}
}
