// Stand-in for the object-pool extensions: recycled instances are kept inactive and reused by Spawn.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool {
	static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

	/// <summary>Starts a pool for prefab; Spawn uses pools only for prefabs that have one.</summary>
	public static void CreatePool(this GameObject prefab) {
		if (prefab != null && !pools.ContainsKey(prefab)) pools[prefab] = new List<GameObject>();
	}

	/// <summary>Reuses a recycled instance of prefab (or makes one) at position and rotation, active.</summary>
	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) {
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool)) return (GameObject)Object.Instantiate(prefab, position, rotation);
		GameObject obj = null;
		while (obj == null && pool.Count > 0) {
			obj = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
		}
		if (obj == null) {
			obj = (GameObject)Object.Instantiate(prefab, position, rotation);
		} else {
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.SetActive(true);
		}
		spawned[obj] = prefab;
		return obj;
	}

	/// <summary>Deactivates a spawned instance and returns it to its pool; anything else is destroyed.</summary>
	public static void Recycle(this GameObject obj) {
		GameObject prefab;
		if (spawned.TryGetValue(obj, out prefab)) {
			spawned.Remove(obj);
			obj.SetActive(false);
			pools[prefab].Add(obj);
		} else {
			Object.Destroy(obj);
		}
	}
}
