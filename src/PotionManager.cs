/*
 * Keeps the potion catalogue and the equip state. Awake indexes the inspector-filled Potions list
 * into PotionLookup and sizes the two flag lists to match. Start publishes the shared instance,
 * clones the potion material and loads the inventory cache from ProgressManager. Equipping only
 * flips flags, plus an animation, tint and label in Hold mode. Here, stored counts change through
 * ConsumePotion and AddPotionToInventory, which write to ProgressManager and then reload
 * PotionQuantities; a potion flagged as trinket-supplied keeps its count when consumed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class PotionManager : MonoBehaviour
{
	
	public static PotionManager SharedInstance;
	public Material PotionMaterial;
	public List<Potion> Potions = new List<Potion>();
	public Dictionary<PotionManager.PotionTypes, Potion> PotionLookup = new Dictionary<PotionManager.PotionTypes, Potion>();
	/// <summary>
	/// Indexed by the enum's integer value, so a type's slot lines up only when Potions is ordered
	/// like PotionTypes from NotDying onward.
	/// </summary>
	public List<Boolean> EquippedPotions = new List<Boolean>();
	public List<Boolean> TrinketEquippedPotions = new List<Boolean>();
	/// <summary>
	/// Cached copy of ProgressManager's counts, read by GetPotionQuantity and reloaded after each
	/// change made here.
	/// </summary>
	public List<PotionInventory> PotionQuantities = new List<PotionInventory>();
	public PotionLabelPanel PotionLabel;
	public Thunderclap ThunderclapEffectPrefab;
	
	public float InsaneSpeedMaxTime = 25;
	public int ValorPotionMult = 2;
	public float PowerPotionFactor = 0.25f;
	public int ExtortionMultiplier = 3;
	public float FireballRechargeTime = 7.0f;
	public float ThunderclapRechargeTime = 10.0f;

	public GameObject ThunderclapExplosion;
	public GameObject ThunderclapRefresh;
	
	
	
	void Awake()
	{
		foreach (Potion potion in Potions)
		{
			// Dictionary.Add throws on a duplicate type, and each potion adds one false slot to
			// both flag lists, so they end up the same length as Potions.
			PotionLookup.Add(potion.Type, potion);
			EquippedPotions.Add(false);
			TrinketEquippedPotions.Add(false);
		}
	}
	
	public int GetPotionCost(PotionManager.PotionTypes potiontype)
	{
		return PotionLookup[potiontype].Cost;
	}
	
	public int ManaMadMetabolismModifier()
	{
		if (IsPotionEquipped(PotionTypes.ManaMetabolism))
			return 1;
		return 0;
	}
	
	void Start ()
	{
		// Set in Start rather than Awake, so the static PotionName and PotionDescription depend on
		// this Start having run.
		SharedInstance = this;
		//Doing this is necessary to clone renderqueue
		mypotionmat = (Material)Instantiate(PotionMaterial);
		
		///Get the inventory cache
		PotionQuantities = ProgressManager.SharedInstance.GetPotionQuantities();
	}
	
	public enum PotionTypes
	{
		NotDying,
		Valor,
		InsaneSpeed,
		Extortion,
		Power,
		Fireball,
		Thunderclap,
		ManaMetabolism,
		MAX
	}
	
	#region Actions
	
	public Material mypotionmat;
	
	public void EquipPotion(PotionManager.PotionTypes PotionType)
	{
		// Equipping only sets a flag; the potion leaves the inventory later, in ConsumePotion or
		// ConsumeEquippedPotions.
		EquippedPotions[(int)PotionType] = true;

		// The drink animation, tint and label only play in Hold mode, before a run; the flag is set in every
		// mode.
		if (Character.SharedInstance.Mode == Character.CharacterMode.Hold)
		{
			Character.SharedInstance.DrinkPotionAnim();
			SetPotionColor(PotionType);
			PotionLabel.PlayPotionDrink(PotionManager.PotionName(PotionType));
		}

		
		///Special handling for mana potion.
		if (PotionType == PotionTypes.ManaMetabolism)
			CrystalIndiators.ManaMetabolismActive = true;
		
	}
	
	/// <summary>
	/// Marks the potion as equipped and trinket-supplied with no animation or label, so a later
	/// consume leaves the stored count alone.
	/// </summary>
	public void TrinketEquipPotion(PotionManager.PotionTypes PotionType)
	{
		EquippedPotions[(int)PotionType] = true;
		TrinketEquippedPotions[(int)PotionType] = true;
	}
	
	public void ConsumeAndUnequipPotion(PotionManager.PotionTypes PotionType)
	{
		if (IsPotionEquipped(PotionType))
		{
			// Consume runs before unequip because UnequipPotion clears the trinket flag; in the
			// other order a trinket potion would be taken from the inventory.
			ConsumePotion(PotionType);
			UnequipPotion(PotionType);
		}
	}
	
	public void UnequipPotion(PotionManager.PotionTypes PotionType)
	{
		// Does nothing for a potion that is not equipped, so UnequipAllPotions plays the un-drink
		// animation only for potions that were on.
		if (EquippedPotions[(int)PotionType])
		{
			EquippedPotions[(int)PotionType] = false;
			TrinketEquippedPotions[(int)PotionType] = false;
			if (Character.SharedInstance.Mode == Character.CharacterMode.Hold)
			{
				Character.SharedInstance.UnDrinkPotionAnim();
				SetPotionColor(PotionType);
				PotionLabel.PlayPotionUnDrink(PotionManager.PotionName(PotionType));
			}
			
			///Special handling for mana potion.
			if (PotionType == PotionTypes.ManaMetabolism)
				CrystalIndiators.ManaMetabolismActive = false;
		}
	}
	
	/// <summary>
	/// Weight falls off with cost to the 1.5 power, scaled so a 1000-cost potion weighs 1; cost
	/// 4000 gives 1/8 = 0.125 and cost 250 gives 8.
	/// </summary>
	public float CalcPotionWeight(PotionTypes pot_type)
	{
		//power function
		float weight = 1.0f / (Mathf.Pow((float)GetPotionByType(pot_type).Cost / 1000.0f, 1.5f));
		return weight;
	}
	
	/// <summary>
	/// Builds running totals of the weights in Potions order, draws a float in [0, total] and
	/// returns the first type whose total reaches the draw. With weights 1 and 0.125 the totals are
	/// 1 and 1.125, so a draw of 1.05 picks the second potion. An empty Potions list yields
	/// Fireball.
	/// </summary>
	public PotionTypes WeightedRandomPotion()
	{
		//Cumulative weights
		float total = 0;
		Dictionary<PotionTypes, float> normalizedweights = new Dictionary<PotionTypes, float>();
		List<PotionTypes> potiontypes = new List<PotionTypes>();
		
		PotionTypes pot_chosen = PotionTypes.Fireball;
		
		foreach (Potion pot in Potions)
		{
			total += CalcPotionWeight(pot.Type);
			normalizedweights.Add(pot.Type, total);
			potiontypes.Add(pot.Type);
		}
		
		float rand01 = UnityEngine.Random.Range(0, total);
		
		float diff = total;
		foreach (PotionTypes type in potiontypes)
		{
			if ((normalizedweights[type] <= diff) && (normalizedweights[type] >= rand01))
			{
				pot_chosen = type;
				diff = normalizedweights[type];
			}
		}
		
		return pot_chosen;
		
	}
	
	public void FirstRunFreePotionPopup()
	{
		List<string> audio = new List<string>();
		
		audio.Add("Treasure_Room_04");
		audio.Add("Treasure_Room_02");
		audio.Add("Achievement1");
		audio.Add("Achievement3");
		
		AudioManager.Play("Achievement");
		// The int overload of Random.Range excludes its upper bound, so this picks one of the four
		// clips.
		AudioManager.Play(audio[UnityEngine.Random.Range(0, audio.Count)]);
		
		///Make a weighted random between the potions
		PotionTypes randpot = WeightedRandomPotion();
		String potionname = PotionManager.PotionName(randpot);
		
		DialogBox popup = DialogManager.SharedInstance.AddDialogBox("First run of the day!", String.Format("Have a free {0}! On the house.", potionname), false);
		// The potion is drawn before the dialog is shown but only added to the inventory when the
		// button is pressed.
		popup.AddButton("Woohoo!", () => {
			AddPotionToInventory(randpot, 1);
			popup.Dismiss();
			PromotionManager.Instance.W3IShowInterstitial();
		});
	}
	
	public void UnequipAllPotions()
	{
		foreach (Potion pot in Potions)
		{
			UnequipPotion(pot.Type);
		}
		
		TrinketManager.SharedInstance.ClearUsedPotions();
	}
	
	public Potion GetPotionByType(PotionManager.PotionTypes type)
	{
		return PotionLookup[type];
	}
	
	/// <summary>
	/// Removes each equipped non-trinket potion from the inventory, records every equipped potion
	/// with the trinket manager and counts them for achievements: each InsaneSpeed adds to A-34,
	/// six or more equipped grants A-32, and Power plus Valor together grants A-33.
	/// </summary>
	public void ConsumeEquippedPotions()
	{
		///Count the number of potions equipped
		int all = 0, powerplusval = 0;
		
		foreach (Potion potion in Potions)
		{
			if (IsPotionEquipped(potion.Type))
			{
				///Don't consume the equipped potions if it's from a trinket
				if (!TrinketEquippedPotions[(int)potion.Type])
					ConsumePotion(potion.Type);
				TrinketManager.SharedInstance.AddPotionToConsumedList(potion.Type); //Trinkets are not persisted!
				
				all++; //For a trinket achievement
				
				///Evil achievement code
				if (potion.Type == PotionTypes.InsaneSpeed)
					ProgressManager.SharedInstance.AddProgressToAchievement("A-34", 1, true);
				else if (potion.Type == PotionTypes.Power)
					powerplusval++;
				else if (potion.Type == PotionTypes.Valor)
					powerplusval++;
			}
		}
		
		if (all >= 6)
			ProgressManager.SharedInstance.AddProgressToAchievement("A-32", 1, true);
		
		if (powerplusval == 2)
			ProgressManager.SharedInstance.AddProgressToAchievement("A-33", 1, true);
		
	}
	
	#region Colors
	
	/// <summary>
	/// Starts from opaque white, then each case overrides red, green and blue; MAX and any other
	/// value fall to black. InsaneSpeed and ManaMetabolism get the same color.
	/// </summary>
	public void SetPotionColor(PotionTypes potiontype)
	{
		Color c = new Color();
		c.a = 1.0f;
		c.r = 1.0f;
		c.b = 1.0f;
		c.g = 1.0f;
		
		switch (potiontype)
		{
			case PotionTypes.Fireball:      { c.r = 1.0f; c.b = 0.1f; c.g = 0.5f; break; }
			case PotionTypes.InsaneSpeed:   { c.r = 1.0f; c.b = 1.0f; c.g = 0.0f; break; }
			case PotionTypes.Extortion:     { c.r = 0.7f; c.g = 0.9f; c.b = 0.0f; break; }
			case PotionTypes.Valor:         { c.b = 0.8f; c.g = 1.0f; c.r = 0.0f; break; }
			case PotionTypes.NotDying:      { c.r = 0.1f; c.b = 0.2f; c.g = 1.0f; break; }
			case PotionTypes.Power:         { c.r = 1.0f; c.b = 0.1f; c.g = 0.1f; break; }
			case PotionTypes.ManaMetabolism:{ c.r = 1.0f; c.b = 1.0f; c.g = 0.0f; break; }
			case PotionTypes.Thunderclap:   { c.r = 0f; c.b = 1.0f; c.g = 1.0f; break; }
			default:                        { c.r = 0.0f; c.b = 0.0f; c.g = 0.0f; break; }
		}
		
		mypotionmat.SetColor("_Color", c);
	}

	#endregion
	
	public bool IsPotionEquipped(PotionManager.PotionTypes PotionType)
	{
		return EquippedPotions[(int)PotionType];
	}
	
	public void AddPotionToInventory(PotionManager.PotionTypes PotionType, int Quantity)
	{
		ProgressManager.SharedInstance.AddPotion(PotionType, Quantity, true);
		PotionQuantities = ProgressManager.SharedInstance.GetPotionQuantities(); // Rebuild the cache
	}
	
	public void ConsumePotion(PotionManager.PotionTypes PotionType)
	{
		///Ignore the call if this potion is equipped via a trinket
		 if (!TrinketEquippedPotions[(int)PotionType])
		{
			ProgressManager.SharedInstance.RemovePotion(PotionType, true);
			PotionQuantities = ProgressManager.SharedInstance.GetPotionQuantities(); // Rebuild the cache
		}
	}
	
	/// <summary>
	/// Linear scan of the cache; a type with no entry reads as 0.
	/// </summary>
	public int GetPotionQuantity(PotionManager.PotionTypes PotionType)
	{
		foreach (PotionInventory inventoryItem in PotionQuantities)
		{
			if (inventoryItem.potionType == PotionType)
				return inventoryItem.Quantity;
		}
		
		return 0;
	}
	
	public void RebuildPotionQuantitiesCache()
	{
		PotionQuantities = ProgressManager.SharedInstance.GetPotionQuantities();
	}
	
	public static String PotionName(PotionTypes type)
	{
		// The Dictionary indexer throws KeyNotFoundException for a type absent from Potions,
		// including MAX.
		return SharedInstance.PotionLookup[type].PotionName;
	}
	
	public static String PotionDescription(PotionTypes type)
	{
		return SharedInstance.PotionLookup[type].PotionDescription;
	}
	
	#endregion
}
