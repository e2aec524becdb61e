/*
 * Drives one trinket row in the store. SetupForType fills the icon, text and price from the
 * trinket table, wires the buy button and both layouts to the store's scroller, then shows the row
 * collapsed. Expand and Collapse swap between the two layouts and ask the store to reflow.
 * UpdateForPurchased swaps the cost and buy controls for an owned marker once the trinket is
 * unlocked.
 */
using UnityEngine;

public class TrinketItem  : MonoBehaviour
{
	public StoreGUI mygui;
	public TrinketManager.TrinketType trinketType;
	
	public UISprite TrinketSprite;
	public UILabel TrinketName;
	public UILabel TrinketDescription;
	public UILabel TrinketCost;
	public BuyTrinketButton BuyButton;
	public GameObject CostSection;
	public GameObject OwnedSection;
	public GameObject Collapsed;
	public GameObject Expanded;
	
	/// <summary>
	/// Must run before Expand or Collapse, which rely on mygui.
	/// </summary>
	public void SetupForType(TrinketManager.TrinketType type, StoreGUI gui)
	{
		mygui = gui;
		trinketType = type;
		var trinket = TrinketManager.SharedInstance.TrinketLookup[type];
		gameObject.name = "bc" + trinketType.ToString();
				
		TrinketSprite.spriteName = trinket.FullIconName();
		TrinketName.text = trinket.Name;
		TrinketDescription.text = trinket.Description;
		
		BuyButton.trinketType = trinketType;
		BuyButton.storeGUI = gui;
		BuyButton.trinketGUI = this;
		
		// Groups thousands and keeps a zero, so 1500 shows as "1,500" and 0 as "0".
		TrinketCost.text = trinket.Price.ToString("##,0");
		
		Collapse();
		
		UIDragPanelContents contents = Expanded.GetComponent(typeof(UIDragPanelContents)) as UIDragPanelContents;
		contents.draggablePanel = gui.Scroller;
		
		UIDragPanelContents cContents = Collapsed.GetComponent(typeof(UIDragPanelContents)) as UIDragPanelContents;
		cContents.draggablePanel = gui.Scroller;
		
		UpdateForPurchased();
	}
	
	public void Expand()
	{
		mygui.CollapseAll();
		Collapsed.SetActiveRecursively(false);
		Expanded.SetActiveRecursively(true);
		Expanded.transform.localScale = new Vector3(1, 1, 1);
		
		mygui.Reposition();
		
		mygui.ScrollToChild(this.gameObject);
		
		UpdateForPurchased();
	}
	
	public void Collapse()
	{
		Collapsed.SetActiveRecursively(true);
		Expanded.SetActiveRecursively(false);
		Expanded.transform.localScale = Vector3.zero;
		
		mygui.Reposition();
	}
	
	public void UpdateForPurchased()
	{
		// Without a progress manager, the sections are left as they are.
		if (ProgressManager.SharedInstance == null) return;
		if (TrinketManager.SharedInstance.IsTrinketUnlocked(trinketType))
		{
			CostSection.SetActiveRecursively(false);
			OwnedSection.SetActiveRecursively(true);
			BuyButton.transform.parent.gameObject.SetActiveRecursively(false);
		}
		else
		{
			CostSection.SetActiveRecursively(true);
			OwnedSection.SetActiveRecursively(false);
			BuyButton.transform.parent.gameObject.SetActiveRecursively(true);
		}
	}
}
