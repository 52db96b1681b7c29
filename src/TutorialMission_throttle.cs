/*
 * Completes once the player's throttle has reached at least maxThrottle and also at most
 * minThrottle, in either order; with the defaults, that means 0.9 or more and 0.6 or less.
 */
using UnityEngine;

public class TutorialMission_throttle : TutorialMissionScript 
{
	public float maxThrottle = 0.9f;
	public float minThrottle = 0.6f;

	bool upComplete = false;
	bool downComplete = false;

	Airfoil playerAirfoil;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
		playerAirfoil = Director.Instance.player.GetComponent<Airfoil>();
	}

	void Update () 
	{
		// Look for up
		if (playerAirfoil.throttle >= maxThrottle)
		{
			upComplete = true;
		}

		if (playerAirfoil.throttle <= minThrottle)
		{
			downComplete = true;
		}

		// Done!
		if (upComplete && downComplete)
		{
			OnTaskCompleted();
		}
	}
}
