using UnityEngine;

/// <summary>
/// Hex terrain of an island (its children); when active, OverworldRenderer leaves the terrain to it.
/// terrainMaterial, set by EnvironmentSetup, is given to the terrain pieces on start.
/// </summary>
public class HexGrid : MonoBehaviour {
	public Material terrainMaterial;

	void Start() {
		if (terrainMaterial == null) return;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) {
			r.sharedMaterial = terrainMaterial;
		}
	}
}
