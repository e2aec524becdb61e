/*
 * Drives one upgrade row in the store. SetupForType records the chain, names the row by type,
 * wires the buy button, fills the gem and next-step display, collapses the row and hooks both
 * layouts to the store's scroller. Expand and Collapse swap layouts and ask the store to reflow.
 * UpdateForStep reads the next step and current level from the store and progress managers, and
 * shows a fully upgraded state when no step remains.
 */
using UnityEngine;

public class UpgradeItem  : MonoBehaviour
{
	private const float CollapsedSize = 155f;
	private const float ExpandedSize = 277f;
	
	public UpgradeChain.UpgradeType UpgradeType;
	public UpgradeChain myChain;
	public UISprite UpgradeSprite;
	public UILabel UpgradeName;
	public UILabel UpgradeDescription;
	public UILabel UpgradeCost;
	public UISprite CoinSprite;
	public BuyUpgradeButton UpgradeButton;
	public GameObject GemHolder;
	public StoreGUI mygui;
	public GameObject Collapsed;
	public GameObject Expanded;
	
	/// <summary>
	/// Must run before the other members, which use mygui and myChain.
	/// </summary>
	public void SetupForType(UpgradeChain chain, StoreGUI gui)
	{
		mygui = gui;
		UpgradeType = chain.upgradeType;
		myChain = chain;
		
		switch (UpgradeType)
		{
			case UpgradeChain.UpgradeType.Weapon: gameObject.name = "aa01 Weapon"; break;
			case UpgradeChain.UpgradeType.Shield: gameObject.name = "aa02 Shield"; break;
			case UpgradeChain.UpgradeType.Rampage: gameObject.name = "aa03 Rampage"; break;
			case UpgradeChain.UpgradeType.Mana: gameObject.name = "aa04 Mana"; break;
			case UpgradeChain.UpgradeType.Loot: gameObject.name = "aa05 Loot"; break;
		}
		
		UpgradeName.text = UpgradeType.ToString() + " Upgrade";
		
		UpgradeButton.UpgradeType = UpgradeType;
		UpgradeButton.upgradeGUI = this;
		UpgradeButton.storeGUI = gui;
		
		UpdateForStep();
		
		Collapse();
		
		UIDragPanelContents contents = Expanded.GetComponent(typeof(UIDragPanelContents)) as UIDragPanelContents;
		contents.draggablePanel = gui.Scroller;
		
		UIDragPanelContents cContents = Collapsed.GetComponent(typeof(UIDragPanelContents)) as UIDragPanelContents;
		cContents.draggablePanel = gui.Scroller;
	}
	
	public void Expand()
	{
		mygui.CollapseAll();
		Collapsed.SetActiveRecursively(false);
		Expanded.SetActiveRecursively(true);
		
		// With no further step, the buy button and coin icon are hidden in the expanded layout.
		if(!StoreManager.SharedInstance.GetNextUpgradeStep(UpgradeType))
		{
			DisableButton ();
		}
		
		mygui.Reposition();
		
		mygui.ScrollToChild(this.gameObject);
	}
	
	public void Collapse()
	{
		Collapsed.SetActiveRecursively(true);
		Expanded.SetActiveRecursively(false);
		
		mygui.Reposition();
	}
	
	public void UpdateForStep()
	{
		var step = StoreManager.SharedInstance.GetNextUpgradeStep(UpgradeType);
		var currentLevel = ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeType);
		
		// All gem children are hidden first, so a lower level leaves no gems still lit.
		foreach(Transform child in GemHolder.transform)
		{
			if (child.gameObject.name.StartsWith("gem"))
			{
				child.gameObject.SetActiveRecursively(false);
			}
		}
		
		// Lights gem0 through gemN for level N, so level 2 shows gem0, gem1 and gem2.
		for (int i = 0; i < currentLevel+1; i++)
		{
			foreach(Transform child in GemHolder.transform)
			{
				if (child.gameObject.name.Equals("gem"+i))
				{
					child.gameObject.SetActiveRecursively(true);
				}
			}
		}
		
		if (step == null)
		{
			UpgradeDescription.text = "Fully Upgraded!";
			UpgradeCost.text = string.Empty;
			// Uses the icon of the chain's last step, so the chain must have at least one step.
			UpgradeSprite.spriteName = myChain.UpgradeSteps[myChain.UpgradeSteps.Count-1].IconSprite;
			DisableButton();
			return;
		}
		
		UpgradeDescription.text = "Next Upgrade: " + step.Description;
		// With "##,#", a cost of 2500 shows as "2,500", while a cost of 0 shows as empty text.
		UpgradeCost.text = step.Cost.ToString("##,#");
		UpgradeSprite.spriteName = step.IconSprite;
	}
	
	private void DisableButton()
	{
		UpgradeButton.gameObject.SetActiveRecursively(false);
		CoinSprite.gameObject.SetActiveRecursively(false);
	}
}
