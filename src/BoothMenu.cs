/*
 * Runs a booth menu of fixed demo runs. Each Play_ method writes a preset island number, a
 * generated mission and upgrade levels into the first player's progress, saves it, picks a loadout
 * and then starts a level through the title menu after a one-second fade. Play_Main and the M key
 * instead hide the booth-only objects and hand control to the title menu's main screen. The fields
 * levelName and difficultyLevel are shared state: each Play_ method sets them before ChooseLoadout
 * and BeginGame read them, so that order must be kept.
 */
using UnityEngine;

public class BoothMenu : MonoBehaviour
{
    public TitleMenu titleMenu;

    /// <summary>
    /// Objects shown only while the booth is active; Start turns them on and Play_Main turns them
    /// off.
    /// </summary>
    public Transform[] boothOnlyStuff;

    public Loadout[] loadouts;

    public EnvironmentSettings[] environments;

    /// <summary>
    /// Level that StartCurrentGameMode loads; Play_Blue, Play_Arid, Play_Snow and Play_Shmup each
    /// overwrite it before calling BeginGame.
    /// </summary>
    string levelName = "island_blue";
    /// <summary>
    /// Upgrade level that ChooseLoadout gives the chosen loadout, so it must be set before
    /// ChooseLoadout is called.
    /// </summary>
    int difficultyLevel = 1;

    void Start()
    {
        for (int i = 0; i < boothOnlyStuff.Length; i++)
        {
            boothOnlyStuff[i].gameObject.SetActive(true);
        }
        // Reset here because Play_Blue is the only path that sets it to true.
        GameSettings.disableStalling = false;
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            Play_Main();
        }
    }

    PlayerProgress GetPlayerData()
    {
        // Every Play_ method writes its preset into this first entry and saves it with Save(1).
        return GameSettings.Instance.PlayerDatas[0];
    }

    public void Play_Blue()
    {
        levelName = "island_1_blue";
        PlayerProgress data = GetPlayerData();
        data.islandNum = 1;
        data.currentMission = MissionDescription.Generate(3, false, false);
        data.Save(1);

        difficultyLevel = 1;

        // ChooseLoadout(0) reads difficultyLevel 1 set just above, so loadout 0's parts are saved
        // at level 1 and then overwritten with 2 by the next line.
        ChooseLoadout(0);
        UpgradeAll(0, 2);

        GameSettings.disableStalling = true;

        BeginGame("Default");
    }

    public void Play_Arid()
    {
        levelName = "island_2_arid";
        PlayerProgress data = GetPlayerData();
        data.islandNum = 5;
        data.currentMission = MissionDescription.Generate(4, true, false);
        data.Save(1);

        difficultyLevel = 2;

        ChooseLoadout(1);
        UpgradeAll(0, 2);

        BeginGame("Default");
    }

    public void Play_Snow()
    {
        levelName = "island_3_snow";
        PlayerProgress data = GetPlayerData();
        data.islandNum = 9;
        data.currentMission = MissionDescription.Generate(6, false, true);
        data.Save(1);

        difficultyLevel = 3;

        ChooseLoadout(2);
        UpgradeAll(0, 3);

        BeginGame("Default");
    }

    public void Play_Shmup()
    {
        levelName = "island_1_blue";
        PlayerProgress data = GetPlayerData();
        data.islandNum = 4;
        data.currentMission = MissionDescription.Generate(6, false, true);
        data.Save(1);

        difficultyLevel = 3;

        ChooseLoadout(3);
        UpgradeAll(0, 3);

        BeginGame("Default");
    }

    public void Play_Carrier()
    {
        // Marks the tutorial as done and starts through the title menu's own BeginGame, so no
        // level name or loadout from this class is applied.
        GameSettings.Instance.PlayerPermanentData.tutorialComplete = true;
        GameSettings.Instance.PlayerPermanentData.Save();
        titleMenu.BeginGame("Default");
    }

    public void Play_Main()
    {
        PlayerProgress data = GetPlayerData();
        data.islandNum = 1;
        data.Save(1);

        for (int i = 0; i < boothOnlyStuff.Length; i++)
        {
            boothOnlyStuff[i].gameObject.SetActive(false);
        }


        titleMenu.EnableMainMenu(true);
        // Sent while this object is still active, so its components can react before the next line
        // deactivates it.
        SendMessage("OnGUILoseFocus");
        gameObject.SetActive(false);
        
    }

    public void BeginGame(string gameModeString)
    {
        titleMenu.SetupGameMode("Default");
        titleMenu.whiteOut.OnTransitionOut();
        // The level loads one second later so the white-out transition can play; levelName is read
        // only when the invoke fires.
        Invoke("StartCurrentGameMode", 1.0f);
    }
    void StartCurrentGameMode()
    {
        GameLevel.LoadLevel(levelName);
    }

    public void ChooseLoadout(int loadoutIndex)
    {
        Loadout loadout = loadouts[loadoutIndex];
        // The aero prefab's name identifies the loadout both in slot 1's settings and in the saved
        // loadout.
        GameSettings.GetSettings(1).currentLoadoutName = loadout.aeroPrefab.name;
        loadout.Save(1, loadout.aeroPrefab.name);

        UpgradeAll(loadoutIndex, this.difficultyLevel);
    }

    void UpgradeAll(int loadoutIndex, int upgradeLevel)
    {
        PlayerProgress data = GetPlayerData();

        // Upgrade keys are prefab names; empty slots are skipped, and existing entries are
        // overwritten rather than raised.
        foreach (GameObject slotPrefab in loadouts[loadoutIndex].slotPrefabs)
        {
            if (slotPrefab != null)
            {
                data.upgrades[slotPrefab.name] = upgradeLevel;
            }
        }

        data.upgrades[loadouts[loadoutIndex].aeroPrefab.name] = upgradeLevel;

        data.Save(1);
    }
}
