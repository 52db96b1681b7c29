using System;
using Rewired;
using UnityEngine;

/// <summary>
/// A player's camera rig (the parent of the camera). It follows the puppet aircraft in the
/// current EFlightCameraMode, shakes on hits and recoil, announces its reticle canvas, and
/// takes the player's ChangeCamera and TrackTarget presses.
/// </summary>
public class FlightCamera : MonoBehaviour
{
	public EFlightCameraMode mode;
	public bool trackTarget;
	public float recoil;
	/// <summary>
	/// Shake and recoil fade by this much per second.
	/// </summary>
	public float shakeDecay = 2f;
	public ParticleSystem goFastParticles;
	public ParticleSystem goFastReverseParticles;
	/// <summary>
	/// The HUD objects ForceToggleGUI hides and shows.
	/// </summary>
	public Transform[] guiRoots;
	/// <summary>
	/// The canvas of the reticles, handed to onNewCanvas listeners at Start.
	/// </summary>
	public Canvas reticleCanvas;

	public event Action<Canvas> onNewCanvas;

	Transform puppet;
	Transform launchPosition;
	float shake;
	bool guiHidden;
	int playerNumber;
	Vector3 flyBySpot;
	bool hasFlyBySpot;
	float orbitAngle;

	/// <summary>
	/// How far behind and above the puppet the chase modes ride.
	/// </summary>
	const float chaseDistance = 12f;
	const float chaseHeight = 3f;

	/// <summary>
	/// The aircraft being followed.
	/// </summary>
	public Transform Puppet {
		get { return puppet; }
	}

	public Camera WorldCamera {
		get { return GetComponentInChildren<Camera>(); }
	}

	void Start()
	{
		playerNumber = HackMenuPlayer.GetPlayerNumber(transform);
		if (reticleCanvas != null) {
			reticleCanvas.worldCamera = WorldCamera;
			if (onNewCanvas != null) {
				onNewCanvas(reticleCanvas);
			}
		}
	}

	public void SetPuppet(Transform puppet)
	{
		this.puppet = puppet;
	}

	public void SwitchCameraMode(EFlightCameraMode mode)
	{
		this.mode = mode;
		hasFlyBySpot = false;
	}

	/// <summary>
	/// Where the camera frames a launch from (the aircraft's launch spot).
	/// </summary>
	public void SetLaunchPosition(Transform t)
	{
		launchPosition = t;
		hasFlyBySpot = false;
	}

	public void Shake(float amount)
	{
		shake = Mathf.Max(shake, amount);
	}

	public void ForceToggleGUI()
	{
		guiHidden = !guiHidden;
		foreach (Transform root in guiRoots) {
			if (root != null) {
				root.gameObject.SetActive(!guiHidden);
			}
		}
	}

	void Update()
	{
		if (!ReInput.isReady || playerNumber < 1 || playerNumber > ReInput.players.playerCount) {
			return;
		}
		Player input = ReInput.players.GetPlayer(playerNumber - 1);
		if (input.GetButtonDown("TrackTarget")) {
			trackTarget = !trackTarget;
		}
		if (input.GetButtonDown("ChangeCamera")) {
			EFlightCameraMode next = mode;
			do {
				next = (EFlightCameraMode)(((int)next + 1) % (int)EFlightCameraMode.Max);
			} while (next == EFlightCameraMode.FlyBy || next == EFlightCameraMode.TrackTarget);
			SwitchCameraMode(next);
			GameSettings.GetSettings(playerNumber).preferredCameraMode = next;
		}
	}

	void LateUpdate()
	{
		shake = Mathf.MoveTowards(shake, 0f, shakeDecay * Time.deltaTime);
		recoil = Mathf.MoveTowards(recoil, 0f, shakeDecay * Time.deltaTime);
		if (puppet != null) {
			FollowPuppet();
		}
	}

	/// <summary>
	/// Places the rig for the current mode around the puppet (or the launch spot), with shake,
	/// recoil and target tracking.
	/// </summary>
	void FollowPuppet()
	{
		Vector3 position;
		Quaternion rotation;
		switch (mode) {
		case EFlightCameraMode.FlyBy:
			// Held at a spot ahead of and beside the launch spot (or the puppet), turned to the
			// puppet; a new spot once the puppet is far from it.
			if (!hasFlyBySpot || Vector3.Distance(flyBySpot, puppet.position) > 200f) {
				Transform from = launchPosition != null && !hasFlyBySpot ? launchPosition : puppet;
				flyBySpot = from.TransformPoint(new Vector3(15f, 5f, 60f));
				hasFlyBySpot = true;
			}
			position = flyBySpot;
			rotation = Quaternion.LookRotation(puppet.position - position);
			break;
		case EFlightCameraMode.Orbit:
			orbitAngle += 30f * Time.deltaTime;
			rotation = Quaternion.Euler(15f, orbitAngle, 0f);
			position = puppet.position - rotation * Vector3.forward * chaseDistance * 2f;
			break;
		case EFlightCameraMode.Cockpit:
			rotation = puppet.rotation;
			position = puppet.TransformPoint(new Vector3(0f, 1f, 1f));
			break;
		case EFlightCameraMode.Wing:
			rotation = puppet.rotation;
			position = puppet.TransformPoint(new Vector3(5f, 0.5f, -1f));
			break;
		case EFlightCameraMode.FlightAssist:
			// A chase that keeps the horizon level: it follows the heading only.
			rotation = Quaternion.Euler(0f, puppet.eulerAngles.y, 0f);
			position = puppet.position + rotation * new Vector3(0f, chaseHeight, -chaseDistance);
			break;
		default:
			rotation = puppet.rotation;
			position = puppet.TransformPoint(new Vector3(0f, chaseHeight, -chaseDistance));
			break;
		}

		// Tracking the target: behind the puppet on the line from the target, looking past it.
		Fighter fighter = puppet.GetComponent<Fighter>();
		Transform target = fighter != null ? fighter.guidedTarget : null;
		if (target != null && mode != EFlightCameraMode.FlyBy && (trackTarget || mode == EFlightCameraMode.TrackTarget)) {
			position = puppet.position + (puppet.position - target.position).normalized * chaseDistance + Vector3.up * chaseHeight;
			rotation = Quaternion.LookRotation(target.position - position);
		}

		if (shake > 0f) {
			position += UnityEngine.Random.insideUnitSphere * shake;
		}
		transform.position = position - rotation * Vector3.forward * recoil;
		transform.rotation = rotation;
	}
}
