/*
 * Spawns two target drones beside the player, then completes on the first press of the Target
 * button, whether or not the drones still exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialMission_target : TutorialMissionScript 
{
	public GameObject targetDronePrefab;

	bool targetPressed = false;

	Airfoil playerAirfoil;
	List<Fighter> drones;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
		
		Fighter player = Director.Instance.player;			

		drones = new List<Fighter>();

		// Offsets are added to the player's world position and are not rotated with the player:
		// 500 units toward world -x, 100 up, 100 apart along z.
		Vector3[] positions = new Vector3[]
		{
			new Vector3(-500,100,0),			
			new Vector3(-500,100,100),
		};

		for (int n = 0; n < positions.Length; n ++)
		{
            GameObject droneObj = Instantiate(targetDronePrefab, player.transform.position + positions[n], Quaternion.identity);
            Fighter f = droneObj.GetComponent<Fighter>();

            drones.Add(f);
		}
	}
	

	void Update () 
	{
		if (rewiredPlayer.GetButtonDown("Target"))
		{
			OnTaskCompleted();
		}
	}
}
