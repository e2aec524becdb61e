// Stand-in for Path-o-logical's PoolManager (the old un-namespaced version, with the game's extra Spawn overload),
// written from the game's callers: named pools of reusable instances; Spawn reuses a despawned instance or makes one,
// places it, activates it and broadcasts OnSpawned; Despawn broadcasts OnDespawned and deactivates it.
using UnityEngine;
using System.Collections.Generic;

public static class PoolManager {
	static readonly SpawnPoolsDict pools = new SpawnPoolsDict();
	// Pools destroyed without OnDestroy (the host's reset) drop out here.
	public static SpawnPoolsDict Pools { get { pools.Purge(); return pools; } }
}

public class SpawnPoolsDict : Dictionary<string, SpawnPool> {
	public SpawnPool Create(string poolName) {
		SpawnPool pool = new GameObject(poolName).AddComponent<SpawnPool>();
		pool.poolName = poolName;
		this[poolName] = pool;
		return pool;
	}

	public bool Destroy(string poolName) {
		SpawnPool pool;
		if (!TryGetValue(poolName, out pool)) return false;
		Remove(poolName);
		if (pool) UnityEngine.Object.Destroy(pool.gameObject);
		return true;
	}

	internal void Purge() {
		List<string> dead = null;
		foreach (KeyValuePair<string, SpawnPool> kv in this) if (kv.Value == null) (dead = dead ?? new List<string>()).Add(kv.Key);
		if (dead != null) foreach (string k in dead) Remove(k);
	}
}

// A pool is registered under poolName, or under its object's name when poolName is empty at Awake.
public sealed class SpawnPool : MonoBehaviour {
	internal string poolName = "";
	internal List<PrefabPool> prefabPools = new List<PrefabPool>();

	void Awake() {
		if (string.IsNullOrEmpty(poolName)) poolName = name;
		PoolManager.Pools[poolName] = this;
	}

	void OnDestroy() {
		SpawnPool p;
		if (PoolManager.Pools.TryGetValue(poolName, out p) && ReferenceEquals(p, this)) PoolManager.Pools.Remove(poolName);
	}

	public void CreatePrefabPool(PrefabPool prefabPool) {
		if (Find(prefabPool.prefab) != null) return;
		prefabPool.pool = this;
		prefabPools.Add(prefabPool);
		for (int i = 0; i < prefabPool.preloadAmount; i++) {
			Transform t = prefabPool.NewInstance();
			t.gameObject.SetActiveRecursively(false);
			prefabPool.despawned.Add(t);
		}
	}

	public Transform Spawn(Transform prefab) {
		return Spawn(prefab, Vector3.zero, Quaternion.identity);
	}

	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) {
		Transform t = Take(prefab);
		t.parent = transform;
		t.position = pos;
		t.rotation = rot;
		return Activate(t);
	}

	public Transform Spawn(Transform prefab, GameObject parent, Vector3 localPos, Vector3 localEuler) {
		Transform t = Take(prefab);
		t.parent = parent.transform;
		t.localPosition = localPos;
		t.localEulerAngles = localEuler;
		return Activate(t);
	}

	// An instance this pool did not spawn (or spawned before it was rebuilt) is only deactivated.
	public void Despawn(Transform instance) {
		PrefabPool pp = prefabPools.Find(p => p.spawned.Contains(instance));
		if (pp == null && prefabPools.Exists(p => p.despawned.Contains(instance))) return;
		instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
		instance.gameObject.SetActiveRecursively(false);
		if (pp == null) {
			Debug.Log("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
			return;
		}
		pp.spawned.Remove(instance);
		if (pp.cullDespawned && pp.spawned.Count + pp.despawned.Count >= pp.preloadAmount) UnityEngine.Object.Destroy(instance.gameObject);
		else pp.despawned.Add(instance);
	}

	PrefabPool Find(Transform prefab) {
		return prefabPools.Find(p => ReferenceEquals(p.prefab, prefab));
	}

	Transform Take(Transform prefab) {
		PrefabPool pp = Find(prefab);
		if (pp == null) {
			pp = new PrefabPool(prefab);
			pp.preloadAmount = 0;
			CreatePrefabPool(pp);
		}
		pp.despawned.RemoveAll(t => t == null);
		Transform inst;
		if (pp.despawned.Count > 0) {
			inst = pp.despawned[0];
			pp.despawned.RemoveAt(0);
		} else {
			inst = pp.NewInstance();
		}
		pp.spawned.Add(inst);
		return inst;
	}

	static Transform Activate(Transform t) {
		t.gameObject.SetActiveRecursively(true);
		t.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
		return t;
	}
}

// One prefab's instances within a SpawnPool; cullDespawned destroys despawned instances beyond preloadAmount.
public class PrefabPool {
	public int preloadAmount = 1;
	public bool cullDespawned;
	internal Transform prefab;
	internal SpawnPool pool;
	internal List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();

	public PrefabPool(Transform prefab) {
		this.prefab = prefab;
	}

	internal Transform NewInstance() {
		Transform t = ((GameObject)UnityEngine.Object.Instantiate(prefab.gameObject)).transform;
		t.parent = pool.transform;
		return t;
	}
}
