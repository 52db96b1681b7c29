/*
 * Drives the final boss mech: a scripted launch upward, then a loop of chasing, facing and
 * charging the nearest enemy. Launch runs DoLaunch, which raises OnLaunchComplete and sets
 * canFight; from then on FixedUpdate retargets every step and steers, unless a charge is under
 * way. OnChargeBegin sets isCharging and schedules OnChargeEnd, so steering pauses for the whole
 * DOTween charge sequence.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MechaMover : MonoBehaviour
{
	public event Action OnLaunchComplete;

	private void Awake()
	{
		this.destroyable = base.GetComponent<Destroyable>();
		this.body = base.GetComponent<Rigidbody>();
	}

	private void FixedUpdate()
	{
		if (this.canFight && !this.isCharging)
		{
			this.CheckForTarget();
			if (this.combatTarget != null)
			{
				this.UpdateLookAtPlayer();
				this.UpdateMoveToPlayer();
				this.UpdateCharge();
			}
		}
	}

	public void DetachTorso()
	{
		Transform torso = this.centerPoint;
		Transform parent = torso.parent;
		// DetachChildren unparents every child of the torso's parent, and only the torso is put
		// back, so its siblings are left at the scene root.
		parent.DetachChildren();
		torso.SetParent(parent);
	}

	public void Launch()
	{
		base.StartCoroutine(this.DoLaunch());
	}

	private IEnumerator DoLaunch()
	{
		this.transform.DOMove(this.transform.position + Vector3.up * 500f, 5f, false).SetEase(Ease.OutBack);
		FlightCamera fc = Camera.main.transform.parent.GetComponent<FlightCamera>();
		fc.Shake(1f);
		this.ToggleJumpJets(true);
		this.DetachTorso();
		yield return new WaitForSeconds(5f);
		this.ToggleJumpJets(false);
		if (this.OnLaunchComplete != null)
		{
			this.OnLaunchComplete();
		}
		this.canFight = true;
		// Starting the cooldown here means the first charge comes delayBetweenCharges seconds
		// after the launch ends.
		this.lastCharge = Time.time;
		yield break;
	}

	public void ToggleJumpJets(bool enable)
	{
		// Disabling only stops emission on the effect and its child particle systems and leaves
		// the object active.
		if (enable)
		{
			this.blastoffEffect.gameObject.SetActive(true);
		}
		ParticleSystem[] componentsInChildren = this.blastoffEffect.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].enableEmission = enable;
		}
	}

	public void CheckForTarget()
	{
		this.combatTarget = AI.GetClosestTarget(this.destroyable.transform, this.destroyable.team, false, false);
		if (this.combatTarget != null)
		{
			// With no target found, targetDestroyable keeps its last value.
			this.targetDestroyable = this.combatTarget.GetComponent<Destroyable>();
		}
	}

	public void UpdateMoveToPlayer()
	{
		if (this.combatTarget != null && !this.isCharging)
		{
			Vector3 toTarget = this.combatTarget.position - this.centerPoint.position;
			Vector3 moveMask = Vector3.zero;
			// Moves only on masked axes of moveSpeed, in local space: with moveSpeed (10, 20, 30),
			// a target 150 above and 300 away gives (0, 20, 0) per second; past 500 away all three
			// axes move.
			if (Mathf.Abs(toTarget.y) > 100f || base.transform.position.y < this.minAltitude)
			{
				moveMask.y = 1f;
			}
			if (toTarget.magnitude > 500f)
			{
				moveMask = Vector3.one;
			}
			if (moveMask != Vector3.zero)
			{
				Vector3 velocity = this.moveSpeed;
				velocity.x *= moveMask.x;
				velocity.y *= moveMask.y;
				velocity.z *= moveMask.z;
				base.transform.Translate(velocity * Time.fixedDeltaTime);
			}
		}
	}

	public void UpdateLookAtPlayer()
	{
		if (this.combatTarget != null)
		{
			Vector3 normalized = (this.combatTarget.position - this.centerPoint.position).normalized;
			// Turns from centerPoint's rotation by at most rotateSpeed degrees per second, 0.02°
			// per 0.02 s step at the default, and snaps to the exact heading once within 0.5°.
			float maxDegreesDelta = this.rotateSpeed * Time.fixedDeltaTime;
			Quaternion targetRotation = Quaternion.LookRotation(normalized, Vector3.up);
			this.transform.rotation = Quaternion.RotateTowards(this.centerPoint.rotation, targetRotation, maxDegreesDelta);
			float angle = Vector3.Angle(this.centerPoint.forward, normalized);
			if (angle <= 0.5f)
			{
				base.transform.rotation = targetRotation;
			}
		}
	}

	public void UpdateCharge()
	{
		if (this.combatTarget == null || this.isCharging)
		{
			return;
		}
		Vector3 normalized = (this.combatTarget.position - this.centerPoint.position).normalized;
		float angle = Vector3.Angle(this.centerPoint.forward, normalized);
		// A charge needs the target within chargeCone degrees and the mech above minAltitude,
		// checked again at every step.
		this.canCharge = false;
		if (angle <= this.chargeCone && this.transform.position.y > this.minAltitude)
		{
			Ray ray = new Ray(this.centerPoint.position, this.centerPoint.forward);
			// A sphere of radius 75 swept along the whole charge path must miss Terrain and Water,
			// or the charge is refused.
			if (Physics.SphereCast(ray, this.chargeRaycastRadius, this.chargeAttackDistance, LayerMask.GetMask(new string[]
			{
				"Terrain",
				"Water"
			})))
			{
				Debug.LogWarning("Endboss can't charge: terrain is in the way");
			}
			else
			{
				this.canCharge = true;
			}
		}
		// With lastCharge at 100 s and a 10 s delay, the first step after 110 s starts a charge.
		if (this.canCharge && Time.time - this.lastCharge > this.delayBetweenCharges)
		{
			this.OnChargeBegin();
			this.lastCharge = Time.time;
		}
	}

	private void OnChargeBegin()
	{
		this.isCharging = true;
		Debug.Log("Endboss charges at " + this.combatTarget.name + ", " + (int)Vector3.Distance(this.centerPoint.position, this.combatTarget.position) + " m away");
		// With defaults the tilt runs 0–1 s, the dash 1–6 s, the turn back to the starting angles
		// 5–6 s, and OnChargeEnd fires at 7 s. Position, forward and rotation are read now, before
		// any tween moves, so the dash follows the pre-tilt heading.
		this.transform.DORotate(this.transform.rotation.eulerAngles + new Vector3(20f, 20f, 0f), this.chargeattackTelegraphTime, RotateMode.Fast).SetEase(Ease.OutExpo);
		base.Invoke("Shake", this.chargeattackTelegraphTime);
		this.transform.DOMove(this.transform.position + this.transform.forward * this.chargeAttackDistance, this.chargeAttackDuration, false).SetEase(Ease.OutExpo).SetDelay(this.chargeattackTelegraphTime);
		this.transform.DORotate(this.transform.rotation.eulerAngles, 1f, RotateMode.Fast).SetEase(Ease.OutExpo).SetDelay(this.chargeAttackDuration);
		this.ToggleJumpJets(true);
		base.Invoke("OnChargeEnd", this.chargeAttackDuration + 2f);
	}

	private void Shake()
	{
		FlightCamera flightCamera = Camera.main.transform.parent.GetComponent<FlightCamera>();
		flightCamera.Shake(1f);
	}

	private void OnChargeEnd()
	{
		this.isCharging = false;
		this.ToggleJumpJets(false);
	}

	/// <summary>
	/// Degrees per second.
	/// </summary>
	public float rotateSpeed = 1f;

	public Vector3 moveSpeed = Vector3.one;

	public float maxPitch = 40f;

	/// <summary>
	/// World height the mech climbs back toward when below it, and must be above to charge.
	/// </summary>
	public float minAltitude = 200f;

	public float delayBetweenCharges = 10f;

	public float chargeCone = 15f;

	public float chargeAttackDistance = 700f;

	public float chargeAttackDuration = 5f;

	public float chargeattackTelegraphTime = 1f;

	private float chargeRaycastRadius = 75f;

	public Transform centerPoint;

	public Transform blastoffEffect;

	public Animator animator;

	private Destroyable destroyable;

	private Rigidbody body;

	private Transform combatTarget;

	private Destroyable targetDestroyable;

	private bool canFight;

	private bool canCharge;

	private bool isCharging;

	private float lastCharge;
}
