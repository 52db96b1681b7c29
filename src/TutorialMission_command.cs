using UnityEngine;

public class TutorialMission_command : TutorialMissionScript 
{
	public CommandCenter cc;

	// Cached values
	Destroyable ccDestroyable;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();

		// Assign us to red, so he can shoot at us
		if (cc != null)
		{
			// The command center's parent is switched on here, so it can stay hidden until this
			// task starts.
			cc.transform.parent.gameObject.SetActive(true);

			ccDestroyable = cc.GetComponent<Destroyable>();
			ccDestroyable.team = DamageSource.EnemyTeam;
		} else {
			OnTaskCompleted();
		}
	}

	void Update () 
	{
		// If the CC is dead, we've done our job.
		if (ccDestroyable == null || ccDestroyable.currentHitPoints <= 0)
		{
			OnTaskCompleted();
		}
	}
}
