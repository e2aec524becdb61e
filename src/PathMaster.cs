/*
 * Builds and keeps a branching path of tiles linked through PathConnections, with RootPathTile as
 * its start and PathTileLeaves as its growing ends. CreatePathTile builds each tile in a fixed
 * order. It links the tile to its parent in both directions and sets altitude and position. It
 * then picks and spawns a visualization, then runs the rule manager's specs, loot and pickup
 * passes. ExtendPath grows every leaf, and CleanupPath moves the root forward and frees the old
 * branches after a delay. Save and load turn tiles into storage records keyed by Spec.UniqueID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PathMaster : MonoBehaviour 
{
	public TileVisualization DebugAlwaysPickType;
	public PathTile RootPathTile;
	public GameObject PathTilePrefab;
	public DistanceSign DistanceSignPrefab;
	public List<GameObject> SupportPrefabs = new List<GameObject>();
	public List<Material> LevelMaterials = new List<Material>();
	public StartingArea StartingArea;
	
	public List<PathTile> PathTileLeaves = new List<PathTile>();
	public List<PathTile> AllTiles = new List<PathTile>();
		
	public PathRuleManager RuleManager;
	 
	internal LootRuleManager LootManager;
	internal PickUpRuleManager PickUpManager;
	public static PathMaster SharedInstance;
	
	public bool EarlyPathSequenceDebugging;
	
	public bool ResetForTutorial;

	// Use this for initialization
	void Start () 
	{
		// The two managers are fetched from RuleManager's object, and Start is called on those
		// objects here. That way they are ready before Reset generates tiles, since Unity does not
		// fix the Start order between components.
		SharedInstance = this;
		
		LootManager = RuleManager.GetComponent<LootRuleManager>();
		PickUpManager = RuleManager.GetComponent<PickUpRuleManager>();
		
		RuleManager.Start();
		PickUpManager.Start();
		Reset();
	}
	
	public void ShowStartingArea()
	{
		StartingArea.ShouldOpenDoors = false;
		StartingArea.gameObject.SetActiveRecursively(true);
		StartingArea.gameObject.BroadcastMessage("Reset", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Tears down every tile, rebuilds the starting path and re-shows the starting area. It then
	/// resets the rule manager, and in jump-ahead tutorial mode places the character on the new
	/// root.
	/// </summary>
	public void Reset()
	{
		Debug.Log("Pathmaster reset");
		DestroyAllTiles();
		CreateStartingPath();
		ShowStartingArea();
		RuleManager.Reset();
		
		if(TutorialManager.SharedInstance.TutorialJumpAhead)
		{
			Character.SharedInstance.PlaceInTile(RootPathTile);
		}
	}
	
	public void ResetPathOnly()
	{
		DestroyAllTiles();
		CreateStartingPath();
	}
	
	public void UpdateTileForClass(PathTile tile, PathTile attachTo)
	{
		GameObject vizPrefab = RuleManager.GetTileType(tile, attachTo);	
		
		AddVisualizationToTile(tile, vizPrefab, attachTo);
	}

	/// <summary>
	/// Spawns the visualization from the pool under the tile, retextures it for the tile's altitude
	/// and adds any tutorial triggers. It then records it on the tile and may add a support beam.
	/// </summary>
	public void AddVisualizationToTile(PathTile tile, GameObject vizPrefab, PathTile attachTo=null)
	{
		TileVisualization viz = null;
		
		Transform newChild = PoolManager.Pools["TileVisualizations"].Spawn(vizPrefab.transform, tile.gameObject, Vector3.zero, tile.VisualizationRotation());
		viz = newChild.GetComponent<TileVisualization>();

		if(viz)
		{
			MeshRenderer[] renderers = viz.GetComponentsInChildren<MeshRenderer>();
			
			foreach(MeshRenderer r in renderers)
			{
				int idx = 0;
				// Renderer.materials gives this renderer its own material instances, so the
				// retexture does not touch shared materials. LevelMaterials needs an entry for
				// each altitude value cast to int.
				foreach(Material m in r.materials)
				{
					if(m.name.StartsWith("dungeon_co"))
					{
						m.mainTexture = LevelMaterials[(int) tile.TileAltitude].mainTexture;
					}
				
					idx++;
				}
			}
			
			

			// Each tutorial step ID spawns its phrase trigger and swipe hint in local space, with
			// the z offset placing the trigger before the tile's origin. IDs without a case add
			// nothing.
			if(TutorialManager.SharedInstance && TutorialManager.SharedInstance.TutorialMode)
			{
				TutorialManager.SharedInstance.UpdateVisualizationTutorialID(viz.gameObject);
				
				List<string> phrases = new List<string>();
				switch(viz.TutorialID)
				{
				case 1:
					phrases.Add("Tutorial_Begin1");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, false, 2*Vector3.up - new Vector3(0,0,40), Vector3.one*6);
					break;
				case 2:
					phrases.Add("Tutorial_LaneChangeRight");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, false, 2*Vector3.up - new Vector3(0,0,40), Vector3.one*6);
					break;
				case 3:
					phrases.Add("Tutorial_LaneChangeLeft");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, false, 2*Vector3.up + Vector3.zero, Vector3.one*6);
					break;
				case 6:
					phrases.Add("Tutorial_LaneChangeMid");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, false, 2*Vector3.up - new Vector3(0,0,20), Vector3.one*6);
					break;
				case 9:
					TutorialManager.SharedInstance.Show3DSwipe(viz.gameObject, TutorialManager.SwipeHintType.SwipeRight);
					phrases.Add("Tutorial_Turn1");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, false, 2*Vector3.up - new Vector3(0,0,18), Vector3.one*6);
					break;
				case 10:
					phrases.Add("Tutorial_Turn2");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject.gameObject, phrases, false, false, 2*Vector3.up - new Vector3(0,0,40), Vector3.one*6);
					TutorialManager.SharedInstance.Show3DSwipe(viz.gameObject, TutorialManager.SwipeHintType.SwipeLeft);
					break;
				case 11:
					phrases.Add("Tutorial_Turn3");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, false, 2*Vector3.up - new Vector3(0,0,15), Vector3.one*6);
					TutorialManager.SharedInstance.Show3DSwipe(viz.gameObject, TutorialManager.SwipeHintType.SwipeRight);
					break;
				case 13:
					phrases.Add("Tutorial_Jump");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, false, 2*Vector3.up - new Vector3(0,0,10), Vector3.one*6);
					TutorialManager.SharedInstance.Show3DSwipe(viz.gameObject, TutorialManager.SwipeHintType.SwipeUp);
					break;
				case 14:
					phrases.Add("Tutorial_JumpSuccess");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, false, 2*Vector3.up - new Vector3(0,0,70), Vector3.one*6);
					break;
				case 15:
					phrases.Add("Tutorial_Slide");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, false, 2*Vector3.up - new Vector3(0,0,7), Vector3.one*6);
					TutorialManager.SharedInstance.Show3DSwipe(viz.gameObject, TutorialManager.SwipeHintType.SwipeDown);
					break;
				case 16:
					TutorialManager.SharedInstance.CreateArrowDespawner(viz.gameObject);
					break;
				case 18:
					phrases.Add("Tutorial_Shield1");
					phrases.Add("Tutorial_Shield2");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, true, 2*Vector3.up + new Vector3(0,0,5), Vector3.one*6);
					break;
				case 22:
					phrases.Add("Tutorial_Sword1");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, true, false, 2*Vector3.up + new Vector3(0,0,5), Vector3.one*6);
					break;
				case 27:
					phrases.Add("Tutorial_End2");
					TutorialManager.SharedInstance.SpawnTutorialPhraseTrigger(viz.gameObject, phrases, false, false, 2*Vector3.up, Vector3.one*6);
					break;
				default:
					break;
				}
			}
			
			tile.Visualization = viz;
			tile.VisualizationPrefab = vizPrefab;
			
			if(viz)
			{
				if(!viz.SupressSupportBeam)
				{
					// Only tiles attached to a parent that is not a treasure-filled tile get a
					// beam. The beam prefab is chosen by altitude, like the level material.
					if(attachTo != null && !attachTo.Visualization.FillWithTreasure)
					{
						GameObject sbPrefab = SupportPrefabs[(int)tile.TileAltitude];
						Transform sbTransform = PoolManager.Pools["SupportBeams"].Spawn(sbPrefab.transform);
						sbTransform.parent = viz.transform;
						sbTransform.localPosition = Vector3.zero;
						sbTransform.localEulerAngles = Vector3.zero;
						viz.SupportBeam = sbTransform.gameObject;
					}
				}
			}
			else
			{
				Debug.Log("No TileVisualization component on "+viz, viz);
			}
		}
	}
	
	public PathTile CreateRandomTile(PathTile attachTo, PathTile.CardinalDirection backConnect)
	{
		PathTile.TileClassification classify = RuleManager.GetNextClassification(attachTo, backConnect);
		return CreatePathTile(classify, attachTo, backConnect);
	}
	
	/// <summary>
	/// backConnect is the side of attachTo where the new tile sits. The new tile stores attachTo on
	/// the opposite side, so each link can be walked both ways.
	/// </summary>
	public PathTile CreatePathTile(PathTile.TileClassification classification, PathTile attachTo, PathTile.CardinalDirection backConnect)
	{
		GameObject newPathObj = (GameObject) Instantiate(PathTilePrefab);
		PathTile newPathTile = newPathObj.GetComponent<PathTile>();
		newPathTile.TileClass = classification;
		newPathTile.TileOrientation = backConnect;
		
		if(attachTo)
		{
			attachTo.PathConnections[(int) backConnect] = newPathTile;
			newPathTile.PathConnections[(int) PathTile.OppositeSideFromDirection(backConnect)] = attachTo;
			
			Vector3 offset = PathTile.PositionOffsetForDirection(backConnect);
			
			// A level-change parent shifts the child's altitude enum by one: LevelChangeDown adds
			// one and LevelChangeUp subtracts one. The height then comes from OffsetForAltitude,
			// not from the parent's y.
			PathTile.LevelAltitude newAlt = attachTo.TileAltitude;
			if(attachTo.TileClass == PathTile.TileClassification.LevelChangeDown)
			{
				newAlt = newAlt + 1;
			}
			else if(attachTo.TileClass == PathTile.TileClassification.LevelChangeUp)
			{
				newAlt = newAlt - 1;
			}
			newPathTile.TileAltitude = newAlt;
			
			Vector3 finalPos = attachTo.transform.position + offset;
			finalPos.y = OffsetForAltitude(newAlt);
			
			newPathTile.transform.position = finalPos;
		}
		else
		{
			newPathTile.TileAltitude = PathTile.LevelAltitude.High;
		}
		
		UpdateTileForClass(newPathTile, attachTo);

		// One-shot flag. The next tile's specs are computed as if it had no parent, and the flag
		// then clears.
		if(ResetForTutorial)
		{
			Debug.Log("Resetting for tutorial end");
			RuleManager.UpdateTileSpecs(newPathTile, null);
			ResetForTutorial = false;
		}
		else
		{
			RuleManager.UpdateTileSpecs(newPathTile, attachTo);
		}
			
		// Loot runs after UpdateTileSpecs because it reads the counters and UniqueID that the spec
		// pass fills in.
		LootManager.UpdateTileLoot(newPathTile, attachTo);
		PickUpManager.UpdateTilePickUp(newPathTile, attachTo);
		
		newPathTile.SetTileActive(true);
		AllTiles.Add(newPathTile);
		
		return newPathTile;
	}
	
	/// <summary>
	/// The root plus five ExtendPath rounds. Each round replaces every leaf with its children, so
	/// every branch reaches five tiles past the root.
	/// </summary>
	public void CreateStartingPath()
	{
		PathTile fstTile = CreatePathTile(PathTile.TileClassification.Straight, null, PathTile.CardinalDirection.North);
		RootPathTile = fstTile;
		PathTileLeaves.Add(fstTile);
		
		for(int i=0; i<5; ++i)
		{
			ExtendPath();
		}
		
		SetTilesActiveUntilTurn(RootPathTile, null);
	}
	
	public PathTile GetNextPathTile(PathTile start)
	{
		PathTile.CardinalDirection[] validConnections = start.ValidConnections();
		int nextIdx = (int) validConnections[Random.Range(0, validConnections.Length)];
		return start.PathConnections[nextIdx];
	}
	
	public PathTile GetForwardPathTile(PathTile start)
	{
		return start.PathConnections[(int) start.TileOrientation];
	}
	
	/// <summary>
	/// Adding 3 mod 4 steps one side back from the facing index, and adding 1 mod 4 steps one side
	/// on. Orientation 0 gives left 3 and right 1, and orientation 3 gives right 0.
	/// </summary>
	public PathTile GetLeftPathTile(PathTile start)
	{
		return start.PathConnections[((int) start.TileOrientation + 3)%4];
	}
	
	public PathTile GetRightPathTile(PathTile start)
	{
		return start.PathConnections[((int) start.TileOrientation + 1)%4];
	}
	
	public void ExtendPath()
	{
		// Make sure to go backwards since we're deleting objects
		for(int i=PathTileLeaves.Count-1; i>-1; --i)
		{
			PathTile tile = PathTileLeaves[i];
			
			if(!tile)
				continue;
			
			PathTile.CardinalDirection[] validConnections = tile.ValidConnections();
			
			foreach(PathTile.CardinalDirection dir in validConnections)
			{
				PathTile newTile = CreateRandomTile(tile, dir);
				PathTileLeaves.Add(newTile);
			}
			
			PathTileLeaves.RemoveAt(i);
		}
	}
	
	/// <summary>
	/// Returns the tile's trail, pickups and visualization to their pools, reparenting the
	/// visualization under its pool. The PathTile object itself is left alive.
	/// </summary>
	private void CleanTile(PathTile root)
	{
		if(root.TreasureTrail)
		{
			root.TreasureTrail.DespawnRecursively();
		}
		
		AbstractPickupable[] pickups = root.GetComponentsInChildren<AbstractPickupable>();
		foreach(AbstractPickupable p in pickups)
		{
			p.DespawnRecursively();
		}
		
		root.Visualization.Clean();
		
		SpawnPool viz = PoolManager.Pools["TileVisualizations"];
		Transform t = root.Visualization.transform;
		viz.Despawn(t);
		t.parent = viz.transform;
	}
	
	public void DestroyObsoletePathsFromTile(PathTile root)
	{
		if(!root)
			return;
		
		// Links go both ways, so the mark stops the recursion from walking back into tiles already
		// being destroyed. The RootPathTile check keeps the current root's branch alive.
		root.MarkedForDestruction = true;
			
		// destroy vizz
		CleanTile(root);
		
		// look down, see if the other tiles are active
		for(int i=0; i<4; ++i)
		{
			PathTile tile = root.PathConnections[i];
			
			if(tile)
			{
				if(!tile.MarkedForDestruction && tile != RootPathTile)
				{
					DestroyObsoletePathsFromTile(tile);
				}
			}
			
			root.PathConnections[i] = null;
		}
		
		// delete tile
		AllTiles.Remove(root);
		Destroy(root.gameObject);
	}
	
	// warning this destroys ALL TILES
	public void DestroyAllTiles()
	{
		// RootPathTile is cleared first so no tile is spared by the root check during the walk.
		PathTile temp = RootPathTile;
		
		RootPathTile = null;
		
		DestroyObsoletePathsFromTile(temp);
		
		PathTileLeaves.Clear();
		AllTiles.Clear();
	}
	
	
	// must be used when picking a new root tile!
	public void CleanupPath(PathTile newRoot)
	{
		// The new root becomes RootPathTile before the delayed walk. The walk from the old root
		// therefore stops at it and frees only the branches that were not taken.
		PathTile temp = RootPathTile;
		
		RootPathTile = newRoot;
		
		// need a short delay before destroying tiles to give buffers time
		StartCoroutine(DestroyObsoletePathsFromTileAfterDelay(temp));
		
		if(StartingArea.gameObject.active)
		{
			StartingArea.gameObject.SetActiveRecursively(false);	
		}
	}
	
	public void SetTilesActiveUntilTurn(PathTile startTile, PathTile lastTile)
	{
	}
	
	/// <summary>
	/// High sits at y 0, Middle 5 units lower and Low 10 units lower. Any other value falls back to
	/// 0.
	/// </summary>
	public float OffsetForAltitude(PathTile.LevelAltitude alt)
	{
		switch(alt)
		{
			case PathTile.LevelAltitude.Low:
			return -10f;
			
			case PathTile.LevelAltitude.Middle:
			return -5f;
			
			case PathTile.LevelAltitude.High:
			default:
			return 0f;
		}
	}
	
	private IEnumerator DestroyObsoletePathsFromTileAfterDelay(PathTile root)
	{
		yield return new WaitForSeconds(0.75f);
		DestroyObsoletePathsFromTile(root);
	}
	
	/// <summary>
	/// Linear search of AllTiles; returns null when no tile has the ID.
	/// </summary>
	public PathTile GetTileByID(int uID)
	{
		foreach(PathTile p in AllTiles)
		{
			if(p.Spec.UniqueID == uID)
				return p;
		}
		
		return null;
	}
	
	/// <summary>
	/// Tiles and links are stored as UniqueIDs, and RootPathTile must be set when this is called.
	/// </summary>
	public PathMasterStorage SavePathMasterData()
	{
		PathMasterStorage pms = new PathMasterStorage();
		
		foreach(PathTile tile in AllTiles)
		{
			pms.ptStore.Add(tile.SaveTileState());
		}
		
		pms.RootPathTile = this.RootPathTile.Spec.UniqueID;
		foreach(PathTile tile in this.PathTileLeaves)
		{
			pms.PathTileLeaves.Add(tile.Spec.UniqueID);
		}
		
		return pms;
	}
	
	/// <summary>
	/// Cleans and destroys the current tiles, then builds one fresh tile per stored record.
	/// ApplyPathMasterData resolves IDs through AllTiles, so it finds only tiles that are in that
	/// list when it runs.
	/// </summary>
	public void LoadPathMasterData(PathMasterStorage store)
	{
		// clear out current
		foreach(PathTile p in AllTiles)
		{
			CleanTile(p);
			Destroy(p.gameObject);
		}
		
		AllTiles.Clear();
		PathTileLeaves.Clear();
		
		// generate tiles
		foreach(PathTileStorage tileStore in store.ptStore)
		{
			UnityEngine.Object prefab = Resources.Load("Prefabs/Path/PathTile");
			GameObject newPath = (GameObject) Instantiate(prefab);
			PathTile newTile = newPath.GetComponent<PathTile>();
			
			newTile.LoadTileState(tileStore);
			
			Debug.Log("loaded id: "+tileStore.UniqueID);
		}
	}
	
	public void ApplyPathMasterData(PathMasterStorage store)
	{
		Debug.Log("Root is id: "+store.RootPathTile);
		
		// set root
		this.RootPathTile = GetTileByID(store.RootPathTile);
		
		// Leaf IDs with no matching tile are dropped.
		foreach(int uID in store.PathTileLeaves)
		{
			PathTile leaf = GetTileByID(uID);
			if(leaf)
			{
				PathTileLeaves.Add(leaf);
			}
		}
		
		// Each tile is matched to its record by UniqueID in a nested loop, then activated and
		// given its saved data.
		foreach(PathTile tile in AllTiles)
		{			
			foreach(PathTileStorage tileStore in store.ptStore)
			{
				if(tileStore.UniqueID == tile.Spec.UniqueID)
				{
					tile.SetTileActive(true);
					tile.ApplySaveData(tileStore);
				}
			}
		}
		
		
		if(StartingArea.gameObject.active)
		{
			StartingArea.gameObject.SetActiveRecursively(false);	
		}
	}
}

/// <summary>
/// Plain save record for PathMaster. The root and leaves are kept as tile UniqueIDs next to the
/// per-tile records.
/// </summary>
public class PathMasterStorage
{
	public int RootPathTile;
	public List<int> PathTileLeaves = new List<int>();
	public List<PathTileStorage> ptStore = new List<PathTileStorage>();
}
