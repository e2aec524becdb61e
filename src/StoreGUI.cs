/*
 * Builds and scrolls the store's item list. RebuildItemTable removes the previous store items from
 * the UITable. It then creates one child per upgrade chain, potion, enabled trinket and
 * non-default skin, handing each the StoreGUI so it can call back, and sets up the promo banners.
 * Items call CollapseAll, Reposition and ScrollToChild as they open and close. Reposition also
 * uses a pending NextScrollToItem name once. Scrolling moves the draggable panel and shifts its
 * clip range to match, then clamps the panel to its content bounds.
 */
using System;
using UnityEngine;

public class StoreGUI : MonoBehaviour
{
	public static StoreGUI SharedInstance = null;
	public GameObject UpgradePrefab;
	public GameObject PotionPrefab;
	public GameObject SkinStoreItemPrefab;
	public GameObject TrinketStoreItemPrefab;
	
	public UITable ItemTable;
	public UIDraggablePanel Scroller;
	
	public UILabel TotalLoot;
	
	public static string NextScrollToItem;
	
	// Use this for initialization
	void Start ()
	{
		// SharedInstance is set only once Start has run, so it stays null until then.
		SharedInstance = this;	
	}
	
	private void Initialize()
	{
		if(ProgressManager.SharedInstance == null || StoreManager.SharedInstance == null)
			return;
		RebuildItemTable();

		BroadcastMessage("UpdateLootAmount",SendMessageOptions.DontRequireReceiver);
	}

	private void RebuildItemTable()
	{
		foreach(Transform child in ItemTable.transform)
		{
			// Only children carrying one of the four item components are removed, so other
			// children of the table are kept. Destroy takes effect at the end of the frame, so the
			// removed items still exist for the rest of this call.
			if(child.GetComponent<PotionItem>() != null || child.GetComponent<UpgradeItem>() != null || child.GetComponent<SkinStoreItem>() != null|| child.GetComponent<TrinketItem>() != null)
			{
				Destroy(child.gameObject);
			}
		}
		
		foreach(UpgradeChain chain in StoreManager.SharedInstance.UpgradeChains)
		{
			GameObject itemObject = Instantiate(UpgradePrefab) as GameObject;
			itemObject.transform.parent = ItemTable.transform;
			
			UpgradeItem item = itemObject.GetComponent<UpgradeItem>();
			
			item.SetupForType(chain,this);
			
		}
		
		// Index i is cast straight to PotionTypes, so the Potions list must hold one entry per
		// enum value, in enum order starting at 0.
		for(int i = 0; i < PotionManager.SharedInstance.Potions.Count; i++)
		{
			GameObject itemObject = Instantiate(PotionPrefab) as GameObject;
			itemObject.transform.parent = ItemTable.transform;
			
			PotionItem item = itemObject.GetComponent<PotionItem>();
			item.SetupForType((PotionManager.PotionTypes)i,this);
		}
		
		//setup trinket items as well
		if(TrinketManager.SharedInstance.TrinketFeatureEnabled)
		{
			foreach(Trinket t in TrinketManager.SharedInstance.Trinkets)
			{
				GameObject itemObject = Instantiate(TrinketStoreItemPrefab) as GameObject;
				itemObject.transform.parent = ItemTable.transform;
				
				TrinketItem item = itemObject.GetComponent<TrinketItem>();
				item.SetupForType(t.Type,this);
			}
		}
		else
		{
			//remove trinket items
			foreach(Transform t in ItemTable.transform)
			{
				// With trinkets off, children whose names start with "bc" are deactivated rather
				// than destroyed.
				if(t.gameObject.name.StartsWith("bc"))
				{
					t.gameObject.SetActiveRecursively(false);
				}
			}
		}
		
		//setup skin store items as well (don't add the first entry, it's the default char)
		for(int i = 1; i < (int)SkinManager.SkinTypes.Max; i++)
		{
			GameObject itemObject = Instantiate(SkinStoreItemPrefab) as GameObject;
			itemObject.transform.parent = ItemTable.transform;
			
			SkinStoreItem item = itemObject.GetComponent<SkinStoreItem>();
			item.SetupForType((SkinManager.SkinTypes)i, this);
		}
		
		//Setup call out buttons
		StoreCalloutButton.ClearCurrentTypes();
		foreach(StoreCalloutButton packageButton in GetComponentsInChildren<StoreCalloutButton>())
		{
			if(packageButton.gameObject.name.Equals("Button"))
			{
				//don't setup wrapper panel, each button does own setup
				continue;
			}
			packageButton.Setup();	
		}
		
		// Layout is delayed 0.1 s, by which time the frame's pending Destroy calls have removed
		// the old items.
		Invoke("Reposition",0.1f);
	}
	
	public void CollapseAll()
	{
		foreach(PotionItem item in ItemTable.GetComponentsInChildren<PotionItem>())
		{
			item.Collapse();
		}
		
		foreach(UpgradeItem item in ItemTable.GetComponentsInChildren<UpgradeItem>())
		{
			item.Collapse();
		}
		
		foreach(SkinStoreItem item in ItemTable.GetComponentsInChildren<SkinStoreItem>())
		{
			item.Collapse();
		}
		
		foreach(TrinketItem item in ItemTable.GetComponentsInChildren<TrinketItem>())
		{
			item.Collapse();
		}
	}
	
	public void Reposition()
	{
		ItemTable.Reposition();
		// The pending name is cleared after one use, and the table is laid out again after the
		// scroll.
		if(NextScrollToItem != null)
		{
			ScrollToChildNamed(NextScrollToItem);
			NextScrollToItem = null;
			ItemTable.Reposition();
		}
	}
	
	public void ScrollToChildNamed(string childPartialName)
	{
		foreach(Transform child in ItemTable.transform)
		{
			// Each matching child is scrolled to in turn, so the last match in table order sets
			// the final position.
			if(child.gameObject.name.Contains(childPartialName))
			{
				Debug.Log("Found child: " + child.gameObject.name);
				ScrollToPos(CalculateScrollPos(child.gameObject));
			}
		}
	}
	
	public void ScrollToChild(GameObject child)
	{
		ScrollToPos(CalculateScrollPos(child));
	}
	
	public float CalculateScrollPos(GameObject child)
	{
		Vector3 currentPos = Scroller.transform.localPosition;
		float newPos = 0;
		
		// Keeps the scroller's y within the range -childY-270 to -childY-52. For a child at y=-400
		// that range is 130 to 348, so a current y of 0 becomes 130, 400 becomes 348, and 200
		// stays.
		if(currentPos.y <  -1 * child.transform.localPosition.y - 270)
		{
			newPos = -1 * child.transform.localPosition.y - 270;
		}
		else if(currentPos.y > -1 * child.transform.localPosition.y - 52)
		{
			newPos = -1 * child.transform.localPosition.y - 52;
		}
		else
		{
			newPos = currentPos.y;
		}
		
		return newPos;
	}
	
	public void ScrollToPos(float pos)
	{
		Debug.Log("Scrolling to " + pos);
		
		Scroller.transform.localPosition = new Vector3(Scroller.transform.localPosition.x, pos ,Scroller.transform.localPosition.z);
		
		UIPanel panel = Scroller.GetComponent<UIPanel>();
		// The clip centre y is set to -(pos+500) so it follows the panel; for example, pos 130
		// gives -630.
		panel.clipRange = new Vector4(panel.clipRange.x, -1 * (pos + 500) ,panel.clipRange.z,panel.clipRange.w);
		
		// Clamps the panel back inside its content bounds, so the final position can differ from
		// pos.
		Scroller.RestrictWithinBounds(true);
	}
}
