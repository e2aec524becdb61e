/*
 * Each pool spawn assigns this chest a fresh loot value from StoreManager.
 */
using UnityEngine;

public class TreasureChest : Loot {
	
	void OnSpawned()
	{
		lootValue = StoreManager.SharedInstance.GetChestLoot();
	}
}
