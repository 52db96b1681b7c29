using UnityEngine;

/// <summary>
/// Holds the island's clouds (its children); materialOverride, when set, replaces their material on start.
/// </summary>
public class CloudSpawner : MonoBehaviour {
	public Material materialOverride;

	void Start() {
		if (materialOverride == null) return;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) {
			r.sharedMaterial = materialOverride;
		}
	}
}
