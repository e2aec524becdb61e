/*
 * Shows one potion in the store list. SetupForType fills the sprite, labels, price and owned count
 * from PotionManager, wires the buy button back to this item and to the store, and attaches both
 * views to the store's scroller. The item switches between a collapsed and an expanded view.
 * Expand asks the StoreGUI to collapse every item first. Both Expand and Collapse ask the store to
 * lay the table out again.
 */
using UnityEngine;

public class PotionItem : MonoBehaviour
{
	public PotionManager.PotionTypes potionType;
	public UISprite PotionSprite;
	public UILabel PotionName;
	public UILabel PotionDescription;
	public UILabel PotionCost;
	public BuyPotionButton BuyButton;
	
	public GameObject quantity;
	public UILabel quantityLabel;
	
	public StoreGUI mygui;
	public GameObject Collapsed;
	public GameObject Expanded;
	
	public void SetupForType(PotionManager.PotionTypes type,StoreGUI gui)
	{
		// mygui is set before Collapse below because Collapse calls mygui.Reposition.
		mygui = gui;
		potionType = type;
		
		switch(potionType)
		{
				case PotionManager.PotionTypes.Fireball:
					gameObject.name = "bb01";
					PotionSprite.spriteName = "Potions/potion_of_fireballs";
					break;
				case PotionManager.PotionTypes.Valor:
					gameObject.name = "bb02";
					PotionSprite.spriteName = "Potions/potion_of_valor";
					break;
				case PotionManager.PotionTypes.InsaneSpeed:
					gameObject.name = "bb03";
					PotionSprite.spriteName = "Potions/potion_of_insane_speed";
					break;
				case PotionManager.PotionTypes.Extortion:
					gameObject.name = "bb04";
					PotionSprite.spriteName = "Potions/potion_of_infestation";
					break;
				case PotionManager.PotionTypes.NotDying:
					gameObject.name = "bb05";
					PotionSprite.spriteName = "Potions/potion_of_not_dying";
					break;
				case PotionManager.PotionTypes.Power:
					gameObject.name = "bb06";
					PotionSprite.spriteName = "Potions/potion_of_power";
					break;
				case PotionManager.PotionTypes.Thunderclap:
					gameObject.name = "bb07";
					PotionSprite.spriteName = "Potions/potion_of_thunderclaps";
					break;
				case PotionManager.PotionTypes.ManaMetabolism:
					gameObject.name = "bb08";
					PotionSprite.spriteName = "Potions/potion_of_mana_metabolism";
					break;
		}
		
		// Types outside the eight cases keep the prefab's object name. Either way the potion name
		// is appended, which gives StoreGUI.ScrollToChildNamed text to match.
		gameObject.name = gameObject.name + " " + PotionManager.PotionName(potionType);
		PotionName.text = PotionManager.PotionName(potionType);
		PotionDescription.text = PotionManager.PotionDescription(potionType);
		
		BuyButton.potionType = potionType;
		BuyButton.potionGUI = this;
		BuyButton.storeGUI = gui;
		// "##,0" groups thousands, so a cost of 1500 shows "1,500" and a cost of 0 shows "0".
		PotionCost.text = PotionManager.SharedInstance.GetPotionCost(potionType).ToString("##,0");
		
		UpdateForQuantity(PotionManager.SharedInstance.GetPotionQuantity(potionType));
		
		//starts collapsed
		Collapse();
		
		UIDragPanelContents expanded_contents = Expanded.GetComponent<UIDragPanelContents>();
		expanded_contents.draggablePanel = gui.Scroller;
		
		UIDragPanelContents collapsed_contents = Collapsed.GetComponent<UIDragPanelContents>();
		collapsed_contents.draggablePanel = gui.Scroller;
		
	}
	
	public void UpdateForQuantity(int count)
	{
		// A count of 0 hides the whole badge. Any other value, negative included, shows the badge
		// with that number.
		if(count == 0)
		{
			quantity.SetActiveRecursively(false);
			return;
		}
		quantity.SetActiveRecursively(true);
		quantityLabel.text = count.ToString();
	}
	
	public void Expand()
	{
		mygui.CollapseAll();
		
		Collapsed.SetActiveRecursively(false);
		Expanded.SetActiveRecursively(true);
		// Collapse shrinks Expanded to zero scale, so the scale has to be restored here.
		Expanded.transform.localScale = new Vector3(1,1,1);
		
		// Reposition runs before the scroll so CalculateScrollPos reads this item's new place in
		// the table.
		mygui.Reposition();
		mygui.ScrollToChild(gameObject);
	}
	
	public void Collapse()
	{
		Collapsed.SetActiveRecursively(true);
		Expanded.SetActiveRecursively(false);
		Expanded.transform.localScale = Vector3.zero;		
		mygui.Reposition();
	}	
}
