/*
 * Spawns boomCount copies of a prefab one by one, each after a random delay. They appear at random
 * vertices of sourceMesh, or inside a sphere when no mesh is set, and the component removes itself
 * afterwards.
 */
using UnityEngine;
using System.Collections;

public class BoomSpawner : MonoBehaviour {

	[SerializeField]
	public GameObject prefab;
	[SerializeField]
	public Mesh sourceMesh;
	public bool attachBooms;
	[Tooltip("Only used when sourceMesh is null")]
	public float boomAreaRadius;

	public int boomCount = 5;
	public float minDelay = 0.2f;
	public float maxDelay = 0.5f;

	public void OnKill() {
		StartCoroutine (doSpawn());
	}

	private IEnumerator doSpawn() {
		for (int i = 0; i < boomCount; i++) {
			Vector3 pos = Vector3.zero;
			if (sourceMesh != null) {
				pos = GetRandomVertex (sourceMesh);
			} else {
				pos = Random.insideUnitSphere * boomAreaRadius;
			}
			// Both the vertex and the sphere point are local, so they are moved into world space
			// with this transform.
			pos = transform.TransformPoint( pos );
			GameObject obj = Object.Instantiate (prefab, pos, Quaternion.identity);
			if (attachBooms) {
				obj.transform.SetParent( transform );
			}
			// Random.value 0.5 with delays of 0.2 and 0.5 gives a wait of 0.35 s.
			yield return new WaitForSeconds( Mathf.Lerp(minDelay, maxDelay, Random.value) );
		}
		// This removes only this component, after the last wait, and leaves the host and the
		// spawned objects in place.
		Object.Destroy (this);
	}

	private Vector3 GetRandomVertex(Mesh mesh) {
		// The integer Random.Range excludes its upper bound, so the index is always a valid
		// vertex.
		return mesh.vertices[ Random.Range(0, mesh.vertexCount) ];
	}
}
