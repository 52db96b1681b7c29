/*
 * Shakes the main camera once at spawn, with strength falling off linearly with distance from this
 * object. A radius of zero or less applies the full magnitude everywhere.
 */
using UnityEngine;

public class LocalScreenShake : MonoBehaviour {

	public float magnitude = 0.5f;
	public float radius = 10f;

	private Transform target;

	// Use this for initialization
	void Start () {
		if(target == null) {
			target = Camera.main.transform;
		}
		if(radius <= 0) {
			DoShake(magnitude);
		} else {
			float distance = (target.position - transform.position).magnitude;
			if(distance <= radius) {
				// Example: radius 10, distance 4 and magnitude 0.5 give (10-4)/10·0.5 = 0.3.
				float actualMagnitude = (radius - distance) / radius * magnitude;
				DoShake(actualMagnitude);
			}
		}
	}
	
	private void DoShake (float magnitude) {
		Camera.main.GetComponent<Shake>().OnShake(0.5f, magnitude);
	}
}
