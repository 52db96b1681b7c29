/*
 * Spawns one target drone offset from the player and completes once its Fighter reference reads
 * null; a prefab with no Fighter completes on the first Update.
 */
using UnityEngine;

public class TutorialMission_shoot : TutorialMissionScript 
{
	public GameObject targetDronePrefab;
	
	Airfoil playerAirfoil;
    Fighter targetDrone;


	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
		
		Fighter player = Director.Instance.player;			

        GameObject droneObj = Instantiate(targetDronePrefab, player.transform.position + new Vector3(0,100,400), Quaternion.identity);
        targetDrone = droneObj.GetComponent<Fighter>();
	}
	

	void Update () 
	{
        if (targetDrone == null)
        {
            base.OnTaskCompleted();
        }
	}
}
