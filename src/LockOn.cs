/*
 * Sweeps a fighter's lock-on vector toward its chosen target each physics step and reports
 * progress through Unity messages. FixedUpdate passes the fighter's current weapon and target to
 * TryLockOn, which turns lockonVector toward the target while it stays in range and inside the
 * weapon's cone, then latches isLockedOn and guidedTarget. LockOnEnd and Reset clear those shared
 * flags and point lockonVector back along the nose.
 */
using System.Collections.Generic;
using UnityEngine;

public class LockOn : MonoBehaviour
{
	private void Awake()
	{
		this.fighter = base.GetComponent<Fighter>();
	}

	private void OnDestroy()
	{
		if (this.fighter.guidedTarget != null)
		{
			this.fighter.guidedTarget.gameObject.BroadcastMessage("OnLockOnAlertEnded", this.fighter, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void FixedUpdate()
	{
		this.TryLockOn(this.fighter.currentWeaponInfo, this.fighter.guidedTargetDestroyable);
	}

	public void Activate(bool active)
	{
		if (!active)
		{
			// A lock in progress ends with its messages, as when the target leaves the cone.
			if (this.isLockingOn)
			{
				this.LockOnEnd(this.fighter.guidedTarget);
			}
			this.Reset();
		}
		// Unity's overloaded equality makes a destroyed component compare equal to null, so
		// enabled is only set while this object still exists.
		if (this != null)
		{
			base.enabled = active;
		}
	}

	public void Reset()
	{
		this.isLockedOn = false;
		this.isLockingOn = false;
		this.guidedTarget = null;
		this.lockonVector = base.transform.forward;
	}

	private void TryLockOn(WeaponDescription weaponInfo, Destroyable targetDestroyable)
	{
		if (targetDestroyable == null || this.lockonVector == Vector3.zero || !GuidedMissile.CanGuide(weaponInfo, targetDestroyable, base.transform, base.transform))
		{
			if (this.isLockingOn)
			{
				this.LockOnEnd(targetDestroyable != null ? targetDestroyable.transform : null);
			}
			this.Reset();
			return;
		}
		Transform target = targetDestroyable.transform;
		Vector3 toTarget = target.position - base.transform.position;
		float sqrMagnitude = toTarget.sqrMagnitude;
		// Comparing squared distance skips a square root, so weaponInfo.sqrRange must already hold
		// the range squared.
		if (sqrMagnitude <= weaponInfo.sqrRange)
		{
			float angleToTarget = Vector3.Angle(base.transform.forward, toTarget);
			if (angleToTarget <= weaponInfo.targetCone)
			{
				if (!this.isLockingOn)
				{
					target.gameObject.BroadcastMessage("OnLockOnAlert", this.fighter, SendMessageOptions.DontRequireReceiver);
					base.gameObject.BroadcastMessage("OnLockOnTargetBegin", target, SendMessageOptions.DontRequireReceiver);
				}
				this.isLockingOn = true;
				float lockonAngle = Vector3.Angle(this.lockonVector, toTarget);
				float cone = weaponInfo.targetCone;
				// If the sweep has fallen more than a cone's width off the target, it restarts
				// from the nose instead of turning toward it.
				if (lockonAngle > cone)
				{
					this.lockonVector = base.transform.forward;
				}
				else
				{
					// lockOnSpeed is degrees per second, turned into radians per step: 30 at a
					// 0.02 s step gives about 0.0105 rad, or 0.6°. The infinite magnitude delta
					// lets the vector take toTarget's length at once.
					float maxRadiansDelta = Time.fixedDeltaTime * (weaponInfo.lockOnSpeed * Mathf.Deg2Rad);
					this.lockonVector = Vector3.RotateTowards(this.lockonVector, toTarget, maxRadiansDelta, float.PositiveInfinity);
				}
				Debug.DrawLine(base.transform.position, base.transform.position + this.lockonVector, Color.red);
				// lockonAngle is measured before this step's turn, so a still target 10° off locks
				// on the 17th step at 0.6° per step. isLockedOn stays set until a reset, so these
				// messages fire once per lock.
				if (!this.isLockedOn && (lockonAngle <= minLockOnAngle || GameSettings.instantLockOn))
				{
					this.isLockedOn = true;
					this.lockonVector = toTarget;
					this.guidedTarget = target;
					base.gameObject.BroadcastMessage("OnLockOnTarget", target);
					Director.Instance.OnDanger(this.fighter.transform, target);
				}
			}
			else
			{
				// Out of range or out of cone runs LockOnEnd every fixed step, so
				// OnLockOnTargetEnded repeats while the target stays outside.
				this.LockOnEnd(target);
			}
		}
		else
		{
			this.LockOnEnd(target);
		}
	}

	private void LockOnEnd(Transform target)
	{
		if (target != null && this.isLockingOn)
		{
			target.gameObject.BroadcastMessage("OnLockOnAlertEnded", this.fighter, SendMessageOptions.DontRequireReceiver);
		}
		base.gameObject.BroadcastMessage("OnLockOnTargetEnded", target, SendMessageOptions.DontRequireReceiver);
		this.Reset();
	}

	public List<Vector3> lockOnVectors = new List<Vector3>();

	public Vector3 lockonVector { get; private set; }

	public bool isLockingOn { get; private set; }

	public bool isLockedOn { get; private set; }

	public bool multiLock;

	public Transform guidedTarget;

	public List<Transform> lockedTargets;

	private Fighter fighter;

	private const float minLockOnAngle = 0.5f;
}
