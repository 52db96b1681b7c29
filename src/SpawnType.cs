/*
 * Spawn sources; ModPrefab aliases Prefab at zero, and EnemyDescription is one.
 */
using UnityEngine;

public enum SpawnType
{
	Prefab,
	ModPrefab = Prefab,
	EnemyDescription
}
