/*
 * Decides, as each path tile is attached, whether that tile gets a pickup or a collectible, which
 * kind and where, and spawns it from the PoolManager pool named PickUps. UpdateTilePickUp carries
 * per-tile distance counters forward from the attached tile. It tests them against tile ranges
 * scaled by the Power potion and the store's mana factor, then picks a type and a free position
 * through the Check and GetValid helpers. Per-type unlock and spacing thresholds live in two
 * dictionaries that Unity does not serialize, so serialize and unserialize mirror them into hidden
 * parallel lists. Start must run before any placement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

//*******************
// This manager handles when a new PickUp should be placed.
//*******************

public class PickUpRuleManager : MonoBehaviour
{
    /// <summary>
    /// Rampage and mana use one prefab each. Shield and sword use the list entry at the index read
    /// from StoreManager's visual level, so every level needs an entry.
    /// </summary>
    public GameObject RampagePrefab;
    public List<Shield> ShieldPrefabs;
    internal int ShieldPrefabIndex;
    public List<Sword> SwordPrefabs;
    internal int SwordPrefabIndex;
    public GameObject ManaCrystalPrefab;

    /// <summary>
    /// Tile-count window for any pickup: below Min nothing is placed, above Max placement is
    /// forced; the Power potion shrinks both.
    /// </summary>
    public int MinTilesBetweenPickUp;
    public int MaxTilesBetweenPickUp;

    /// <summary>
    /// The same window for mana crystals, shrunk further by the store's mana factor.
    /// </summary>
    public int MinTilesBetweenMana;
    public int MaxTilesBetweenMana;

    /// <summary>
    /// Lets a collectible be tried on every placing tile whatever the run state, and picks it
    /// uniformly instead of by its chance.
    /// </summary>
    public bool CollectibleSpamDebugMode;
    /// <summary>
    /// A tile's TotalTiles must exceed this before a normal collectible roll.
    /// </summary>
    public int CollectibleMinTiles = 15;

    /// <summary>
    /// Assigned last in Start, after the dictionaries and the pool exist.
    /// </summary>
    public static PickUpRuleManager SharedInstance;

    class CompileDetector { }
    /// <summary>
    /// A private field of a non-serializable type, so Unity stores no value for it; restore treats
    /// null as the cue to rebuild the dictionaries once.
    /// </summary>
    CompileDetector compileDetector = null;
    public List<Collectible> Collectibles;

    /// <summary>
    /// Order matters: the dictionaries read by UpdateTilePickUp are filled first, then the pool is
    /// built, and only then is the instance published.
    /// </summary>
    public void Start()
    {
        unserialize();
        BuildPickUpSpawnPool();
        SharedInstance = this;
    }

    /// <summary>
    /// Needs the PickUps pool to exist already; it registers one prefab pool for each pickup kind
    /// and each collectible.
    /// </summary>
    private void BuildPickUpSpawnPool()
    {
        ShieldPrefabIndex = StoreManager.GetShieldVisLevel();
        SwordPrefabIndex = StoreManager.GetSwordVisLevel();
        CreatePrefabPoolForPrefab(RampagePrefab);
        CreatePrefabPoolForPrefab(ManaCrystalPrefab);
        CreatePrefabPoolForPrefab(SwordPrefabs[SwordPrefabIndex].gameObject);
        CreatePrefabPoolForPrefab(ShieldPrefabs[ShieldPrefabIndex].gameObject);

        foreach(Collectible c in Collectibles) {
            CreatePrefabPoolForPrefab(c.gameObject);
        }
    }

    /// <summary>
    /// Runs as a coroutine. The new pool goes under the old pool's parent, or stays at the root
    /// when there was no old pool.
    /// </summary>
    public IEnumerator RebuildPickUpSpawnPool() {
        Transform PoolManagerTransform = null;
        // Destroy the pre-pool so we can remake it.
        SpawnPool pool;
        if (PoolManager.Pools.TryGetValue("PickUps", out pool)) {
            PoolManagerTransform = pool.transform.parent;
            PoolManager.Pools.Destroy("PickUps");
        }
        // Wait one frame to let the pool be destroyed.
        yield return new WaitForEndOfFrame();
        // Recreate pool.
        PoolManager.Pools.Create("PickUps");
        PoolManager.Pools["PickUps"].transform.parent = PoolManagerTransform;
        BuildPickUpSpawnPool();
    }

    private void CreatePrefabPoolForPrefab(GameObject prefab)
    {
        PrefabPool newPrefabPool = new PrefabPool(prefab.transform);
        // One instance is made up front for each prefab.
        newPrefabPool.preloadAmount = 1;
        PoolManager.Pools["PickUps"].CreatePrefabPool(newPrefabPool);
    }

    /// <summary>
    /// Takes a new tile and the tile it attaches to. The new tile's counters are the attached
    /// tile's plus one, so distance is measured along the chain of tiles. A null attachTo starts a
    /// chain with per-type counters at 0 and places nothing.
    /// </summary>
    public void UpdateTilePickUp(PathTile tile, PathTile attachTo)
    {
        // We're going to count "tile"'s pickup distance from the attached tile.
        tile.Spec.TilesSincePickUpType = new Dictionary<PickUp.PickUpType, int>();
        if (attachTo == null)
        {
            for (int i = (int)PickUp.PickUpType.Rampage; i <= (int)PickUp.PickUpType.ManaCrystal; i++)
            {
                tile.Spec.TilesSincePickUpType[(PickUp.PickUpType)i] = 0;
            }
            return;
        }
        else
        {
            tile.Spec.TilesSinceLastPickUp = attachTo.Spec.TilesSinceLastPickUp + 1;
            for (int i = (int)PickUp.PickUpType.Rampage; i <= (int)PickUp.PickUpType.ManaCrystal; i++)
            {
                tile.Spec.TilesSincePickUpType[(PickUp.PickUpType)i] = attachTo.Spec.TilesSincePickUpType[(PickUp.PickUpType)i] + 1;
            }
        }
        // Suppressed tiles still carry counters forward but never get a pickup.
        if (tile.Visualization.SupressPowerUp) return;
        // In tutorial mode, only the tiles with these two IDs get a fixed shield or sword, and no
        // counter is reset.
        if(TutorialManager.SharedInstance.TutorialMode) {
            // If tutorial mode, hardcode pickups.
            if(tile.Visualization.TutorialID == 18) {
                InstantiateAndPlacePickUp(PickUp.PickUpType.Shield, PickUp.VectorPositionForPickUpPosition(PickUp.PickUpPosition.MidMiddleFloor), tile);
            }
            else if(tile.Visualization.TutorialID == 22) {
                InstantiateAndPlacePickUp(PickUp.PickUpType.Sword, PickUp.VectorPositionForPickUpPosition(PickUp.PickUpPosition.MidMiddleFloor), tile);
            }
            return;
        }
        bool hasPower = PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Power);
        float PowerFactor = 0.0f;
        float ManaFactor = StoreManager.SharedInstance.GetManaFactor();
        if (hasPower) {
            PowerFactor = PotionManager.SharedInstance.PowerPotionFactor;
        }
        // Example: MinTilesBetweenPickUp 10 with a PowerFactor of 0.2 gives nMin 8.
        // MinTilesBetweenMana 20 with factors 0.2 and 0.1 gives manaMin 14. Higher factors bring
        // pickups closer together.
        int nMin = Mathf.RoundToInt(MinTilesBetweenPickUp*(1f - PowerFactor));
        int nMax = Mathf.RoundToInt(MaxTilesBetweenPickUp*(1f - PowerFactor));
        int manaMin = Mathf.RoundToInt(MinTilesBetweenMana*(1f - PowerFactor - ManaFactor));
        int manaMax = Mathf.RoundToInt(MaxTilesBetweenMana*(1f - PowerFactor - ManaFactor));
        // If we don't have enough pickup tiles... or... you know... we don't feel lucky.
        if (tile.Spec.TilesSinceLastPickUp < nMin && tile.Spec.TilesSincePickUpType[PickUp.PickUpType.ManaCrystal] < manaMin) return;
        // The early return needs both counters under their minimum, so either counter reaching its
        // minimum lets the tile reach this point.
        bool canPlaceAny = false;
        bool mustPlaceMana = false;
        // Priority: passing nMax forces any pickup; otherwise passing manaMax forces mana;
        // otherwise a coin flip decides. In the coin-flip case, a tile still under nMin only got
        // here through its mana counter, so it may take only mana.
        if (tile.Spec.TilesSinceLastPickUp > nMax) {
            // If we're getting up there in distance, ensure we place.
            canPlaceAny = true;
        } else if (tile.Spec.TilesSincePickUpType[PickUp.PickUpType.ManaCrystal] > manaMax) {
            // If we have gone too long without a mana crystal, make sure to place one.
            canPlaceAny = true;
            mustPlaceMana = true;
        } else {
            // Otherwise, we have a 50% chance of placing.
            if (UnityEngine.Random.Range(0f,100f) < 50f) {
                canPlaceAny = true;
                // If we are ON our min tile for placement, make sure it's a mana crystal to complete the set.
                if (tile.Spec.TilesSinceLastPickUp < nMin) mustPlaceMana = true;
            }
        }

        if (canPlaceAny)
        {
            // && binds tighter than ||, so debug mode alone passes. Otherwise the character must
            // not be mana mad, must have no collectible yet this run, and the tile must be past
            // CollectibleMinTiles. A placed collectible resets only the overall counter and takes
            // the tile's place for a pickup.
            if(!Character.SharedInstance.ManaMad && Character.SharedInstance.CollectablesThisRun.Count == 0 && tile.Spec.TotalTiles > CollectibleMinTiles || CollectibleSpamDebugMode) {
                Collectible randomCollectible = GetRandomCollectible(tile);
                if(randomCollectible != null) {
                    Vector3 collectiblePosition = GetValidCollectiblePosition(randomCollectible, tile);
                    // Vector3.zero means no allowed slot; the code then falls through to a normal
                    // pickup.
                    if(!collectiblePosition.Equals(Vector3.zero)) {
                        InstantiateAndPlaceCollectible(randomCollectible, collectiblePosition, tile);
                        tile.Spec.TilesSinceLastPickUp = 0;
                        return;
                    }
                }
            }
            List<PickUp.PickUpType> ValidPickupsThisTile = new List<PickUp.PickUpType>();
            if (mustPlaceMana) {
                // A forced mana crystal still waits for its unlock tile; before that, nothing is
                // placed and the counters keep growing.
                if (tile.Spec.TotalTiles >= TilesUntilPickupType[PickUp.PickUpType.ManaCrystal]) ValidPickupsThisTile.Add(PickUp.PickUpType.ManaCrystal);
            } else {
                for (int i = (int)PickUp.PickUpType.Rampage; i <= (int)PickUp.PickUpType.Sword; i++) {
                    // Only place pickups if there are tiles slotted here for them.
                    PickUp.PickUpType type = (PickUp.PickUpType)i;
                    // A type must be unlocked by total tile count, and its own counter must
                    // strictly exceed its spacing: with spacing 5, a counter of 6 qualifies and 5
                    // does not.
                    if (tile.Spec.TotalTiles < TilesUntilPickupType[type]) continue;
                    if (tile.Spec.TilesSincePickUpType[type] > TilesBetweenPickupType[type])
                    {
                        ValidPickupsThisTile.Add(type);
                    }
                }
            }

            PickUp.PickUpType PickupToPlace = PickUp.PickUpType.None;

            if (ValidPickupsThisTile.Count > 0)
            {
                // Integer Random.Range excludes its upper bound, so each valid type has an equal
                // chance.
                PickupToPlace = ValidPickupsThisTile[UnityEngine.Random.Range(0, ValidPickupsThisTile.Count)];
            }

            if (PickupToPlace == PickUp.PickUpType.None)
            {
                return;
            }

            // Ok we know the type of thing we want to place, but where? 
            // Let's have a function determine the valid pickup location.
            Vector3 validPosition = GetValidPickupPosition(PickupToPlace, tile);
            // Check if we get a Vector3.zero which is invalid for every case. We don't need to tell the tile (for right now, our pathing rules should never let this happen)
            // or that we're making the notification that the path tile has a new pickup.
            if (!validPosition.Equals(Vector3.zero))
            {
                // Create it!
                InstantiateAndPlacePickUp(PickupToPlace, validPosition, tile);
                // Only a successful placement resets counters, so when a tile has no room the next
                // tile tries again.
                tile.Spec.TilesSinceLastPickUp = 0;
                tile.Spec.TilesSincePickUpType[PickupToPlace] = 0;
            }
        }
    }

    /// <summary>
    /// Walks every PickUpPosition from NearLeftFloor up to PickUpPositionCount, drops the tile's
    /// blocked slots and those the type rejects, and picks one uniformly; with none left it returns
    /// Vector3.zero.
    /// </summary>
    private Vector3 GetValidPickupPosition(PickUp.PickUpType type, PathTile tile)
    {
        Vector3 validPosition = Vector3.zero;

        List<PickUp.PickUpPosition> positionPool = new List<PickUp.PickUpPosition>();
        for (int i = (int)PickUp.PickUpPosition.NearLeftFloor; i < (int)PickUp.PickUpPosition.PickUpPositionCount; i++)
        {
            PickUp.PickUpPosition pos = (PickUp.PickUpPosition)i;
            if (tile.Visualization.InvalidPickUpPositions.Contains(pos)) continue;
            bool validPos = CheckPickUpForPosition(type, pos);
            if (validPos) positionPool.Add(pos);
        }

        if (positionPool.Count > 0)
        {
            PickUp.PickUpPosition pos = positionPool[UnityEngine.Random.Range(0, positionPool.Count)];
            validPosition = PickUp.VectorPositionForPickUpPosition(pos);
        }

        return validPosition;
    }

    /// <summary>
    /// On top of each type's own slot rules, rampage is refused while the character is mana mad or
    /// already rampaging, and mana is refused while mana mad; any other type is refused.
    /// </summary>
    public bool CheckPickUpForPosition(PickUp.PickUpType type, PickUp.PickUpPosition pos)
    {
        switch (type)
        {
            case PickUp.PickUpType.Rampage:
                if (Rampage.OkayForPosition(pos) && !Character.SharedInstance.ManaMad && !Character.SharedInstance.Rampaging)
                    return true;
                break;
            case PickUp.PickUpType.Shield:
                if (Shield.OkayForPosition(pos))
                    return true;
                break;
            case PickUp.PickUpType.Sword:
                if (Sword.OkayForPosition(pos))
                    return true;
                break;
            case PickUp.PickUpType.ManaCrystal:
                if (ManaCrystal.OkayForPosition(pos) && !Character.SharedInstance.ManaMad)
                    return true;
                break;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// type must be one of the four handled. The offset is set in tile space and then rotated about
    /// the tile centre by the tile's visualization angle, so the slot follows the tile's facing.
    /// </summary>
    public void InstantiateAndPlacePickUp(PickUp.PickUpType type, Vector3 offset, PathTile tile)
    {
        Transform newTransform = null;
        SpawnPool pool = PoolManager.Pools["PickUps"];
        switch (type)
        {
            case PickUp.PickUpType.Rampage:
                newTransform = pool.Spawn(RampagePrefab.transform);
                break;
            case PickUp.PickUpType.Shield:
                newTransform = pool.Spawn(ShieldPrefabs[ShieldPrefabIndex].transform);
                break;
            case PickUp.PickUpType.Sword:
                newTransform = pool.Spawn(SwordPrefabs[SwordPrefabIndex].transform);
                break;
            case PickUp.PickUpType.ManaCrystal:
                newTransform = pool.Spawn(ManaCrystalPrefab.transform);
                break;
        }
        // No need for a random rotation visualization - the position is just offset by Y, so the world space "pivot" of the object has to be transformed to be the path tile center.
        newTransform.parent = tile.transform;
        newTransform.localPosition = offset;
        newTransform.transform.RotateAround(tile.transform.position,Vector3.up,tile.VisualizationRotationAngle());
        tile.pickup = newTransform.gameObject;
    }

    /// <summary>
    /// The same spawn without the rotation step: the offset is applied in tile-local space as
    /// given.
    /// </summary>
    public void InstantiateAndPlacePickUpLoadState(PickUp.PickUpType type, Vector3 offset, PathTile tile)
    {
        Transform newTransform = null;
        SpawnPool pool = PoolManager.Pools["PickUps"];
        switch (type)
        {
            case PickUp.PickUpType.Rampage:
                newTransform = pool.Spawn(RampagePrefab.transform);
                break;
            case PickUp.PickUpType.Shield:
                newTransform = pool.Spawn(ShieldPrefabs[ShieldPrefabIndex].transform);
                break;
            case PickUp.PickUpType.Sword:
                newTransform = pool.Spawn(SwordPrefabs[SwordPrefabIndex].transform);
                break;
            case PickUp.PickUpType.ManaCrystal:
                newTransform = pool.Spawn(ManaCrystalPrefab.transform);
                break;
        }
        // No need for a random rotation visualization - the position is just offset by Y, so the world space "pivot" of the object has to be transformed to be the path tile center.
        newTransform.transform.parent = tile.transform;
        newTransform.localPosition = offset;
        tile.pickup = newTransform.gameObject;
    }

    /// <summary>
    /// Weighted pick: each eligible collectible, not yet owned and with its StartTile reached,
    /// claims a slice of a 0 to 1 roll equal to its chance. Example: chances 0.1 then 0.2 with a
    /// roll of 0.25 skip the first, leave 0.15, and return the second. When the chances sum to less
    /// than 1, the remainder returns null.
    /// </summary>
    private Collectible GetRandomCollectible(PathTile tile) {
        if(CollectibleSpamDebugMode) {
            return Collectibles[UnityEngine.Random.Range(0, Collectibles.Count)];
        }
        float rand = UnityEngine.Random.Range(0f, 1f);
        foreach(Collectible c in Collectibles) {
            if(!c.HasCollectible() && tile.Spec.TotalTiles >= c.StartTile) {
                if(rand <= c.GetCollectibleChance()) {
                    return c;
                } else {
                    rand -= c.GetCollectibleChance();
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Mirrors GetValidPickupPosition using Collectible.OkayForPosition; Vector3.zero again means
    /// no slot.
    /// </summary>
    private Vector3 GetValidCollectiblePosition(Collectible c, PathTile tile) {
        Vector3 validPos = Vector3.zero;
        List<PickUp.PickUpPosition> validPositions = new List<PickUp.PickUpPosition>();
        for(int i = (int)PickUp.PickUpPosition.NearLeftFloor; i < (int)PickUp.PickUpPosition.PickUpPositionCount; i++)
        {
            PickUp.PickUpPosition pos = (PickUp.PickUpPosition)i;
            if (tile.Visualization.InvalidPickUpPositions.Contains(pos)) continue;
            bool validPos2 = Collectible.OkayForPosition(pos);
            if (validPos2) validPositions.Add(pos);
        }
        if(validPositions.Count > 0) {
            PickUp.PickUpPosition pos = validPositions[UnityEngine.Random.Range(0, validPositions.Count)];
            validPos = PickUp.VectorPositionForPickUpPosition(pos);
        }
        return validPos;
    }

    /// <summary>
    /// The collectible is lifted 1.3 units above the slot, then rotated with the tile like a
    /// pickup.
    /// </summary>
    public void InstantiateAndPlaceCollectible(Collectible c, Vector3 offset, PathTile tile) {
        Transform newTransform = null;
        SpawnPool pool = PoolManager.Pools["PickUps"];
        newTransform = pool.Spawn(c.transform);
        newTransform.transform.parent = tile.transform;
        newTransform.transform.localPosition = offset + 1.3f*Vector3.up;
        newTransform.transform.RotateAround(tile.transform.position,Vector3.up,tile.VisualizationRotationAngle());
        tile.collectible = newTransform.gameObject;
    }

    /// <summary>
    /// Looks the prefab up by the enum's integer value, so the Collectibles list order must match
    /// CollectibleType. It skips the lift and the rotation and sets a scale of 2.
    /// </summary>
    public void InstantiateAndPlaceCollectibleLoadState(Collectible.CollectibleType type, Vector3 offset, PathTile tile) {
        Collectible c = Collectibles[(int)type];
        Transform newTransform = null;
        SpawnPool pool = PoolManager.Pools["PickUps"];
        newTransform = pool.Spawn(c.transform);
        newTransform.transform.parent = tile.transform;
        newTransform.transform.localPosition = offset;
        newTransform.localScale = new Vector3(2f, 2f, 2f);
        tile.collectible = newTransform.gameObject;
    }

    //OK NASTY HACK ALERT UNITY IS ONLY DELETING CERTAIN DICTIONARIES WHEN YOU HIT PLAY BUG
    [HideInInspector, SerializeField]
    private List<PickUp.PickUpType> TilesUntilPickupTypeKeys_s = new List<PickUp.PickUpType>();
    /// <summary>
    /// Keys and values are parallel lists: entry i of one pairs with entry i of the other;
    /// serialize writes them and unserialize reads them back.
    /// </summary>
    [HideInInspector, SerializeField]
    private List<int> TilesUntilPickupTypeValues_s = new List<int>();
    /// <summary>
    /// The total tile count a pickup type needs before it can appear.
    /// </summary>
    public Dictionary<PickUp.PickUpType, int> TilesUntilPickupType = new Dictionary<PickUp.PickUpType, int>();

    [HideInInspector, SerializeField]
    private List<PickUp.PickUpType> TilesBetweenPickupTypeKeys_s = new List<PickUp.PickUpType>();
    [HideInInspector, SerializeField]
    private List<int> TilesBetweenPickupTypeValues_s = new List<int>();
    /// <summary>
    /// The tiles that must pass after a type's last placement before it can be chosen again.
    /// </summary>
    public Dictionary<PickUp.PickUpType, int> TilesBetweenPickupType = new Dictionary<PickUp.PickUpType, int>();

    /// <summary>
    /// Copies the stored pairs back, with later duplicate keys overwriting earlier ones. Any type
    /// from Rampage to ManaCrystal still missing then gets 0, meaning no unlock delay and no
    /// spacing.
    /// </summary>
    void unserialize()
    {
        if (TilesUntilPickupTypeKeys_s.Count > 0)
        {
            for(int i = 0; i < TilesUntilPickupTypeKeys_s.Count; i++)
            {
                TilesUntilPickupType[TilesUntilPickupTypeKeys_s[i]] = TilesUntilPickupTypeValues_s[i];
            }
        }

        for(int i = (int)PickUp.PickUpType.Rampage; i <= (int)PickUp.PickUpType.ManaCrystal; i++)
        {
            PickUp.PickUpType type = (PickUp.PickUpType)i;
            if (TilesUntilPickupType.ContainsKey(type)) continue;
            TilesUntilPickupType[type] = 0;
        }

        if (TilesBetweenPickupTypeKeys_s.Count > 0)
        {
            for (int i = 0; i < TilesBetweenPickupTypeKeys_s.Count; i++)
            {
                TilesBetweenPickupType[TilesBetweenPickupTypeKeys_s[i]] = TilesBetweenPickupTypeValues_s[i];
            }
        }

        for (int i = (int)PickUp.PickUpType.Rampage; i <= (int)PickUp.PickUpType.ManaCrystal; i++)
        {
            PickUp.PickUpType type = (PickUp.PickUpType)i;
            if (TilesBetweenPickupType.ContainsKey(type)) continue;
            TilesBetweenPickupType[type] = 0;
        }
    }

    /// <summary>
    /// Clears and rewrites both list pairs from the dictionaries, so dictionary edits are kept only
    /// after this call.
    /// </summary>
    public void serialize()
    {
        TilesUntilPickupTypeKeys_s.Clear();
        TilesUntilPickupTypeValues_s.Clear();
        foreach (KeyValuePair<PickUp.PickUpType,int> pair in TilesUntilPickupType)
        {
            TilesUntilPickupTypeKeys_s.Add(pair.Key);
            TilesUntilPickupTypeValues_s.Add(pair.Value);
        }
        TilesBetweenPickupTypeKeys_s.Clear();
        TilesBetweenPickupTypeValues_s.Clear();
        foreach (KeyValuePair<PickUp.PickUpType,int> pair in TilesBetweenPickupType)
        {
            TilesBetweenPickupTypeKeys_s.Add(pair.Key);
            TilesBetweenPickupTypeValues_s.Add(pair.Value);
        }
    }

    public void restore()
    {
        // Runs unserialize only while the marker is null, so repeat calls on the same instance do
        // nothing.
        if(compileDetector == null)
        {
            compileDetector = new CompileDetector();
            unserialize();
        }
    }
}
