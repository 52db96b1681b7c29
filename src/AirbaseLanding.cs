using System.Collections;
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

	/// <summary>
	/// The fastest a player's craft may fly into the deck's zone and still land.
	/// </summary>
	public float landingSpeed = 60f;
	/// <summary>
	/// The glide onto the deck, a little longer than the Director's landing fade (2.5 s).
	/// </summary>
	public float landingTime = 3f;

	/// <summary>
	/// A player's craft flying slowly into the zone (this object's trigger) lands. A craft
	/// launching or landing has its Airfoil off and lands not.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		Fighter fighter = other.GetComponentInParent<Fighter>();
		if (fighter == null || fighter.isLanding || Director.Instance == null || !Director.Instance.IsPlayer(fighter.gameObject)) {
			return;
		}
		Airfoil airfoil = fighter.GetComponent<Airfoil>();
		if (airfoil.enabled && airfoil.airspeed <= landingSpeed) {
			StartCoroutine(Land(fighter));
		}
	}

	/// <summary>
	/// The fighter begins its landing and glides onto the deck's spawn point; then the Director
	/// takes the landed player (and relaunches them, the controls moving to the new craft) and
	/// the landed craft goes once its controls have left it.
	/// </summary>
	IEnumerator Land(Fighter fighter) {
		Debug.Log("Airbase " + name + ": " + fighter.name + " landing at " + (int)fighter.GetComponent<Airfoil>().airspeed);
		fighter.SendMessage("OnBeginLanding");
		Rigidbody body = fighter.GetComponent<Rigidbody>();
		body.isKinematic = true;
		body.velocity = Vector3.zero;
		PlayerSpawnPoint spot = GetComponentInChildren<PlayerSpawnPoint>();
		Transform dock = spot != null ? spot.transform : transform;
		Vector3 from = fighter.transform.position;
		Quaternion fromRotation = fighter.transform.rotation;
		for (float t = 0f; t < landingTime; t += Time.deltaTime) {
			if (fighter == null) {
				yield break;
			}
			fighter.transform.position = from + (dock.position - from) * (t / landingTime);
			fighter.transform.rotation = Quaternion.Slerp(fromRotation, dock.rotation, t / landingTime);
			yield return null;
		}
		Director.Instance.OnPlayerLanded(fighter, spot != null ? spot.transform : null);
		if (fighter.GetComponentInChildren<FlightController>() == null) {
			Destroy(fighter.gameObject);
		}
	}
}
