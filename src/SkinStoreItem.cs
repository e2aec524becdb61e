/*
 * Shows one outfit in the store list with the same collapsed and expanded views as the potion
 * items, filling its icon, texts and price from SkinManager. UpdateForPurchased then switches
 * between the price with its buy button and the owned section, based on ProgressManager's unlock
 * state.
 */
using UnityEngine;


public class SkinStoreItem : MonoBehaviour
{
	public StoreGUI mygui;
	public SkinManager.SkinTypes skinType;
	public UISprite SkinSprite;
	public UILabel SkinName;
	public UILabel SkinDescription;
	public UILabel SkinCost;
	public BuySkinButton BuyButton;
	
	public GameObject CostSection;
	public GameObject OwnedSection;
	
	public GameObject Collapsed;
	public GameObject Expanded;
	
	public void SetupForType(SkinManager.SkinTypes type, StoreGUI gui)
	{
		mygui = gui;
		skinType = type;
		
		// The object name is "cc" joined to the enum member's name, which is the text
		// ScrollToChildNamed can match.
		gameObject.name = "cc" + skinType.ToString();
		SkinSprite.spriteName = SkinManager.SharedInstance.SkinIconForType(skinType);
		SkinName.text = SkinManager.SharedInstance.SkinName(skinType);
		SkinDescription.text = SkinManager.SharedInstance.SkinDescription(skinType);
		
		BuyButton.skinType = skinType;
		BuyButton.storeGUI = gui;
		SkinCost.text = SkinManager.SharedInstance.SkinPrice(skinType).ToString("##,0");
		
		//start collapsed
		Collapse();
		
		UIDragPanelContents expanded_contents = Expanded.GetComponent<UIDragPanelContents>();
		expanded_contents.draggablePanel = gui.Scroller;
		
		UIDragPanelContents collapsed_contents = Collapsed.GetComponent<UIDragPanelContents>();
		collapsed_contents.draggablePanel = gui.Scroller;
		
		// Runs last so the owned or unowned state overrides whatever Collapse just switched on.
		UpdateForPurchased();
	}
	
	public void Expand()
	{
		mygui.CollapseAll();
		
		Collapsed.SetActiveRecursively(false);
		Expanded.SetActiveRecursively(true);
		Expanded.transform.localScale = new Vector3(1,1,1);
		
		mygui.Reposition();
		mygui.ScrollToChild(gameObject);
		
		// SetActiveRecursively(true) above turns on every child of Expanded. If the cost and owned
		// sections sit inside it, both would show until this call hides one again.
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
		// Without a ProgressManager the sections are left in whatever state they already have.
		if(ProgressManager.SharedInstance == null)
		{
			return;
		}
		if(ProgressManager.SharedInstance.IsSkinUnlocked(skinType))
		{
			CostSection.SetActiveRecursively(false);
			OwnedSection.SetActiveRecursively(true);
			
			// The button's parent object is hidden, so anything grouped with the button under that
			// parent is hidden too.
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
