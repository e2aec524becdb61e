/*
 * Represents one square tile of the generated path: its class, orientation and altitude, links to
 * up to four neighbouring tiles, and a running Specification of counters. ValidConnections,
 * PositionOffsetForDirection and OppositeSideFromDirection turn an orientation into exit
 * directions and 20-unit grid steps. AllowsIntendedTurnAtPosition tests the character's last
 * movement against a 3x3 grid of lane nodes. When it succeeds, it leaves the target position and
 * lane in TeleportPosition and LaneTeleport. Saving and restoring take three steps: SaveTileState
 * flattens the tile into a PathTileStorage, LoadTileState rebuilds the tile's own state, and
 * ApplySaveData then resolves neighbour IDs and restores pickups, collectibles and critters.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathTile : MonoBehaviour
{
    internal bool MarkedForDestruction;

    /// <summary>
    /// Four neighbour slots. SaveTileState writes a null slot as -1 and any other slot as that
    /// neighbour's Spec.UniqueID.
    /// </summary>
    internal PathTile[] PathConnections = new PathTile[4];

    /// <summary>
    /// Unit multipliers for the LaneOffsets table: 1 and -1 give the sign of a sideways or forward
    /// step, and C zeroes the centre node.
    /// </summary>
    private const int N = 1;
    private const int E = 1;
    private const int S = -1;
    private const int W = -1;
    private const int C = 0;

    public enum CardinalDirection
    {
        North,
        East,
        South,
        West
    }

    public enum LevelAltitude
    {
        High,
        Middle,
        Low,

        AltitudeCount
    }

    public enum TileClassification
    {
        None,
        Straight,
        TJunction,
        LTurn,
        RTurn,
        Trap,
        Obstacle,
        LevelChangeDown,
        LevelChangeUp,
        Critter,
        LeftT,
        RightT,
        MultiTile,
        Treasure,
        
        TileClassCount
    }

    public enum GeneralTileClassification
    {
        None,
        Straight,
        Turn,   // both single direction turns and t-junctions
        Trap,
        Obstacle,
        LevelChange,
        Critter,
        SpecialTurn,    // left and right t
        MultiTile,
        Treasure,

        GeneralTileClassCount
    }

    public enum GeneralTrapType
    {
        None,
        SpikeTrap,
        Pendulum,
        WallBlades,
        WallPress,
        CWOD,
        BatteringRam,
        Portcullis,

        GeneralTrapTypeCount
    }

    public TileClassification TileClass;

    public PathTile.LevelAltitude TileAltitude = LevelAltitude.Middle;

    public GameObject VisualizationPrefab;
    public CardinalDirection TileOrientation;

    public Specification Spec;

    public TileVisualization Visualization;

    public TreasureTrail TreasureTrail;

    public string TreasureTrailPrefabName;

    public bool TurnPerformed;

    /// <summary>
    /// Outputs of AllowsIntendedTurnAtPosition. They are written only when it returns true and are
    /// left unchanged otherwise.
    /// </summary>
    public Vector3 TeleportPosition;
    public Character.Lane LaneTeleport;

    public enum SafeLaneForResurrection
    {
        None = 0,
        Left = 1,
        Mid = 2,
        Right = 3,
    }

    public enum SafePositionForResurrection
    {
        Beginning = 0,
        Middle = 1,
        End = 2,
    }

    /// <summary>
    /// Lane offset for node positions.
    /// </summary>
    public static Vector3[,] LaneOffsets = 
    { { N * Vector3.left     + N * Vector3.forward,         N * Vector3.forward,         N * Vector3.right      + N * Vector3.forward,
        N * Vector3.left                              ,             C * Vector3.zero,         N * Vector3.right                               ,
        N * Vector3.left     + S * Vector3.forward,         S * Vector3.forward,         N * Vector3.right      + S * Vector3.forward },

      { N * Vector3.right    + N * Vector3.forward,         N * Vector3.right                 ,         N * Vector3.right      + S * Vector3.forward ,
                N * Vector3.forward                ,             C * Vector3.zero,                             S * Vector3.forward                 ,
        N * Vector3.left     + N * Vector3.forward,         N * Vector3.left                  ,         N * Vector3.left       + S * Vector3.forward },

      { N * Vector3.right    + S * Vector3.forward,         S * Vector3.forward,         N * Vector3.left      + S * Vector3.forward ,
        N * Vector3.right                             ,             C * Vector3.zero,         N * Vector3.left                                ,
        N * Vector3.right    + N * Vector3.forward,         N * Vector3.forward,         N * Vector3.left      + N * Vector3.forward },

      { N * Vector3.left     + S * Vector3.forward,         N * Vector3.left                  ,         N * Vector3.left       + N * Vector3.forward ,
                S * Vector3.forward                ,             C * Vector3.zero,                             N * Vector3.forward                 ,
        N * Vector3.right    + S * Vector3.forward,         N * Vector3.right                 ,         N * Vector3.right      + N * Vector3.forward }
    };

    /// <summary>
    /// Per-tile counters, copied field by field in SaveTileState and LoadTileState. Because this is
    /// a struct, a copy still shares the two dictionaries with the original, since only their
    /// references are copied.
    /// </summary>
    public struct Specification
    {
        #pragma warning disable CS0649
        public int TotalTiles;
        public int UniqueID;
        public int TilesSinceStartFastTurn;
        public int TilesSinceLastFastTurn;
        public Dictionary<GeneralTileClassification, int> TilesSinceClass;
        public int TilesSinceStartLoot;
        public int TilesSinceLastLoot;
        public int TilesSinceLastPickUp;
        public Dictionary<PickUp.PickUpType, int> TilesSincePickUpType;
        #pragma warning restore
    }

    public GameObject pickup = null;
    public GameObject collectible = null;
    public PathSequenceTracker SequenceTracker;

    /// <summary>
    /// Left and right come from stepping around the North, East, South, West order: +3 mod 4 turns
    /// left and +1 mod 4 turns right, so for an East tile left is North and right is South. Single
    /// turns give one exit, a TJunction gives both sides, LeftT and RightT give one side plus
    /// straight on, and every other class gives only straight on.
    /// </summary>
    public CardinalDirection[] ValidConnections()
    {
        CardinalDirection left = (CardinalDirection)(((int)TileOrientation + 3) % 4);
        CardinalDirection right = (CardinalDirection)(((int)TileOrientation + 1) % 4);
        CardinalDirection[] valid;
        if (TileClass == TileClassification.LTurn)
        {
            valid = new CardinalDirection[] { left };
        }
        else if (TileClass == TileClassification.RTurn)
        {
            valid = new CardinalDirection[] { right };
        }
        else if (TileClass == TileClassification.TJunction)
        {
            valid = new CardinalDirection[] { left, right };
        }
        else if (TileClass == TileClassification.LeftT)
        {
            valid = new CardinalDirection[] { left, TileOrientation };
        }
        else if (TileClass == TileClassification.RightT)
        {
            valid = new CardinalDirection[] { right, TileOrientation };
        }
        else
        {
            valid = new CardinalDirection[] { TileOrientation };
        }
        return valid;
    }

    public float VisualizationRotationAngle()
    {
        // Each step of orientation is a quarter turn about the vertical axis, so West (3) gives
        // 270 degrees.
        return ((int)TileOrientation * 90f);
    }

    public Vector3 VisualizationRotation()
    {
        Vector3 rot = new Vector3(0, VisualizationRotationAngle(), 0);
        return rot;
    }
    /// <summary>
    /// Decides whether a left or right turn can be taken now. Cheap checks run first and reject: a
    /// tile already turned on, input that is not a turn, a tile that is not a turn, and a turn
    /// against a single-sided tile (a TJunction accepts both). Only the final step reads the
    /// character's position.
    /// </summary>
    public bool AllowsIntendedTurnAtPosition(Character.Lane lane, InputManager.InputIntention turnIntention)
    {
        int nodeLocationNum = -1;
        if (TurnPerformed) return false;

        if (turnIntention != InputManager.InputIntention.TurnLeft && turnIntention != InputManager.InputIntention.TurnRight)
        {
            return false;
        }

        GeneralTileClassification general = GeneralClassificationForClassification(TileClass);
        if (general != GeneralTileClassification.Turn && general != GeneralTileClassification.SpecialTurn)
        {
            return false;
        }

        if (turnIntention == InputManager.InputIntention.TurnLeft)
        {
            if (TileClass == TileClassification.RTurn || TileClass == TileClassification.RightT)
            {
                return false;
            }
        }

        if (turnIntention == InputManager.InputIntention.TurnRight)
        {
            if (TileClass == TileClassification.LTurn || TileClass == TileClassification.LeftT)
            {
                return false;
            }
        }

        Character character = Character.SharedInstance;
        float laneWidth = character.LaneWidth;

        Vector3 currentPosition = character.CharStagePosition();
        Vector3 prevPosition = character.PrevStagePosition;

        Vector2 prevPoint2D = new Vector2(prevPosition.x, prevPosition.z);
        Vector2 currentPoint2D = new Vector2(currentPosition.x, currentPosition.z);

        nodeLocationNum = -1;
        // LaneOffsets holds nine node offsets per orientation, in a 3x3 grid read row by row:
        // index = row * 3 + column, with node 4 at the tile centre. For North, row 0 lies one lane
        // width forward and column 0 one lane width to the left. The first node that
        // MathUtils.DoesPointGoNearLine reports near the movement segment, with tolerance 0.5,
        // wins, and later nodes are not tested.
        for (int i = 0; i < PathTile.LaneOffsets.GetLength(1); i++)
        {
            Vector3 currentTilePosition = transform.position + LaneOffsets[(int)TileOrientation, i] * laneWidth;

            Vector2 nodePosition2D = new Vector2(currentTilePosition.x, currentTilePosition.z);
            if (MathUtils.DoesPointGoNearLine(prevPoint2D, currentPoint2D, nodePosition2D, .5f))
            {
                nodeLocationNum = i;
                break;
            }
        }
        // When no node lies near the movement segment, the turn is refused and neither output
        // field is written.
        if (nodeLocationNum == -1)
        {
            return false;
        }


        int currentLane;

        // The node's column picks the teleport target in the middle row (nodes 3, 4, 5), and its
        // row becomes the new lane. For a left turn the lane is 2 minus the row: node 8 is row 2,
        // column 2, so the target is node 5 and LaneTeleport becomes lane 0.
        if (turnIntention == InputManager.InputIntention.TurnLeft)
        {
            switch (nodeLocationNum)
            {
                case 2:
                case 5:
                case 8:
                    TeleportPosition = transform.position + LaneOffsets[(int)TileOrientation, 5] * laneWidth;
                    currentLane = 2 - (nodeLocationNum - 2) / 3;
                    LaneTeleport = (Character.Lane)currentLane;
                    return true;
                case 1:
                case 4:
                case 7:
                    TeleportPosition = transform.position + LaneOffsets[(int)TileOrientation, 4] * laneWidth;
                    currentLane = 2 - (nodeLocationNum - 1) / 3;
                    LaneTeleport = (Character.Lane)currentLane;
                    return true;
                case 0:
                case 3:
                case 6:
                    TeleportPosition = transform.position + LaneOffsets[(int)TileOrientation, 3] * laneWidth;
                    currentLane = 2 - nodeLocationNum / 3;
                    LaneTeleport = (Character.Lane)currentLane;
                    return true;
                default:
                    break;
            }
        }
        // A right turn uses the same targets but takes the row directly as the lane, so node 8
        // gives lane 2 and node 0 gives lane 0.
        if (turnIntention == InputManager.InputIntention.TurnRight)
        {
            switch (nodeLocationNum)
            {
                case 2:
                case 5:
                case 8:
                    TeleportPosition = transform.position + LaneOffsets[(int)TileOrientation, 5] * laneWidth;
                    currentLane = (nodeLocationNum - 2) / 3;
                    LaneTeleport = (Character.Lane)currentLane;
                    return true;
                case 1:
                case 4:
                case 7:
                    TeleportPosition = transform.position + LaneOffsets[(int)TileOrientation, 4] * laneWidth;
                    currentLane = (nodeLocationNum - 1) / 3;
                    LaneTeleport = (Character.Lane)currentLane;
                    return true;
                case 0:
                case 3:
                case 6:
                    TeleportPosition = transform.position + LaneOffsets[(int)TileOrientation, 3] * laneWidth;
                    currentLane = nodeLocationNum / 3;
                    LaneTeleport = (Character.Lane)currentLane;
                    return true;
                default:
                    break;
            }
        }
        nodeLocationNum = -1;
        return false;
    }

    /// <summary>
    /// One tile step in world units; 20 matches the 20 by 20 footprint drawn in OnDrawGizmos. Any
    /// value outside the four directions gives no offset.
    /// </summary>
    public static Vector3 PositionOffsetForDirection(CardinalDirection dir)
    {
        switch (dir)
        {
            case CardinalDirection.North:
                return new Vector3(0, 0, 20);
            case CardinalDirection.East:
                return new Vector3(20, 0, 0);
            case CardinalDirection.South:
                return new Vector3(0, 0, -20);
            case CardinalDirection.West:
                return new Vector3(-20, 0, 0);
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Half a turn around the four-direction order: North gives South and East gives West.
    /// </summary>
    public static CardinalDirection OppositeSideFromDirection(CardinalDirection dir)
    {
        return (CardinalDirection)(((int)dir + 2) % 4);
    }

    /// <summary>
    /// Folds the detailed classes into the broader groups tested by AllowsIntendedTurnAtPosition,
    /// whose values also key TilesSinceClass. None, TileClassCount and any unlisted value map to
    /// None.
    /// </summary>
    public static GeneralTileClassification GeneralClassificationForClassification(TileClassification classification)
    {
        switch (classification)
        {
            case TileClassification.Straight:
                return GeneralTileClassification.Straight;
            case TileClassification.Critter:
                return GeneralTileClassification.Critter;
            case TileClassification.Obstacle:
                return GeneralTileClassification.Obstacle;
            case TileClassification.Trap:
                return GeneralTileClassification.Trap;
            case TileClassification.LevelChangeDown:
            case TileClassification.LevelChangeUp:
                return GeneralTileClassification.LevelChange;
            case TileClassification.TJunction:
            case TileClassification.LTurn:
            case TileClassification.RTurn:
                return GeneralTileClassification.Turn;
            case TileClassification.LeftT:
            case TileClassification.RightT:
                return GeneralTileClassification.SpecialTurn;
            case TileClassification.MultiTile:
                return GeneralTileClassification.MultiTile;
            case TileClassification.Treasure:
                return GeneralTileClassification.Treasure;
            default:
                break;
        }
        return GeneralTileClassification.None;
    }

    void Start()
    { }

    /// <summary>
    /// Later checks override earlier ones, so the root tile draws red even when it is also the
    /// current or next tile. A tile that matches none of them keeps whatever gizmo colour was set
    /// last.
    /// </summary>
    void OnDrawGizmos()
    {
        if (Character.SharedInstance.currentTile == this)
        {
            Gizmos.color = Color.blue;
        }
        if (Character.SharedInstance.nextTile == this)
        {
            Gizmos.color = Color.green;
        }

        if (PathMaster.SharedInstance.RootPathTile == this) {
            Gizmos.color = Color.red;
        }

        Gizmos.DrawWireCube(transform.position, new Vector3(20.0f, 0.0f, 20.0f));
    }
    
    /// <summary>
    /// Only activation with a treasure trail present does anything; passing false changes nothing.
    /// </summary>
    public void SetTileActive(bool active)
    {
        if (TreasureTrail && active)
        {
            TreasureTrail.AddTreasure();
        }
        
    }

    /// <summary>
    /// Depth-first search for children tagged CritterChild. At each level, children before the
    /// first tagged one are searched recursively. The first tagged child is added, but its own
    /// descendants are not searched and its later siblings are skipped.
    /// </summary>
    public List<GameObject> FindCritterChildren(GameObject o)
    {
        List<GameObject> objects = new List<GameObject>();
        foreach (Transform child in o.transform)
        {
            if (child.gameObject.tag == "CritterChild")
            {
                objects.Add(child.gameObject);
                break;
            }
            else
            {
                // Building a new list from the current results plus the subtree's results keeps
                // earlier finds ahead of later ones.
                List<GameObject> childObjects = new List<GameObject>(objects);
                childObjects.AddRange(FindCritterChildren(child.gameObject));
                objects = childObjects;
            }
        }
        return objects;
    }

    /// <summary>
    /// Flattens the tile into a PathTileStorage without changing the tile. Neighbours are stored as
    /// IDs rather than references so that ApplySaveData can re-link them once the tiles have been
    /// rebuilt.
    /// </summary>
    public PathTileStorage SaveTileState()
    {
        PathTileStorage save = new PathTileStorage();
        save.pos = transform.position;
        save.rot = transform.rotation;

        for (int connectionID = 0; connectionID < 4; connectionID++)
        {
            if (PathConnections[connectionID] == null)
            {
                save.PathConnections[connectionID] = -1;
            }
            else
            {
                save.PathConnections[connectionID] = PathConnections[connectionID].Spec.UniqueID;
            }
        }

        save.TileAltitude = TileAltitude;
        save.TileOrientation = TileOrientation;
        save.TileClass = TileClass;
        save.TileVizPrefabName = VisualizationPrefab.name;
        save.TurnPerformed = TurnPerformed;
        save.TreasureTrailPrefabName = TreasureTrailPrefabName;
        save.TotalTiles = Spec.TotalTiles;
        save.UniqueID = Spec.UniqueID;
        save.TilesSinceStartFastTurn = Spec.TilesSinceStartFastTurn;
        save.TilesSinceLastFastTurn = Spec.TilesSinceLastFastTurn;
        save.TilesSinceStartLoot = Spec.TilesSinceStartLoot;
        save.TilesSinceLastLoot = Spec.TilesSinceLastLoot;
        save.TilesSinceLastPickUp = Spec.TilesSinceLastPickUp;

        // Each dictionary becomes a pair of key and value lists with matching indices, and
        // LoadTileState pairs index i of each list back up. Both dictionaries must be non-null
        // here.
        foreach (var kv in Spec.TilesSinceClass)
        {
            save.TilesSinceClassKeys.Add(kv.Key);
            save.TilesSinceClassValues.Add(kv.Value);
        }

        foreach (var kv in Spec.TilesSincePickUpType)
        {
            save.TilesSincePickUpTypeKeys.Add(kv.Key);
            save.TilesSincePickUpTypeValues.Add(kv.Value);
        }

        if (TreasureTrail)
        {
            save.LastLoot = TreasureTrail.LastLoot;
        }


        // Later component checks overwrite earlier ones, so an object carrying several of these
        // components is saved as the last one matched (ManaCrystal is checked last). If none
        // match, pickupType keeps its default value.
        if (pickup != null)
        {
            if (pickup.GetComponent<Rampage>() != null)
            {
                save.pickupType = PickUp.PickUpType.Rampage;
            }

            if (pickup.GetComponent<Shield>() != null)
            {
                save.pickupType = PickUp.PickUpType.Shield;
            }

            if (pickup.GetComponent<Sword>() != null)
            {
                save.pickupType = PickUp.PickUpType.Sword;
            }

            if (pickup.GetComponent<ManaCrystal>() != null)
            {
                save.pickupType = PickUp.PickUpType.ManaCrystal;
            }

            save.pickupPosition = pickup.transform.localPosition;
        }

        // Expects the collectible to carry a Collectible component. Its type replaces the Max
        // default, which ApplySaveData reads as no collectible.
        if (collectible != null)
        {
            Collectible comp = collectible.GetComponent<Collectible>();
            save.collectibleType = comp.MyType;
            save.collectiblePosition = comp.transform.localPosition;
        }


        // Each critter child fills the first matching store among Gork, Mimic and JellyCube. Each
        // kind has only one slot, so with two children of the same kind the later child's state
        // replaces the earlier one.
        if (Visualization.VizClass == TileClassification.Critter)
        {
            List<GameObject> childObjects = FindCritterChildren(gameObject);
            foreach (GameObject child in childObjects)
            {
                Gork gork = child.GetComponent<Gork>();
                if (gork != null)
                {
                    save.gorkStore = gork.SaveState();
                    continue;
                }
                Mimic mimic = child.GetComponent<Mimic>();
                if (mimic != null)
                {
                    save.mimicStore = mimic.SaveState();
                    continue;
                }
                JellyCube jelly = child.GetComponent<JellyCube>();
                if (jelly != null)
                {
                    save.jellyStore = jelly.SaveState();
                }
            }
        }

        save.tileVizStore = Visualization.SaveState();
        
        return save;
    }

    /// <summary>
    /// Restores the tile's own state from a store, without neighbour links, pickups or
    /// collectibles; ApplySaveData must follow to finish the restore. This method also registers
    /// the tile in PathMaster.AllTiles.
    /// </summary>
    public void LoadTileState (PathTileStorage store)
    {
        transform.position = store.pos;
        transform.rotation = store.rot;

        Spec.TotalTiles = store.TotalTiles;
        Spec.UniqueID = store.UniqueID;
        Spec.TilesSinceStartFastTurn = store.TilesSinceStartFastTurn;
        Spec.TilesSinceLastFastTurn = store.TilesSinceLastFastTurn;
        Spec.TilesSinceStartLoot = store.TilesSinceStartLoot;
        Spec.TilesSinceLastLoot = store.TilesSinceLastLoot;
        Spec.TilesSinceLastPickUp = store.TilesSinceLastPickUp;

        // Fresh dictionaries replace any existing ones, so counters from before the load never mix
        // with saved ones. A key repeated in the lists keeps its last value.
        Spec.TilesSinceClass = new Dictionary<GeneralTileClassification, int>();
        Spec.TilesSincePickUpType = new Dictionary<PickUp.PickUpType, int>();

        for (int i = 0; i < store.TilesSinceClassKeys.Count; i++)
        {
            Spec.TilesSinceClass[store.TilesSinceClassKeys[i]] = store.TilesSinceClassValues[i];
        }

        for (int i = 0; i < store.TilesSincePickUpTypeKeys.Count; i++)
        {
            Spec.TilesSincePickUpType[store.TilesSincePickUpTypeKeys[i]] = store.TilesSincePickUpTypeValues[i];
        }

        TileAltitude = store.TileAltitude;
        TileOrientation = store.TileOrientation;
        TileClass = store.TileClass;
        TurnPerformed = store.TurnPerformed;

        // The prefab is looked up by its saved name under this Resources folder, so renaming or
        // moving a terrain prefab breaks loading of saves that name it. Visualization is read
        // further down, after AddVisualizationToTile has run.
        GameObject VisualizationPrefab = (GameObject)Resources.Load("Prefabs/Dungeons/Terrain/" + store.TileVizPrefabName);
        this.VisualizationPrefab = VisualizationPrefab;

        PathMaster.SharedInstance.AddVisualizationToTile(this, VisualizationPrefab, null);
        // An empty or null trail name means the tile had no trail. The LootRuleManager used is the
        // component on the loaded prefab asset. TreasureTrail is read straight after
        // AddTrailToTile, so restoring LastLoot relies on that call having attached a trail.
        if (!string.IsNullOrEmpty(store.TreasureTrailPrefabName))
        {
            GameObject TreasureTrailPrefab = (GameObject)Resources.Load("Prefabs/Treasure Trails/" + store.TreasureTrailPrefabName);
            LootRuleManager ruleMan = ((GameObject)Resources.Load("Prefabs/RuleSet/RuleManager", typeof(GameObject))).GetComponent<LootRuleManager>();
            ruleMan.AddTrailToTile(this, TreasureTrailPrefab.GetComponent<TreasureTrail>());
            TreasureTrail.LastLoot = store.LastLoot;
        }
        
        PathMaster.SharedInstance.AllTiles.Add(this);

        // Critter state is restored in two stages: LoadState here, then ApplyState in
        // ApplySaveData. A child is restored only when both the store for its kind and the
        // matching component exist.
        if (Visualization.VizClass == TileClassification.Critter)
        {
            List<GameObject> childObjects = FindCritterChildren(gameObject);
            foreach (GameObject child in childObjects)
            {
                Gork gork = child.GetComponent<Gork>();
                if (store.gorkStore != null && gork != null)
                {
                    gork.LoadState(store.gorkStore);
                    continue;
                }
                Mimic mimic = child.GetComponent<Mimic>();
                if (store.mimicStore != null && mimic != null)
                {
                    mimic.LoadState(store.mimicStore);
                    continue;
                }
                JellyCube jelly = child.GetComponent<JellyCube>();
                if (store.jellyStore != null && jelly != null)
                {
                    jelly.LoadState(store.jellyStore);
                }
            }
        }
        Visualization.LoadState(store.tileVizStore);
    }

    /// <summary>
    /// Second stage of loading: links neighbours and places pickups and collectibles. A slot saved
    /// as -1 is skipped and keeps its current value rather than being cleared. Every other ID is
    /// resolved through PathMaster.GetTileByID, so the referenced tiles must already be loaded when
    /// this runs.
    /// </summary>
    public void ApplySaveData (PathTileStorage store)
    {
        for (int connectionID = 0; connectionID < 4; connectionID++)
        {
            if (store.PathConnections[connectionID] == -1)
            {
                continue;
            }
            PathConnections[connectionID] = PathMaster.SharedInstance.GetTileByID(store.PathConnections[connectionID]);
        }
        
        // A pickupType of None means no pickup was saved. Otherwise the saved type and local
        // position go to PickUpRuleManager, which places the pickup on this tile.
        if (store.pickupType != PickUp.PickUpType.None)
        {
            PickUpRuleManager.SharedInstance.InstantiateAndPlacePickUpLoadState(store.pickupType, store.pickupPosition, this);
        }

        // Max is the no-collectible value that PathTileStorage starts with.
        if (store.collectibleType != Collectible.CollectibleType.Max)
        {
            PickUpRuleManager.SharedInstance.InstantiateAndPlaceCollectibleLoadState(store.collectibleType, store.collectiblePosition, this);
        }


        if (Visualization.VizClass == TileClassification.Critter)
        {
            List<GameObject> childObjects = FindCritterChildren(gameObject);
            foreach (GameObject child in childObjects)
            {
                Gork gork = child.GetComponent<Gork>();
                if (store.gorkStore != null && gork != null)
                {
                    gork.ApplyState(store.gorkStore);
                    continue;
                }
                Mimic mimic = child.GetComponent<Mimic>();
                if (store.mimicStore != null && mimic != null)
                {
                    mimic.ApplyState(store.mimicStore);
                    continue;
                }
                JellyCube jelly = child.GetComponent<JellyCube>();
                if (store.jellyStore != null && jelly != null)
                {
                    jelly.ApplyState(store.jellyStore);
                }
            }
        }

        // The tile visualization's own state is applied last, after pickups, collectibles and
        // critters.
        Visualization.ApplyState(store.tileVizStore);

    }
}

/// <summary>
/// Flat copy of a PathTile for saving: neighbours as UniqueIDs, dictionaries as parallel lists, and
/// critter and visualization state in their own stores.
/// </summary>
public class PathTileStorage
{
    public int TotalTiles;
    public int UniqueID;
    public int TilesSinceStartFastTurn;
    public int TilesSinceLastFastTurn;
    public int TilesSinceStartLoot;
    public int TilesSinceLastLoot;
    public int TilesSinceLastPickUp;

    public string TileVizPrefabName;

    public PathTile.TileClassification TileClass;
    public PathTile.CardinalDirection TileOrientation;
    public PathTile.LevelAltitude TileAltitude;

    public bool TurnPerformed;

    public string TreasureTrailPrefabName;
    public TreasureTrail.LastLootType LastLoot;

    public Vector3 pos;
    public Quaternion rot;

    public List<PathTile.GeneralTileClassification> TilesSinceClassKeys = new List<PathTile.GeneralTileClassification>();
    public List<int> TilesSinceClassValues = new List<int>();
    public List<PickUp.PickUpType> TilesSincePickUpTypeKeys = new List<PickUp.PickUpType>();
    public List<int> TilesSincePickUpTypeValues = new List<int>();

    /// <summary>
    /// One entry per slot of PathTile.PathConnections, with -1 where the slot was empty.
    /// </summary>
    public int[] PathConnections = new int[4];

    public PickUp.PickUpType pickupType;
    public Vector3 pickupPosition = Vector3.zero;

    /// <summary>
    /// Max means no collectible; SaveTileState overwrites it only when the tile has one.
    /// </summary>
    public Collectible.CollectibleType collectibleType = Collectible.CollectibleType.Max;
    public Vector3 collectiblePosition = Vector3.zero;

    /// <summary>
    /// Each store is null unless SaveTileState found a critter child of that kind, and
    /// LoadTileState and ApplySaveData skip null stores.
    /// </summary>
    public GorkStorage gorkStore;
    public MimicStorage mimicStore;
    public JellyCubeStorage jellyStore;

    public TileVizStorage tileVizStore;
}
