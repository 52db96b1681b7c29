using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What one SiteRenderer spawn pass placed: the objects and the grid spots they took, in the same order.
/// </summary>
public class SpawnResult {
	public List<GameObject> objectsSpawned = new List<GameObject>();
	public List<Vector3> spots = new List<Vector3>();
}
