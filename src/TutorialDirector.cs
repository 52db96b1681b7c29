/*
 * Runs the tutorial's start. It waits for the flight-assist choice (or skips it), then removes the
 * choice canvas, launches player 0 and starts the game and mission. Instance is set in Awake, so
 * the most recently awakened director is the one returned.
 */
using UnityEngine;
using System.Collections;

public class TutorialDirector : MonoBehaviour
{
    public bool skipAssistedFlight;
    public RectTransform assistedFlightCanvas;

    public Transform spawnPoint;

    public Loadout loadout;
    public CommandCenter commandCenter;

    private static TutorialDirector singleton;

    void Awake()
    {
        singleton = this;

        AwakeContinued();
    }

    public static TutorialDirector Instance
    {
        get
        {
            return singleton;
        }
    }

    void AwakeContinued()
    {
    }

    void Start()
    {
        // Skipping forces flight assist off and marks the choice as made. The start is then
        // deferred 0.1 seconds through Invoke by name.
        if (skipAssistedFlight)
        {
            GameSettings.options.flightAssist = false;
            GameSettings.options.Save();

            GameSettings.Instance.PlayerPermanentData.flightAssistChosen = true;
            GameSettings.Instance.PlayerPermanentData.Save();

            Invoke("StartTutorial", 0.1f);
        }
        else if (GameSettings.Instance.PlayerPermanentData.flightAssistChosen)
        {
            StartTutorial();
        }
    }

    /// <summary>
    /// Saves the choice both as the flight-assist option and as the permanent "chosen" flag, so
    /// later tutorial loads start at once. The tutorial then starts after the canvas slide.
    /// </summary>
    public void SetAssistedFlight(bool enabled)
    {
        GameSettings.options.flightAssist = enabled;
        GameSettings.options.Save();

        GameSettings.Instance.PlayerPermanentData.flightAssistChosen = true;
        GameSettings.Instance.PlayerPermanentData.Save();

        StartCoroutine(DelayedStart());
    }

    IEnumerator DelayedStart()
    {
        // animation
        iTween.MoveBy(assistedFlightCanvas.GetChild(0).gameObject, (Vector3.right * 1500), 1f);

        yield return new WaitForSeconds(1f);

        StartTutorial();
    }

    /// <summary>
    /// Destroys the choice canvas on every path, then launches player 0 with this loadout at
    /// spawnPoint. The mission begins 5 seconds later, and only if a MissionDirector exists.
    /// </summary>
    public void StartTutorial()
    {
        Destroy(assistedFlightCanvas.gameObject);

        Director.Instance.OnLaunchPlayer(Director.Instance.playerControls[0], loadout, spawnPoint);

        Director.Instance.OnBeginGame();

        if (MissionDirector.Instance != null)
        {
            MissionDirector.Instance.Invoke("OnBeginMission", 5f);
        }
    }

    // Unused
    void HideCommandCenter()
    {
        commandCenter = FindObjectOfType<CommandCenter>();
        commandCenter.GetComponent<Destroyable>().team = DamageSource.PlayerTeam;
        commandCenter.gameObject.SetActive(false);
    }

}
