/*
 * Completes on the first frame the Special button is pressed, as the count is compared with 1.
 */
using UnityEngine;

public class TutorialMission_special : TutorialMissionScript 
{
	int pressed = 0;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
	}
	
	void Update () 
	{
		if (rewiredPlayer.GetButtonDown("Special"))
		{
			pressed++;
		}

		if (pressed >= 1)
		{
			OnTaskCompleted();
		}
	}
}
