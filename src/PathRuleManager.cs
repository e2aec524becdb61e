/*
 * Decides, tile by tile, what kind of path tile follows an attached tile and which visualization
 * prefab represents it. UpdateTileSpecs copies counters forward from the predecessor: total
 * length, tiles since each general class, and fast-turn progress. GetNextClassification then picks
 * a specific classification. It checks, in order, a tutorial, an active path sequence, a treasure
 * room, must-follow prefabs and a debug override, and otherwise applies per-class unlock and
 * spacing rules. GetTileType turns the tile's chosen class into a prefab by weighted random
 * choice. The spacing tables live in dictionaries that Unity cannot serialize, so serialize
 * flattens them into lists and unserialize rebuilds them before any lookup.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

// Determines what type of tile follows an attached tile and where
// it should be placed.
public class PathRuleManager : MonoBehaviour {
  /// <summary>
  /// Period of distance signs in tiles; with 25, tile 50 gets a sign reading "1000 m" because each
  /// tile counts as 20 m.
  /// </summary>
  public int TilesUntilDistanceSign;
  public bool AllowObstacleTiles = true;
  /// <summary>
  /// Parallel lists: the key at index i pairs with the value at index i of the list below, written
  /// by serialize and read back by unserialize.
  /// </summary>
  [SerializeField] [HideInInspector] private List<PathTile.GeneralTileClassification> TilesUntilTileClassKeys_s = new List<PathTile.GeneralTileClassification>();
  [HideInInspector] [SerializeField] private List<int> TilesUntilTileClassValues_s = new List<int>();
  /// <summary>
  /// A general class can only be picked once the attached tile's TotalTiles is strictly greater
  /// than its entry; unserialize fills missing classes with 0.
  /// </summary>
  public Dictionary<PathTile.GeneralTileClassification, int> TilesUntilTileClasses = new Dictionary<PathTile.GeneralTileClassification, int>();
  /// <summary>
  /// Outer key is an earlier class and inner key is the candidate class; the value is how many
  /// tiles must have passed since the earlier class. The Turn to Turn entry is rewritten on every
  /// classification call.
  /// </summary>
  public Dictionary<PathTile.GeneralTileClassification, Dictionary<PathTile.GeneralTileClassification, int>> TilesBetweenClasses = new Dictionary<PathTile.GeneralTileClassification, Dictionary<PathTile.GeneralTileClassification, int>>();
  /// <summary>
  /// Flattened (classA, classB, TilesBetween) triples mirroring TilesBetweenClasses.
  /// </summary>
  [SerializeField] [HideInInspector] private List<TilesBetweenClassDefinition> TilesBetweenClasses_s; // Because Unity can't serialize nested dictionaries...
  public List<GameObject> VizPrefabs = new List<GameObject>();
  public List<PathSequence> PathSequences = new List<PathSequence>();
  /// <summary>
  /// Bounds, in tiles since fast-turn mode last stopped, for starting it again; the Max value
  /// forces a start.
  /// </summary>
  public int MinTilesBetweenFastTurnMode;
  public int MaxTilesBetweenFastTurnMode;
  /// <summary>
  /// Bounds, in tiles since fast-turn mode started, for stopping it; the Max value forces a stop.
  /// </summary>
  public int MinTileDistanceForFastTurnMode;
  public int MaxTileDistanceForFastTurnMode;
  /// <summary>
  /// Subtracted from the Turn to Turn gap while fast-turn mode is on; it is set to that gap minus
  /// one, so a gap of 5 shrinks to a requirement of 1 tile.
  /// </summary>
  private int FastTurnMod;
  private bool FastTurnEngaged;
  private HashSet<PathTile.TileClassification> ValidClassifications;
  private List<TileVisualization> ValidTypes;
  public float PathSequenceChance;
  /// <summary>
  /// Highest EndTile among all VizPrefabs; path sequences are only started past this tile count.
  /// </summary>
  [HideInInspector] private int WeightingEndTile;
  public GameObject TrackerPrefab;
  public int TreasureRoomMin;
  public int TreasureRoomMax = 100;
  /// <summary>
  /// Evaluated at (TotalTiles - TreasureRoomMin) / TreasureRoomMax; at 50 tiles with the defaults
  /// that is Evaluate(0.5), which gives 0.55 with these two flat-tangent keys.
  /// </summary>
  public AnimationCurve TreasureRoomWeightingCurve = new AnimationCurve(new Keyframe(0, 0.1f), new Keyframe(1.0f, 1.0f));
  public int MinTilesBetweenTreasureRooms = 75;
  /// <summary>
  /// Index of the most recent treasure tile, used with MinTilesBetweenTreasureRooms for spacing.
  /// </summary>
  private int LastTreasureRoomTile;
  
  /// <summary>
  /// Fast obstacle mode alternates windows where CanFastObstacle is true, letting obstacle-like
  /// tiles follow each other despite spacing, with breaks where it is false. Window and break
  /// lengths are recomputed in GetNextClassification.
  /// </summary>
  public bool FastObstacleModeEnabled;
  public int TilesUntilFastObstacle;
  public int FastObstacleCurveLength;
  public AnimationCurve FastObstacleCurve = new AnimationCurve(new Keyframe(0, 1.0f), new Keyframe(1, 0.1f));
  private int FastObstacleTileMax = 5;
  private int FastObstacleBreakMax = 5;
  private bool CanFastObstacle;
  private int LastFastObstacleTile;
  private int LastFastObstacleBreakTile;
  
	private int NextUniqueTileID;
  /// <summary>
  /// Carries a due distance sign forward while tiles suppress signs, so it lands on the next tile
  /// that allows one.
  /// </summary>
  public bool AddLateDistanceSign;

  /// <summary>
  /// A private field Unity does not serialize, so it is null again after a script reload; restore
  /// uses that to rebuild the dictionaries exactly once.
  /// </summary>
  private CompileDetector compileDetector;

	/// <summary>
	/// The dictionaries must be rebuilt first, because they exist only as serialized lists when the
	/// component loads.
	/// </summary>
	public void Start() {
    unserialize();
    CreateTileSpawnPools();
    // The first fast obstacle window is measured from the tile where fast obstacle mode begins.
    LastFastObstacleBreakTile = TilesUntilFastObstacle;
    WeightingEndTile = 0;
    TileVisualization tViz = null;
    foreach(GameObject vizPrefab in VizPrefabs) {
      tViz = vizPrefab.GetComponent<TileVisualization>();
      if (WeightingEndTile < tViz.EndTile) {
        WeightingEndTile = tViz.EndTile;
      }
    }
    // Each T-junction variant found inside a sequence logs one error, with the sequence as
    // context.
    foreach(PathSequence ps in PathSequences) {
      foreach(TileVisualization p in ps.TileSequence) {
        if (p.VizClass == PathTile.TileClassification.LeftT || p.VizClass == PathTile.TileClassification.RightT || p.VizClass == PathTile.TileClassification.TJunction) {
          Debug.LogError("Path sequences cannot contain T junctions, disabling this path sequence!", ps);
        }
      }
    }
		NextUniqueTileID = 0;
  }
  
  /// <summary>
  /// Registers one pool per prefab in the "TileVisualizations" pool. Straight prefabs, matched by
  /// name prefix, preload 6 instances and all others 2. Despawned instances are kept rather than
  /// culled.
  /// </summary>
  private void CreateTileSpawnPools() {
    foreach(GameObject vizPrefab in VizPrefabs) {
      PrefabPool p = new PrefabPool(vizPrefab.transform);
      if (vizPrefab.name.StartsWith("dungeon_straight_0")) {
        p.preloadAmount = 6; 
      } else {
        p.preloadAmount = 2;
      }
      p.cullDespawned = false;
      PoolManager.Pools["TileVisualizations"].CreatePrefabPool(p);
    }
  }
  
  /// <summary>
  /// Engaging fast-turn mode relaxes the Turn to Turn gap through FastTurnMod and restarts the
  /// in-mode counter on this tile.
  /// </summary>
  private void StartFastTurn(PathTile tile) {
    FastTurnEngaged = true;
    FastTurnMod = TilesBetweenClasses[PathTile.GeneralTileClassification.Turn][PathTile.GeneralTileClassification.Turn]-1;
    tile.Spec.TilesSinceStartFastTurn = 0; 
  }
  
  private void StopFastTurn(PathTile tile) {
    FastTurnEngaged = false;
    FastTurnMod = 0;
    tile.Spec.TilesSinceLastFastTurn = 0;
  }
  
  /// <summary>
  /// Fills the new tile's Spec from the attached tile: ID, total length, distance sign, fast-turn
  /// state and tiles-since-class counters. GetNextClassification later reads these counters from
  /// this tile as the next tile's attachTo.
  /// </summary>
  public void UpdateTileSpecs(PathTile tile, PathTile attachTo) {
    tile.Spec.TilesSinceClass = new Dictionary<PathTile.GeneralTileClassification, int>();
		tile.Spec.UniqueID = NextUniqueTileID++;
		tile.gameObject.name = "PathTile " + tile.Spec.UniqueID;
    // A first tile has no predecessor, so its counters start at zero. Index 0 of the general
    // classes gets no entry.
    if (attachTo == null) { // No need to do anything, this is the first tile in the system we built.
      tile.Spec.TotalTiles = 1;
      for(int j=1;j<(int)PathTile.GeneralTileClassification.GeneralTileClassCount;j++) {
        tile.Spec.TilesSinceClass[(PathTile.GeneralTileClassification)j] = 0;
      }
      return;
    }
    tile.Spec.TotalTiles = attachTo.Spec.TotalTiles + 1;
    // A late sign keeps this condition true on later tiles until a tile accepts it.
    if (AddLateDistanceSign || ((tile.Spec.TotalTiles % TilesUntilDistanceSign == 0) && (tile.Spec.TotalTiles > 0))) {
      // In tutorial mode no sign is placed and any pending late sign stays pending.
      if (!TutorialManager.SharedInstance.TutorialMode) {
        if (tile.Visualization.SupressSign) {
          AddLateDistanceSign = true;
        } else {
          DistanceSign newSign = (DistanceSign)Instantiate(PathMaster.SharedInstance.DistanceSignPrefab);
          newSign.transform.parent = tile.Visualization.transform;
          newSign.transform.localPosition = Vector3.zero;
          newSign.transform.localEulerAngles = Vector3.zero;
          newSign.Label.text = string.Format("{0} m", tile.Spec.TotalTiles * 20);
          tile.Visualization.DistanceSign = newSign.gameObject;
          AddLateDistanceSign = false;
        }
      }
    }
    // Outside the mode, a straight tile not following a SpecialTurn can start it once
    // MinTilesBetweenFastTurnMode tiles have passed. It always starts at the Max, and otherwise on
    // a roll of 31 to 100 out of 0 to 100, about 69 percent.
    if (!FastTurnEngaged) {
      tile.Spec.TilesSinceLastFastTurn = attachTo.Spec.TilesSinceLastFastTurn + 1;
      if (tile.TileClass == PathTile.TileClassification.Straight && PathTile.GeneralClassificationForClassification(attachTo.TileClass) != PathTile.GeneralTileClassification.SpecialTurn && tile.Spec.TilesSinceLastFastTurn >= MinTilesBetweenFastTurnMode) {
        if (tile.Spec.TilesSinceLastFastTurn >= MaxTilesBetweenFastTurnMode) {
          StartFastTurn(tile);
        } else if (UnityEngine.Random.Range(0, 101) > 30) {
          StartFastTurn(tile);
        }
      }
    } else {
      // Inside the mode the in-mode counter advances, and the mode stops at
      // MaxTileDistanceForFastTurnMode, or earlier past the Min on the same 31 to 100 roll.
      tile.Spec.TilesSinceStartFastTurn = attachTo.Spec.TilesSinceStartFastTurn + 1;
      if (tile.Spec.TilesSinceStartFastTurn >= MinTileDistanceForFastTurnMode) {
        if (tile.Spec.TilesSinceStartFastTurn >= MaxTileDistanceForFastTurnMode) {
          StopFastTurn(tile);
        } else if (UnityEngine.Random.Range(0, 101) > 30) {
          StopFastTurn(tile);
        }
      }
    }
    // The tile's own general class resets to 0 and every other class counts up. If the predecessor
    // had Turn at 3 and this tile is Straight, Turn becomes 4 and Straight 0.
    PathTile.GeneralTileClassification gc = PathTile.GeneralClassificationForClassification(tile.TileClass);
    for(int i = 1; i < (int)PathTile.GeneralTileClassification.GeneralTileClassCount; i++) {
      PathTile.GeneralTileClassification genericClass = (PathTile.GeneralTileClassification)i;
      if (gc != genericClass) {
        tile.Spec.TilesSinceClass[genericClass] = attachTo.Spec.TilesSinceClass[genericClass] + 1;
      } else {
        tile.Spec.TilesSinceClass[genericClass] = 0;
      }
    }
  }
  
  
  /// <summary>
  /// Returns the first rule that applies, in this order: tutorial, active path sequence, treasure
  /// room, must-follow MultiTile, debug override. Failing those, it picks uniformly from the
  /// classes whose unlock and spacing rules pass, or returns Straight if none do.
  /// </summary>
  public PathTile.TileClassification GetNextClassification(PathTile attachTo, PathTile.CardinalDirection backConnect) {
    // The tutorial only takes over after the first two tiles.
    if (attachTo && attachTo.Spec.TotalTiles > 2) {
      if (TutorialManager.SharedInstance.TutorialMode) {
        return TutorialManager.SharedInstance.GetNextTutorialClass();
      }
    }
    if (attachTo != null) {
      TileVisualization attachToViz = attachTo.VisualizationPrefab.GetComponent<TileVisualization>();
      if (PathSequences.Count > 0) {
        // A new sequence starts only on a straight tile with no tracker, past WeightingEndTile (or
        // past 10 tiles when early sequence debugging is on), and with a PathSequenceChance
        // percent roll.
        if (attachTo.Spec.TotalTiles > WeightingEndTile || (PathMaster.SharedInstance.EarlyPathSequenceDebugging && attachTo.Spec.TotalTiles > 10)) {
          if (attachTo.SequenceTracker == null && attachToViz.VizClass == PathTile.TileClassification.Straight && UnityEngine.Random.Range(1.0f, 100.0f) < PathSequenceChance) {
            PathSequence pathSequence = null;
            pathSequence = RandomWeightedSequence(attachTo);
            // The tracker is parented to and stored on attachTo; GetTileType hands it on to the
            // new tile, so later calls keep stepping the same sequence.
            GameObject tracker = (GameObject)Instantiate(TrackerPrefab);
            tracker.transform.parent = attachTo.transform;
            PathSequenceTracker newTracker = tracker.GetComponent<PathSequenceTracker>();
            newTracker.trackedSequence = pathSequence;
            attachTo.SequenceTracker = newTracker;
          }
        }
      }
      if (attachTo.SequenceTracker != null && !attachTo.SequenceTracker.completed) {
        // This advances the tracker's position; GetTileType reads the prefab at that same
        // position, so the two calls must alternate.
        return attachTo.SequenceTracker.GetNextSequenceClass();
      }
      // A treasure room needs a prefab that allows it, attachTo facing backConnect, the minimum
      // gap since the last one, and a roll under the weighting curve.
      if (attachToViz.CanPrecedeTreasureRoom && attachTo.TileOrientation == backConnect && attachTo.Spec.TotalTiles >= LastTreasureRoomTile + MinTilesBetweenTreasureRooms && UnityEngine.Random.Range(0.0f, 1.0f) <= TreasureRoomWeightingCurve.Evaluate((1.0f * attachTo.Spec.TotalTiles - TreasureRoomMin) / TreasureRoomMax)) {
        // Records the index the treasure tile itself will have, one past attachTo.
        LastTreasureRoomTile = attachTo.Spec.TotalTiles + 1;
        return PathTile.TileClassification.Treasure;
      }
      if (attachToViz.VisualizationsMustFollow.Count > 0) {
        // AddValidTypes then offers only the attached prefab's must-follow list.
        return PathTile.TileClassification.MultiTile;
      }
      PathMaster pm = PathMaster.SharedInstance;
      TileVisualization dbat = null;
      if (pm.DebugAlwaysPickType != null) {
        dbat = pm.DebugAlwaysPickType.GetComponent<TileVisualization>();
      }
      if (dbat) {
        // With the debug override, the second tile is forced downward. After tile two, straights
        // are followed by the debug class and stair tiles alternate up and down; any other case
        // yields Straight. At exactly two tiles the normal rules below apply.
        if (attachTo.Spec.TotalTiles == 1) {
          return PathTile.TileClassification.LevelChangeDown;
        }
        if (attachTo.Spec.TotalTiles > 2) {
          if (attachTo.TileClass == PathTile.TileClassification.Straight) {
            return dbat.VizClass;
          }
          if (attachToViz.VisualizationsMustFollow.Count > 1) {
            return PathTile.TileClassification.MultiTile;
          }
          if (dbat.VizClass == PathTile.TileClassification.LevelChangeDown) {
            if (attachToViz.VizClass == PathTile.TileClassification.LevelChangeDown || attachToViz.VizClass == PathTile.TileClassification.MultiTile) {
              return PathTile.TileClassification.LevelChangeUp;
            }
          }
          if (dbat.VizClass == PathTile.TileClassification.LevelChangeUp) {
            if (attachToViz.VizClass == PathTile.TileClassification.LevelChangeUp || attachToViz.VizClass == PathTile.TileClassification.MultiTile) {
              return PathTile.TileClassification.LevelChangeDown;
            }
          }
          return PathTile.TileClassification.Straight;
        }
      }
    }
    if (!AllowObstacleTiles || attachTo == null) { 
      return PathTile.TileClassification.Straight;
    }
    ValidClassifications = new HashSet<PathTile.TileClassification>();
    List<PathTile.GeneralTileClassification> vc = new List<PathTile.GeneralTileClassification>();
    bool fastTurnsPossible = false;
    // Progress through the fast obstacle curve; it is below 0 before TilesUntilFastObstacle.
    float fastObsCurve = (float)(attachTo.Spec.TotalTiles - TilesUntilFastObstacle) / FastObstacleCurveLength;
    float fastObsChance = FastObstacleCurve.Evaluate(fastObsCurve);
    // The Turn to Turn gap grows by one for each full 25 tiles past TilesUntilFastObstacle; at 60
    // tiles past it is 5 + 2 = 7.
    if (FastObstacleModeEnabled && attachTo.Spec.TotalTiles > TilesUntilFastObstacle) {
      TilesBetweenClasses[PathTile.GeneralTileClassification.Turn][PathTile.GeneralTileClassification.Turn] = 5 + (int)Mathf.Ceil((attachTo.Spec.TotalTiles - TilesUntilFastObstacle) / 25);
    } else {
      TilesBetweenClasses[PathTile.GeneralTileClassification.Turn][PathTile.GeneralTileClassification.Turn] = 5;
    }
    // At 60 tiles past, breaks last up to 4 tiles (never below 2) and obstacle windows up to 5
    // tiles.
    FastObstacleBreakMax = Mathf.Max(2, 6-(int)Mathf.Floor((attachTo.Spec.TotalTiles-TilesUntilFastObstacle)/25));
    FastObstacleTileMax = 3 + (int)Mathf.Floor((attachTo.Spec.TotalTiles-TilesUntilFastObstacle)/25);
    // Only general classes from index 2 upward are candidates.
    for(int i = 2; i < (int)PathTile.GeneralTileClassification.GeneralTileClassCount; i++) {
      PathTile.GeneralTileClassification pc = (PathTile.GeneralTileClassification)i;
      if (attachTo.Spec.TotalTiles > TilesUntilTileClasses[pc]) {
        // In fast-turn mode, after a straight or a turn, with the reduced gap met and more than
        // one tile since a SpecialTurn, only the turn classes are offered. The break skips every
        // remaining class, and fastTurnsPossible skips AddValidClasses.
        if (FastTurnEngaged && pc == PathTile.GeneralTileClassification.Turn) {
          if (attachTo.TileClass == PathTile.TileClassification.Straight || PathTile.GeneralClassificationForClassification(attachTo.TileClass) == PathTile.GeneralTileClassification.Turn){
            if (attachTo.Spec.TilesSinceClass[PathTile.GeneralTileClassification.Turn] >= TilesBetweenClasses[PathTile.GeneralTileClassification.Turn][pc]-FastTurnMod && attachTo.Spec.TilesSinceClass[PathTile.GeneralTileClassification.SpecialTurn] > 1) {
              ValidClassifications.Add(PathTile.TileClassification.LTurn);
              ValidClassifications.Add(PathTile.TileClassification.RTurn);
              ValidClassifications.Add(PathTile.TileClassification.TJunction);
              fastTurnsPossible = true;
              break;
            }
          }
        }
        // A candidate survives only if, for every earlier class, at least the configured number of
        // tiles have passed since it.
        bool mustHaveDistance = true;
        for(int j = 2; j < (int)PathTile.GeneralTileClassification.GeneralTileClassCount; j++) {
          PathTile.GeneralTileClassification earlierClass = (PathTile.GeneralTileClassification)j;
          if (attachTo.Spec.TilesSinceClass[earlierClass] < TilesBetweenClasses[earlierClass][pc]) {
            mustHaveDistance = false;
          }
        }
        // Inside a fast obstacle window, after a Critter, Obstacle or Trap tile, an obstacle-like
        // candidate ignores spacing when a roll beats fastObsChance. With the default curve
        // falling from 1 to 0.1, this happens more often as the run goes on.
        if (FastObstacleModeEnabled && attachTo.Spec.TotalTiles > TilesUntilFastObstacle && CanFastObstacle) {
          if (attachTo.TileClass == PathTile.TileClassification.Critter || attachTo.TileClass == PathTile.TileClassification.Obstacle || attachTo.TileClass == PathTile.TileClassification.Trap) {
            if (pc != PathTile.GeneralTileClassification.Treasure && pc != PathTile.GeneralTileClassification.MultiTile && pc != PathTile.GeneralTileClassification.Straight && pc != PathTile.GeneralTileClassification.Turn && pc != PathTile.GeneralTileClassification.SpecialTurn && UnityEngine.Random.Range(0.0f, 1.0f) > fastObsChance) {
              mustHaveDistance = true;
            }
          }
        }
        if (mustHaveDistance) {
          vc.Add(pc);
        }
      }
    }
    if (!fastTurnsPossible) {
      AddValidClasses(vc, attachTo);
    }
    // Also covers candidates that map to no specific classification in AddValidClasses.
    if (ValidClassifications.Count == 0) {
      return PathTile.TileClassification.Straight;
    }
    List<PathTile.TileClassification> vlist = new List<PathTile.TileClassification>(ValidClassifications);
    // Uniform pick; the set only removes duplicates, and classes carry no weights here.
    PathTile.TileClassification chosenClass = vlist[UnityEngine.Random.Range(0, vlist.Count)];
    return chosenClass;
  }
  
  /// <summary>
  /// Expands general classes into specific ones. Level changes depend on altitude: Middle allows up
  /// or down, Low only up and High only down. Classes without a case add nothing.
  /// </summary>
  private void AddValidClasses(List<PathTile.GeneralTileClassification> valid, PathTile attachTo) {
    foreach(PathTile.GeneralTileClassification pc in valid) {
      switch(pc) {
        case PathTile.GeneralTileClassification.Critter:
          ValidClassifications.Add(PathTile.TileClassification.Critter);
          break;
        case PathTile.GeneralTileClassification.Obstacle:
          ValidClassifications.Add(PathTile.TileClassification.Obstacle);
          break;
        case PathTile.GeneralTileClassification.Trap:
          ValidClassifications.Add(PathTile.TileClassification.Trap);
          break;
        case PathTile.GeneralTileClassification.LevelChange:
          switch(attachTo.TileAltitude) {
            case PathTile.LevelAltitude.Middle:
              ValidClassifications.Add(PathTile.TileClassification.LevelChangeUp);
              ValidClassifications.Add(PathTile.TileClassification.LevelChangeDown);
              break;
            case PathTile.LevelAltitude.Low:
              ValidClassifications.Add(PathTile.TileClassification.LevelChangeUp);
              break;
            case PathTile.LevelAltitude.High:
              ValidClassifications.Add(PathTile.TileClassification.LevelChangeDown);
              break;
          }
          break;
        case PathTile.GeneralTileClassification.Turn:
          ValidClassifications.Add(PathTile.TileClassification.LTurn);
          ValidClassifications.Add(PathTile.TileClassification.RTurn);
          ValidClassifications.Add(PathTile.TileClassification.TJunction);
          break;
        case PathTile.GeneralTileClassification.SpecialTurn:
          ValidClassifications.Add(PathTile.TileClassification.LeftT);
          ValidClassifications.Add(PathTile.TileClassification.RightT);
          break;
      }
    }
  }
  
  /// <summary>
  /// Reads tile.TileClass, so the class must already be chosen. It also advances the fast obstacle
  /// window state, which GetNextClassification reads for the following tile.
  /// </summary>
  public GameObject GetTileType(PathTile tile, PathTile attachTo) {
    if (FastObstacleModeEnabled && attachTo != null && attachTo.Spec.TotalTiles > TilesUntilFastObstacle) {
      if (CanFastObstacle) {
        // A window opened at tile 100 with FastObstacleTileMax 5 closes when attachTo reaches 106;
        // the break then lasts until attachTo passes 106 plus FastObstacleBreakMax.
        if(attachTo.Spec.TotalTiles - LastFastObstacleBreakTile > FastObstacleTileMax) {
          LastFastObstacleTile = attachTo.Spec.TotalTiles;
          CanFastObstacle = false;
        }
      } else {
        if (attachTo.Spec.TotalTiles - LastFastObstacleTile > FastObstacleBreakMax) {
          LastFastObstacleBreakTile = attachTo.Spec.TotalTiles;
          CanFastObstacle = true;
        }
      }
    }
    if (attachTo && attachTo.Spec.TotalTiles > 2) {
      if (TutorialManager.SharedInstance.TutorialMode) {
        TileVisualization tutTile = TutorialManager.SharedInstance.GetNextTutorialViz();
        return tutTile.gameObject;
      }
    }
    if (attachTo == null) { return StraightTileViz(); }
    if (attachTo.SequenceTracker != null && !attachTo.SequenceTracker.completed) {
      // The new tile shares the tracker, so the next GetNextClassification call continues the same
      // sequence from this tile.
      tile.SequenceTracker = attachTo.SequenceTracker;
      TileVisualization myViz = tile.SequenceTracker.GetNextSequenceViz();
      return myViz.gameObject;
    }
    PathMaster pm = PathMaster.SharedInstance;
    // ValidTypes is shared state that RandomWeightedType reads, so it is rebuilt before every
    // pick.
    ValidTypes = new List<TileVisualization>();
    AddValidTypes(tile, attachTo, pm);
    if (ValidTypes.Count == 0) { return StraightTileViz(); }
    int tileCount = attachTo.Spec.TotalTiles;
    return RandomWeightedType(tileCount).gameObject;
  }
  
  /// <summary>
  /// Roulette selection over ValidTypes. Each prefab's weight is its curve evaluated at its
  /// position between StartTile and EndTile. For StartTile 0, EndTile 200 and 50 tiles, the
  /// position is 0.25. A single candidate is returned without evaluating any curve.
  /// </summary>
  public TileVisualization RandomWeightedType(int tileCount) {
    if (ValidTypes.Count == 1) {
      return ValidTypes[0];
    }
    float totalWeight = 0.0f;
    TileVisualization pickedType = null;
    float highestWeight = 0.0f;
    foreach(TileVisualization viz in ValidTypes) {
      viz.CurrentTimelinePos = ((float)tileCount - viz.StartTile) / (viz.EndTile - viz.StartTile);
			viz.CurrentWeight = viz.WeightingCurve.Evaluate(viz.CurrentTimelinePos);
			totalWeight += viz.CurrentWeight;
			if (viz.CurrentWeight > highestWeight) {
				highestWeight = viz.CurrentWeight;
			}
    }
		// With weights 1 and 3 and a roll of 2.5, the subtractions give 1.5, then -1.5, so the
		// second prefab is picked. If every weight is 0, the roll is 0 and the first prefab is
		// picked.
		float randomScale = UnityEngine.Random.Range(0.0f, totalWeight);
    for(int i = 0; i < ValidTypes.Count; i++) {
			TileVisualization viz = ValidTypes[i];
			randomScale -= viz.CurrentWeight;
			if (randomScale <= 0) {
				pickedType = viz;
				break;
			}
    }
    return pickedType;
  }
  
  /// <summary>
  /// Roulette over sequences, skipping tutorial sequences and those barred at attachTo's altitude;
  /// both passes must use the same filters so the weights add up. The strict less-than means
  /// zero-weight sequences are never picked.
  /// </summary>
  public PathSequence RandomWeightedSequence(PathTile attachTo) {
    float totalWeight = 0;
    PathSequence pickedSequence = null;
      
    foreach(PathSequence seq in PathSequences) {
      if (seq.DisallowedAltitudes.Contains(attachTo.TileAltitude)) { continue; }
      if (seq.TutorialSequence) { continue; }
      totalWeight += seq.RandomWeight;
    }
    float randomScale = UnityEngine.Random.Range(0.0f, totalWeight);
    foreach(PathSequence seq in PathSequences) {
      if (seq.DisallowedAltitudes.Contains(attachTo.TileAltitude)) { continue; }
      if (seq.TutorialSequence) { continue; }
      randomScale -= seq.RandomWeight;
      if (randomScale < 0) {
        pickedSequence = seq;
        break;
      }
    }
    if (pickedSequence == null) { Debug.LogError("Couldn't find a good sequence. This shouldn't happen."); }
    return pickedSequence;
  }
  
  /// <summary>
  /// Fills ValidTypes from the first rule that applies: no predecessor gives the straight prefab; a
  /// must-follow list is used alone; then the debug override. Otherwise every non-tutorial prefab
  /// of the tile's class is used, unless it is barred at this altitude, forbidden after attachTo,
  /// or not yet reached by its StartTile.
  /// </summary>
  private void AddValidTypes(PathTile tile, PathTile attachTo, PathMaster pm) {
    PathTile.TileClassification classification = tile.TileClass;
		TileVisualization overriddenTile = null;
		if (attachTo == null) {
			overriddenTile = StraightTileViz().GetComponent<TileVisualization>();
			ValidTypes.Add(overriddenTile);
			return;
		}
    TileVisualization attachToTile = attachTo.VisualizationPrefab.GetComponent<TileVisualization>();
    if (attachToTile.VisualizationsMustFollow.Count > 0) {
      foreach(GameObject viz in attachToTile.VisualizationsMustFollow) {
        ValidTypes.Add(viz.GetComponent<TileVisualization>());
      }
      return;
    }
    TileVisualization debugClassType = null;
    if (pm.DebugAlwaysPickType != null) {
      debugClassType = pm.DebugAlwaysPickType;
    }
    if (debugClassType) {
      if (attachTo.Spec.TotalTiles == 1) {
        ValidTypes.Add(TileVizByName("dungeon_downstairs_01_prefab").GetComponent<TileVisualization>());
        return;
      }
      if (classification == PathTile.TileClassification.Straight) {
        ValidTypes.Add(StraightTileViz().GetComponent<TileVisualization>());
        return;
      }
      if (attachTo.Spec.TotalTiles > 2) {
        if (attachToTile.VizClass == PathTile.TileClassification.Straight) {
          ValidTypes.Add(debugClassType);
          return;
        }
        if (debugClassType.VizClass == PathTile.TileClassification.LevelChangeDown && classification == PathTile.TileClassification.LevelChangeUp) {
          ValidTypes.Add(TileVizByName("dungeon_upstairs_01_prefab").GetComponent<TileVisualization>());
          return;
        }
        if (debugClassType.VizClass == PathTile.TileClassification.LevelChangeUp && classification == PathTile.TileClassification.LevelChangeDown) {
          ValidTypes.Add(TileVizByName("dungeon_downstairs_01_prefab").GetComponent<TileVisualization>());
          return;
        }
      }
    }
    foreach(GameObject vizPrefab in pm.RuleManager.VizPrefabs) {
      if (vizPrefab == null) { continue; }
      TileVisualization viz = vizPrefab.GetComponent<TileVisualization>();
      if (viz.TutorialVizOnly) { continue; }
      if (viz.VizClass != classification) { continue; }
      if (viz.DisallowedAltitudes.Contains(attachTo.TileAltitude)) { continue; }
      if (attachToTile.VisualizationsMustNotFollow.Contains(viz.gameObject)) { continue; }
      // A StartTile of 0 or less means the prefab has no lower tile bound.
      if (viz.StartTile > 0 && viz.StartTile > attachTo.Spec.TotalTiles) { continue; }
      ValidTypes.Add(viz);
    }
  }
  
  /// <summary>
  /// Clears the sign, treasure spacing and fast obstacle counters between runs.
  /// </summary>
  public void Reset() {
    AddLateDistanceSign = false;
    LastTreasureRoomTile = 0;
    LastFastObstacleBreakTile = 0;
    LastFastObstacleTile = 0;
  }
  
  /// <summary>
  /// Clearing first keeps repeated calls from duplicating entries.
  /// </summary>
  public void serialize() {
    TilesUntilTileClassKeys_s.Clear();
    TilesUntilTileClassValues_s.Clear();
    foreach(KeyValuePair<PathTile.GeneralTileClassification, int> kvp in TilesUntilTileClasses) {
      TilesUntilTileClassKeys_s.Add(kvp.Key);
      TilesUntilTileClassValues_s.Add(kvp.Value);
    }
    if (TilesBetweenClasses_s == null) {
      TilesBetweenClasses_s = new List<TilesBetweenClassDefinition>();
    }
    TilesBetweenClasses_s.Clear();
    foreach(KeyValuePair<PathTile.GeneralTileClassification, Dictionary<PathTile.GeneralTileClassification, int>> kvp in TilesBetweenClasses) {
      PathTile.GeneralTileClassification classA = kvp.Key;
      foreach(KeyValuePair<PathTile.GeneralTileClassification, int> kvb in kvp.Value) {
        PathTile.GeneralTileClassification classB = kvb.Key;
        TilesBetweenClassDefinition tb = new TilesBetweenClassDefinition();
        tb.classA = classA;
        tb.classB = classB;
        tb.TilesBetween = kvb.Value;
        TilesBetweenClasses_s.Add(tb);
      }
    }
  }
  
  /// <summary>
  /// Values from the lists overwrite dictionary entries. Every missing entry for classes from index
  /// 2 upward is then filled with 0, so the lookups in GetNextClassification find a key.
  /// </summary>
  private void unserialize() {
    if (TilesUntilTileClassKeys_s.Count > 0) {
      for(int i = 0; i < TilesUntilTileClassKeys_s.Count; i++) {
        TilesUntilTileClasses[TilesUntilTileClassKeys_s[i]] = TilesUntilTileClassValues_s[i];
      }
    }
    foreach(TilesBetweenClassDefinition tb in TilesBetweenClasses_s) {
      if (!TilesBetweenClasses.ContainsKey(tb.classA)) {
        TilesBetweenClasses[tb.classA] = new Dictionary<PathTile.GeneralTileClassification, int>();
      }
      TilesBetweenClasses[tb.classA][tb.classB] = tb.TilesBetween;
    }
    for (int i = 2; i < (int)PathTile.GeneralTileClassification.GeneralTileClassCount; i++) {
      PathTile.GeneralTileClassification cA = (PathTile.GeneralTileClassification)i;
      if (!TilesUntilTileClasses.ContainsKey(cA)) {
        TilesUntilTileClasses[cA] = 0;
      }
    }
    for (int i = 2; i < (int)PathTile.GeneralTileClassification.GeneralTileClassCount; i++) {
      PathTile.GeneralTileClassification cA = (PathTile.GeneralTileClassification)i;
      if (!TilesBetweenClasses.ContainsKey(cA)) {
        Dictionary<PathTile.GeneralTileClassification, int> temp = new Dictionary<PathTile.GeneralTileClassification, int>();
        for (int j = 2; j < (int)PathTile.GeneralTileClassification.GeneralTileClassCount; j++) {
          PathTile.GeneralTileClassification cB = (PathTile.GeneralTileClassification)j;
          temp[cB] = 0;
          TilesBetweenClasses[cA] = temp;
        }
      } else {
        for(int j = 2; j < (int)PathTile.GeneralTileClassification.GeneralTileClassCount; j++) {
          PathTile.GeneralTileClassification cB = (PathTile.GeneralTileClassification)j;
          if (!TilesBetweenClasses[cA].ContainsKey(cB)) {
            TilesBetweenClasses[cA][cB] = 0;
          }
        }
      }
    }
  }
  
  /// <summary>
  /// Rebuilds the dictionaries only when compileDetector is null, which happens after a script
  /// reload.
  /// </summary>
  public void restore() {
    if (compileDetector == null) {
      compileDetector = new CompileDetector();
      unserialize();
    }
  }
  
  /// <summary>
  /// Matched by exact name; List.Find returns null if no prefab has that name.
  /// </summary>
  public GameObject StraightTileViz() {
    return VizPrefabs.Find(vizPrefab => vizPrefab != null && vizPrefab.name == "dungeon_straight_01_prefab");
  }

  public GameObject TileVizByName(string name) {
    return VizPrefabs.Find(vizPrefab => vizPrefab != null && vizPrefab.name == name);
  }

  private class CompileDetector {}
}
