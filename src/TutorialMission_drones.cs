using UnityEngine;

public class TutorialMission_drones : TutorialMissionScript 
{
	int playerTeam = DamageSource.PlayerTeam;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();

		// Ascertain player team
		Fighter f = Director.Instance.player;
		// Read at the start of each task so the drone check compares against the player's current
		// team.
		playerTeam = f.GetComponent<Destroyable>().team;
	}

	void Update()
	{
		// Is there a drone that's not our team that's alive? If so, keep looking...
		bool any = false;
		foreach (Destroyable d in Director.Instance.targets)
		{
			// Only live non-player targets that have an Airfoil count as drones; ground targets
			// are ignored.
			if (d.currentHitPoints > 0 && d.team != playerTeam && d.GetComponent<Airfoil>() != null)
			{
				any = true;
				break;
			}
		}

		if (!any) OnTaskCompleted();
	}
}
