/*
 * Forwards a click on this object to its linked loot item's handler.
 */
using UnityEngine;

public class BuyLootButton : MonoBehaviour {
	
	public GetLootItem GetLootItem;
	
	void OnClick()
	{
		GetLootItem.LootButtonClick();
	}
}
