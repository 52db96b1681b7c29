/*
 * Completes once the TrackTarget button has been pressed twice, counted across frames.
 */
using UnityEngine;

public class TutorialMission_focus : TutorialMissionScript 
{
	int trackPressed = 0;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
	}
	
	void Update () 
	{
		if (rewiredPlayer.GetButtonDown("TrackTarget"))
		{
			trackPressed++;
		}

		if (trackPressed >= 2)
		{
			OnTaskCompleted();
		}
	}
}
