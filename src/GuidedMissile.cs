using UnityEngine;

/// <summary>
/// Steers a missile bullet at its shooter's target. lockOnSpeed is how fast the shooter's lock
/// sweeps on, targettingCone the half-angle in which a target can be locked, and in which an
/// Infrared or Camera seeker keeps seeing it.
/// </summary>
public class GuidedMissile : MonoBehaviour
{
	public GuidanceMethod guidance;
	public GuidanceAspect aspect;
	public float lockOnSpeed = 30f;
	public float targettingCone;

	/// <summary>
	/// How fast the missile turns, in degrees per second.
	/// </summary>
	const float turnSpeed = 120f;

	Bullet bullet;
	Rigidbody body;
	LockOn shooterLock;
	Transform target;

	/// <summary>
	/// Takes the target the shooter has locked when the missile leaves, and warns it.
	/// </summary>
	void Start() {
		bullet = GetComponent<Bullet>();
		body = GetComponent<Rigidbody>();
		shooterLock = bullet.owner != null ? bullet.owner.GetComponent<LockOn>() : null;
		if (guidance != GuidanceMethod.None && shooterLock != null && shooterLock.isLockedOn) {
			target = shooterLock.guidedTarget;
			target.gameObject.BroadcastMessage("OnMissileAlert", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Turns the missile and its flight toward the target while its guidance still holds it:
	/// SemiActive, Camera and CameraMark need the shooter's lock on it, Infrared and Camera need it
	/// within the targetting cone; FireAndForget and AntiRadar keep it.
	/// </summary>
	void FixedUpdate() {
		if (target == null) {
			return;
		}
		Vector3 toTarget = target.position - transform.position;
		bool needsLock = guidance == GuidanceMethod.SemiActive || guidance == GuidanceMethod.Camera || guidance == GuidanceMethod.CameraMark;
		bool needsSight = guidance == GuidanceMethod.Infrared || guidance == GuidanceMethod.Camera;
		if ((needsLock && (shooterLock == null || !shooterLock.isLockedOn || shooterLock.guidedTarget != target))
			|| (needsSight && Vector3.Angle(transform.forward, toTarget) > targettingCone)) {
			OnLostTarget();
			return;
		}
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(toTarget), turnSpeed * Time.fixedDeltaTime);
		if (body != null) {
			body.velocity = transform.forward * body.velocity.magnitude;
		}
	}

	/// <summary>
	/// The missile stops following its target (Bullet sends this when it ends).
	/// </summary>
	void OnLostTarget() {
		if (target != null) {
			target.gameObject.BroadcastMessage("OnMissileAlertEnded", this, SendMessageOptions.DontRequireReceiver);
		}
		target = null;
	}

	/// <summary>
	/// True when the weapon is guided and its aspect covers the target's kind, air or ground.
	/// </summary>
	public static bool CanGuide(WeaponDescription w, Destroyable target, Transform shooter, Transform origin) {
		if (w == null || target == null || w.guidanceMethod == GuidanceMethod.None) {
			return false;
		}
		GuidanceAspect kind = target.isAirTarget ? GuidanceAspect.Air : GuidanceAspect.Ground;
		return (w.guidanceAspect & kind) != 0;
	}
}
