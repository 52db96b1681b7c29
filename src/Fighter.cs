/*
 * Drives one combat aircraft in Unity. On Start it finds its weapons and attaches a dodge helper.
 * It can run a timed launch, turns collisions into ramming damage, and handles death and landing.
 * Most entry points are Unity messages such as OnDamage, OnKill, OnLostTarget and OnMissileAlert,
 * sent by other components. Targeting works in layers: GetDetected filters the director's target
 * list into a cached list of enemies in range, GetBestTarget turns that into a list it cycles
 * through, and the guidedTarget property holds the chosen target and announces when it is lost.
 * The launch coroutine steps and FixedUpdate share state through throttleUp and
 * launchThrustTimeRemaining.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fighter : MonoBehaviour
{
	/// <summary>
	/// Setting a non-null target caches its Destroyable. Clearing a non-null target broadcasts
	/// OnLostTarget with the old transform. The field is written before the broadcast, so this
	/// Fighter's own OnLostTarget already sees null and does not clear it again.
	/// </summary>
	public Transform guidedTarget
	{
		get { return _guidedTarget; }
		set {
			var _previousGuidedTarget = _guidedTarget;
			_guidedTarget = value;

			if (_guidedTarget != null) {
				_guidedTargetDestroyable = _guidedTarget.GetComponent<Destroyable>();
			} else if (_previousGuidedTarget != null) {
				// We had something, but now we don't? send a message out
				gameObject.BroadcastMessage ("OnLostTarget", _previousGuidedTarget);
			}
		}
	}
	public Destroyable guidedTargetDestroyable { get { return _guidedTargetDestroyable; } }

	public DeathFXSettings deathFX;
	public float damageShake = 0.5f;
	public float radarRange = 2000.0f;
	float minLockOnAngle = 0.5f;
	public bool launching;
	public bool isLanding;
	public bool hideGraphicsWhenInCockpit = false;

	public WeaponDescription currentWeaponInfo;
	public WeaponDescription specialInfo;
	public WeaponDescription[] weaponInfos;
	public AeroDodge aeroDodge;

	Airfoil airfoil;
	Destroyable destroyable;
	LockOn lockOn;

	Fighter targeter;

	Rigidbody body;

	/// <summary>
	/// Target list that GetBestTarget rebuilds or cycles through; targetIndex is the position of
	/// the last entry it handed out.
	/// </summary>
	List<Destroyable> targets;
	/// <summary>
	/// GetDetected refills this list and returns it by reference, so every caller shares the same
	/// list object.
	/// </summary>
	List<Destroyable> detected = new List<Destroyable>();
	int targetIndex;

	/// <summary>
	/// Full-strength force of the launch boost, applied each physics step for launchThrustTime
	/// seconds after OnDoLaunch.
	/// </summary>
	float launchForce = 30000.0f;
	float launchThrustTime = 1.0f;

	/// <summary>
	/// Makes every OnKill after the first a no-op while this component is still alive.
	/// </summary>
	bool dead = false;
	float launchThrustTimeRemaining = 0.0f;
	bool throttleUp = false;

	public List<GameObject> incomingMissiles;

	Transform _guidedTarget;
	Destroyable _guidedTargetDestroyable;


	void Awake()
	{
		airfoil = GetComponent<Airfoil>();
		destroyable = GetComponent<Destroyable>();
		lockOn = GetComponent<LockOn>();
		body = GetComponent<Rigidbody>();
		targets = new List<Destroyable>();
		incomingMissiles = new List<GameObject>();
	}


	// Use this for initialization
	void Start ()
	{
		// LoadoutChassisAttachments are loaded on Awake.
		// So you can't rely on anything in the aero.
		// In the case of the aero prefab that is selected
		// in the fighter chooser, the cockpit script is being run and then
		// attachments are added and applied in the Awake, before the
		// Start is fired.
		// But if we're loaded out here, we haven't added our
		// attachments in time for this start.
		// That means you'll loose access to things
		// like the hitpoints and the weapons. So we'll do this here.

		var wgroups = new Transform[] {
			transform.Find("primary"),
			transform.Find ("secondary"),
			transform.Find("weapongroup_3"),
			transform.Find ("weapongroup_4")
		};

		// Find returns null for any absent group, and weaponInfos may hold null entries, which the
		// selection loop below skips.
		weaponInfos = Weapon.DiscoverAllWeapons(wgroups);


		// Register specials
		specialInfo = Weapon.DiscoverWeapon(transform.Find("special"));


		// Removes any existing dodge child before a new one named "aerododge" is attached.
		var existadd = transform.Find("aerododge");
		if (existadd != null)
			Destroy(existadd.gameObject);

		if (GameSettings.Instance.aeroDodgePrefab != null) {
			var ado = Instantiate(
				GameSettings.Instance.aeroDodgePrefab,
				transform.position, transform.rotation
			);
			ado.name = "aerododge";
			ado.transform.SetParent(transform);
			// The dodge helper's graphics start hidden, and its owner points back at this
			// aircraft.
			var gra = PrefabUtils.GetGraphicsRoot(ado);
			gra.gameObject.SetActive(false);
			aeroDodge = ado.GetComponent<AeroDodge>();
			aeroDodge.owner = this.transform;
		}

		// Takes the first non-null description. If every entry is null, currentWeaponInfo keeps
		// its prior value. An empty array gets a default description instead.
		if (weaponInfos.Length > 0) {
			for (int i = 0; i < weaponInfos.Length; i++) {
				if (weaponInfos [i] != null) {
					this.currentWeaponInfo = weaponInfos [i];
					break;
				}
			}
		} else {
			this.currentWeaponInfo = new WeaponDescription();
		}
		// Lock-on is activated only for a weapon whose guidance method is not None; a null
		// description is ignored.
		OnSwitchedWeapon (currentWeaponInfo);

		// launching must already be set when Start runs; setting it later does not start the
		// sequence here.
		if (launching) {
			StartCoroutine(OnLaunchSequence());
		}
	}

	void FixedUpdate()
	{
		// During launch, FixedUpdate adds the ramping boost while thrust time remains, and
		// requests full thrust every step while throttleUp is set (from OnBeginLaunch to
		// OnEndLaunch).
		if (launchThrustTimeRemaining > 0.0f) {
			OnUpdateLaunch();
		}

		if (throttleUp) {
			airfoil.Thrust (1.0f);
		}
	}

	void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.CompareTag ("Bullet"))
			return;

		// Collisions count only while the airfoil is enabled, so launch and landing, which switch
		// it off, cause no ramming damage.
		if (airfoil.enabled) {
			var dest = collision.gameObject.GetComponent<Destroyable> ();
			if (dest == null) {
				var prox = collision.gameObject.GetComponent<DestroyableProxy> ();
				if (prox != null) {
					// A collider that carries only a proxy resolves to its owner's Destroyable.
					dest = prox.owner.GetComponent<Destroyable> ();
				}
			}

			if ((dest != null) && (dest.dontHurtCollidingVehicles))
				return;

			// airfoil corpses should not impact, as they will explode
			var corpse = collision.gameObject.GetComponent<AirfoilCorpse>();
			if (corpse != null) return;

			// ramming damage to both
			var damage = Destroyable.GetRammingDamage (transform, collision.transform);

			// Damage goes to both sides. The other object may lack a receiver, but this object
			// always has one because Fighter defines OnDamage.
			if (damage.damage > 0) {
				collision.gameObject.SendMessage ("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
				gameObject.SendMessage ("OnDamage", damage);
			}
		}
	}

	void OnDamage (DamageEvent d)
	{
		// Rolls the aircraft about its forward axis by up to half of damageShake either way: with
		// 0.5, between -0.25 and 0.25 degrees.
		transform.Rotate (0.0f, 0.0f, (Random.value - 0.5f) * damageShake, Space.Self);
	}

	void OnKill ()
	{
		if (dead)
			return;
		
		dead = true;

		Debug.Log ("Bandit down! : " + gameObject.name);
		var playersToShake = Director.Instance.playerControls;
		for (int i = 0; i < playersToShake.Length; i++) {
			if (playersToShake[i] != null && playersToShake[i].isActiveAndEnabled) {
				playersToShake[i].flightCamera.Shake (0.5f);
			}
		}

		// Hands the object and its deathFX settings to AirfoilCorpse.
		AirfoilCorpse.AddCorpse (gameObject, deathFX);

		// Inform someone in our sights that we're gone
		if (targeter != null)
			targeter.gameObject.SendMessage ("OnLostTarget", this.transform);

		// Removing LockOn and this component stops targeting and any further messages to this
		// Fighter; Unity destroys both at the end of the frame.
		var lo = GetComponent<LockOn>();
		if (lo != null) Destroy (lo);

		Destroy (this);
	}
	void OnTargetted (Fighter newTargeter)
	{
		// Only one targeter is kept; a new one replaces the old.
		targeter = newTargeter;
	}
	void OnLostTarget (Transform lostTarget)
	{
		// Only take this into account if this Fighter is not the player,
		// which retains its target when temporarily out of sight
		// (see WeaponsController)
		if (this.guidedTarget == lostTarget && !Director.Instance.IsPlayer(gameObject)) {
			this.guidedTarget = null;
		}
	}

	void OnSwitchedWeapon (WeaponDescription newWeaponInfo)
	{
		if (newWeaponInfo != null) {
			lockOn.Activate(newWeaponInfo.guidanceMethod != GuidanceMethod.None);
		}
	}
	void OnBeginLanding ()
	{
		airfoil.enabled = false;
		isLanding = true;

		// Only a player-tagged aircraft gets its controls, weapons and Destroyable turned off, its
		// camera switched and the director told. The controls are messaged before they are
		// disabled.
		if (gameObject.CompareTag ("Player")) {
			// Disable controls
			FlightController controls = GetComponent<FlightController>();
			if (controls != null) {
				controls.SendMessage ("OnPlayerIsLanding");
				controls.enabled = false;
			}
			
			WeaponsController weaps = GetComponent<WeaponsController>();
			if (weaps != null) {
				weaps.enabled = false;
			}
			
			destroyable.enabled = false;
			
			// This second lookup also searches child objects, so the camera switch works when the
			// FlightController sits on a child.
			controls = GetComponentInChildren<FlightController>();
			
			// Change camera state to landmode
			if (controls != null) {
				Debug.Log ("Switching camera mode for landing");
				controls.flightCamera.SwitchCameraMode (EFlightCameraMode.FlyBy);
			}
			
			Director.Instance.SendMessage ("OnPlayerIsLanding");
		}
	}

	IEnumerator OnLaunchSequence()
	{
		// "Get ready..."
		OnBeginLaunch ();
		// The aircraft is held frozen for 4 seconds, launched, and given 2 seconds of flight
		// without player or AI control before OnEndLaunch hands control back.
		yield return new WaitForSeconds(4.0f);
		OnDoLaunch ();
		yield return new WaitForSeconds(2.0f);
		OnEndLaunch ();
	}

	void OnBeginLaunch()
	{
		// A kinematic body with no gravity stays in place while throttleUp requests full thrust
		// each step.
		airfoil.enabled = false;
		body.useGravity = false;
		body.isKinematic = true;
		AIFlyer ai = GetComponentInChildren<AIFlyer>();
		if (ai != null) {
			ai.enabled = false;
		}

		var controls = GetComponentInChildren<FlightController>();
		if (controls != null) {
			FlightCamera cam = controls.flightCamera;
			controls.enabled = false;
			cam.SwitchCameraMode (EFlightCameraMode.FlyBy);
			cam.SetLaunchPosition (transform);
		}
		var weaps = GetComponentInChildren<WeaponsController>();
		if (weaps != null) {
			weaps.enabled = false;
		}

		throttleUp = true;
	}

	void OnDoLaunch()
	{
		// Unparenting frees the aircraft from whatever carried it. The 25000 forward force is a
		// single AddForce call, so it acts for one physics step. Setting the countdown starts the
		// ramp in FixedUpdate.
		transform.parent = null;
		airfoil.enabled = true;
		airfoil.throttle = 1.5f;
		body.useGravity = true;
		body.isKinematic = false;
		body.AddForce (transform.forward * 25000.0f);
		launchThrustTimeRemaining = launchThrustTime;

		// Game music starts for the player's launch only if it is not already playing.
		if (Director.Instance.IsPlayer (gameObject)) {
			if (!Jukebox.Instance.isPlayingGameMusic) {
				Jukebox.Instance.OnBeginMusic();
			}
		}
	}

	void OnUpdateLaunch()
	{
		if (launchThrustTimeRemaining > 0.0f) {

			// Over time, provide an extra boost to give the AI some chance to
			// get into the air in time.
			float mult = Mathf.Lerp(1.0f, 0.0f, launchThrustTimeRemaining/launchThrustTime);
			body.AddForce (transform.forward * launchForce * mult * Time.fixedDeltaTime);
			launchThrustTimeRemaining -= Time.fixedDeltaTime;
		}
	}

	void OnEndLaunch()
	{
		// Resume ai
		AIFlyer ai = GetComponentInChildren<AIFlyer>();
		if (ai != null) {
			ai.enabled = true;
		}
		
		var controls = GetComponentInChildren<FlightController>();
		if (controls != null) {
			controls.enabled = true;
			// Uses the Chase camera unless the player's settings name a preferred mode.
			EFlightCameraMode mode = EFlightCameraMode.Chase;
			PlayerSettings ps = GameSettings.GetSettings(controls.playerNumber);
			if (ps != null) {
				mode = ps.preferredCameraMode;
			}
			controls.flightCamera.SwitchCameraMode (mode);
		}
		
		var weaps = GetComponentInChildren<WeaponsController>();
		if (weaps != null) {
			weaps.enabled = true;
		}

		// Ends the full-thrust request that OnBeginLaunch started.
		throttleUp = false;
	}

	public string GetStats(bool withLabels = false)
	{
		AeroData data = GetUpgradedData();

		// Formats in two passes. With labels, the first Format turns each {n} into "label\t{n}",
		// making a new template that the final Format fills. The localized text must have at least
		// four lines. For example, label "A" becomes "A\t{0}", then "A\t250" for 250 hit points.
		string x = "{0}\n{1}\n{2}\n{3}";
		if (withLabels) {
			string[] labels = Localization.Get ("aero_stats").Split ('\n');
			x = string.Format (
				x, 
				labels [0] + "\t{0}",
				labels [1] + "\t{1}",
				labels [2] + "\t{2}",
				labels [3] + "\t{3}"
			);
		}

	    // The values are hit points, max thrust, the x component of yprSpeed and throttle change
	    // speed, in that order.
	    return string.Format(x, data.hitPoints, data.maxThrust, data.yprSpeed.x, data.throttleChangeSpeed);
	}

	public string GetWorkshopStats()
	{
		return GetStats(true);
	}

	public string GetChassisStats()
	{
		var lc = GetComponent<LoadoutChassis>();
		// Needs a LoadoutChassis on the same object.
		return lc.GetStats();
	}

	public AeroData GetUpgradedData()
	{
		// You start out with an Mk 1
		AeroData d = new AeroData(this);

		AeroUpgrader upgrader = GetComponent<AeroUpgrader>();
		if (upgrader != null) {
			int lvl = upgrader.GetUpgradeLevel();
			if (lvl > 1) {
				d += upgrader.GetUpgradeData(1, lvl);
			}
		}
		return d;
	}

	public static string GetUpgradeSuffix(GameObject aero)
	{
		// You start out with an Mk 1
		string s = string.Empty;
		
		Upgrader upgrader = aero.GetComponent<Upgrader>();
		if (upgrader != null) {
			int lvl = upgrader.GetUpgradeLevel();
			if (lvl > 1) {
				// Level 3 gives " Mk 3". Level 1, or no Upgrader, gives an empty string. The
				// leading space lets the suffix be appended straight to a name.
				s = " Mk " + (lvl).ToString();
			}
		}
		return s;
	}

    public bool CanDetect(Transform bogey)
    {
		// Compares squared distances and skips the square root. A radarRange of 2000 gives
		// 4,000,000, and a bogey exactly at that range counts as detected.
		float r2 = Mathf.Pow(radarRange, 2.0f);

        float d2 = (bogey.transform.position - transform.position).sqrMagnitude;

        if (d2 > r2) return false;

        return true;
    }

    /// <summary>
    /// Gets the next target.
    /// </summary>
    /// <returns>The next target.</returns>
	/// <param name="groundOnly">If set to <c>true</c> ground only.</param>
	/// <param name="searchRange">If > 0, overrides this.radarRange</param>
	public Transform GetBestTarget(bool groundOnly, float searchRange = -1)
	{
		// A searchRange of zero or less falls back to radarRange.
		if (searchRange <= 0) {
			searchRange = radarRange;
		}
		float r2 = Mathf.Pow (searchRange, 2.0f);

		float mind2 = Mathf.Infinity;
		Transform maxt = null;

		var aspect = GuidanceAspect.Air;
		if (groundOnly)
			aspect = GuidanceAspect.Ground;

		var detect = GetDetected(aspect, searchRange);

		// The list is rebuilt when the detected list differs from the current one in order or
		// content. Rebuilding resets the index and returns the nearest eligible enemy other than
		// the guided one; it returns null if the guided target is the only candidate. Cycling
		// happens only if the rebuilt list equals the detected list; if range or aspect filtering
		// dropped an entry, each call rebuilds again.
		if((this.targets != null) && (detect != null) && !System.Linq.Enumerable.SequenceEqual(detect, this.targets)) {
			this.targets.Clear ();
			targetIndex = 0;
			for (int i = 0; i < detect.Count; i++) {
				Destroyable d = detect[i];

				// Skips dead entries and teammates. The air/ground kind must match groundOnly. The
				// current guided target is kept in the list, so it matches the detected one, but is
				// never picked as the nearest.
				if (d.currentHitPoints > 0 && this.destroyable.team != d.team) {
					if((!groundOnly && d.isAirTarget) || (groundOnly && !d.isAirTarget)) {
						float d2 = (d.transform.position - this.transform.position).sqrMagnitude;

						if (d2 > r2)
							continue;

						if (d2 < mind2 && guidedTarget != d.transform) {
							mind2 = d2;
							maxt = d.transform;
						}

						this.targets.Add (d);
					}
				}
			}
		}
		else {
			// Steps through the list and wraps past the end: with three targets, successive calls
			// use indices 1, 2, 0. An entry whose object was destroyed yields null.
			this.targetIndex++;

			if (this.targets == null || this.targetIndex >= this.targets.Count) {
				this.targetIndex = 0;
			}

			if (this.targets != null && this.targets.Count > 0) {
				Destroyable d = this.targets [this.targetIndex];
				if (d != null) {
					maxt = this.targets [this.targetIndex].transform;
				}
			}
		}

		return maxt;
	}

	/// <summary>
	/// Prefers the enemy whose direction is closest in angle to lookVec, within 60 degrees. If none
	/// is inside that cone, it takes the nearest enemy at any angle. It skips the guided target,
	/// dead entries and teammates; the targets parameter hides the field. For example, enemies at
	/// 70° and 500 units and at 80° and 300 units fall outside the cone, so the 300-unit one is
	/// returned.
	/// </summary>
	public Transform GetLookTarget(Vector3 lookVec, List<Destroyable> targets, List<Destroyable> previousTargets)
	{
		float r2 = Mathf.Pow(radarRange, 2.0f);
		float closeRadius_2 = Mathf.Pow(200.0f,2.0f);
		float maxAngle = 60f;

		float minAngle = Mathf.Infinity;
		float close = Mathf.Infinity;
		Transform maxt = null;
		Transform close_t = null;

		int i = 0;
		foreach (Destroyable d in targets) {
			if (guidedTarget != d.transform && d.currentHitPoints > 0 && this.destroyable.team != d.team) {
				// Distance
				Vector3 tv = d.transform.position - this.transform.position;

				// Angle
				float ang = Vector3.Angle(lookVec, tv);

				// Distance
				float dist_2 = tv.sqrMagnitude;

				if ( dist_2 < close) {
					close = dist_2;
					close_t = d.transform;
				}

				if ( ang < maxAngle && ang < minAngle) {
					minAngle = ang;
					maxt = d.transform;
				}
			}
			i++;
		}

		if (maxt == null && close_t != null) {
			maxt = close_t;
		}

		return maxt;
	}

	public List<Destroyable> GetFriendlies()
	{
		// Includes teammates regardless of hit points and excludes this aircraft by reference.
		List<Destroyable> friendlies = new List<Destroyable>();
		List<Destroyable> targets = Director.Instance.targets;
		for (int i=0; i<targets.Count; i++) {
			Destroyable d = targets[i];
			if ((d != destroyable) && (destroyable.team == d.team)) {
				friendlies.Add(d);
			}
		}
		return friendlies;
	}

	public List<Destroyable> GetDetected(GuidanceAspect aspect) { return GetDetected(aspect, radarRange); }

	public List<Destroyable> GetDetected(GuidanceAspect aspect, float maxRange)
	{
		// None is treated as Both, and maxRange is squared in place for the distance tests.
		if (aspect == GuidanceAspect.None) aspect = GuidanceAspect.Both;
		maxRange = Mathf.Pow(maxRange, 2.0f);
		float mind2 = Mathf.Infinity;
		Transform maxt = null;

		var gt = Director.Instance.targets;
		// The cache is rebuilt only when the director's target count differs from the cached
		// count. With equal counts the previous list comes back unchanged, even for a different
		// aspect or range.
		if((gt != null) && (this.detected != null) && (gt.Count != this.detected.Count)) {
			this.detected.Clear ();
			for (int i = 0; i < gt.Count; i++) {
				Destroyable d = gt[i];

				// Filter models, they can't be detected
				if (d.hidden) continue;

				if (d.currentHitPoints > 0 && this.destroyable.team != d.team) {
					bool isAir = d.isAirTarget;
					if (
						(isAir && (aspect == GuidanceAspect.Both || aspect == GuidanceAspect.Air))
						|| (!isAir && (aspect == GuidanceAspect.Both || aspect == GuidanceAspect.Ground))
					)
					{
						float d2 = (d.transform.position - this.transform.position).sqrMagnitude;
						
						if (d2 > maxRange)
							continue;
						
						if (d2 < mind2) {
							mind2 = d2;
							maxt = d.transform;
						}
						
						this.detected.Add (d);
					}
				}
			}
		}
		return this.detected;
	}

	public void ApplyUpgrade(AeroData upgrade)
	{
		var airfoil = GetComponent<Airfoil> ();
		// Values are added, so each call stacks on the current stats before HealFull is called.
		airfoil.maxThrust += upgrade.maxThrust;
		airfoil.throttleChangeSpeed += upgrade.throttleChangeSpeed;
		airfoil.yprSpeed += upgrade.yprSpeed;

		var d = GetComponent<Destroyable> ();
		d.hitPoints += upgrade.hitPoints;
		d.HealFull ();
	}

	public void SetTeam (int newTeam)
	{
		GetComponent<Destroyable>().SetTeam(newTeam);
	}

	void OnMissileAlert(GuidedMissile incoming)
	{
		// The Contains check keeps each missile once. Remove below does nothing if the missile is
		// absent.
		if (!incomingMissiles.Contains(incoming.gameObject)) incomingMissiles.Add (incoming.gameObject);
	}
	void OnMissileAlertEnded(GuidedMissile incoming)
	{
		incomingMissiles.Remove (incoming.gameObject);
	}
}
