using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sweeps an aircraft's wings back as it speeds up.
/// </summary>
public class SwingWing : MonoBehaviour
{
	/// <summary>
	/// The sweep at full speed, in degrees.
	/// </summary>
	const float maxSweep = 40f;

	Airfoil airfoil;
	readonly List<Transform> wings = new List<Transform>();
	readonly List<Quaternion> spread = new List<Quaternion>();

	/// <summary>
	/// The wings are the parts below the craft whose names hold "wing", as they sit unswept.
	/// </summary>
	void Start() {
		airfoil = GetComponent<Airfoil>();
		foreach (Transform t in GetComponentsInChildren<Transform>(true)) {
			if (t != transform && t.name.ToLowerInvariant().Contains("wing")) {
				wings.Add(t);
				spread.Add(t.localRotation);
			}
		}
	}

	/// <summary>
	/// Spread at the stall speed, fully swept at maxSpeed; each wing turns its tip backwards
	/// on its own side.
	/// </summary>
	void Update() {
		if (airfoil == null) {
			return;
		}
		float sweep = maxSweep * Mathf.InverseLerp(airfoil.stallAirspeed, airfoil.maxSpeed, airfoil.airspeed);
		for (int i = 0; i < wings.Count; i++) {
			float side = wings[i].localPosition.x < 0f ? -1f : 1f;
			wings[i].localRotation = spread[i] * Quaternion.Euler(0f, side * sweep, 0f);
		}
	}
}
