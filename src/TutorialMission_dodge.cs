using UnityEngine;

public class TutorialMission_dodge : TutorialMissionScript 
{
	FlightController controller;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
		controller = Director.Instance.players[0].GetComponentInChildren<FlightController>();
	}
	
	// Update is called once per frame
	void Update () 
	{
        //See if the player shifted right or left while dodging
        Vector2 stick = controller.GetCurrentStick();
        if (rewiredPlayer.GetButtonDown("Dodge"))
        {
            // Needs a nonzero stick or yaw on the same frame that Dodge is pressed; a dodge with
            // both at zero does not count.
            if (stick.x != 0 || rewiredPlayer.GetAxis("Yaw") != 0)
            {
                OnTaskCompleted();
            }

        }
	}
}
