/*
 * Each frame picks up nearby Loot on the current tile's treasure trail, with a longer reach while
 * ManaMad.
 */
using UnityEngine;

public class LootGrabber : MonoBehaviour {

	Transform charTransform;
	
	private static float Dist = 2.7777f;
	private static float ManaMadDist = 24.9993f;
	void Awake()
	{
	}

	void Start()
	{
		charTransform = Character.SharedInstance.CharacterStage.transform;
	}
	void Update() 
    {
		float dist = Dist;
		if (Character.SharedInstance.ManaMad)
		{
			dist = ManaMadDist;
		}
		if (Character.SharedInstance.currentTile && Character.SharedInstance.currentTile.TreasureTrail != null)
		{
			foreach (Loot loot in Character.SharedInstance.currentTile.TreasureTrail.GetComponentsInChildren<Loot>())
			{
				// dist is compared with the squared distance, so the reach is about 1.67 units
				// normally and about 5.0 under ManaMad.
				if ((loot.transform.position - charTransform.position).sqrMagnitude < dist)
				{
					loot.PickUpLoot();
				}
			}
		}
	}
}
