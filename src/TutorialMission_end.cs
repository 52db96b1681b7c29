using UnityEngine;

public class TutorialMission_end : TutorialMissionScript 
{
	// Requires a collider with OnCollider behaviour to notify us the player is touching
	// it (could probably use linecast upon samples)
	public Collider landingTrigger;

	Fighter player;
	WeaponDescription firstWeapon;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
		
		player = Director.Instance.player;

		// Show our little goal landing area
		landingTrigger.enabled = true;

        // The mission is marked complete as soon as this task begins, before the player lands.
        MissionDirector.Instance.missionComplete = true;
	}
	

    void Update () 
	{
		// Wait for the player to land
		if (player.isLanding)
		{
            // Complete the tutorial progress flag, and complete the tutorial regardless of the task number
            //(This means if you figure out how to jump to the end, you never have to play the tutorial again.)
            PlayerPermanentProgress progress = GameSettings.Instance.PlayerPermanentData;
            // The tutorial is marked complete whatever the saved task index is.
            progress.SetTutorialComplete();

            // Runs before OnTaskCompleted, because that call destroys this component.
            PlayerProgress.ResetAllPlayers();
            // The fresh progress is the tutorial's island 0 again (Director.Start), so ending the
            // island counts it up to the first one.
            GameSettings.GetProgress(1).islandNum = 0;
            OnTaskCompleted();
		}
	}	
}
