using UnityEngine;

/// <summary>
/// The AI pilot of a craft: it fights combatTarget, or flies beside escortTarget while it has one.
/// Wingmen take the player's follow and attack commands.
/// </summary>
public class AIFlyer : MonoBehaviour
{
	public Transform combatTarget;
	public Transform escortTarget;
	/// <summary>
	/// Where beside the escorted craft this one flies, in the escorted craft's axes.
	/// </summary>
	public Vector3 formationOffset = new Vector3(40f, 0f, -30f);
	/// <summary>
	/// The pilot climbs rather than fly lower than this, or than attackAltitude when attacking.
	/// </summary>
	public float minAltitude = 100f;
	public float attackAltitude = 30f;
	/// <summary>
	/// Degrees off the nose within which a weapon is fired, at least; a wider target cone wins.
	/// </summary>
	public float fireCone = 5f;
	/// <summary>
	/// Degrees off the aim at which the pilot asks for full yaw and pitch.
	/// </summary>
	public float fullTurnAngle = 2f;
	/// <summary>
	/// Closer than this to its target, the pilot pulls up and away rather than ram it.
	/// </summary>
	public float breakOffRange = 100f;

	Airfoil airfoil;
	Fighter fighter;
	Destroyable destroyable;
	Rigidbody body;
	Destroyable targetDestroyable;
	Transform engaged;
	bool firing;
	PatrolZone zone;
	Vector3 destination;
	float nextSearch;

	void Start() {
		airfoil = GetComponent<Airfoil>();
		fighter = GetComponent<Fighter>();
		destroyable = GetComponent<Destroyable>();
		body = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Escorting, it flies to its place beside the escorted craft; else it hunts combatTarget
	/// (or the nearest enemy its radar finds, searched twice a second), aiming ahead of it and
	/// firing each weapon group that has it in range and in front; with no enemy it patrols the
	/// nearest patrol zone with room.
	/// </summary>
	void FixedUpdate() {
		if (airfoil == null || !airfoil.enabled || destroyable == null) {
			return;
		}
		airfoil.throttle = Mathf.Max(airfoil.throttle, 1f);
		Vector3 goal;
		if (escortTarget != null) {
			goal = escortTarget.TransformPoint(formationOffset);
			// Slows down when ahead of its place, and aims past it along the escorted craft's way.
			float ahead = Vector3.Dot(transform.position - goal, escortTarget.forward);
			airfoil.throttle = Mathf.Clamp01(0.5f - ahead * 0.01f);
			goal += escortTarget.forward * 100f;
		} else {
			if (!IsAlive()) {
				combatTarget = null;
				if (Time.time >= nextSearch) {
					nextSearch = Time.time + 0.5f;
					Transform found = AI.GetClosestTarget(transform, destroyable.team, false, false);
					if (found != null && fighter.CanDetect(found)) {
						combatTarget = found;
					}
				}
			}
			if (IsAlive()) {
				Steer(Engage(), attackAltitude, true);
				return;
			}
			goal = Patrol();
		}
		Steer(goal, minAltitude, false);
	}

	bool IsAlive() {
		if (combatTarget == null) {
			return false;
		}
		if (targetDestroyable == null || targetDestroyable.transform != combatTarget) {
			targetDestroyable = combatTarget.GetComponent<Destroyable>();
		}
		return targetDestroyable != null && targetDestroyable.currentHitPoints > 0;
	}

	/// <summary>
	/// Tells the Director of a new fight, leads the target by the shots' flight time and fires
	/// what bears on it; returns the aim point, or a point up and away when about to ram.
	/// </summary>
	Vector3 Engage() {
		Vector3 to = combatTarget.position - transform.position;
		if (engaged != combatTarget) {
			engaged = combatTarget;
			firing = false;
			fighter.guidedTarget = combatTarget;
			Director.Instance.OnDanger(transform, combatTarget);
			zone = null;
			Debug.Log(name + " engages " + combatTarget.name + " at " + (int)to.magnitude + " m");
		}
		Rigidbody targetBody = combatTarget.GetComponent<Rigidbody>();
		Vector3 closing = (targetBody != null ? targetBody.velocity : Vector3.zero) - body.velocity;
		Vector3 aim = combatTarget.position;
		WeaponDescription[] infos = fighter.weaponInfos;
		LockOn lockOn = GetComponent<LockOn>();
		for (int i = 0; infos != null && i < infos.Length; i++) {
			WeaponDescription info = infos[i];
			if (info == null || !info.isValid || info.weaponGroupRoot == null || to.sqrMagnitude > info.sqrRange) {
				continue;
			}
			// A shot leaves at the craft's velocity plus the push Bullet gives it in one physics step.
			float shotSpeed = info.speed * Time.fixedDeltaTime;
			Vector3 lead = combatTarget.position + (shotSpeed > 0 ? closing * (to.magnitude / shotSpeed) : Vector3.zero);
			if (i == 0) {
				aim = lead;
			}
			bool locked = info.guidanceMethod == GuidanceMethod.None || (lockOn != null && lockOn.isLockedOn);
			if (locked && Vector3.Angle(transform.forward, lead - transform.position) <= Mathf.Max(fireCone, info.targetCone)) {
				if (!firing) {
					firing = true;
					Debug.Log(name + " opens fire on " + combatTarget.name + " at " + (int)to.magnitude + " m");
				}
				info.weaponGroupRoot.BroadcastMessage("Fire", SendMessageOptions.DontRequireReceiver);
			}
		}
		// Close behind its target, it matches the target's speed to hold its guns on it.
		if (targetBody != null && to.magnitude < 3f * breakOffRange && Vector3.Dot(to, combatTarget.forward) > 0f) {
			airfoil.throttle = Mathf.Clamp01(targetBody.velocity.magnitude / airfoil.maxSpeed + (to.magnitude - 2f * breakOffRange) * 0.005f);
		}
		if (to.magnitude < breakOffRange) {
			return transform.position + transform.forward * breakOffRange - to + Vector3.up * breakOffRange;
		}
		return aim;
	}

	/// <summary>
	/// Joins the nearest patrol zone with room and flies from one of its destinations to the next.
	/// </summary>
	Vector3 Patrol() {
		if (zone == null) {
			zone = PatrolZone.FindClosestPatrolZone(transform.position);
			if (zone == null) {
				return transform.position + transform.forward * 100f;
			}
			zone.Register(destroyable);
			destination = zone.GetDestination();
		}
		if ((destination - transform.position).sqrMagnitude < 100f * 100f) {
			destination = zone.GetDestination();
		}
		return destination;
	}

	/// <summary>
	/// Yaws and pitches the nose toward goal, no lower than floor, keeping the wings level; below
	/// half the floor, or in a dive that would reach the ground within seconds, it climbs first.
	/// Banking (when attacking), it rolls a goal well above or below the nose onto the side, where
	/// the faster yaw turns to it.
	/// </summary>
	void Steer(Vector3 goal, float floor, bool bank) {
		goal.y = Mathf.Max(goal.y, floor);
		if (airfoil.isDiveDanger || transform.position.y < floor * 0.5f) {
			Vector3 level = transform.forward;
			level.y = 0f;
			goal = transform.position + level.normalized + Vector3.up;
		}
		Vector3 local = Quaternion.Inverse(transform.rotation) * (goal - transform.position);
		float yaw = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
		float pitch = Mathf.Atan2(local.y, new Vector2(local.x, local.z).magnitude) * Mathf.Rad2Deg;
		float roll = transform.up.y < 0f ? 1f : Mathf.Clamp(-airfoil.bankAngle / 30f, -1f, 1f);
		if (bank && Mathf.Abs(pitch) > 10f) {
			roll = Mathf.Clamp(-Mathf.Sign(local.x) * Mathf.Atan2(local.y, Mathf.Abs(local.x)) * Mathf.Rad2Deg / 30f, -1f, 1f);
		}
		airfoil.steer = new Vector3(Mathf.Clamp(yaw / fullTurnAngle, -1f, 1f), Mathf.Clamp(pitch / fullTurnAngle, -1f, 1f), roll);
	}

	public void Escort(Transform target) {
		escortTarget = target;
	}

	void OnAICommandFollow(Transform leader) {
		Escort(leader);
	}

	/// <summary>
	/// Leaves any escort to go hunting.
	/// </summary>
	void OnAICommandAttack() {
		escortTarget = null;
	}
}
