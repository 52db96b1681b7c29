/*
 * Runs the title screen: it shows the version and detected gamepads, waits on a press-to-start
 * prompt, then opens the main menu and moves between it, the booth menu, the options menu, the
 * control mapper and any submenu. currentMenu is the state all of these share. It is null on the
 * press-to-start screen, and every open step points it at the menu that has focus. A game is
 * started by BeginGame, which calls SetupGameMode to turn a mode name into GameSettings values and
 * input setup. One second later StartCurrentGameMode picks the scene to load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired.UI.ControlMapper;

public class TitleMenu : MonoBehaviour, ITopLevelMenu
{
    public Transform titleLogo;
    public FullScreenTransition whiteOut;
    public Transform menuRoot;
    public MenuController currentMenu;
    public MenuController optionMenu;
    public TMP_Text versionText;
    public Text gamepadInfoText;
    public Transform pullTriggerText;
    public Transform pressAText;
    public RectTransform boothMenu;
    public Button coopButton;
    public Button customMissionButton;
    public ControlMapper controlMapper;

    /// <summary>
    /// Rewired player 0, fetched in Start. Update polls its UISubmit button.
    /// </summary>
    Rewired.Player rewiredPlayer;

    bool debugMenu;

    void Awake()
    {
        versionText.text = GameSettings.versionName;

        // Registers as GameSettings' active menu. OnDestroy clears it so GameSettings is not left
        // pointing at a destroyed menu.
        GameSettings.Instance.currentMenu = this;

        if (ControlInput.ControllerPresent)
        {
            // Cleared first because the loop below appends one line per controller.
            gamepadInfoText.text = string.Empty;
            foreach (Rewired.Controller controller in ControlInput.Controllers)
            {
                gamepadInfoText.text += string.Format("Gamepad: '{0}' --- {1}\n", controller.name, controller.hardwareName);
            }
        }
        else
        {
            gamepadInfoText.text = "No gamepad detected";
        }

        titleLogo.gameObject.SetActive(true);
    }

    void Start()
    {
        // Player 0 is taken here, before the first Update reads it.
        rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);
        ControlInput.SetupKeyboardInput();

        Jukebox.Instance.OnBeginMusic();

        StartCoroutine(doTitleAnimation());
    }

    void OnDestroy()
    {
        GameSettings.Instance.currentMenu = null;
    }

    /// <summary>
    /// Called every frame from Update, so both buttons follow changes in split-screen availability
    /// or in the loaded mod mission count while the title is up.
    /// </summary>
    void UpdateButtonInteractivity()
    {
        if (!GameSettings.CanPlaySplitscreen)
        {
            coopButton.interactable = false;
        }
        else
        {
            coopButton.interactable = true;
        }

        if (GameSettings.Instance.modMissions.Count < 1)
        {
            customMissionButton.interactable = false;
        }
        else
        {
            customMissionButton.interactable = true;
        }
    }

    IEnumerator doTitleAnimation()
    {
        yield return new WaitForSeconds(1);
    }

    void Update()
    {
        UpdateButtonInteractivity();

        // Press "Submit" to start
        if (rewiredPlayer.GetButtonDown("UISubmit") || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
        {
            // currentMenu is null only on the press-to-start screen. Once a menu is open, these
            // presses are left to that menu.
            if (currentMenu == null)
            {
                EnableMainMenu(true);
                GUIAudio.Play(GUIAudioKey.StartGame);
            }
        }

        // These scene shortcuts work only while Steam is not initialized, and only with Left Ctrl
        // and Left Alt held. Each key then loads its named scene directly.
        if (SteamManager.Initialized == false)
        {
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
            {
                if (Input.GetKeyDown(KeyCode.M))
                {
                    GameLevel.LoadLevel("gym_music");
                }

                if (Input.GetKeyDown(KeyCode.BackQuote))
                {
                    GameLevel.LoadLevel("gym");
                }

                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    GameLevel.LoadLevel("island_1_blue");
                }

                if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    GameLevel.LoadLevel("island_2_arid");
                }

                if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    GameLevel.LoadLevel("island_3_snow");
                }

                if (Input.GetKeyDown(KeyCode.Alpha4))
                {
                    GameLevel.LoadLevel("island_4_endboss");
                }
            }
        }
    }

    /// <summary>
    /// SetupGameMode writes the mode into GameSettings first, because the check below reads it. The
    /// rest slides the menu away, starts the white-out and defers the scene choice by one second.
    /// </summary>
    public void BeginGame(string gameModeString)
    {
        SetupGameMode(gameModeString);

        if (GameSettings.gameMode == GameMode.Campaign || GameSettings.gameMode == GameMode.Endless)
        {
            // Asks only when player 0 switches between Campaign and Endless with GetIslandNum
            // above 1. On confirm, progress is reset, the new mode is recorded and BeginGame runs
            // again; it passes this check because the modes now match. Without confirmation,
            // nothing starts.
            if (GameSettings.gameMode != GameSettings.Instance.PlayerDatas[0].currentGameMode && GameSettings.Instance.PlayerDatas[0].GetIslandNum() > 1)
            {
                Prompt.Confirm(Localization.Get("game_mode_change_confirm"), Localization.Get("warning"), () =>
                {
                    PlayerProgress.ResetAllPlayers();
                    GameSettings.Instance.PlayerDatas[0].currentGameMode = GameSettings.gameMode;
                    BeginGame(gameModeString);
                });

                return;
            }
        }

        // Slides the main menu 3 units right over 1 second, the same second the deferred
        // StartCurrentGameMode waits.
        if (menuRoot.gameObject.activeSelf)
        {
            Vector3 destination = menuRoot.position;
            destination.x += 3;
            iTween.MoveTo(menuRoot.gameObject, destination, 1f);
        }

        whiteOut.OnTransitionOut();

        // Invoked by name, so StartCurrentGameMode must keep that name.
        Invoke("StartCurrentGameMode", 1);
    }

    /// <summary>
    /// Also called on its own, without starting a game. It sets the mode, player count, multiplayer
    /// method, custom mission and Rewired player 1 in one pass.
    /// </summary>
    public void SetupGameMode(string gameModeString)
    {
        // Determine the game mode.
        try
        {
            // Enum.Parse matches the enum member name, so "Coop_Splitscreen" gives
            // GameMode.Coop_Splitscreen. An unknown name throws, and the catch keeps the current
            // mode.
            GameMode gameMode = (GameMode)System.Enum.Parse(typeof(GameMode), gameModeString);
            GameSettings.gameMode = gameMode;
            Debug.Log("Game mode set to: " + GameSettings.gameMode);
        }
        catch
        {
            Debug.LogError("Can't set gamemode to '" + gameModeString + "', using existing mode: " + GameSettings.gameMode.ToString());
        }

        // Determine the multiplayer method, if it's not standard single player.
        if (GameSettings.gameMode == GameMode.Coop_Splitscreen || GameSettings.gameMode == GameMode.PvP_Splitscreen)
        {
            // Set to 2 players if there is a sufficient number of gamepads, or it's in single player mode but keyboard isn't set to solo.
            if (!GameSettings.CanPlaySplitscreen)
            {
                // Returning here leaves the player count, multiplayer method, custom mission and
                // Rewired player 1 as a previous call set them.
                return;
            }

            GameSettings.playerCount = 2;
            GameSettings.multiplayerMethod = MultiplayerMethod.Splitscreen;

            if (GameSettings.gameMode == GameMode.Coop_Splitscreen)
            {
                GameSettings.multiplayerMode = MultiplayerMode.Coop_Splitscreen;
            }

            if (GameSettings.gameMode == GameMode.PvP_Splitscreen)
            {
                GameSettings.multiplayerMode = MultiplayerMode.PvP_Splitscreen;
            }
        }
        else
        {
            GameSettings.playerCount = 1;
            GameSettings.multiplayerMethod = MultiplayerMethod.None;
        }

        // When selecting campaign, clear the custom mission, if any, so that the campaign is loaded.
        if (GameSettings.gameMode != GameMode.CustomMission)
        {
            GameSettings.Instance.customMission = null;
        }

        // Player 1 is enabled in Rewired only for split-screen. The keyboard mapping is rebuilt to
        // match: two keyboard players or one.
        if (GameSettings.multiplayerMethod == MultiplayerMethod.Splitscreen)
        {
            // Authorize the 2nd player.
            Rewired.ReInput.players.GetPlayer(1).isPlaying = true;
            // Setup keyboard controls so that it's players 1 and 2.
            ControlInput.SetupKeyboardInput(false);
        }
        else
        {
            // Disable the 2nd player.
            Rewired.ReInput.players.GetPlayer(1).isPlaying = false;
            // Setup keyboard controls so that it's only player 1.
            ControlInput.SetupKeyboardInput();
        }
    }

    void StartCurrentGameMode()
    {
        // Recording the mode on player 0 and saving is what the Campaign/Endless prompt in
        // BeginGame compares against next time.
        if (GameSettings.gameMode == GameMode.Campaign || GameSettings.gameMode == GameMode.Endless)
        {
            GameSettings.Instance.PlayerDatas[0].currentGameMode = GameSettings.gameMode;
            GameSettings.Instance.PlayerDatas[0].Save(1);
        }

        Debug.Log("Tutorial Status: " + GameSettings.Instance.PlayerPermanentData.tutorialComplete);
        // The tutorial check comes first, so a Campaign start with the tutorial unfinished loads
        // the tutorial island instead of the campaign.
        if (GameSettings.gameMode == GameMode.Campaign && !GameSettings.Instance.PlayerPermanentData.tutorialComplete)
        {
            GameLevel.LoadLevel("island_tutorial");
        }
        else if (GameSettings.gameMode == GameMode.Freeflight)
        {
            // Freeflight loads the same campaign scene as the last branch, but through the
            // mod-reloading loader.
            GameLevel.LoadLevelWithModReload("campaign");
        }
        else if (GameSettings.gameMode == GameMode.CustomMission)
        {
            GameLevel.LoadLevel("campaign");
        }
        else if (GameSettings.gameMode == GameMode.PvP_Splitscreen)
        {
            GameLevel.LoadLevel("island_pvp");
        }
        else
        {
            GameLevel.LoadLevel("campaign");
        }
    }

    // Should be called from UIButtonMessage onClick.
    public void EnableMainMenu(bool enable)
    {
        // The title logo and the main menu are shown one at a time. Showing one hides the other.
        titleLogo.gameObject.SetActive(!enable);

        EnableMenu(enable);
    }

    /// <summary>
    /// Shows or hides the booth menu in place of the title logo. Focus goes to the booth's
    /// MenuController only when it is shown.
    /// </summary>
    public void EnableBoothMenu(bool enable)
    {
        titleLogo.gameObject.SetActive(!enable);
        boothMenu.gameObject.SetActive(enable);

        if (enable)
        {
            currentMenu = boothMenu.GetComponent<MenuController>();
            currentMenu.gameObject.SendMessage("OnGUIFocus");
        }
    }

    /// <summary>
    /// Shows or hides menuRoot. When shown, it takes focus and slides in from 3 units to the left
    /// over 1 second.
    /// </summary>
    void EnableMenu(bool enable)
    {
        menuRoot.gameObject.SetActive(enable);

        if (enable)
        {
            // For keyboard and gamepad controls, when selecting a button it will call the OnGUIFocus function below since it is the current menu.
            currentMenu = menuRoot.GetComponent<MenuController>();

            Vector3 destination = menuRoot.position;
            destination.x -= 3;

            // Stops any tween still running on menuRoot, such as the slide-out from BeginGame,
            // before the slide-in starts.
            iTween.Stop(menuRoot.gameObject);
            iTween.MoveFrom(menuRoot.gameObject, destination, 1f);
            currentMenu.gameObject.SendMessage("OnGUIFocus");
        }
    }

    /// <summary>
    /// Takes the flag as a string, parsed by bool.Parse, which accepts "true" or "false" in any
    /// case and throws otherwise. Opening hides the main menu and slides options in from 3 units to
    /// the right. Closing shows the main menu again and hands focus to the options menu's parent.
    /// </summary>
    public void OnOptionsMenu(string enableString)
    {
        bool enable = bool.Parse(enableString);

        EnableMenu(!enable);
        optionMenu.gameObject.SetActive(enable);

        if (enable)
        {
            currentMenu = optionMenu;

            Vector3 destination = optionMenu.transform.position;
            destination.x += 3;
            iTween.MoveFrom(optionMenu.gameObject, destination, 1f);

            currentMenu.gameObject.SendMessage("OnGUIFocus");
            GUIAudio.Play(GUIAudioKey.Open);
        }
        else
        {
            // The scene reload is requested, but the rest of this branch still runs, including
            // saving the options.
            if (GetComponent<OptionsMenu>().restartSceneWhenClosed)
            {
                GameLevel.LoadLevel(Application.loadedLevel);
            }

            // Overrides the main menu that EnableMenu(true) just made current. Focus goes to
            // whichever menu is set as the options menu's parent.
            currentMenu = optionMenu.parentMenu;

            GameSettings.options.Save();
            currentMenu.gameObject.SendMessage("OnGUIFocus");
            GUIAudio.Play(GUIAudioKey.Back);
        }
    }

    /// <summary>
    /// At a menu with no parent, nothing happens and no sound plays.
    /// </summary>
    public void OpenParentMenu()
	{
		MenuController parentMenu = currentMenu.parentMenu;

		if (parentMenu != null)
		{
			OpenMenu(parentMenu);
			GUIAudio.Play(GUIAudioKey.Back);
		}
	}

	public void OpenSubmenu(MenuController submenu)
	{
		OpenMenu(submenu);
        GUIAudio.Play(GUIAudioKey.Open);
    }

	/// <summary>
	/// Shared by the submenu, parent and control-mapper paths. The old menu loses focus and is
	/// deactivated before the new one is made current, activated, focused and slid in from 3 units
	/// to the right.
	/// </summary>
	void OpenMenu(MenuController submenu)
	{
		// Lose focus on all buttons and disable the current menu object.
		if (currentMenu != null)
		{
			currentMenu.gameObject.SendMessage("OnGUILoseFocus");
			currentMenu.gameObject.SetActive(false);
		}

		currentMenu = submenu;
		currentMenu.gameObject.SetActive(true);
		currentMenu.gameObject.SendMessage("OnGUIFocus");

		Vector3 destination = currentMenu.transform.position;
		destination.x += 3f;
		iTween.MoveFrom(currentMenu.gameObject, destination, 1f);
	}

    /// <summary>
    /// Hides the current menu, so only the control mapper is shown while it is open.
    /// </summary>
    public void OpenControlMapper()
    {
        if (currentMenu != null)
        {
            currentMenu.gameObject.SendMessage("OnGUILoseFocus");
            currentMenu.gameObject.SetActive(false);
        }

        // Open the control mapper
        controlMapper.Open();
    }

    /// <summary>
    /// Closing the mapper always returns to the options menu, whatever menu opened it.
    /// </summary>
    public void CloseControlMapper()
    {
        // Close the control mapper
        controlMapper.Close(true);

        OpenMenu(optionMenu);
        GUIAudio.Play(GUIAudioKey.Back);
    }

	public void Quit()
	{
		Application.Quit();
	}

    /// <summary>
    /// Pausing is allowed only while the main menu or the title logo is visible. Submenus and the
    /// options menu block it.
    /// </summary>
    public bool CanPause()
    {
        return (menuRoot.gameObject.activeSelf || titleLogo.gameObject.activeSelf);
    }
}
