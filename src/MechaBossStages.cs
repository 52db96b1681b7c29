/*
 * Runs the boss fight as a sequence of stages held in currentStage: Shroud, then Arms, then
 * Jumpjet, then Win. Each stage hands off to the next through a kill event, an Update poll of the
 * arm array, or the mover's OnLaunchComplete event, with Invoke and coroutine delays pacing the
 * transitions.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class MechaBossStages : MonoBehaviour
{
	private void Awake()
	{
		this.mechaRoot.gameObject.SetActive(false);
		this.mechaShroudTransform = this.mechaShroud.transform;
	}

	private void Start()
	{
		this.OnBossBegin();
	}

	private void OnBossBegin()
	{
		this.mechaCore.gameObject.SetActive(false);
		this.currentStage = MechaBossStage.Shroud;
		this.mechaShroud.OnDestroyableKilled += this.OnShroudKilled;
		// The flak turret stays inert until the launch finishes, when OnLaunchComplete turns it
		// back on.
		this.flakTurretDestroyable.enabled = false;
		this.flakTurretAI.enabled = false;
	}

	private void OnShroudKilled(Destroyable deadGuy)
	{
		this.currentStage = MechaBossStage.Arms;
		Debug.Log("Boss stage: " + this.currentStage);
		this.mechaRoot.gameObject.SetActive(true);
		// Unsubscribing keeps a second kill event from running this stage change again.
		this.mechaShroud.OnDestroyableKilled -= this.OnShroudKilled;
		Director.Instance.whiteIn.OnTransitionOut();
		// Timeline from the shroud's death: the shroud is removed at 1.5 s, the mecha's AITower
		// checks for a target at 2.5 s, and the broadcast to it and its children follows at 3.5 s.
		base.Invoke("RemoveShroud", 1.5f);
		this.mechaAI.Invoke("CheckForTarget", 2.5f);
		base.Invoke("EnableArms", 3.5f);
	}

	private void RemoveShroud()
	{
		this.mechaAudio.PlayOneShot(this.roar);
		Director.Instance.whiteIn.OnTransitionIn();
		UnityEngine.Object.Destroy(this.mechaShroudTransform.gameObject);
	}

	private void EnableArms()
	{
		this.mechaAI.BroadcastMessage("CheckForTarget");
	}

	private void OnArmsKilled()
	{
		this.currentStage = MechaBossStage.Jumpjet;
		Debug.Log("Boss stage: " + this.currentStage);
		base.StartCoroutine(this.DoJumpjetTransition());
	}

	private void OnLaunchComplete()
	{
		this.mechaCore.OnDestroyableKilled += this.OnBossKilled;
		this.mechaCore.gameObject.SetActive(true);
		this.flakTurretDestroyable.enabled = true;
		this.flakTurretAI.enabled = true;
	}

	private IEnumerator DoJumpjetTransition()
	{
		AITower turret = this.mechaRoot.GetComponentInChildren<AITower>();
		iTween.RotateTo(turret.gameObject, this.mechaRoot.rotation.eulerAngles, 3f);
		// Only the AITower component is removed; the rotation tween runs on its GameObject, which
		// stays.
		UnityEngine.Object.Destroy(turret);
		this.jumpjetAnim.Play();
		this.mechaAudio.PlayOneShot(this.roarPissed);
		yield return new WaitForSeconds(3f);
		this.mecha.OnLaunchComplete += this.OnLaunchComplete;
		this.mecha.Launch();
		yield break;
	}

	private void OnBossKilled(Destroyable deadGuy)
	{
		this.mechaAudio.PlayOneShot(this.roarPissed);
		this.mecha.ToggleJumpJets(true);
		this.mecha.enabled = false;
		this.currentStage = MechaBossStage.Win;
		Debug.Log("Boss stage: " + this.currentStage);
		this.gameRules.OnIslandEnded();
	}

	private void Update()
	{
		if (Application.isEditor && Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.B))
		{
			this.NextStage();
		}
		if (this.currentStage == MechaBossStage.Arms)
		{
			bool allArmsDead = true;
			// Destroyed arms compare equal to null in Unity, so the stage ends when every slot
			// reads null, and an empty array ends it at once. Leaving the Arms stage stops this
			// poll, so OnArmsKilled runs once.
			for (int i = 0; i < this.mechaArms.Length; i++)
			{
				if (this.mechaArms[i] != null)
				{
					allArmsDead = false;
					break;
				}
			}
			if (allArmsDead)
			{
				this.OnArmsKilled();
			}
		}
	}

	public EndBossGameRules gameRules;

	public Destroyable mechaShroud;

	private Transform mechaShroudTransform;

	public Destroyable mechaCore;

	public Transform mechaRoot;

	public MechaMover mecha;

	public AITower mechaAI;

	public Destroyable[] mechaArms;

	public Destroyable flakTurretDestroyable;

	public AITower flakTurretAI;

	public Animation jumpjetAnim;

	public MechaBossStage currentStage = MechaBossStage.Shroud;

	[Header("Audio")]
	public AudioSource mechaAudio;

	public AudioClip roar;

	public AudioClip roarPissed;
}
