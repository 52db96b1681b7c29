using UnityEngine;

public class TutorialMission_weapon : TutorialMissionScript 
{
	// Must select this to complete the opers
	public string chosenWeaponName = "RKT";

	// Cached values
	Fighter player;
	WeaponDescription firstWeapon;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();

		player = Director.Instance.player;
		firstWeapon = player.currentWeaponInfo;
	}

	void Update () 
	{
		// If we are switching to the chosen weapon, we're done.
		if (player.currentWeaponInfo.shortName == this.chosenWeaponName)
		{
			OnTaskCompleted();
		}
	}
}
