/*
 * Mana pickup that calls the character's CollectMana when picked up and, at start, adds a random
 * yaw of up to 30 degrees either way.
 */
using UnityEngine;

public class ManaCrystal : AbstractPickupable
{
	// Use this for initialization
	void Start () 
	{
		//randomly orient up, for a bit of variation
		float rand = Random.Range(-30f, 30f); 
		transform.localEulerAngles = new Vector3(0,transform.localEulerAngles.y + rand, 0);
	}

	protected override void HandleBeingPickedUp(Character character)
	{
		character.CollectMana();
	}
	
	/// <summary>
	/// Only the nine Floor positions pass; every Mid or High height and None return false.
	/// </summary>
	public static bool OkayForPosition(PickUp.PickUpPosition pos)
	{
		switch(pos)
		{
			case PickUp.PickUpPosition.NearLeftFloor: return true;
			case PickUp.PickUpPosition.NearMiddleFloor: return true;
			case PickUp.PickUpPosition.NearRightFloor: return true;
	
			case PickUp.PickUpPosition.MidLeftFloor: return true;
			case PickUp.PickUpPosition.MidMiddleFloor: return true;
			case PickUp.PickUpPosition.MidRightFloor: return true;
	
			case PickUp.PickUpPosition.FarLeftFloor: return true;
			case PickUp.PickUpPosition.FarMiddleFloor: return true;
			case PickUp.PickUpPosition.FarRightFloor: return true;
	
			default: 
				return false;
		}
	}
}
