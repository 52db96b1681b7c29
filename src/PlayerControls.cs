/// <summary>
///  Contains logic for how the player flies around, dies, etc.
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class PlayerControls : MonoBehaviour {

    // Input controls
    private FlightController controls;

    public int playerNumber = 1;

    // Minimap
    public Transform pausedScreen;
    public Transform minimapRoot;
    public List<GameObject> baseObjects = new List<GameObject>();
    /// <summary>
    /// blipObjects holds the CommandCenters to highlight. UpdateMissionTargets fills it, and Update
    /// prunes it every frame.
    /// </summary>
    public List<GameObject> blipObjects = new List<GameObject>();

    // Wingmen
    public Fighter[] wingmen;


	void Start ()
    {
        // Hides the pause screen at start and caches the FlightController used for input.
        pausedScreen.gameObject.SetActive(false);
        controls = GetComponent<FlightController>();

        // Target the carriers on the map
        Transform carrier = Director.Instance.Carrier;
        // Without a carrier, baseObjects stays as set in the inspector.
        if (carrier != null)
        {
            baseObjects.Add(Director.Instance.Carrier.gameObject);
        }

        
        // Runs 0.1 s later, so any CommandCenter present by then is collected.
        Invoke("UpdateMissionTargets", 0.1f);
    }

    // Lets the (unfinished) minimap know what to highlight.
    public void UpdateMissionTargets()
    {
        // The list is rebuilt from scratch, so repeated calls don't duplicate entries.
        blipObjects.Clear();
        CommandCenter[] centers = FindObjectsOfType<CommandCenter>();
        for (int i = 0; i < centers.Length; ++i)
        {
            blipObjects.Add(centers[i].gameObject);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            if(minimapRoot.gameObject.activeSelf)
            {
                OnEnableMap(false);
            }
            else
            {
                OnEnableMap(true);
            }
        }

        if (Input.GetKeyDown(KeyCode.F1))
        {
            // Null entries in wingmen are skipped. Each live wingman gets the follow command with
            // this object's root transform as its argument.
            foreach(Fighter wingman in wingmen)
            {
                if(wingman != null)
                {
                    Debug.Log("Command: Follow");
                    wingman.gameObject.BroadcastMessage("OnAICommandFollow", transform.root);
                }
            }

            // DIALOG TEST
            Director.Instance.transform.Find("DialogBox").GetComponent<TweenText>().PrintDialog("PORKINS: I got yer wing, boss.", 2.0f);
        }
        else if(Input.GetKeyDown(KeyCode.F2))
        {
            foreach (Fighter wingman in wingmen)
            {
                if (wingman != null)
                {
                    Debug.Log("Command: Attack");
                    wingman.gameObject.BroadcastMessage("OnAICommandAttack");
                }
            }

            // DIALOG TEST
            Director.Instance.transform.Find("DialogBox").GetComponent<TweenText>().PrintDialog("PORKINS: Let's vape em!", 2.0f);
        }


        // Drops blips whose object is destroyed or no longer has a CommandCenter. The index steps
        // back after RemoveAt so the item shifted into slot i is checked too.
        for (int i = 0; i < this.blipObjects.Count; i++)
        {
            if (this.blipObjects[i] == null || this.blipObjects[i].GetComponent<CommandCenter>() == null)
            {
                this.blipObjects.RemoveAt(i);
                i--;
            }
        }
    }

    void OnPauseGame(bool paused)
    {
        // Pausing sets timeScale to 0 and GameTime.isPaused together. Unpausing always restores
        // timeScale to 1, not to any earlier value.
        if(paused)
        {
            pausedScreen.gameObject.SetActive(true);
            Time.timeScale = 0;
            GameTime.isPaused = true;
        }
        else
        {
            pausedScreen.gameObject.SetActive(false);
            Time.timeScale = 1;
            GameTime.isPaused = false;
        }
    }

    void OnEnableMap(bool show)
    {
        minimapRoot.gameObject.SetActive(show);
    }

}
