using System.Collections;
using UnityEngine;

/// <summary>
/// Splits a MIRV bullet: it releases the sub-munitions of the Weapon on the same bullet.
/// </summary>
public class MIRVSpawner : MonoBehaviour
{
	/// <summary>
	/// Once the carrier's ignition delay has passed (at once without one), the Weapon's bullet
	/// prefab leaves maxClipSize times within its accuracy, with the carrier's owner, team and
	/// velocity, and the carrier is gone.
	/// </summary>
	IEnumerator Start() {
		Bullet carrier = GetComponent<Bullet>();
		Weapon weapon = GetComponent<Weapon>();
		if (carrier.ignitionDelay > 0) {
			yield return new WaitForSeconds(carrier.ignitionDelay);
		}
		Rigidbody body = GetComponent<Rigidbody>();
		Vector3 velocity = body != null ? body.velocity : Vector3.zero;
		for (int i = 0; i < weapon.maxClipSize; i++) {
			weapon.Shoot(transform, carrier.owner, carrier.team, weapon.accuracy, velocity);
		}
		Destroy(gameObject);
	}
}
