using UnityEngine;

/// <summary>
/// Small geometry helpers for procedural maps.
/// </summary>
public static class LibProcgen {
	public static Vector3 Midpoint(Vector3 a, Vector3 b) {
		return (a + b) * 0.5f;
	}
}
