using UnityEngine;

/// <summary>
/// The deck of a carrier or airbase that players launch from and land on.
/// </summary>
public class AirbaseLanding : MonoBehaviour
{
	/// <summary>
	/// True from OnBeginLaunch until the launched craft has left the deck (Fighter.OnDoLaunch
	/// unparents it from the spawn point).
	/// </summary>
	public bool isLaunching;

	/// <summary>
	/// Sent by the Director once a player's fighter sits on one of this deck's spawn points.
	/// </summary>
	void OnBeginLaunch() {
		isLaunching = true;
		Fighter fighter = GetComponentInChildren<Fighter>();
		Debug.Log("Airbase " + name + ": launching " + (fighter != null ? fighter.name + " at " + fighter.transform.position : "nothing"));
	}

	void Update() {
		if (isLaunching && GetComponentInChildren<Fighter>() == null) {
			isLaunching = false;
			Debug.Log("Airbase " + name + ": deck clear");
		}
	}
}
