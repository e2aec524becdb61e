/*
 * Drives the store's two promo banners. RebuildItemTable clears the static choices, then calls
 * Setup on each banner. The banner whose name contains "Callout 1" is fixed to the free-offer
 * wall. The "Callout 2" banner draws a random type that is allowed to show and is not already
 * chosen. Setup also picks the banner sprite and sizes it to the sprite's pixel rectangle. A click
 * either opens the offer wall or swaps the store for the loot screen, leaving a type name there to
 * scroll to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreCalloutButton : MonoBehaviour
{
	public StoreCalloutButton myPanel;
	public CalloutType CType;
	
	//make sure these are different
	public static CalloutType Callout1;
	/// <summary>
	/// These are static so GetRandomType can exclude whatever the other banner already holds. They
	/// keep their values until ClearCurrentTypes runs.
	/// </summary>
	public static CalloutType Callout2;
	
	public enum CalloutType
	{
		None=0,
		Potion,
		Trinket,
		Skin,
		Booster,
		Coins,
		FreeOffer,
		Max
	}
	
	public UISlicedSprite ButtonGraphic;
	
	public void OnClick()
	{
		//change behavior based on item name
		
		if(gameObject.name.Equals("Button"))
		{
			//pass it off to the panel to handle for entire callout
			myPanel.OnClick();
			return;
		}
		if(CType == CalloutType.FreeOffer)
		{
			PromotionManager.Instance.W3IShowOfferWall();
		}
		else
		{
			GameMaster.SetGameGUI(GameMaster.SharedInstance.StoreGUI, false);
			GameMaster.SetGameGUI(GameMaster.SharedInstance.GetLootGUI.GetComponent<UIPanel>(), true);
			
			// The enum name, for example "Booster", is left as the item for the loot screen to
			// scroll to.
			GetLootGUI.NextScrollToItem = CType.ToString();
		}
	}
	
	public void Setup()
	{
		if(gameObject.name.Contains("Callout 1"))
		{
			CType = CalloutType.FreeOffer;
			Callout1 = CType;
		}
		if(gameObject.name.Contains("Callout 2"))
		{
			CType = GetRandomType();
			Callout2 = CType;
		}
		
		Debug.Log("********" + gameObject.name + ":" + CType);
		
		ButtonGraphic.spriteName = GetIconForType(CType);
		
		var s = ButtonGraphic.sprite;
		
        // Abs and rounding turn the sprite's outer rectangle into whole positive pixels, so a
        // width of 300.4 becomes a scale of 300.
        var w = Mathf.RoundToInt( Mathf.Abs(s.outer.width) );
        var h = Mathf.RoundToInt( Mathf.Abs(s.outer.height) );

		ButtonGraphic.transform.localScale = new Vector3(w,h,1);
	}
	
	public static void ClearCurrentTypes()
	{
		Callout1 = CalloutType.None;
		Callout2 = CalloutType.None;
	}
	
	public static CalloutType GetRandomType()
	{
		var types = new List<CalloutType>();
		// The loop starts at 1 and stops before Max, so None and Max are never candidates.
		for(int i = 1; i < (int)CalloutType.Max; i++)
		{
			var type = (CalloutType)i;
			var bundletype = GetBundleTypeForCType(type);
			
			// Only Potion, Trinket and Skin map to a bundle type; every other type passes this
			// check.
			if(bundletype != IAPBundleItem.IAPBundleType.None && !IAPBundleItem.ShouldTypeBeDisplayed(bundletype))
			{
				continue;
			}
			if(type == CalloutType.FreeOffer)
			{
				//don't add free offer to the random list
				continue;
			}
			if(type == CalloutType.Booster && !LootBoosterIAPItem.ShouldBoosterBeDisplayed())
			{
				continue;
			}
			// FreeOffer is already filtered out above, so a pick from this list differs from
			// Callout 1's FreeOffer whichever banner is set up first.
			if(type == Callout1 || type == Callout2)
			{
				continue;
			}
			
			Debug.Log("Adding valid type " + type);
			types.Add(type);
		}
		
		if(types.Count > 0)
		{
			// With int arguments Random.Range excludes its upper bound, so any index from 0 to
			// Count-1 can be chosen.
			return types[UnityEngine.Random.Range(0,types.Count)];
		}
		else
		{
			//nothing available for the sale button, show offer wall as a default
			return CalloutType.FreeOffer;
		}
	}
	
	public static string GetIconForType(CalloutType t)
	{
		switch(t)
		{
			case CalloutType.Potion:
				return "juice_box_banner";
			case CalloutType.Trinket:
				return "trinket_bundle_banner";
			case CalloutType.Skin:
				return "outfit_bundle_banner";
			case CalloutType.Booster:
				return "coin_booster_banner";
			case CalloutType.Coins:
				return "get_more_coins_banner";
			case CalloutType.FreeOffer:
				return "free_coin_offers_banner";
		}
		return string.Empty;
	}
	
	public static IAPBundleItem.IAPBundleType GetBundleTypeForCType(CalloutType t)
	{
		// Booster, Coins and FreeOffer have no bundle type and map to None.
		switch(t)
		{
			case CalloutType.Potion:
				return IAPBundleItem.IAPBundleType.PotionBundle;
			case CalloutType.Trinket:
				return IAPBundleItem.IAPBundleType.TrinketBundle;
			case CalloutType.Skin:
				return IAPBundleItem.IAPBundleType.SkinBundle;
		}
		return IAPBundleItem.IAPBundleType.None;
	}
}
