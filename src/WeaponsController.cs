/*
 * Turns one player's Rewired input into weapon actions for the Fighter this object is attached to.
 * These actions are firing the selected weapon group, the gun and the special mount, dodging,
 * targeting, and changing weapons either by number buttons or by one button that cycles on a tap
 * and opens a wheel on a hold. SetPuppet attaches the object to a craft and caches its Fighter,
 * LockOn and weapon mounts. Update then reads input every frame and routes selection through
 * SwitchToWeapon and IsWeaponGroupValid, which guard indexes into fighter.weaponInfos.
 * activeWeaponGroup holds the current selection, and the wheel's slot is committed when the button
 * is released or the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Rewired;
using Random = UnityEngine.Random;

public class WeaponsController : MonoBehaviour
{
	public static float deadZone = 0.2f;
	public static bool circularizeInput = true;

	public bool mouseControls {
		get{
			return flightcontroller.mouseControls;
		}

	}

	Vector2 stick = Vector2.zero;

	public Transform puppet;

	public Transform[] weaponGroups;

	public AudioClip targetSound;
	public AudioClip weaponSelectSound;

	public HUDWeaponWheel weaponWheel;

	public Transform gunsight;

	FlightController flightcontroller;
	InteractController interactController;

	Fighter fighter;
	LockOn lockon;

	public event Action<WeaponsController> OnPuppetSet;

	// Awake is called when the script instance is being loaded.
	void Awake ()
	{
		SetPuppet(puppet);
		flightcontroller = GetComponent<FlightController>();
		interactController = GetComponent<InteractController>();
		previousTargets = new List<Destroyable>();
		detectedReticles = new Dictionary<GameObject, Transform>();
		incomingReticles = new Dictionary<GameObject, Transform>();
	}


	int currentWeaponGroupIndex;
	GUIText targetRange;
	GUIText targetName;
	Transform targetReticle;
	Transform invalidReticle;
	int activeWeaponGroup;
	List<Destroyable> previousTargets;
	Dictionary<GameObject, Transform> detectedReticles;
	Dictionary<GameObject, Transform> incomingReticles;
	Transform specialMount;
	float lastDetectionUpdate;
	Rewired.Player player;

	float detectionUpdateRate = 0.2f; // per second
	float damagePerSecondOfShake = 50f;

	public int ActiveWeaponGroup {
		get {
			return activeWeaponGroup;
		}
	}

	void Start ()
	{
		// playerNumber counts from 1, while Rewired player indexes count from 0.
		player = ReInput.players.GetPlayer(flightcontroller.playerNumber-1);
		activeWeaponGroup = 0;
		if(!IsWeaponGroupValid(activeWeaponGroup))
		{
			// If slot 0 is empty, -1 advances the selection to the next filled slot.
			SwitchToWeapon(-1);
		}
	}

	void OnDestroy()
	{
		OnSwitchWeaponEnd();
	}

	float lastSwitchWeaponsPressed;
	const float quickSwitchWindow = 0.2f;
	WeaponDescription gunDesc;

	/// <summary>
	/// Caches the first gun entry in the fighter's weaponInfos, and only searches while no gun is
	/// cached.
	/// </summary>
	void TryFindGun()
	{
		if(gunDesc == null && fighter.weaponInfos != null)
		{
			for(int i=0; i<fighter.weaponInfos.Length; i++)
			{
				WeaponDescription desc = fighter.weaponInfos[i];
				if(desc != null && desc.isGun)
				{
					gunDesc = desc;
					break;
				}
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// A destroyed craft compares equal to null in Unity, so this clears the puppet and
		// disables the component.
		if(puppet == null)
		{
			SetPuppet(null);
			return;
		}
		if(Time.timeScale == 0.0f)
		{
			return;
		}

		// While an interaction is available, all weapon input is ignored for the frame.
		if(interactController != null && interactController.CanInteract)
		{
			return;
		}

		TryFindGun();

		bool doomStyleControls = flightcontroller != null && flightcontroller.doomyControls;
		bool triggerDown = doomStyleControls && flightcontroller.input.GetButton("Throttle");
		// Fire takes priority: the weapon-change button is only read in frames where neither fire
		// input is held.
		if(player.GetButton("Fire") || triggerDown)
		{
			if(!IsWeaponGroupValid(activeWeaponGroup))
			{
				SwitchToWeapon(-1);
			}

			WeaponDescription desc = fighter.weaponInfos[activeWeaponGroup];
			bool canFire = true;
			// With the require-lock-on option set, guided weapons fire only once LockOn reports a
			// lock; unguided weapons always fire.
			if(GameSettings.options.requireLockOn && desc != null && desc.guidanceMethod != GuidanceMethod.None && !lockon.isLockedOn)
			{
				canFire = false;
			}

			if(canFire && desc != null)
			{
				desc.weaponGroupRoot.BroadcastMessage("Fire");
			}
		}
		else if(player.GetButtonDown("ChangeWeapon"))
		{
			// ChangeWeapon is a tap-or-hold button. The press frame records the time, holding for
			// 0.2 s or more shows the wheel, and the release decides the action. Released after
			// 0.1 s it cycles to the next group; released after 0.5 s it commits the wheel's slot.
			lastSwitchWeaponsPressed = Time.time;
		}
		else if(player.GetButton("ChangeWeapon"))
		{
			if(Time.time - lastSwitchWeaponsPressed >= quickSwitchWindow)
			{
				OnSwitchWeapon();
			}
		}
		else if(player.GetButtonUp("ChangeWeapon"))
		{
			if(Time.time - lastSwitchWeaponsPressed <= quickSwitchWindow)
			{
				SwitchToWeapon(-1);
				if(weaponWheel != null)
				{
					weaponWheel.gameObject.SetActive(false);
				}
			}
			else
			{
				OnSwitchWeaponEnd();
			}
		}

		// The gun fires independently of the selected group, and the gunsight is shown only while
		// the gun button is held.
		if(gunDesc != null && player.GetButton("Gun"))
		{
			gunDesc.weaponGroupRoot.BroadcastMessage("Fire");
			gunsight.gameObject.SetActive(true);
		}
		else
		{
			gunsight.gameObject.SetActive(false);
		}

		// Number buttons select groups 0 to 3 directly, and only the first one pressed in a frame
		// counts.
		if(player.GetButtonDown("Weapon1"))
		{
			SwitchToWeapon(0);
		}
		else if(player.GetButtonDown("Weapon2"))
		{
			SwitchToWeapon(1);
		}
		else if(player.GetButtonDown("Weapon3"))
		{
			SwitchToWeapon(2);
		}
		else if(player.GetButtonDown("Weapon4"))
		{
			SwitchToWeapon(3);
		}

		// Target picks the best target of the kind the current weapon guides to (air unless it
		// is a ground weapon); LockOn then locks it for guided weapons.
		if(player.GetButtonDown("Target"))
		{
			bool groundOnly = fighter.currentWeaponInfo != null && fighter.currentWeaponInfo.guidanceAspect == GuidanceAspect.Ground;
			fighter.guidedTarget = fighter.GetBestTarget(groundOnly);
			GetComponent<AudioSource>().PlayOneShot(targetSound);
		}

		if(player.GetButtonDown("Dodge") && fighter.aeroDodge != null)
		{
			fighter.aeroDodge.SendMessage("Fire");
		}

		// Special is unavailable with the throttle-as-trigger scheme. DontRequireReceiver avoids
		// an error when nothing on the mount handles Fire.
		if(player.GetButton("Special") && !doomStyleControls)
		{
			specialMount.BroadcastMessage("Fire", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnFiredBullet(Bullet bullet)
	{
		flightcontroller.flightCamera.recoil = 1.0f;
	}

	/// <summary>
	/// Disabling first stops Update from running before Unity destroys the object at the end of the
	/// frame.
	/// </summary>
	void OnKill()
	{
		enabled = false;
		GameObject.Destroy(gameObject);
	}

	void OnSwitchWeapon()
	{
		if(fighter == null)
		{
			return;
		}
		if(weaponWheel != null)
		{
			weaponWheel.gameObject.SetActive(true);
		}
	}

	void OnSwitchWeaponEnd()
	{
		if(fighter == null)
		{
			return;
		}

		if(weaponWheel != null)
		{
			SwitchToWeapon(weaponWheel.activeSlot-1); // -1 to map 0-4 onto -1-3.
			weaponWheel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A group is usable only when the fighter, its weaponInfos array and that slot's entry all
	/// exist and the index is in range.
	/// </summary>
	bool IsWeaponGroupValid(int groupId)
	{
		if(fighter == null)
		{
			return false;
		}
		if(fighter.weaponInfos == null)
		{
			return false;
		}
		if(groupId >= fighter.weaponInfos.Length || groupId < 0)
		{
			return false;
		}
		if(fighter.weaponInfos[groupId] == null)
		{
			return false;
		}
		return true;
	}

	void SwitchToWeapon(int groupId)
	{
		if (fighter.weaponInfos == null)
			return;
		if(fighter.weaponInfos.Length <= 0)
		{
			return;
		}
		if(groupId == activeWeaponGroup)
		{
			return;
		}

		// -1 means the next usable group after the current one, wrapping to 0. With four slots,
		// active group 3 and slot 0 filled, 4 is invalid, so it steps to 5, wraps to 0 and stops
		// there. The loop runs at most Length + 1 times, after which an all-empty array still
		// fails the check below.
		if(groupId == -1)
		{
			groupId = activeWeaponGroup+1;
			for(int i=0; !IsWeaponGroupValid(groupId) && i<=fighter.weaponInfos.Length; i++)
			{
				groupId++;
				if(groupId >= fighter.weaponInfos.Length)
				{
					groupId = 0;
				}
			}
		}

		if(!IsWeaponGroupValid(groupId))
		{
			return;
		}

		activeWeaponGroup = groupId;

		if(!IsWeaponGroupValid(activeWeaponGroup))
		{
			activeWeaponGroup = 0;
		}

		GuidanceAspect prevTargetAspect = fighter.currentWeaponInfo.guidanceAspect;

		fighter.currentWeaponInfo = fighter.weaponInfos[activeWeaponGroup];

		GuidanceAspect guidedAspect = fighter.currentWeaponInfo.guidanceAspect;
		// The fighter is told about the change by message, and the flight controller updates the
		// target aspect only while a guided target is set.
		fighter.SendMessage("OnSwitchedWeapon", fighter.currentWeaponInfo);
		if(fighter.guidedTarget != null)
		{
			flightcontroller.UpdateTargetAspect(guidedAspect);
		}
		GetComponent<AudioSource>().PlayOneShot(weaponSelectSound);
	}

	/// <summary>
	/// Passing null disables input and forgets the gun. Otherwise this object is parented to the
	/// craft at zero offset, weapon mounts are looked up by child name into four fixed groups, and
	/// the selection resets to group 0. gunDesc is cleared so that TryFindGun rescans the new
	/// fighter's weapons on the next Update.
	/// </summary>
	public void SetPuppet(Transform newPuppet)
	{
		puppet = newPuppet;
		if(puppet == null)
		{
			enabled = false;
			gunDesc = null;
		}
		else
		{
			enabled = true;
			transform.parent = puppet;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;

			fighter = puppet.GetComponent<Fighter>();
			lockon = fighter.GetComponent<LockOn>();
			Destroyable destroyable = puppet.GetComponent<Destroyable>();

			weaponGroups = new Transform[4];
			weaponGroups[0] = puppet.Find("primary");
			weaponGroups[1] = puppet.Find("secondary");
			weaponGroups[2] = puppet.Find("weapongroup_3");
			weaponGroups[3] = puppet.Find("weapongroup_4");
			activeWeaponGroup = 0;
			specialMount = puppet.transform.Find("special");

			GetComponent<Telemetry>().SetPuppet(newPuppet);

			if(OnPuppetSet != null)
			{
				OnPuppetSet(this);
			}
			gunDesc = null;
		}
	}
}
