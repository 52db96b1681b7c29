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
	}

	/// <summary>
	/// Where the camera frames a launch from (the aircraft's launch spot).
	/// </summary>
	public void SetLaunchPosition(Transform t)
	{
		launchPosition = t;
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
		throw new NotImplementedException();
	}
}
