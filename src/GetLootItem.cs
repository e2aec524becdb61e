/*
 * Represents one row of the loot list. SetUp fills the row's labels from a product and links its
 * buy button back to it, and clicks go up to LootGUI. Expand and Collapse swap between two child
 * views and ask LootGUI to re-lay out the table.
 */
using UnityEngine;
using Prime31;

public class GetLootItem : MonoBehaviour {
	public UILabel AmountLabel;
	public UILabel CostLabel;
	
	public GenericIAPProduct IAPProduct;
	
	public BuyLootButton BuyLootButton;
	
	public GetLootGUI LootGUI;
	
	public UIDragPanelContents DragPanel;

	public UISprite icon;
	
	public bool AllowExpansion = false;
	
	public GameObject Collapsed;
	public GameObject Expanded;

	public UILabel Description;
	
	public void SetUp(GenericIAPProduct product, int count)
	{
		IAPProduct = product;
		this.BuyLootButton.GetLootItem = this;
		
		if (product.LootItemType == IAPItem.IAPType.FollowTwitter ||
		    product.LootItemType == IAPItem.IAPType.LikeFacebook)
		{
			// Social promos show only the amount, so 2500 reads 2,500 Loot, and they skip the
			// cost, icon and expansion setup.
			AmountLabel.text = IAPProduct.LootAmount.ToString("##,0") + " Loot";
			
			return;
		}
		if (product.LootItemType == IAPItem.IAPType.OfferWall) { // Do Nothing for offer walls
			return;
		}
		
		if (product.OriginalItem == null) {
			return;
		}
	
		CostLabel.text = IAPProduct.formattedPrice;
		
		AmountLabel.text = product.OriginalItem.GetTitleText();
		
		icon.spriteName = product.OriginalItem.GetSpriteName();
		
		Description.text = product.OriginalItem.GetDescriptionText();
		// A description longer than one character lets the row expand.
		if(Description.text.Length > 1)
			AllowExpansion = true;
        
		Collapse ();
	}

	public void LootButtonClick()
	{
		LootGUI.LootButtonClicked(IAPProduct);
	}
	
	public void Expand()
	{
		if(!AllowExpansion) return;
		if(null==Collapsed) return;
		
		Debug.Log("expand!");
		
		// Collapsing every row, this one included, first leaves at most one row expanded.
		LootGUI.CollapseAll();
		
		Collapsed.SetActiveRecursively(false);
		Expanded.SetActiveRecursively(true);
		
		Expanded.transform.localScale = new Vector3(1,1,1);

		LootGUI.Reposition();
		
		LootGUI.ScrollToChild(this.gameObject);
	}
	
	public void Collapse()
	{
		if(null==Collapsed) return;
		
		Collapsed.SetActiveRecursively(true);
		Expanded.SetActiveRecursively(false);
		
		Expanded.transform.localScale = Vector3.zero;
		
		LootGUI.Reposition();
	}
}
