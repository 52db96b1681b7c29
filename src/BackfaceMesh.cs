/*
 * Gives this object its own mesh copy (reading MeshFilter.mesh copies the shared mesh) and passes
 * it once to Utils.AddBackfacesToMesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class BackfaceMesh : MonoBehaviour {
	Mesh backFaceMesh;

	void Start() {
		if (backFaceMesh == null) {
			backFaceMesh = GetComponent<MeshFilter>().mesh;
			Utils.AddBackfacesToMesh (backFaceMesh);
		}
	}
}
