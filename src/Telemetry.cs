/*
 * Drives one player's flight HUD. It reads the puppet aircraft's Airfoil, Fighter, Destroyable and
 * LockOn components and writes formatted strings into a telemetry table, which the GUI template
 * renders. It also moves gauge needles, bars, the horizon, compass blips, the targeting cone and
 * the bombsight directly. Setup order matters: Awake caches the FlightController and subscribes to
 * new reticle canvases, then Start resolves template children in SetupTransforms before binding
 * the puppet. SetPuppet(null) hides the HUD root and disables the component. Alert handlers keep
 * counters, so overlapping lock-on and missile warnings are hidden only when the count runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Telemetry : MonoBehaviour {

	/// <summary>
	/// Multiplies airspeed and world height before they are truncated to ints for display; with
	/// scale 1, an airspeed of 123.7 shows as "123".
	/// </summary>
	public float unitScale   = 1.0f;

	public Transform puppet;
	public Camera cam;
	public Canvas hudCanvas;
	public Canvas reticleCanvas;

	public GUITemplate template;

	Dictionary<GameObject, GameObject> wingmen = new Dictionary<GameObject, GameObject>();
	/// <summary>
	/// Maps each detected object to the blip spawned under the compass; UpdateCompassBlips adds
	/// entries and DestroyBadKeys removes them.
	/// </summary>
	Dictionary<GameObject, GameObject> compassBlipMap = new Dictionary<GameObject, GameObject>();

	Transform speed;
	Transform attitude;
	Transform horizon;
	Transform throttle;
	Transform ceiling;
	Transform stall;
	Transform diveWarning;
	Transform targetDirection;
	Transform cone;
	Transform incoming;
	Transform lockonwarning;
	Transform hitpoints;
	Transform fuel;
	Transform reload;
	Transform special;
	Transform trackCameraIndicator;
	
	MeshFilter weaponIcon;
	MeshFilter specialIcon;
	
	WorldToScreen lockonReticle;

	GUITemplate targetArrowTemplate;

	Transform flightAssistReticle;
	Transform flightAssistActiveIndicator;

	GUITemplate interactionPrompt;
	Transform interactionImage;

	string aeroName;

	/// <summary>
	/// Every key is pre-added in SetupTransforms and later overwritten through the indexer;
	/// Hashtable.Add throws on a duplicate key, so SetupTransforms must run only once.
	/// </summary>
	Hashtable telemetryData = new Hashtable();

	AudioSource audio;

	// Audio clips
	public AudioSource lockOnAudio;
	public AudioClip missileAlertSound;
	public AudioClip diveAlertSound;
	public AudioClip lockedOnSound;
	public AudioClip lockingOnLoop;
	public AudioClip errorSound;

	Airfoil airfoil;
	Fighter fighter;
	Destroyable destroyable;
	LockOn lockOn;
	PlayerControls player;
	FlightController controller;
	Description desc;

	public GameObject detectedPrefab;
	public GameObject detectedArrowPrefab;
	public GameObject incomingArrowPrefab;

	// Compass
	public GameObject compassBlipPrefab;
	public GameObject compassBlipTargetPrefab;
	Transform compass;
	Material compassMaterial;

	public Transform newBombsight;
	/// <summary>
	/// When true and the guided target is a ground target, bomb prediction uses the target's height
	/// instead of 0.
	/// </summary>
	bool bombsightCorrection = true;

	/// <summary>
	/// Remembers only the latest attacker, while lockOnCount counts overlapping lock-on alerts.
	/// </summary>
	Transform currentEnemyLock;
	int lockOnCount = 0;

	int incomingMissileCount = 0;
	
	/// <summary>
	/// Resolves HUD children by binding name or path. Any path that Find cannot resolve returns
	/// null, and the SetActive calls below would then throw, so the template hierarchy must contain
	/// every element. Needs controller from Awake for playerNumber.
	/// </summary>
	void SetupTransforms() {
		// Setup telemetry
		telemetryData.Add("airspeed", string.Empty);
		telemetryData.Add("altitude", string.Empty);
		telemetryData.Add("throttle", string.Empty);
		telemetryData.Add("heading", string.Empty);
		telemetryData.Add("scrap", string.Empty);
		telemetryData.Add("tech", string.Empty);
		telemetryData.Add("weapon_shortName", string.Empty);
		telemetryData.Add("weapon_clipSize", string.Empty);
		telemetryData.Add("weapon_ammo", string.Empty);
		telemetryData.Add("weapon_range", string.Empty);
		telemetryData.Add("weapon_upgrade", string.Empty);
		telemetryData.Add("special_clipSize", string.Empty);
		telemetryData.Add("special_name", string.Empty);
		telemetryData.Add("aero_name", string.Empty);

		speed		= template.GetBinding("indicator_speed").transform;
		attitude	= template.GetBinding("indicator_attitude").transform;
		horizon		= template.transform.Find("indicator_horizon");
		throttle	= template.GetBinding("indicator_throttle").transform;
		ceiling		= template.GetBinding("indicator_ceiling").transform;
		stall		= template.transform.Find("indicator_stall");
		incoming	= template.transform.Find("indicator_incoming");
		lockonwarning = template.transform.Find("indicator_lockonwarning");
		diveWarning = template.transform.Find("indicator_divewarning");
		targetDirection = template.transform.Find("indicator_targetDirection");

		hitpoints	= template.GetBinding("bar_hitpoints").transform;
		fuel		= template.GetBinding("bar_fuel").transform;
		cone		= transform.Find("reticle_targettingcone");

		// These paths are relative to the template's parent, not the template itself.
		reload		= template.transform.parent.Find("RightAnchor/WeaponInfo/bar_reload");
		
		special		= template.transform.parent.Find("RightAnchor/special_icon/bar_special");

		weaponIcon	= template.transform.parent.Find("RightAnchor/WeaponInfo/weapon_graphics/mesh").GetComponent<MeshFilter>();

		specialIcon	= template.transform.parent.Find("RightAnchor/special_icon/graphics").GetComponent<MeshFilter>();

		flightAssistReticle = template.transform.Find("reticle_flightassist");
		flightAssistActiveIndicator = template.transform.Find("flightassist_active");

		interactionPrompt = template.transform.Find("interaction_prompt").GetComponent<GUITemplate>();
		interactionImage = interactionPrompt.transform.Find("text/icon");

		// The reward counters stay hidden until OnPlayerKill shows them through ShowTemp.
		scrap_up		= template.GetBindingTarget("scrap_up") as TextMesh;
		tech_up		= template.GetBindingTarget("tech_up") as TextMesh;
		scrap_up.gameObject.SetActive(false);
		tech_up.gameObject.SetActive(false);

		trackCameraIndicator = template.transform.Find("TrackCamera");

		targetArrowTemplate = targetDirection.GetComponent<GUITemplate>();

		compass = template.transform.Find("compass");
		compassMaterial = compass.GetComponent<Renderer>().material;

		stall.gameObject.SetActive(false);
		incoming.gameObject.SetActive(false);
		lockonwarning.gameObject.SetActive(false);
		diveWarning.gameObject.SetActive(false);
		flightAssistReticle.gameObject.SetActive(false);
		flightAssistActiveIndicator.gameObject.SetActive(false);
		interactionPrompt.gameObject.SetActive(false);

		trackCameraIndicator.gameObject.SetActive(false);

		// playerNumber is 1-based, so player 1 reads index 0.
		playerData = GameSettings.Instance.PlayerDatas[controller.playerNumber-1];

		reinforcements = Director.Instance.GetComponent<ReinforcementSpawner>();
	}


	/// <summary>
	/// The FlightController must be on this same object. SetCanvas is subscribed here so that later
	/// canvas swaps by the flight camera reach this HUD.
	/// </summary>
	void Awake () {
		audio	= GetComponent<AudioSource>();

		player = GetComponent<PlayerControls>();
		controller = GetComponent<FlightController>();
		controller.flightCamera.onNewCanvas += SetCanvas;
	
		incomingArrows		= new Dictionary<GuidedMissile, GameObject>();
		incomingDetected	= new Dictionary<GameObject, GameObject>();
	}

	// Use this for initialization
	void Start () {
		// SetupTransforms needs the controller cached in Awake, and it must run before SetPuppet,
		// which uses the template.
		GameSettings.Instance.SetupHUDColor(transform);
		SetupTransforms();
		SetPuppet(puppet);
		Director.Instance.OnPlayerKillEvent += OnPlayerKill;
	}

	/// <summary>
	/// A null puppet disables this component and hides the whole HUD root, so Update stops until a
	/// new puppet is set. Otherwise the aircraft's components are cached; Description is
	/// dereferenced without a check, so it is required. The missile count is reset because earlier
	/// alerts belonged to the previous aircraft.
	/// </summary>
	public void SetPuppet(Transform newPuppet) {
		puppet			= newPuppet;

		if(puppet == null) {
			enabled = false;
			template.transform.parent.gameObject.SetActive(false);
			return;
		}

		enabled = true;
		template.transform.parent.gameObject.SetActive(true);

		airfoil			= puppet.GetComponent<Airfoil>();
		fighter			= puppet.GetComponent<Fighter>();
		destroyable		= puppet.GetComponent<Destroyable>();
		lockOn			= puppet.GetComponent<LockOn>();
		desc			= puppet.GetComponent<Description>();

		aeroName = desc.shortName + Fighter.GetUpgradeSuffix(puppet.gameObject);

		incomingMissileCount = 0;
		if(incoming != null) {
			incoming.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the HUD root instead of destroying it, and destroys the bombsight object.
	/// </summary>
	void OnDestroy() {
		if(template != null) {
			// Since these are static representations, we need to remove these automatically. there won't be multiple HUDs
			// for this session unlike what the editor thinks.
			template.transform.parent.gameObject.SetActive(false);
			
		}

		if(newBombsight != null) {
			Destroy(newBombsight.gameObject);
		}
	}

	/// <summary>
	/// Runs on the flight camera's onNewCanvas event. It finds both reticles on the new canvas,
	/// hides them, and binds the world camera to the lock-on reticle and the canvas so that world
	/// positions project through that camera.
	/// </summary>
	public void SetCanvas(Canvas newCanvas) {
		reticleCanvas = newCanvas;
		Transform bombsight = reticleCanvas.transform.Find("reticle_bombsight");
		lockonReticle = reticleCanvas.transform.Find("reticle_lockon").GetComponent<WorldToScreen>();

		bombsight.gameObject.SetActive(false);
		lockonReticle.gameObject.SetActive(false);

		Camera worldCamera = controller.flightCamera.WorldCamera;
		lockonReticle.activeCamera = worldCamera;
		reticleCanvas.worldCamera = worldCamera;
	}

	/// <summary>
	/// The path is relative to the template; a path that does not resolve is silently ignored.
	/// </summary>
	public void FlickerElement(string path) {
		Transform element = template.transform.Find(path);
		if(element != null) {
			Flicker.DoEffect(element.gameObject, 0.5f, 3.0f);
		}
	}

	float bombsightAltitude = 0;
	ReinforcementSpawner reinforcements;

	PlayerProgress playerData;

	EFlightCameraMode lastFrameMode;
	bool lastFrameTrackTarget;

	void Update() {

		// A destroyed puppet compares equal to null in Unity; routing it through SetPuppet(null)
		// hides the HUD and stops further updates.
		if(puppet == null) {
			SetPuppet(null);
			return;
		}

		if(!template.gameObject.activeInHierarchy) {
			return;
		}

		// The locking enemy was destroyed without sending an end event, so the warning count is
		// stepped down here instead. An end event clears currentEnemyLock itself, so only a
		// destroyed one (null to Unity, not by reference) is counted here, once.
		if(!ReferenceEquals(currentEnemyLock, null) && currentEnemyLock == null && lockOnCount > 0) {
			OnLockOnAlertEnded(null);
		}

		// Both are cleared every frame, and nothing later in this method turns them back on.
		flightAssistReticle.gameObject.SetActive(false);
		flightAssistActiveIndicator.gameObject.SetActive(false);
		

		PlayerPermanentProgress permProgress = GameSettings.Instance.PlayerPermanentData;
		PlayerProgress currentProgress = GameSettings.Instance.PlayerDatas[0];
		int cash = permProgress.cash;
		cash = currentProgress.cash;

		// The int casts truncate toward zero. Throttle is rounded instead, so 0.756 becomes 76 and
		// displays as "76%".
		telemetryData["aero_name"] = aeroName;
		telemetryData["airspeed"] = ((int)(airfoil.airspeed * unitScale)).ToString();
		telemetryData["altitude"] = ((int)(airfoil.transform.position.y * unitScale)).ToString();
		telemetryData["throttle"] = Mathf.RoundToInt(airfoil.throttle * 100) + "%";
		telemetryData["heading"] = ((int)airfoil.transform.eulerAngles.y).ToString();
		UpdateCompass();
		telemetryData["scrap"] = cash.ToString();
		telemetryData["tech"] = permProgress.techPoints.ToString();

		// The float cast keeps the division fractional, so 30 of 120 hit points gives 0.25; the
		// two-argument UpdateBar then clamps the result to 0..1.
		float hpPercent = (float)destroyable.currentHitPoints / destroyable.hitPoints;
		UpdateBar(hitpoints, hpPercent);

		// UpdateData is called before reloadPercent and the other fields are read, so the values
		// are current for this frame.
		if(fighter.currentWeaponInfo != null && fighter.currentWeaponInfo.isValid) {

			fighter.currentWeaponInfo.UpdateData();

			float reloadPercent = fighter.currentWeaponInfo.reloadPercent;
			// A positive reload fraction is drawn as-is; otherwise the bar shows full. The
			// three-argument UpdateBar does not clamp.
			if(reloadPercent > 0) {
				UpdateBar(reload, reloadPercent, Vector3.right);
			} else {
				UpdateBar(reload, 1, Vector3.right);
			}

			telemetryData["weapon_shortName"] = fighter.currentWeaponInfo.shortName;
			telemetryData["weapon_range"] = string.Format("{0} {1}", Localization.Get("range"), fighter.currentWeaponInfo.range);
			telemetryData["weapon_clipSize"] = fighter.currentWeaponInfo.clipSize.ToString();

			string specialName = string.Empty;
			string clipInfo = string.Empty;

			if(fighter.specialInfo != null) {
				specialName = fighter.specialInfo.shortName;

				special.gameObject.SetActive(true);
				specialIcon.transform.parent.gameObject.SetActive(true);

				fighter.specialInfo.UpdateData();
				// The special bar is inverted. A reloadPercent of 0.25 draws 0.75, and a
				// reloadPercent of exactly 0 draws an empty bar, not a full one.
				float specPercent = 1 - fighter.specialInfo.reloadPercent;
				if(specPercent == 1) {
					specPercent = 0;
				}
				UpdateBar(special, specPercent);

				int specCount = fighter.specialInfo.ammo;
				// A negative ammo count shows no text; 3 shows "x3".
				if(specCount >= 0) {
					clipInfo = "x" + specCount;
				} else {
					clipInfo = string.Empty;
				}

				if(fighter.specialInfo.bulletMesh != null && specialIcon != null) {
					specialIcon.sharedMesh = fighter.specialInfo.bulletMesh;
					specialIcon.GetComponent<Renderer>().sharedMaterial = TeamSettings.Instance.teamMaterials[destroyable.team];
				}
			} else {
				special.gameObject.SetActive(false);
				specialIcon.transform.parent.gameObject.SetActive(false);
			}

			telemetryData["special_clipSize"] = clipInfo;
			telemetryData["special_name"] = specialName;

			// Any negative ammo value blanks the ammo text.
			if(fighter.currentWeaponInfo.ammo > -1) {
				telemetryData["weapon_ammo"] = fighter.currentWeaponInfo.ammo.ToString();
			} else {
				telemetryData["weapon_ammo"] = string.Empty;
			}

			if(fighter.currentWeaponInfo.bulletMesh != null && weaponIcon != null) {
				weaponIcon.sharedMesh = fighter.currentWeaponInfo.bulletMesh;
				weaponIcon.GetComponent<Renderer>().sharedMaterial = TeamSettings.Instance.teamMaterials[destroyable.team];
			}

			// Levels of 1 or below show nothing; level 2 shows "Mk 2".
			if(fighter.currentWeaponInfo.upgradeLevel > 1) {
				telemetryData["weapon_upgrade"] = "Mk " + fighter.currentWeaponInfo.upgradeLevel;
			} else {
				telemetryData["weapon_upgrade"] = string.Empty;
			}

			if(fighter.currentWeaponInfo.isBomb) {
				cone.gameObject.SetActive(false);
				newBombsight.gameObject.SetActive(true);

				Rigidbody rigidbody = airfoil.GetComponent<Rigidbody>();
				
				// The prediction uses the target's height only for a ground target while
				// correction is on; otherwise it predicts impact at height 0.
				if(bombsightCorrection && fighter.guidedTargetDestroyable != null && !fighter.guidedTargetDestroyable.isAirTarget) {
					bombsightAltitude = fighter.guidedTarget.position.y;
				} else {
					bombsightAltitude = 0;
				}

				Vector3 landing = Weapon.BombPrediction(airfoil.transform, rigidbody.velocity, bombsightAltitude);

				Debug.DrawLine(landing - Vector3.right, landing + Vector3.right, Color.yellow);
				Debug.DrawLine(landing - Vector3.forward, landing + Vector3.forward, Color.yellow);

				// Adds 400 times recentMotion, times the weapon's drift multiplier, to a base size
				// of 100. With recentMotion 0.5 and multiplier 1 the marker size is 300.
				float landingObjectSize = 100 + (400 * airfoil.recentMotion) * fighter.currentWeaponInfo.recentMotionDriftMultiplier;
	 
				newBombsight.position = landing;
				newBombsight.localScale = Vector3.one * landingObjectSize;
				// Tilts the marker 90 degrees about X and yaws it to match the camera's heading.
				newBombsight.rotation = Quaternion.Euler(90, cam.transform.rotation.eulerAngles.y, 0);
				
				Debug.DrawLine(airfoil.transform.position, landing, Color.yellow);
			} else {
				cone.gameObject.SetActive(true);
				newBombsight.gameObject.SetActive(false);


				// The cone is rebuilt only when the weapon changes. previousWeaponInfo is updated
				// in both branches, so switching from a bomb back to a gun rebuilds the cone.
				if(fighter.currentWeaponInfo != previousWeaponInfo) {
					UpdateTargetingCone(fighter.currentWeaponInfo);
				}
			}

			previousWeaponInfo = fighter.currentWeaponInfo;

		}

		if(template.gameObject.activeSelf) {
			template.OnUpdateGUI(telemetryData);
		}
		
		// The horizon counter-rolls against the camera's roll. Its height is the X euler angle
		// divided by half the field of view, so an angle of 15 with a 60 degree FOV gives 0.5.
		if(horizon.gameObject.active) {
			Camera mainCamera = controller.flightCamera.WorldCamera;
			Vector3 camRotation = mainCamera.transform.rotation.eulerAngles;

			horizon.rotation = Quaternion.Euler(0, 0, -camRotation.z);
			horizon.localPosition = new Vector3(0, camRotation.x / (mainCamera.fieldOfView / 2.0f), 1);
			
		}
		

		// The needles use unclamped local heights. Throttle maps 0..1 to -0.5..0. The ceiling
		// needle sits at -0.25 at ground level, 0 at half the ceiling and 0.25 at the ceiling.
		// Speed runs from -0.25 at stall speed to 0.25 at max speed; with stall 50 and max 250, an
		// airspeed of 150 gives 0. A climb angle of 90 puts the attitude needle at 0.25.
		throttle.localPosition = new Vector3(throttle.localPosition.x, (airfoil.throttle - 1) * 0.5f, 1);
		ceiling.localPosition = new Vector3(ceiling.localPosition.x, (airfoil.transform.position.y / airfoil.ceiling - 0.5f) * 0.5f, 1);
		float speedPercent = (airfoil.airspeed - airfoil.stallAirspeed) / (airfoil.maxSpeed - airfoil.stallAirspeed);
		speed.localPosition = new Vector3(speed.localPosition.x, (speedPercent - 0.5f) * 0.5f, 1 );
		attitude.localPosition = new Vector3(attitude.localPosition.x, airfoil.climbAngle / 180 * 0.5f, 1);

		// The alarm plays only on the frame the indicator turns on, because activeSelf is still
		// false at that point. Both the stall and the dive warnings use diveAlertSound.
		if(airfoil.isStalling) {
			if(!stall.gameObject.activeSelf) {
				audio.PlayOneShot(diveAlertSound);
			}
			
			stall.gameObject.SetActive(true);
		} else {
			if(stall.gameObject.activeSelf) {
				stall.gameObject.SetActive(false);
			}
		}

		if(airfoil.isDiveDanger) {
			if(!diveWarning.gameObject.activeSelf) {
				audio.PlayOneShot(diveAlertSound);
			}
			
			diveWarning.gameObject.SetActive(true);
		} else {
			if(diveWarning.gameObject.activeSelf) {
				diveWarning.gameObject.SetActive(false);
			}
		}

		// The reticle is shown only while a lock is in progress, placed at the fighter position
		// plus lockonVector; in every other case the looping lock-on audio is stopped each frame.
		if(lockonReticle != null) {
			if(fighter != null && fighter.guidedTarget != null) {
				if(lockOn.isLockingOn) {
					lockonReticle.gameObject.SetActive(true);
					lockonReticle.worldPosition = fighter.transform.position + lockOn.lockonVector;
				} else {
					lockonReticle.gameObject.SetActive(false);
					lockOnAudio.Stop();
				}
			} else {
				lockonReticle.gameObject.SetActive(false);
				lockOnAudio.Stop();
			}
		}

		// Directional indicator for target direction
		UpdateDirectionalArrow(targetDirection, fighter.guidedTarget, true);
		// Update target arrow
		if(fighter.guidedTarget != null) {
			float distance = Vector3.Distance(fighter.guidedTarget.position, puppet.position);
			targetArrowTemplate.OnUpdateGUI("Range", ((int)distance).ToString());
			targetArrowTemplate.OnUpdateGUI("Name", fighter.guidedTarget.GetComponent<Description>().shortName);
		}

		// track target indicator
		if(controller.flightCamera.trackTarget && !lastFrameTrackTarget) {
			trackCameraIndicator.gameObject.SetActive(true);
			iTween.Stop(trackCameraIndicator.gameObject);
			iTween.ScaleFrom(trackCameraIndicator.gameObject, Vector3.one * 1.5f, 0.2f);
		} else if(!controller.flightCamera.trackTarget && lastFrameTrackTarget) {
			iTween.Stop(trackCameraIndicator.gameObject);
			trackCameraIndicator.gameObject.SetActive(false);
		}

		lastFrameMode = controller.flightCamera.mode;
		lastFrameTrackTarget = controller.flightCamera.trackTarget;
	}

	/// <summary>
	/// Viewport coordinates span 0..1 and the edges count as inside. A z of zero or less means the
	/// point is at or behind the camera.
	/// </summary>
	public static bool PointInViewport(Camera cam, Vector3 worldPoint) {
		Vector3 screenPoint = cam.WorldToViewportPoint(worldPoint);
			
		if(screenPoint.z <= 0 || screenPoint.x < 0 || screenPoint.x > 1 || screenPoint.y < 0 || screenPoint.y > 1) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Rolls the arrow by the z angle from Utils.GetLocalAnglesTowards. When scaleArrow is set, the
	/// first child's Y scale is InverseLerp over 30..180 of the x angle: 105 gives 0.5, and
	/// anything under 30 gives 0.
	/// </summary>
	void UpdateDirectionalArrow(Transform targetDirection, Transform target, bool scaleArrow = false) {
		if(target != null && !PointInViewport(cam, target.position)) {
			targetDirection.gameObject.SetActive(true);
			Vector3 rotToTarget = Utils.GetLocalAnglesTowards(cam.transform, target.position);
			targetDirection.localRotation = Quaternion.Euler(0, 0, rotToTarget.z);
			if(scaleArrow) {
				float pow = Mathf.InverseLerp(30.0f, 180f, rotToTarget.x);
				targetDirection.GetChild(0).localScale = new Vector3(1, pow, 1);
			}
			
		} else {
			targetDirection.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each alert raises the count, so the warning stays up until every alert has ended.
	/// </summary>
	void OnLockOnAlert(Fighter attacker) {
		currentEnemyLock = attacker.transform;
		lockOnCount++;
		lockonwarning.gameObject.SetActive(true);
		audio.PlayOneShot(missileAlertSound);
	}

	/// <summary>
	/// The count never drops below zero, and the warning hides when it reaches zero. Ends are
	/// counted whichever attacker they name.
	/// </summary>
	void OnLockOnAlertEnded(Fighter attacker) {
		currentEnemyLock = null;
		if(lockOnCount > 0) {
			lockOnCount--;
			if(lockOnCount <= 0) {
				lockonwarning.gameObject.SetActive(false);
			}
		}
	}

	void OnMissileAlert() {
		incomingMissileCount++;

		incoming.gameObject.SetActive(true);

		audio.PlayOneShot(missileAlertSound);
	}

	/// <summary>
	/// The indicator hides once the count is zero or less.
	/// </summary>
	void OnMissileAlertEnded() {
		incomingMissileCount--;

		if(incomingMissileCount <= 0) {
			incoming.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears every pending missile alert at once; landing uses this.
	/// </summary>
	void OnMissileAlertReset() {
		incomingMissileCount = 0;
		incoming.gameObject.SetActive(false);
	}

	/// <summary>
	/// The "repair_rearm" prompt becomes "land" when the Director ends the island on landing. A
	/// positive cost goes on a new line with the icon shown, so a cost of 50 appends "\n50".
	/// </summary>
	void OnDockingAreaEnter(DockingArea area) {
		interactionPrompt.gameObject.SetActive(true);
		string actionName = area.promptText;
		if(actionName == "repair_rearm") {
			if(Director.Instance.EndIslandOnLanding) {
				actionName = "land";
			} else {
				actionName = "repair_rearm";
			}
		}
		
		string promptText = Localization.Get(actionName);

		if(area.cost > 0) {
			promptText += "\n" + area.cost;
			interactionImage.gameObject.SetActive(true);
		} else {
			interactionImage.gameObject.SetActive(false);
		}

		interactionPrompt.OnUpdateGUI("text", promptText );
	}

	void OnDockingAreaExit(DockingArea area) {
		interactionPrompt.gameObject.SetActive(false);
	}

	void OnCantAffordDocking() {
		interactionPrompt.GetComponent<Shake>().DoEffect();
		audio.PlayOneShot(errorSound);
	}

	void OnPlayerIsLanding() {
		OnMissileAlertReset();
	}

	TextMesh scrap_up;
	TextMesh tech_up;

	/// <summary>
	/// Ignores kills by other players' fighters. Each positive reward shows as "+N" for 3 seconds.
	/// </summary>
	public void OnPlayerKill(Fighter player, DamageEvent deathEvent) {
		int playerNumber = player.GetComponentInChildren<FlightController>().playerNumber;
		if(playerNumber != controller.playerNumber) return;

		KillReward reward = deathEvent.victim.GetComponent<KillReward>();
		
		if(reward != null) {
			if(reward.cash > 0) {
				scrap_up.text = "+" + reward.cash;
				ShowTemp(scrap_up.transform, 3.0f);
			}
			if(reward.techPoints > 0) {
				tech_up.text = "+" + reward.techPoints;
				ShowTemp(tech_up.transform, 3.0f);
			}
		}
	}

	void ShowTemp(Transform host, float duration) {
		StartCoroutine(DoShowTemp(host, duration));
	}

	/// <summary>
	/// When the element is already visible, this call ends after one frame and does not extend the
	/// timer. The caller has already updated the text, so the new value still appears, but it hides
	/// on the first call's schedule.
	/// </summary>
	IEnumerator DoShowTemp(Transform host, float duration) {
		// If this is already shown, wait a frame and short curcuit
		if(host.gameObject.activeInHierarchy) {
			yield return null;
			yield break;
		}

		host.gameObject.SetActive(true);
		yield return new WaitForSeconds(duration);
		host.gameObject.SetActive(false);
	}


	GUIText targetRange;
	GUIText targetName;

	/// <summary>
	/// Clamps to 0..1 and always scales along X.
	/// </summary>
	public static void UpdateBar(Transform bar, float percent) {
		percent = Mathf.Clamp01(percent);
		UpdateBar(bar, percent, Vector3.right);
	}

	/// <summary>
	/// Only the sign of each direction component is used, and zero components leave that axis
	/// alone. A direction of (-2,0,0) with percent 0.5 sets an X scale of -0.5, which flips the
	/// bar.
	/// </summary>
	public static void UpdateBar(Transform bar, float percent, Vector3 direction) {
		Vector3 localScale = bar.localScale;
		if(direction.x != 0)
			localScale.x = percent * Mathf.Sign(direction.x);
		if(direction.y != 0)
			localScale.y = percent * Mathf.Sign(direction.y);
		if(direction.z != 0)
			localScale.z = percent * Mathf.Sign(direction.z);
		bar.localScale = localScale;
	}

	void OnDrawGizmos() {
		if(puppet == null) return;
	}

	WeaponDescription previousWeaponInfo;

	#region Interactions
	void UpdateWarnings() {
	}


	Dictionary<GuidedMissile, GameObject> incomingArrows;
	Dictionary<GameObject, GameObject> incomingDetected;

	/// <summary>
	/// Instantiating at the parent's pose and then parenting keeps the clone aligned with its new
	/// parent.
	/// </summary>
	GameObject SpawnArrow(GameObject arrowPrefab, Transform newParent) {
		GameObject newObject = Instantiate(arrowPrefab, newParent.position, newParent.rotation);
		newObject.transform.parent = newParent;
		return newObject;
	}
	#endregion

	/// <summary>
	/// Keys are gathered first because removing entries inside the foreach would break the
	/// enumerator. A key is dropped when its blip is gone or it is no longer in the detected list,
	/// and any surviving blip object is destroyed.
	/// </summary>
	void DestroyBadKeys(List<GameObject> newDetected, Dictionary<GameObject, GameObject> reticleMap) {
		badKeys.Clear();
		foreach(KeyValuePair<GameObject, GameObject> pair in reticleMap) {
			if(pair.Value == null || !newDetected.Contains(pair.Key)) {
				badKeys.Add(pair.Key);
			}
		}

		for(int i = 0; i < badKeys.Count; i++) {
			GameObject key = badKeys[i];
			if(reticleMap[key] != null) {
				Destroy(reticleMap[key]);
			}
			reticleMap.Remove(key);
		}
	}

	/// <summary>
	/// Scrolls the compass texture by camera yaw over 360, minus 0.25: a yaw of 90 gives offset 0
	/// and a yaw of 0 gives -0.25.
	/// </summary>
	void UpdateCompass() {
		float angle = cam.transform.rotation.eulerAngles.y;
		float bend = angle / 360;
		compassMaterial.mainTextureOffset = new Vector2(bend - 0.25f, 0);

		UpdateCompassBlips(player.blipObjects, compassBlipMap);
	}

	/// <summary>
	/// Spawns a blip for each new non-null object, using the target prefab for objects with a
	/// CommandCenter. It then prunes stale entries before positioning, so every remaining value has
	/// a live blip.
	/// </summary>
	void UpdateCompassBlips(List<GameObject> newDetected, Dictionary<GameObject, GameObject> reticleMap) {
		for(int i = 0; i < newDetected.Count; i++) {
			GameObject detectedObject = newDetected[i];
			if(detectedObject != null && !reticleMap.ContainsKey(detectedObject)) {
				GameObject blipObject = compassBlipPrefab;
				if(detectedObject.GetComponent<CommandCenter>() != null) {
					blipObject = compassBlipTargetPrefab;
				}
				reticleMap.Add(detectedObject, SpawnArrow(blipObject, compass));
			}
		}

		DestroyBadKeys(newDetected, reticleMap);

		foreach(KeyValuePair<GameObject, GameObject> pair in reticleMap) {
			if(pair.Key != null && pair.Key.transform != null) {
				UpdateBlip(pair.Key.transform, pair.Value.transform);
			}
		}
	}

	List<GameObject> badKeys = new List<GameObject>();

	/// <summary>
	/// Measures the angle between the camera's horizontal forward and the horizontal direction from
	/// the fighter to the target; the 2D cross product picks the side. The angle is divided by 90
	/// and clamped, so the blip's X runs from -0.5 to 0.5: 45 degrees gives 0.25 in magnitude, and
	/// anything past 90 is pinned to an edge.
	/// </summary>
	void UpdateBlip(Transform target, Transform blip) {
		// Maybe this is too much, and it could just use the angle back to the fighter, but that needs to clamped
		Vector2 planarCam = new Vector2(cam.transform.forward.x, cam.transform.forward.z);
		Vector2 plane = new Vector2(target.position.x, target.position.z);
		
		Vector2 localPlanarFighter = new Vector2(fighter.transform.position.x, fighter.transform.position.z);
		Vector2 diffe = (plane - localPlanarFighter).normalized;
		
		float cross = (diffe.x * planarCam.y) - (diffe.y * planarCam.x);
		float sign = Mathf.Sign(cross);
		float angle = Vector2.Angle(planarCam, diffe);

		float x = Mathf.Clamp(sign * (angle / 90), -1, 1);

		Vector3 localPosition = Vector3.zero;
		localPosition.x = x * 0.5f;
		blip.localPosition = localPosition;
	}

	bool lockedOn = false;

	/// <summary>
	/// Plays the locked sound, stops the locking loop, and pops the reticle's first child in from
	/// 10 times its size over 1 second.
	/// </summary>
	void OnLockOnTarget(Transform enemy) {
		lockedOn = true;

		audio.PlayOneShot(lockedOnSound);
		lockOnAudio.Stop();

		if(lockonReticle != null) {
			Transform reticle = lockonReticle.transform.GetChild(0);
			reticle.gameObject.SetActive(true);
			iTween.ScaleFrom(reticle.gameObject, Vector3.one*10f, 1.0f);
		}
	}

	void OnLockOnTargetBegin(Transform enemy) {
		lockOnAudio.clip = lockingOnLoop;
		lockOnAudio.Play();
	}

	/// <summary>
	/// Stops the tween and resets the scale to 1 before hiding, so the next ScaleFrom starts from
	/// normal size.
	/// </summary>
	void OnLockOnTargetEnded(Transform enemy) {
		lockedOn = false;
		
		if(lockonReticle != null) {
			Transform reticle = lockonReticle.transform.GetChild(0);
			iTween.Stop(reticle.gameObject);
			reticle.localScale = Vector3.one;
			reticle.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The cone sits 9000 units out. A weapon with its own cone prefab replaces the cone with a
	/// fresh instance, pushed 9000 along its local Z. Otherwise the existing cone is recoloured to
	/// the HUD colour and given the weapon's texture. The cone needs at least one child for the
	/// overlay.
	/// </summary>
	void UpdateTargetingCone(WeaponDescription newWeaponInfo) {
		
		float distance = 9000;
		float innerRange = 100;
		float overlayRange = 300;

		if(newWeaponInfo.targetConePrefab != null) {
			Destroy(cone.gameObject);
			GameObject newCone = Instantiate(newWeaponInfo.targetConePrefab, cone.parent.position, cone.parent.rotation);
			newCone.transform.parent = cone.parent;
			cone = newCone.transform;
			cone.Translate(0,0,distance);

		} else {
			cone.gameObject.SetActive(true);
			Renderer coneRenderer = cone.GetComponent<Renderer>();
			coneRenderer.material.color = Utils.HexToColor(GameSettings.options.hudColorHTML);
			if(newWeaponInfo.targetConeTexture != null && coneRenderer.material.mainTexture != newWeaponInfo.targetConeTexture) {
				coneRenderer.material.mainTexture = newWeaponInfo.targetConeTexture;
			}
		}

		Transform overlay = cone.GetChild(0);
		if(overlay != null && newWeaponInfo.outerTargetConeTexture != null) {
			overlay.gameObject.SetActive(true);
			// The offset is 8900, so the overlay's scale is 2 × (100/9000), about 0.022, and it is
			// pulled back to local Z -8900.
			float offset = distance - innerRange;
			overlay.transform.localScale = Vector3.one*2 * (1 - (offset / distance));
			overlay.transform.localPosition = new Vector3(0, 0,-offset);
			overlay.GetComponent<Renderer>().material.mainTexture = newWeaponInfo.outerTargetConeTexture;
		} else {
			overlay.gameObject.SetActive(false);
		}
		// The half-width is tan(targetCone) × 9000, floored at 300 and then doubled. At 2 degrees
		// that gives about 314, so the scale is about 628. At 1 degree it gives about 157, which
		// is floored to 300, so the scale is 600. The depth stays at 1.
		float actualScale = Mathf.Tan(newWeaponInfo.targetCone * Mathf.Deg2Rad) * distance;
		actualScale = Mathf.Max(actualScale, overlayRange);
		Vector3 scale = Vector3.one * 2 * actualScale;
		scale.z = 1;
		cone.localScale = scale;
	}
}
