using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionDirector : MonoBehaviour 
{
	
	public List<MonoBehaviour> missionScripts;
	public int currentTaskIndex;

	public bool missionComplete; // Set at the end of the "end" script

    private static MissionDirector singleton;
    public static MissionDirector Instance
    {
        get
        {
            return singleton;
        }
    }
	public float taskInterimTime = 1f; // short delay when you complete a task, before the next one begins

	void Awake()
	{
        // The last MissionDirector to wake wins; a second one in the scene replaces the first.
        singleton = this;
		AwakeContinued();
	}

	void AwakeContinued()
	{
	}

	// Use this for initialization
	void Start () 
	{
        // Resumes from the saved task. The saved index must be below missionScripts.Count, or
        // OnBeginMission indexes out of range.
        currentTaskIndex = GameSettings.Instance.PlayerPermanentData.tutorialCurrentTaskIndex;			
	}

	public void OnBeginMission()
	{
		OnTaskBegin(missionScripts[currentTaskIndex]);
	}

	public void OnMissionCompleted()
	{
		Debug.Log("MISSION: mission complete!");
        missionComplete = true;
	}

	/// <summary>
	/// Runs as a coroutine. The index advances only after the delay, so the log and the save use
	/// the finished task's number until then.
	/// </summary>
	public IEnumerator OnTaskCompleted(MonoBehaviour missionScript)
	{
		Debug.Log("MISSION: task " + currentTaskIndex.ToString() + " completed! : " + missionScript.ToString());

		// Give a moment for the last line of text to be read
		yield return new WaitForSeconds(taskInterimTime);

		currentTaskIndex++;

		// Don't go beyond the last 
		if (currentTaskIndex >= missionScripts.Count)
		{
            PlayerPermanentProgress progress = GameSettings.Instance.PlayerPermanentData;
            // Finishing the last task saves index 0, so the next run starts from the first task.
            progress.tutorialCurrentTaskIndex = 0;
            progress.Save();

			OnMissionCompleted();
			yield break; // no further processing
		} else {
            PlayerPermanentProgress progress = GameSettings.Instance.PlayerPermanentData;
            progress.tutorialCurrentTaskIndex = currentTaskIndex;
            progress.Save();
        }

		// Move onto the next!
		OnTaskBegin(missionScripts[currentTaskIndex]);
	}

	public void OnTaskBegin(MonoBehaviour missionScript)
	{
		// Send a message back, informing the module that it has just begun, so it can
		// setup fail or success conditions of its own.
		Debug.Log("MISSION: beginning task " + currentTaskIndex.ToString() + " : " + missionScript.ToString());
		// OnSetMission must reach the script before OnTaskBegin, because it sets up the director
		// and dialog that the task uses.
		missionScript.SendMessage("OnSetMission", this);
		missionScript.SendMessage("OnTaskBegin");
	}



}
