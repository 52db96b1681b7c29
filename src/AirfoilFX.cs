using UnityEngine;

/// <summary>
/// Caches the Airfoil reference; Update does nothing yet.
/// </summary>
[RequireComponent(typeof(Airfoil))]
public class AirfoilFX : MonoBehaviour {

	Airfoil airfoil;

	void Awake() {
		airfoil = GetComponent<Airfoil> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
