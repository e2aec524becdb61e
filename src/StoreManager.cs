/*
 * Runs the in-game store. It wraps the IAPShim component for real-money purchases and restores,
 * counts what the player can currently afford, and buys upgrades and potions with loot through
 * ProgressManager. Upgrade levels from ProgressManager index into UpgradeChains, and static tables
 * turn a chain level into gameplay values; four such values are cached in fields that hold -1
 * until first read. A successful upgrade resets that cache, rebuilds the pickup spawn pool and
 * saves progress. RestorePurchases sets a busy flag that the success and failure callbacks clear.
 */
using System;  
using System.Xml.Serialization;  
using System.Collections.Generic;  
using UnityEngine;
using System.Xml.XPath;
using Prime31;

public class StoreManager : MonoBehaviour
{
	public static StoreManager SharedInstance;

	public List<UpgradeChain> UpgradeChains;
	public List<LootIAPItem> LootIAPItems;
	public List<IAPItem> NonLootIAPItems;

	void Awake()
	{
		SharedInstance = this;
		// IAPShim is taken from the same GameObject; every IAP call below goes through it.
		IAPShim = GetComponent<IAPShim>();
	}
	
	public void StoreNag()
	{
		///Stick a flag on our progress
		ProgressManager.SharedInstance.GetProgressStore().StoreVisited = true;
		// The visited flag is saved before the dialog appears, so it sticks whichever button is
		// pressed.
		ProgressManager.SharedInstance.Save();

		DialogBox box = DialogManager.SharedInstance.AddDialogBox ("Did you know?", "You can spend all that hard-earned loot to make yourself more epic!", false);
		
		box.AddDismissButton ("Meh.");
		box.AddButton ("WHERE?", () => { box.Dismiss();  GameMaster.SharedInstance.ZoomToStore(); });
	}

	private IAPShim IAPShim;
	private bool BusyRestoringPurchases = false;

	///Locked behind actual real world $ IAPs
	public void UnlockLootBooster()
	{
		ProgressManager.SharedInstance.GetProgressStore().LootBoosterUnlocked = true;
		ProgressManager.SharedInstance.Save();
	}
	
	public bool CanMakePurchases()
	{
		if (IAPShim.CanMakePurchases() == false)
			return false;

		// If the shim can buy but returns no products, purchases are still reported as
		// unavailable.
		if (AllIAPProducts().Count == 0)
		{
			Debug.Log("No IAP products!");
			return false;
		}

		Debug.Log("Found IAP products!");
		return true;
	}

	public List<GenericIAPProduct> AllIAPProducts()
	{
		return IAPShim.GetAllIAPProducts();
	}
	
	public void PurchaseLootIAP(GenericIAPProduct product)
	{
		IAPShim.PurchaseIAP(product);
	}

	public void PurchaseSuccess(string productIdentifier)
	{
		IAPShim.PurchaseSuccessful(productIdentifier);
	}
	
	public void RestorePurchases()
	{
		if (BusyRestoringPurchases == true)
		{
			//No poking the hornets nest with a stick!
			return;
		}

		IAPShim.RestorePurchases();
		// The flag stays set until RestorePurchasesSucceeded or RestorePurchasesFailed clears it,
		// so repeated taps start no second restore.
		BusyRestoringPurchases = true;
	}
	
	//Called in response to RestorePurchases result
	public void RestorePurchasesSucceeded()
	{
		BusyRestoringPurchases = false;
		GameMaster.SetGameGUI(GetLootGUI.SharedInstance.GetComponent<UIPanel>(), true);
		DialogManager.SharedInstance.AddOKDialogBox("Success!", "Your previous purchases have been restored!");
	}
	
	public void RestorePurchasesFailed()
	{
		BusyRestoringPurchases = false;
	}

	public bool IsBusyRestoringPurchases()
	{
		return BusyRestoringPurchases;
	}
	
	#region Logic
	
	/// <summary>
	/// Counts each affordable item: every upgrade type's next step, every potion (consumables, so
	/// ownership is not checked), and each locked trinket and skin. The loops start at 1, skipping
	/// value 0 of each enum. With 500 loot, potions costing 300 and 800 add 1.
	/// </summary>
	public int NumberOfBuyables()
	{
		///upgrades
		int buyableCount = 0;
		int loot = ProgressManager.SharedInstance.GetCurrentLoot();
		
		for (int i = 1; i < (int)UpgradeChain.UpgradeType.Max; i++)
		{
			UpgradeStep nextStep = GetNextUpgradeStep((UpgradeChain.UpgradeType)i);
			if (nextStep != null && nextStep.Cost <= loot)
				buyableCount++;
		}
		
		///potions
		foreach (Potion pot in PotionManager.SharedInstance.Potions)
		{
			if (pot.Cost <= loot)
				buyableCount++;
		}
		
		///trinkets
		for (int i = 1; i < (int)TrinketManager.TrinketType.Max; i++)
		{
			if (TrinketManager.SharedInstance.IsTrinketUnlocked((TrinketManager.TrinketType)i))
				continue;
			
			// Trinkets is indexed by the enum value, so it must hold entries in TrinketType order.
			if (TrinketManager.SharedInstance.Trinkets[i].Price <= loot)
				buyableCount++;
		}
		
		///skins
		for (int i = 1; i < (int)SkinManager.SkinTypes.Max; i++)
		{
			if (ProgressManager.SharedInstance.IsSkinUnlocked((SkinManager.SkinTypes)i))
				continue;
			
			if (SkinManager.SharedInstance.SkinPrice((SkinManager.SkinTypes)i) <= loot)
				buyableCount++;
		}
		
		///done
		return buyableCount;
	}

	#endregion

	#region Upgrades

	/// <summary>
	/// Resets the four cached values to the -1 sentinel so the next Get call recomputes them from
	/// the current upgrade level.
	/// </summary>
	public void ClearUpgradesCache()
	{
		LootTier = -1;
		ChestLoot = -1;
		ManaFactor = -1.0f;
		ManaDuration = -1.0f;
	}

	private UpgradeChain GetUpgradeChainWithType(UpgradeChain.UpgradeType type)
	{
		foreach (UpgradeChain chain in UpgradeChains)
		{
			if (chain.upgradeType == type)
				return chain;
		}
		
		return null;
	}

	/// <summary>
	/// The upgrade level counts the steps already bought, so it is the index of the next step; a
	/// chain with 6 steps at level 6 returns null, meaning fully upgraded. A type missing from
	/// UpgradeChains gives a null chain and the Count read throws.
	/// </summary>
	public UpgradeStep GetNextUpgradeStep(UpgradeChain.UpgradeType type)
	{
		UpgradeChain chain = GetUpgradeChainWithType(type);

		int nextlevel = ProgressManager.SharedInstance.GetUpgradeLevelForChainType(type);
		if (nextlevel >= chain.UpgradeSteps.Count)
			return null;
		
		return chain.UpgradeSteps[nextlevel];
	}
	
	public bool PurchaseUpgrade(UpgradeChain.UpgradeType type)
	{
		UpgradeStep nextStep = GetNextUpgradeStep(type);
				
		// The implicit bool test is false when there is no next step, so a fully upgraded chain
		// returns false without spending.
		if (nextStep)
		{
			int cost = nextStep.Cost;
			
			// ProgressManager decides whether the cost can be paid; on false nothing below runs
			// and the method returns false.
			if (ProgressManager.SharedInstance.PurchaseUpgradeForChainType(type, cost, false))
			{
				Debug.Log("New upgrade level for type " + type + ": " + ProgressManager.SharedInstance.GetUpgradeLevelForChainType(type));
	            StartCoroutine(PathMaster.SharedInstance.PickUpManager.RebuildPickUpSpawnPool());
				// Cleared after the level changes so GetManaFactor, GetLootTier and the other
				// cached getters read the new level.
				ClearUpgradesCache();

				CheckFullyUpgradedAchievement();

				AudioManager.Play("Buystuff_02");

				Dictionary<String,String> eventProperties= new Dictionary<String,String>();
				eventProperties.Add("Upgrade",nextStep.name);
				AnalyticsManager.logEvent("Upgrade Purchased",eventProperties, false);

				ProgressManager.SharedInstance.Save();
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Returns at the first type with a step left; only when every type from 1 up has none does it
	/// log the event and grant A-19.
	/// </summary>
	private void CheckFullyUpgradedAchievement()
	{
		for (int i = 1; i < (int)UpgradeChain.UpgradeType.Max; i++)
		{
			//If there are any upgrades left to buy, just head on back.
			UpgradeStep nextStep = GetNextUpgradeStep((UpgradeChain.UpgradeType)i);
			if (nextStep != null)
				return;
		}
		
		//If we make it here, the player has no remaining upgrades to buy.
		AnalyticsManager.logEvent("Fully Upgraded", false);
		ProgressManager.SharedInstance.AddProgressToAchievement("A-19", 1, true);
	}

	/// <summary>
	/// Shield tables map levels 0 to 6; any other level takes the default. At level 3: visual level
	/// 1, 2 blocks, multiplier 3.
	/// </summary>
	public static int GetShieldVisLevel()
	{
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Shield))
		{
		case 0:
		case 1:
			return 0;
		case 3:
		case 2:
			return 1;
		case 4:
			return 2;
		case 5:
			return 3;
		case 6:
			return 4;
		default:
			return 0;
		}
	}

	public static int GetShieldBlocks()
	{
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Shield))
		{
		case 0:
		case 1:
		case 2:
			return 1;
		case 3:
		case 4:
		case 5:
			return 2;
		case 6:
			return 3;
		default:
			return 0;
		}
	}

	public static int GetShieldMultiplier()
	{
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Shield))
		{
		case 0:
			return 1;
		case 1:
			return 2;
		case 2:
		case 3:
			return 3;
		case 4:
			return 4;
		case 5:
		case 6:
			return 5;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Weapon tables: level 4 gives visual level 2, 3 swings, 20 loot and multiplier 2; unknown
	/// levels fall to the default, which is 1 for swings and 0 for the others.
	/// </summary>
	public static int GetSwordVisLevel()
	{
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Weapon))
		{
		case 0:
		case 1:
			return 0;
		case 2:
		case 3:
			return 1;
		case 4:
			return 2;
		case 5:
			return 3;
		case 6:
			return 4;
		default:
			return 0;
		}
	}
	
	public static int GetSwordSwings()
	{
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Weapon))
		{
		case 0:
			return 1;
		case 1:
		case 2:
		case 3:
			return 2;
		case 4:
		case 5:
		case 6:
			return 3;
		default:
			return 1;
		}
	}

	public static int GetSwordLoot()
	{
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Weapon))
		{
		case 0:
		case 1:
		case 2:
			return 10;
		case 3:
		case 4:
		case 5:
			return 20;
		case 6:
			return 30;
		default:
			return 0;
		}
	}

	public static int GetSwordMultiplier()
	{
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Weapon))
		{
		case 0:
		case 1:
			return 1;
		case 2:
		case 3:
		case 4:
			return 2;
		case 5:
		case 6:
			return 3;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Rampage level 4 gives 12 seconds, multiplier 3 and 10 loot; only the multiplier defaults to
	/// 1 for unknown levels.
	/// </summary>
	public static float GetRampageDuration()
	{
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Rampage))
		{
		case 0:
		case 1:
			return 10.0f;
		case 2:
		case 3:
		case 4:
			return 12.0f;
		case 5:
		case 6:
			return 15.0f;
		default:
			return 0.0f;
		}
	}
	
	public static int GetRampageMultiplier()
	{
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Rampage))
		{
		case 0:
			return 1;
		case 1:
		case 2:
		case 3:
			return 2;
		case 4:
		case 5:
			return 3;
		case 6:
			return 4;
		default:
			return 1;
		}
	}

	public static int GetRampageLoot()
	{
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Rampage))
		{
		case 0:
		case 1:
		case 2:
			return 0;
		case 3:
		case 4:
		case 5:
		case 6:
			return 10;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Cached result where -1 means not computed; every case stores 0 or more, so later calls
	/// return the cache until ClearUpgradesCache runs.
	/// </summary>
	private float ManaFactor = -1.0f;
	public float GetManaFactor()
	{
		if (ManaFactor > -1.0f)
			return ManaFactor;
		
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Mana))
		{
		case 0:
			ManaFactor = 0.0f;
			break;
		case 1:
		case 2:
			ManaFactor = 0.1f;
			break;
		case 3:
		case 4:
			ManaFactor = 0.2f;
			break;
		case 5:
		case 6:
			ManaFactor = 0.3f;
			break;
		default:
			ManaFactor = 0.0f;
			break;
		}
		
		return ManaFactor;
	}

	private float ManaDuration = -1.0f;
	public float GetManaDuration()
	{
		if (ManaDuration > -1.0f)
			return ManaDuration;
		
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Mana))
		{
		case 0:
		case 1:
			ManaDuration = 8.0f;
			break;
		case 2:
		case 3:
			ManaDuration = 10.0f;
			break;
		case 4:
		case 5:
			ManaDuration = 12.0f;
			break;
		case 6:
			ManaDuration = 14.0f;
			break;
		default:
			ManaDuration = 0.0f;
			break;
		}
		
		return ManaDuration;
	}

	/// <summary>
	/// Loot level 5 yields tier 2 here and 100 in GetChestLoot.
	/// </summary>
	private int LootTier = -1;
	public int GetLootTier()
	{
		if (LootTier > -1)
			return LootTier;
		
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Loot))
		{
		case 0:
		case 1:
			LootTier = 0;
			break;
		case 2:
		case 3:
			LootTier = 1;
			break;
		case 4:
		case 5:
			LootTier = 2;
			break;
		case 6:
			LootTier = 3;
			break;
		default:
			LootTier = 0;
			break;
		}
		
		return LootTier;
	}

	private int ChestLoot = -1;
	public int GetChestLoot()
	{
		if (ChestLoot > -1)
			return ChestLoot;
		
		switch (ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Loot))
		{
		case 0:
			ChestLoot = 25;
			break;
		case 1:
		case 2:
			ChestLoot = 50;
			break;
		case 3:
		case 4:
			ChestLoot = 75;
			break;
		case 5:
		case 6:
			ChestLoot = 100;
			break;
		default:
			ChestLoot = 0;
			break;
		}

		return ChestLoot;
	}

	/// <summary>
	/// Total price is cost times Quantity, e.g. 500 × 3 = 1500; if that can't be spent nothing
	/// changes and false is returned. The potions are added before the loot is deducted.
	/// </summary>
	public bool PurchasePotion(PotionManager.PotionTypes PotionType, int Quantity)
	{
		int cost = PotionManager.SharedInstance.GetPotionCost(PotionType);
		if (ProgressManager.SharedInstance.CanSpendLoot(cost * Quantity))
		{
			PotionManager.SharedInstance.AddPotionToInventory(PotionType, Quantity);
			ProgressManager.SharedInstance.SpendLoot(cost * Quantity, true);
			AudioManager.Play("Buystuff_02");

			Dictionary<String,String> eventProperties= new Dictionary<String,String>();
			eventProperties.Add("Potion",PotionManager.PotionName(PotionType));
			AnalyticsManager.logEvent("Potion Purchased",eventProperties, false);

			return true;
		}
		
		return false;
	}
	
	///Purchase an upgrade for free
	///Used for first-time setup of the game
	public bool UpgradeForFree(UpgradeChain.UpgradeType type)
	{
		UpgradeStep nextStep = GetNextUpgradeStep(type);
		
		if (nextStep)
		{
			///Set cost = 0
			int cost = 0;
			
			// Same path as PurchaseUpgrade with a zero cost, but without sound or analytics.
			if (ProgressManager.SharedInstance.PurchaseUpgradeForChainType(type, cost, false))
			{
				Debug.Log("New upgrade level for type " + type + ": " + ProgressManager.SharedInstance.GetUpgradeLevelForChainType(type));
	            StartCoroutine(PathMaster.SharedInstance.PickUpManager.RebuildPickUpSpawnPool());
				ClearUpgradesCache();
				
				CheckFullyUpgradedAchievement();
				ProgressManager.SharedInstance.Save();
				
				return true;
			}
		}
		
		return false;
	}

	#endregion
	
}
