/*
 * Fills a path tile's treasure trail with loot at every map point of its child splines. On
 * treasure-room tiles, AddTreasure mixes in chests, or weapons and shields when the ArmoryKey
 * trinket is equipped. Ordinary trails get normal loot plus the LastLoot kind on each spline's
 * final point, which is remembered so the Replace methods can swap it later. Items come from pools
 * and are parented to the trail, so DespawnRecursively can find and return them.
 */
using UnityEngine;

public class TreasureTrail : MonoBehaviour
{
	public enum LastLootType
	{
		Normal = 0,
		Chest,
		Mimic
	}

	/// <summary>
	/// Read by AddTreasure and the placement methods, so it must be assigned before they run.
	/// </summary>
	internal LootRuleManager LootManager;
	public Character.Lane startLane;
	public Character.Lane endLane;
	
	internal LastLootType LastLoot;
	/// <summary>
	/// Set only for ordinary trails; while it is null, the Replace methods return without doing
	/// anything.
	/// </summary>
	private Transform LastLootTransform;

	/// <summary>
	/// Holds the unsnapped spline point, so replacements are placed there rather than at the
	/// ray-cast floor point.
	/// </summary>
	private Vector3 lastLootPos;
	
	
	// Use this for initialization
	void Start () 
	{
	}
	
	
	public void AddTreasure()
	{
		PathTile tile = transform.parent.GetComponent<PathTile>();
		int totalTiles = tile.Spec.TotalTiles;
		Spline[] splines = this.GetComponentsInChildren<Spline>();
		if (tile.Visualization.FillWithTreasure)
		{
			foreach (Spline s in splines)
			{
				foreach (Vector3 v in s.AllWorldSpaceMapPoints())
				{
					// A chance of 0.25, for example, turns about a quarter of the points into
					// chests, or into weapons and shields when the trinket is active.
					if (UnityEngine.Random.Range(0f, 1f) <= LootManager.TreasureRoomChestChance)
					{
						if (TrinketManager.SharedInstance.TrinketFeatureEnabled && TrinketManager.SharedInstance.IsTrinketEquipped(TrinketManager.TrinketType.ArmoryKey))
						{
							this.PlaceWeaponOrShieldAt(v);
						}
						else
						{
							this.PlaceChestAt(v);
						}
					}
					else
					{
						if (TrinketManager.SharedInstance.TrinketFeatureEnabled && TrinketManager.SharedInstance.IsTrinketEquipped(TrinketManager.TrinketType.ArmoryKey))
						{
							// With the trinket active, the other points get a weapon or shield
							// about 1 time in 100 and otherwise stay empty.
							if (UnityEngine.Random.Range(0f, 1f) <= 0.01)
							{
								this.PlaceWeaponOrShieldAt(v);
							}
						}
						else
						{
							this.PlaceNormalLootAt(v, totalTiles);
						}
					}
				}
			}
		}
		else
		{
			foreach (Spline s in splines)
			{
				// Points equal to the spline's last mapping point get the LastLoot kind; Unity's
				// Vector3 equality allows a tiny tolerance here. With several splines, each final
				// point overwrites the remembered transform and position, so the last spline wins.
				var finalPoint = s.WorldSpacePositionForMapping(s.Mapping.Count - 1);
				foreach (Vector3 v in s.AllWorldSpaceMapPoints())
				{
					if (v == finalPoint)
					{
						lastLootPos = v;

						switch (LastLoot)
						{
							case LastLootType.Chest:
								LastLootTransform = PlaceChestAt(v);
								break;
							case LastLootType.Mimic:
								LastLootTransform = PlaceMimicAt(v);
								break;
							case LastLootType.Normal:
								LastLootTransform = PlaceNormalLootAt(v, totalTiles);
								break;
						}
					}
					else
					{
						PlaceNormalLootAt(v, totalTiles);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Casts a 0.4-radius sphere down from one unit above v, for up to 50 units, against layer mask
	/// 1. Returns the hit point, or v unchanged if nothing is hit.
	/// </summary>
	private Vector3 FindFloorPointFromPosition(Vector3 v)
	{
		RaycastHit groundCheck;
		Vector3 origin = v + Vector3.up;
		LayerMask layerMask = (LayerMask)1;
		if (Physics.SphereCast(origin, 0.4f, -Vector3.up, out groundCheck, 50f, layerMask))
		{
			return groundCheck.point;
		}

		return v;
	}
	
	private Transform PlaceNormalLootAt(Vector3 v, int totalTiles)
	{
		float randomNum = UnityEngine.Random.Range(0f, 1f);
		int lootIndex;
		int gemTier = StoreManager.SharedInstance.GetLootTier();
		float greenGemThreshold = 0f;
		float blueGemThreshold = 0f;
		float redGemThreshold = 0f;
		
		// Each gem tier unlocks one gem once the tile count reaches its minimum. The curve is
		// sampled at the progress between the min and max tiles: with min 100, max 300 and 200
		// tiles, it is sampled at 0.5.
		if (gemTier >= 1 && totalTiles >= LootManager.GreenGemMinTiles)
		{
			greenGemThreshold = LootManager.GreenGemWeightingCurve.Evaluate(1f * (totalTiles - LootManager.GreenGemMinTiles)/(LootManager.GreenGemMaxTiles - LootManager.GreenGemMinTiles));
		}
		if (gemTier >= 2 && totalTiles >= LootManager.BlueGemMinTiles)
		{
			blueGemThreshold = LootManager.BlueGemWeightingCurve.Evaluate(1f * (totalTiles - LootManager.BlueGemMinTiles)/(LootManager.BlueGemMaxTiles - LootManager.BlueGemMinTiles));
		}
		if (gemTier >= 3 && totalTiles >= LootManager.RedGemMinTiles)
		{
			redGemThreshold = LootManager.RedGemWeightingCurve.Evaluate(1f * (totalTiles - LootManager.RedGemMinTiles)/(LootManager.RedGemMaxTiles - LootManager.RedGemMinTiles));
		}

		// Thresholds stack from red down. With red 0.05, blue 0.1 and green 0.2, a roll of 0.12
		// gives index 2, and a roll of 0.4 gives index 0.
		if (randomNum < redGemThreshold)
		{
			lootIndex = 3;
		}
		else if (randomNum < redGemThreshold + blueGemThreshold)
		{
			lootIndex = 2;
		}
		else if (randomNum < redGemThreshold + blueGemThreshold + greenGemThreshold)
		{
			lootIndex = 1;
		}
		else
		{
			lootIndex = 0;
		}
		
		Vector3 floorPoint = this.FindFloorPointFromPosition(v);
		float maxOffset = 0.5f;
		// Offsets the loot by up to 0.5 units on x and z around the floor point; the height stays
		// at the hit point.
		Vector3 lootOffset = new Vector3(UnityEngine.Random.Range(-maxOffset, maxOffset), 0f, UnityEngine.Random.Range(-maxOffset, maxOffset));
		floorPoint += lootOffset;
		Transform loott = PoolManager.Pools["Loot"].Spawn(LootManager.LootPrefabs[lootIndex].transform, floorPoint, Quaternion.identity);
		loott.parent = this.transform;
		return loott;
	}

	/// <summary>
	/// Called after the replacement has been spawned. Despawns the old last loot through its Loot
	/// component, or through its Mimic if it has no Loot.
	/// </summary>
	private void RemoveLastLoot()
	{
		Loot loot = LastLootTransform.gameObject.GetComponent<Loot>();
		if (loot != null)
		{
			loot.DespawnRecursively();
		}
		else
		{
			Mimic mimic = LastLootTransform.gameObject.GetComponent<Mimic>();
			if (mimic != null)
			{
				mimic.DespawnRecursively();
			}
		}
	}

	private Transform PlaceWeaponOrShieldAt(Vector3 v)
	{
		Vector3 floorPoint = this.FindFloorPointFromPosition(v);

		Transform weaponOrShield;
		// A cut at 50 in the 1 to 100 range picks a sword about half the time and a shield
		// otherwise; the prefab index comes from PickUpRuleManager.
		if (UnityEngine.Random.Range(1f, 100f) <= 50f)
		{
			weaponOrShield = PickUpRuleManager.SharedInstance.SwordPrefabs[PickUpRuleManager.SharedInstance.SwordPrefabIndex].transform;
		}
		else
		{
			weaponOrShield = PickUpRuleManager.SharedInstance.ShieldPrefabs[PickUpRuleManager.SharedInstance.ShieldPrefabIndex].transform;
		}
		weaponOrShield = PoolManager.Pools["PickUps"].Spawn(weaponOrShield);
		weaponOrShield.parent = this.transform;
		weaponOrShield.position = floorPoint + (0.5f * Vector3.up);
		weaponOrShield.localRotation = Quaternion.identity;
		return weaponOrShield;
	}
	
	public void ReplaceLastLootWithChest()
	{
		if (LastLootTransform == null)
		{
			return;
		}

		Transform chest = PoolManager.Pools["Loot"].Spawn(LootManager.ChestPrefab.transform);
		chest.parent = this.transform;
		chest.position = lastLootPos;
		chest.localRotation = Quaternion.identity;
		this.RemoveLastLoot();
	}

	public void ReplaceLastLootWithMimic()
	{
		if (LastLootTransform == null)
		{
			return;
		}

		Transform mimic = PoolManager.Pools["Loot"].Spawn(LootManager.MimicPrefab.transform);
		mimic.parent = this.transform;
		mimic.position = lastLootPos;
		mimic.localRotation = Quaternion.identity;
		this.RemoveLastLoot();
	}

	/// <summary>
	/// Chests and mimics sit exactly on the floor point, with no random offset, unlike normal loot.
	/// </summary>
	private Transform PlaceChestAt(Vector3 v)
	{
		Vector3 floorPoint = this.FindFloorPointFromPosition(v);
		Transform chest = PoolManager.Pools["Loot"].Spawn(LootManager.ChestPrefab.transform);
		chest.parent = this.transform;
		chest.position = floorPoint;
		chest.localRotation = Quaternion.identity;
		return chest;
	}

	private Transform PlaceMimicAt(Vector3 v)
	{
		Vector3 floorPoint = this.FindFloorPointFromPosition(v);
		Transform mimic = PoolManager.Pools["Loot"].Spawn(LootManager.MimicPrefab.transform);
		mimic.parent = this.transform;
		mimic.position = floorPoint;
		mimic.localRotation = Quaternion.identity;
		return mimic;
	}
	
	/// <summary>
	/// Resets LastLoot and forgets the last loot placed, so a reused trail starts with normal final loot, then returns children to
	/// their pools before the trail itself.
	/// </summary>
	public void DespawnRecursively()
	{
		LastLoot = LastLootType.Normal;
		LastLootTransform = null;

		// Loot and pickups are returned before the trail itself; only the first Mimic found is
		// despawned.
		Loot[] loots = this.GetComponentsInChildren<Loot>();
		foreach (Loot l in loots)
		{
			l.DespawnRecursively();
		}

		AbstractPickupable[] pickUps = this.GetComponentsInChildren<AbstractPickupable>();
		foreach (AbstractPickupable p in pickUps)
		{
			p.DespawnRecursively();
		}

		Mimic m = this.GetComponentInChildren<Mimic>();
		if (m)
		{
			Debug.Log("Found mimic to clean!");
			m.DespawnRecursively();
		}

		SpawnPool treasureTrailPool = PoolManager.Pools["TreasureTrails"];
		treasureTrailPool.Despawn(this.transform);
		this.transform.parent = treasureTrailPool.transform;
	}
}
