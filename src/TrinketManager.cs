/*
 * Tracks which trinkets are unlocked and equipped, and applies each trinket's effect during a run.
 * Both sets of flags are bool lists indexed by TrinketType value, and they are shared by reference
 * with the Progress store, so ProgressManager.Save persists changes made here. Awake builds
 * all-false lists, then Start's LoadInfo either hands them to the store or swaps in the saved
 * ones. During a run, callers query revives, the jump multiplier and the rampage extension, while
 * FixedUpdate chugs potions automatically.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrinketManager : MonoBehaviour
{
	/// <summary>
	/// Master switch: when it is false, IsTrinketEquipped and the effect methods act as if no
	/// trinket were equipped.
	/// </summary>
	public bool								TrinketFeatureEnabled = true;

	public static TrinketManager			SharedInstance = null;

	public List<Trinket>					Trinkets;

	public List<bool>						UnlockedTrinkets = new List<bool>();

	public List<bool>						EquippedTrinkets = new List<bool>();

	/// <summary>
	/// Filled in Awake from Trinkets; Dictionary.Add throws if two entries share a Type.
	/// </summary>
	public Dictionary<TrinketType, Trinket>	TrinketLookup = new Dictionary<TrinketType, Trinket>();

	/// <summary>
	/// The values serve as list indexes through GetHashCode, which for an int-backed enum returns
	/// the value itself. Max (7) is the count that UnlockTrinket and EquipTrinket use.
	/// </summary>
	public enum TrinketType
	{
		EquipOMatic = 0,
		PouchOPotions,		// 1
		MoonRockSlippers,	// 2
		MonkeyPaw,			// 3 
		TurkeyBone,			// 4
		CrystalBaller,		// 5
		ArmoryKey,			// 6
		
		Max					// 7
	};

	/// <summary>
	/// The nth automatic chug, counting from 1, happens once distanceTraveled reaches n times this
	/// value: 100, 200, 300 with the default.
	/// </summary>
	public int PotionPouchInterval = 100;
	private bool PotionPouchActive;
	public int PotionsChugged;
	public List<PotionManager.PotionTypes> PotionsUsed = new List<PotionManager.PotionTypes>();

	/// <summary>
	/// Each Rez flag allows one Monkey Paw revive once the run passes its matching distance.
	/// </summary>
	public int MonkeyPawFirstDistance = 3000;
	public int MonkeyPawSecondDistance = 10000;
	public bool MonkeyPawFirstRez = true;
	public bool MonkeyPawSecondRez = true;

	/// <summary>
	/// Shrinks by 10% each time BoneAmuletExtendRampage grants an extension.
	/// </summary>
	private float RampageExtension = 1.0f;

	void Awake()
	{
		SharedInstance = this;

		// Each list gets one false entry per configured trinket, so indexing by a TrinketType
		// value needs Trinkets to hold more entries than that value. EquipTrinket reads Max
		// entries.
		foreach ( Trinket trinket in Trinkets )
		{
			TrinketLookup.Add( trinket.Type, trinket );
			EquippedTrinkets.Add( false );
			UnlockedTrinkets.Add( false );
		}
	}
	
	void Start()
	{
		LoadInfo();
	}

	/// <summary>
	/// The flags only end up cleared if the Progress store's lists are empty by the time LoadInfo
	/// runs; otherwise LoadInfo loads the saved lists back in.
	/// </summary>
	public void Reset()
	{
		UnlockedTrinkets = new List<bool>();
		EquippedTrinkets = new List<bool>();
		foreach ( Trinket trinket in Trinkets )
		{
			EquippedTrinkets.Add( false );
			UnlockedTrinkets.Add( false );
		}

		LoadInfo();
	}

	void LoadInfo()
	{
		Progress progress = ProgressManager.SharedInstance.GetProgressStore();

		// An empty saved list means there is no saved state, so the store adopts this instance's
		// list; otherwise this instance adopts the saved one. Either way, both refer to the same
		// list afterward.
		if ( progress.EquippedTrinkets.Count == 0 )
		{
			progress.EquippedTrinkets = EquippedTrinkets;
		} else {
			EquippedTrinkets = progress.EquippedTrinkets;
		}

		if ( progress.UnlockedTrinkets.Count == 0 )
		{
			progress.UnlockedTrinkets = UnlockedTrinkets;
		} else {
			UnlockedTrinkets = progress.UnlockedTrinkets;
		}
	}

	public int NumberTrinketsEquipped()
	{
		int numTrinketsEquipped = 0;

		foreach ( Trinket trinket in Trinkets )
		{
			// Counts only the types listed in Trinkets and ignores TrinketFeatureEnabled.
			if ( EquippedTrinkets[trinket.Type.GetHashCode()] )
			{
				numTrinketsEquipped += 1;
			}
		}

		return numTrinketsEquipped;
	}

	public bool PurchaseTrinket( TrinketType type )
	{
		// Buys only a trinket that is still locked, and only when current loot covers the price;
		// loot equal to the price is enough. UnlockTrinket saves progress before the loot is
		// spent.
		if ( UnlockedTrinkets[type.GetHashCode()] == false && TrinketLookup[type].Price <= ProgressManager.SharedInstance.GetCurrentLoot() )
		{
			UnlockTrinket( type );
			ProgressManager.SharedInstance.SpendLoot( TrinketLookup[type].Price );

			AudioManager.Play( "Buystuff_02" );

			// log analytics
			System.Collections.Generic.Dictionary<string, string> analyticsParams = new System.Collections.Generic.Dictionary<string, string>();
			analyticsParams.Add( "Trinket", TrinketLookup[type].Name );
			AnalyticsManager.logEvent( "Trinket Purchased", analyticsParams, false );

			return true;
		}

		return false;
	}

	public void UnlockTrinket( TrinketType type )
	{
		UnlockedTrinkets[type.GetHashCode()] = true;
		Progress progress = ProgressManager.SharedInstance.GetProgressStore();
		progress.UnlockedTrinkets = UnlockedTrinkets;

		// Counts every unlocked flag; when the count reaches Max (7), achievement progress is
		// added.
		int numPurchasedItems = 0;
		foreach ( bool unlocked in UnlockedTrinkets )
		{
			if ( unlocked == true )
			{
				++numPurchasedItems;
			}
		}
		
		if ( numPurchasedItems >= (int)TrinketType.Max )
		{
			ProgressManager.SharedInstance.AddProgressToAchievement( "A-41", 1 );
		}
		
		ProgressManager.SharedInstance.Save();
	}

	public bool EquipTrinket( TrinketType type )
	{
		// if we already have a max number of trinkets, don't equip this one...
		int numEquipped = 0;
		for ( int i = 0; i < (int)TrinketType.Max; ++i )
		{
			if ( EquippedTrinkets[i] )
			{
				++numEquipped;
			}
		}
		// The limit is two: with 0 or 1 already equipped the call equips the trinket, and with 2
		// it returns false without any sound or label.
		if ( numEquipped > 1 )
		{
			return false;
		}
		
		PotionManager.SharedInstance.PotionLabel.PlayPotionLabel("+" + TrinketLookup[type].Name,Color.green);
		EquippedTrinkets[type.GetHashCode()] = true;
		Progress progress = ProgressManager.SharedInstance.GetProgressStore();
		progress.EquippedTrinkets = EquippedTrinkets;
		ProgressManager.SharedInstance.Save();
		
		AudioManager.Play( "shield_pickup" );
		
		return true;
	}

	public void UnEquipTrinket( TrinketType type )
	{
		// The tap sound and red label play even if the trinket was not equipped.
		EquippedTrinkets[type.GetHashCode()] = false;
		Progress progress = ProgressManager.SharedInstance.GetProgressStore();
		progress.EquippedTrinkets = EquippedTrinkets;

		AudioManager.Play( "general_button_tap" );
		PotionManager.SharedInstance.PotionLabel.PlayPotionLabel("-" + TrinketLookup[type].Name,Color.red);

		ProgressManager.SharedInstance.Save();
	}

	public bool IsTrinketEquipped( TrinketType trinktype )
	{
		// An unknown type logs an error and counts as not equipped; a known type still reads false
		// while the feature switch is off.
		if (!TrinketLookup.ContainsKey (trinktype)) {
			Debug.LogError( "ERROR: Trinket not found." );
			return false;
		}

		return EquippedTrinkets[trinktype.GetHashCode()] && TrinketFeatureEnabled;
	}

	public bool IsTrinketUnlocked( TrinketType trinktype )
	{
		if ( TrinketLookup.ContainsKey( trinktype ) == false )
		{
			Debug.LogError( "ERROR: Trinket not found." );
			return false;
		}
		
		// Unlike IsTrinketEquipped, this ignores TrinketFeatureEnabled.
		return UnlockedTrinkets[trinktype.GetHashCode()];
	}

	public void ReportEquippedTrinkets()
	{
		foreach (Trinket trinket in Trinkets)
		{
			// Logs one analytics event per equipped trinket; nothing is logged while the feature
			// switch is off.
			if (IsTrinketEquipped( trinket.Type ))
			{
				// log analytics
				System.Collections.Generic.Dictionary<string, string> analyticsParams = new System.Collections.Generic.Dictionary<string, string>();
				analyticsParams.Add("Trinket", trinket.Name);
				AnalyticsManager.logEvent("Trinket Used", analyticsParams, false);
			}
		}
	}

	public bool CheckMonkeyPawRez()
	{
		if ( TrinketFeatureEnabled && IsTrinketEquipped( TrinketType.MonkeyPaw ) )
		{
			// Each flag is checked against its own distance. At 5000 only the first revive
			// qualifies; once it is consumed, the second needs more than 10000.
			if ( ( MonkeyPawFirstRez && Character.SharedInstance.distanceTraveled > MonkeyPawFirstDistance ) 
			    || ( MonkeyPawSecondRez && Character.SharedInstance.distanceTraveled > MonkeyPawSecondDistance ) )
			{
				return true;
			}
		}

		return false;
	}

	public void ConsumeMonkeyPawRez()
	{
		// Uses up the first revive before the second, whichever distance made CheckMonkeyPawRez
		// pass.
		if ( MonkeyPawFirstRez )
		{
			MonkeyPawFirstRez = false;
		} else {
			MonkeyPawSecondRez = false;
		}

		ProcPanel.SharedInstance.TriggerProc( "Monkey Paw!" );
	}

	public void ResetMonkeyPaw()
	{
		MonkeyPawFirstRez = true;
		MonkeyPawSecondRez = true;
	}

	public void AddPotionToConsumedList( PotionManager.PotionTypes type )
	{
		PotionsUsed.Add(type);
	}

	public void ClearUsedPotions()
	{
		PotionsUsed.Clear();
		PotionsChugged = 0;
	}

	public void CheckPotionPouchActive()
	{
		// If equipped, check to see if any potions are equipped, set a flag if so
		PotionPouchActive = false;
		if (TrinketFeatureEnabled && IsTrinketEquipped(TrinketType.PouchOPotions))
		{
			foreach (Potion potion in PotionManager.SharedInstance.Potions)
			{
				if (PotionManager.SharedInstance.IsPotionEquipped(potion.Type))
				{
					PotionPouchActive = true;
					break;
				}
			}
		}
	}

	public void LoadPouchOPotionsState()
	{
		// Restores the chug count from the used list, so the next pouch threshold continues after
		// the chugs already recorded.
		if (PotionsUsed != null)
		{
			PotionsChugged = PotionsUsed.Count;
		}

	}

	void FixedUpdate()
	{
		// every X amount of time, find a random potion that this run hasn't used (the equipped ones are drunk at the start) and add it
		if (TrinketFeatureEnabled && PotionPouchActive == true && Character.SharedInstance.Mode == Character.CharacterMode.Run && Character.SharedInstance.distanceTraveled >= (1 + PotionsChugged) * PotionPouchInterval)
		{
			// A successful chug increments PotionsChugged, which raises the next threshold. Once
			// every potion is used, the call returns false and the count stays put, so the check
			// keeps passing each physics step without effect.
			if (ChugRandomPotion())
			{
				ProgressManager.SharedInstance.AddProgressToAchievement("A-40", 1);  // chug a bunch of potions in one run
			}
		}
	}

	public bool ChugRandomPotion()
	{
		float weight = 0f;

		// iterations maps each unused potion, in Potions order, to the running total of weights,
		// which forms the ranges for a weighted pick. For example, weights 2, 3 and 5 give totals
		// 2, 5 and 10.
		Dictionary<PotionManager.PotionTypes, float> iterations = new Dictionary<PotionManager.PotionTypes, float>();
		List<PotionManager.PotionTypes> potionList = new List<PotionManager.PotionTypes>();

		foreach (Potion potion in PotionManager.SharedInstance.Potions)
		{
			if (!PotionsUsed.Contains(potion.Type))
			{
				weight += PotionManager.SharedInstance.CalcPotionWeight(potion.Type);
				Debug.Log("POUCH O POTIONS Weight for " + potion.PotionName + ": " + weight);
				iterations.Add(potion.Type, weight);
				potionList.Add(potion.Type);
			}
		}

		if (potionList.Count > 0)
		{
			// determine which potion
			PotionManager.PotionTypes selectedPot;
			selectedPot = PotionManager.PotionTypes.Fireball;
			float roll = Random.Range( 0f, weight );
			Debug.Log("POUCH O POTIONS Roll: " + roll);
			float min = weight;

			// Keeps the smallest running total that is not below the roll. With totals 2, 5 and 10
			// and a roll of 4.1, 5 is chosen, because 10 is not smaller.
			foreach (PotionManager.PotionTypes pot in potionList)
			{
				if (iterations[pot] <= min && iterations[pot] >= roll)
				{
					selectedPot = pot;
					min = iterations[pot];
				}
			}
			PotionManager.SharedInstance.TrinketEquipPotion(selectedPot);
			// Recording the potion keeps it out of later chugs until ClearUsedPotions empties the
			// list.
			PotionsUsed.Add(selectedPot);  // Record it
			ProcPanel.SharedInstance.TriggerProc(PotionManager.SharedInstance.GetPotionByType(selectedPot).PotionName + " Chugged!");  // trigger a proc like the monkey paw

			// Fireball and Thunderclap also spawn their effect on the character straight away.
			if (selectedPot == PotionManager.PotionTypes.Fireball)
			{
				Character.SharedInstance.SpawnFirePotion();
			}
			if (selectedPot == PotionManager.PotionTypes.Thunderclap)
			{
				Character.SharedInstance.SpawnThunderclap();
			}
			PotionsChugged++;
			return true;
		}
		else
			return false;
	}

	public void IncrementEquipOMatic()
	{
		// Each call has a 20% chance to proc, and EquipOMaticTrigger splits that evenly, so a
		// shield or a weapon each has about a 10% chance per call.
		if (TrinketFeatureEnabled && IsTrinketEquipped(TrinketType.EquipOMatic) && Random.Range(0f, 1f) < 0.2f)
		{
			EquipOMaticTrigger();
		}
	}

	void EquipOMaticTrigger()
	{
		if (Random.Range(0f, 1f) <= 0.5f)
		{
			Character.SharedInstance.GetShield(1);
			AudioManager.Play("shield_pickup");
			ProcPanel.SharedInstance.TriggerProc(" +1 Shield!");
		}
		else
		{
			Character.SharedInstance.GetSword(1);
			AudioManager.Play("weapon_pickup");
			ProcPanel.SharedInstance.TriggerProc("+1 Weapon!");
		}
	}

	public float GetMoonMultiplier()
	{
		if (TrinketFeatureEnabled && IsTrinketEquipped (TrinketManager.TrinketType.MoonRockSlippers) && !Character.SharedInstance.ManaMad && Character.SharedInstance.IsJumping ()) {
			// The 0.4 multiplier applies only while the character is jumping and not ManaMad;
			// otherwise it is 1.
			return 0.4f;
		}
		return 1f;
	}

	public float BoneAmuletExtendRampage()
	{
		if (TrinketFeatureEnabled && IsTrinketEquipped (TrinketManager.TrinketType.TurkeyBone)) {
			// While the trinket is equipped, each call returns 10% less than the last (0.9, 0.81,
			// 0.729) until BoneAmuletReset. Without the trinket the call returns 0 and leaves the
			// stored value alone.
			RampageExtension = RampageExtension * 0.9f;
			return RampageExtension;
		}
		return 0f;
	}

	public void BoneAmuletReset()
	{
		RampageExtension = 1f;
	}
}
