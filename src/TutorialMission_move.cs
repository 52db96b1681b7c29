/*
 * Completes once the player's airfoil has climbed and dived past 10 degrees and banked past 20
 * degrees each way; the flags latch, so the four need not happen together.
 */
using UnityEngine;

public class TutorialMission_move : TutorialMissionScript 
{
	bool upComplete = false;
	bool downComplete = false;
	bool leftComplete = false;
	bool rightComplete = false;

	Airfoil playerAirfoil;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
		playerAirfoil = Director.Instance.player.GetComponent<Airfoil>();
	}

	void Update () 
	{
		// Look for up
		if (playerAirfoil.climbAngle > 10f)
		{
			upComplete = true;
		}

		if (playerAirfoil.climbAngle < -10f)
		{
			downComplete = true;
		}

		// Look for banking both ways
		if (playerAirfoil.bankAngle < -20f)
		{
			leftComplete = true;
		}

		if (playerAirfoil.bankAngle > 20f)
		{
			rightComplete = true;
		}

		// Done!
		if (upComplete && downComplete && leftComplete && rightComplete)
		{
			OnTaskCompleted();
		}
	}
}
