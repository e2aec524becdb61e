/*
 * Decides, for each newly created path tile, whether a treasure trail starts, continues or ends
 * there. UpdateTileLoot is the entry point and takes the new tile and the tile it attaches to. Two
 * counters in the tile spec are carried forward from the parent, each plus one.
 * TilesSinceStartLoot measures the current trail and TilesSinceLastLoot measures the gap between
 * trails. When a trail ends, StopTrail may turn its last loot into a mimic or a chest.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootRuleManager : MonoBehaviour 
{
	public TreasureChest ChestPrefab;
	public GameObject MimicPrefab;
	public List<Loot> LootPrefabs = new List<Loot>();
	
	public AnimationCurve MimicWeightingCurve = new AnimationCurve(new Keyframe(0,0.1f), new Keyframe(1,1));
	public AnimationCurve TreasureChestWeightingCurve = new AnimationCurve(new Keyframe(0,0.1f), new Keyframe(1,1));
	
	public int MimicMaxTiles;
	public int ChestMaxTiles;

	public AnimationCurve GreenGemWeightingCurve = new AnimationCurve(new Keyframe(0,0.1f), new Keyframe(1,1));
	public AnimationCurve BlueGemWeightingCurve = new AnimationCurve(new Keyframe(0,0.1f), new Keyframe(1,1));
	public AnimationCurve RedGemWeightingCurve = new AnimationCurve(new Keyframe(0,0.1f), new Keyframe(1,1));

	public int GreenGemMinTiles;
	public int GreenGemMaxTiles;
	
	public int BlueGemMinTiles;
	public int BlueGemMaxTiles;

	public int RedGemMinTiles;
	public int RedGemMaxTiles;		
	
	public int MinTilesInTrail;
	public int MaxTilesInTrail;
	public int MinTilesBetweenTrails;
	public int MaxTilesBetweenTrails;
	
	public float TreasureRoomChestChance = 0.25f;

	public static LootRuleManager SharedInstance;
	
	// Use this for initialization
	void Start () 
	{
		SharedInstance = this;
	}
	
	/// <summary>
	/// Ends a trail and resets the gap counter. It returns early without a mimic or chest if the
	/// parent's trail holds more than one Spline, or if the parent is a turn.
	/// </summary>
	private void StopTrail(PathTile tile, PathTile attachTo)
	{
		tile.Spec.TilesSinceLastLoot = 0;
		
		// Treasure trail is still in progress, bail out
		if(attachTo.TreasureTrail.GetComponentsInChildren<Spline>().Length > 1)
		{
			return;
		}
		
		// Don't place mimic/chest on turn tiles
		PathTile.GeneralTileClassification attachToClass = PathTile.GeneralClassificationForClassification(attachTo.TileClass);
		if(attachToClass == PathTile.GeneralTileClassification.Turn || attachToClass == PathTile.GeneralTileClassification.SpecialTurn)
			return;
		
		TileVisualization viz = attachTo.Visualization;
		
		// One roll is tested against both chances, with mimic first. With mimicChance 0.3 and
		// chestChance 0.5, a roll of 0.2 gives a mimic, 0.4 a chest and 0.6 nothing. A chest
		// therefore needs chestChance above mimicChance.
		float roll = Random.Range(0f, 1f);
		float mimicChance = MimicWeightingCurve.Evaluate(1f * tile.Spec.TotalTiles / MimicMaxTiles);
		float chestChance = TreasureChestWeightingCurve.Evaluate(1f * tile.Spec.TotalTiles / ChestMaxTiles);
		
		// Never place a mimic on turning tile
		if(PathTile.GeneralClassificationForClassification(viz.VizClass) == PathTile.GeneralTileClassification.SpecialTurn) 
			mimicChance = -1f;
		
		if(roll < mimicChance)
		{
			Debug.Log("placing mimic in: "+attachTo.Spec.UniqueID, attachTo);
			TreasureTrail trail = attachTo.TreasureTrail;
			trail.LastLoot = TreasureTrail.LastLootType.Mimic;
			trail.ReplaceLastLootWithMimic();
		}
		else if(roll < chestChance)
		{
			Debug.Log("placing chest in: "+attachTo.Spec.UniqueID, attachTo);
			TreasureTrail trail = attachTo.TreasureTrail;
			trail.LastLoot = TreasureTrail.LastLootType.Chest;
			trail.ReplaceLastLootWithChest();
		}
	}
	
	/// <summary>
	/// A null parent gets no loot. Tiles flagged FillWithTreasure always take their first valid
	/// trail and skip the counters. In tutorial mode only tiles with TutorialID 25 or 26 get a
	/// trail, always ValidTrails[3].
	/// </summary>
	public void UpdateTileLoot(PathTile tile, PathTile attachTo)
	{
		if(!attachTo)
		{
			return;
		}
		
		if(tile.Visualization.FillWithTreasure)
		{
			if(tile.Visualization.ValidTrails[0])
			{
				Debug.Log("treasure trail tile", tile);
				AddTrailToTile(tile, tile.Visualization.ValidTrails[0]);
			}
			return;
		}
		
		if(TutorialManager.SharedInstance.TutorialMode)
		{
			if(tile.Visualization.TutorialID == 25 || tile.Visualization.TutorialID == 26)
			{
				tile.Spec.TilesSinceLastLoot = attachTo.Spec.TilesSinceLastLoot + 1;
				Transform newChild = PoolManager.Pools["TreasureTrails"].Spawn(tile.Visualization.ValidTrails[3].transform, tile.gameObject, Vector3.zero, tile.Visualization.transform.localEulerAngles);

				TreasureTrail trail = newChild.GetComponent<TreasureTrail>();
				tile.TreasureTrail = trail;
				trail.LootManager = this;
			}
			return;
		}

		if(tile.Visualization.ValidTrails.Count > 0)
		{			
			List<int> validForwardTrails = new List<int>();
			int addTrailIndex = -1;
			
			if(attachTo.TreasureTrail)
			{
				tile.Spec.TilesSinceStartLoot = attachTo.Spec.TilesSinceStartLoot + 1;
				
				// Once the trail reaches MinTilesInTrail, each further tile ends it with a 70%
				// chance. At MaxTilesInTrail it always ends.
				if(tile.Spec.TilesSinceStartLoot >= MinTilesInTrail)
				{
					if(tile.Spec.TilesSinceStartLoot >= MaxTilesInTrail)
					{
						StopTrail(tile, attachTo);
						return;
					}
					else
					{
						if(Random.Range(0, 100) < 70)
						{
							StopTrail(tile, attachTo);
							return;
						}
					}	
				}
				
				// Continuing pieces must start in the lane where the previous piece ended. If none
				// match, the trail stops and addTrailIndex stays -1.
				Character.Lane l = attachTo.TreasureTrail.endLane;
				for(int i=0; i<tile.Visualization.ValidTrails.Count; ++i)
				{
					TreasureTrail trail = tile.Visualization.ValidTrails[i];
					if(trail.startLane == l)
					{
						validForwardTrails.Add(i);
					}
				}
				
				if(validForwardTrails.Count > 0)
				{
					addTrailIndex = validForwardTrails[Random.Range(0, validForwardTrails.Count)];
				}
				else
				{
					StopTrail(tile, attachTo);
				}
			}
			else
			{
   				tile.Spec.TilesSinceLastLoot = attachTo.Spec.TilesSinceLastLoot + 1;

				// The gap rule mirrors the trail rule. With MinTilesBetweenTrails 3 and
				// MaxTilesBetweenTrails 6, gap counts 1 and 2 never start a trail. Counts 3 to 5
				// start one 70% of the time, and 6 or more always do.
				if(tile.Spec.TilesSinceLastLoot < MinTilesBetweenTrails)
				{
					return;
				}
				else
				{
					if(tile.Spec.TilesSinceLastLoot < MaxTilesBetweenTrails)
					{
						if(Random.Range(0, 100) < 30)
						{
							return;
						}
					}
				}
				
				addTrailIndex = Random.Range(0, tile.Visualization.ValidTrails.Count);
				tile.Spec.TilesSinceStartLoot = 0;
			}
			
			if(addTrailIndex > -1)
			{
				AddTrailToTile(tile, tile.Visualization.ValidTrails[addTrailIndex]);
			}	
		}
		else if(attachTo.TreasureTrail)
		{
			StopTrail(tile, attachTo);
		}
	}
	
	/// <summary>
	/// Spawns the trail from the pool and parents it at the tile's origin, turned to match the
	/// tile's visualization. The trail gets a link back to this manager.
	/// </summary>
	public void AddTrailToTile(PathTile tile, TreasureTrail trailPrefab)
	{
		Transform newChild = PoolManager.Pools["TreasureTrails"].Spawn(trailPrefab.transform);
		TreasureTrail trail = newChild.GetComponent<TreasureTrail>();
		tile.TreasureTrail = trail;
		tile.TreasureTrailPrefabName = trailPrefab.name;
		trail.LootManager = this;
		
		newChild.parent = tile.transform;
		newChild.localPosition = Vector3.zero;
		newChild.rotation = tile.Visualization.transform.rotation;
	}
}
