using UnityEngine;

/// <summary>
/// Stands for a built-in prefab inside a mod object; the prefab is spawned as a child when the object starts.
/// </summary>
public class PrefabSpawner : MonoBehaviour {
	public GameObject prefab;

	void Start() {
		if (prefab == null) return;
		GameObject spawned = Instantiate(prefab, transform.position, transform.rotation);
		spawned.name = prefab.name;
		spawned.transform.SetParent(transform, true);
	}
}
