using UnityEngine;

public class TutorialMissionScript : MonoBehaviour 
{
	public Transform dialogBox;

	MissionDirector mission;
	TweenText tweenText;

    protected Rewired.Player rewiredPlayer;

    //This prevents the tutorial from booting if you have 0 saved progress, since a bunch
    //of this garbage runs in Awake.
	void Awake()
	{
        // Each task stays disabled, with no Update, until the director hands it a mission.
        enabled = false;
	}

    void Start()
    {
        rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);
    }

	void OnSetMission(MissionDirector newMission)
	{
		mission = newMission;
		
		// Needs Director.Instance to carry a TweenText, or the next line fails.
		tweenText = Director.Instance.GetComponent<TweenText>();

        tweenText.PrintCustom(dialogBox);

        enabled = true;
    }

    // Override this in your own implementation
    protected virtual void OnTaskBegin()
	{
		// Enable our processing
		enabled = true;
	}

    // We've done it, ace; call us back when we're done
    protected void OnTaskCompleted()
	{
		tweenText.HideCustom(dialogBox);

		mission.SendMessage("OnTaskCompleted", this);
		// Only this component is removed, so each task runs once per object.
		Destroy(this);
	}

}
