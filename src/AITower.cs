using UnityEngine;

/// <summary>
/// The AI of a turret: it picks the nearest enemy and aims and fires the Weapons under it.
/// </summary>
public class AITower : MonoBehaviour
{
	public Transform target;
	/// <summary>
	/// Degrees per second the turret turns.
	/// </summary>
	public float turnSpeed = 90f;
	/// <summary>
	/// Degrees off the turret's aim within which it fires.
	/// </summary>
	public float fireCone = 5f;
	/// <summary>
	/// Seconds between target searches.
	/// </summary>
	public float searchInterval = 1f;

	Destroyable self;
	Weapon[] weapons;
	float nextSearch;
	Transform firingAt;

	void Start() {
		self = GetComponentInParent<Destroyable>();
		weapons = GetComponentsInChildren<Weapon>();
	}

	/// <summary>
	/// While the turret lives, it turns toward its target and fires each weapon whose range
	/// reaches it once the aim is on it. A new detection tells the Director.
	/// </summary>
	void Update() {
		if (self == null) {
			return;
		}
		if (Time.time >= nextSearch) {
			nextSearch = Time.time + searchInterval;
			Transform old = target;
			CheckForTarget();
			if (target != null && target != old) {
				Director.Instance.OnDanger(transform, target);
			}
		}
		if (target == null) {
			return;
		}
		Vector3 to = target.position - transform.position;
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(to), turnSpeed * Time.deltaTime);
		if (Vector3.Angle(transform.forward, to) > fireCone) {
			return;
		}
		foreach (Weapon weapon in weapons) {
			WeaponData data = weapon.GetWeaponData() ?? new WeaponData(weapon);
			if (to.sqrMagnitude <= (float)data.range * data.range) {
				if (firingAt != target) {
					firingAt = target;
					Debug.Log(name + " opens fire on " + target.name + " at " + (int)to.magnitude + " m");
				}
				weapon.SendMessage("Fire");
			}
		}
	}

	/// <summary>
	/// Picks the nearest target that is not on the turret's team.
	/// </summary>
	public void CheckForTarget() {
		Destroyable self = GetComponentInParent<Destroyable>();
		target = AI.GetClosestTarget(transform, self != null ? self.team : 0, false, false);
	}
}
