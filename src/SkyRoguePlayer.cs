/*
 * Owns the tech-point level curve, debug and cheat input, screenshots and pausing for the player.
 * Awake builds the curve from the tech count and the progression settings, and GetLevel and
 * GetTechPointsForLevel then read it. Update polls keys and buttons each frame: it toggles the
 * cheat and secret menus, pauses through OnPauseGame, and heals players while regen mode is on.
 * OnGUI draws those menus while their flags are set, and its buttons change saved progress, game
 * settings and the Director directly. Screenshot names come from GetScreenshotFilename, which
 * picks the first free numbered file.
 */
using LitJson;
using System.Collections.Generic;

using System.IO;

using UnityEngine;
using Rewired;

public class SkyRoguePlayer : MonoBehaviour  {
	//debug
	public Transform debugGUI;
	public Transform pausedScreen;

	/// <summary>
	/// Replaced with a fresh PlayerProgress in Awake, so any value assigned beforehand is
	/// discarded.
	/// </summary>
	public PlayerProgress progress;

	/// <summary>
	/// Step size of the curve; in the doubling mode it is also the first non-zero entry.
	/// </summary>
	public int techLevelProgressionAmount = 10;
	/// <summary>
	/// Overwritten in Awake by GenerateTechLevelCurve.
	/// </summary>
	public int[] techLevelCurve;
	public TechLevelProgressionType techLevelProgressionType;
	
	private float lastInput;

	private Rewired.Player player;
	
	/// <summary>
	/// Builds one entry per tech plus one, with curve[0] always 0. Arithmetic with amount 10 gives
	/// 0, 10, 20 and so on. The other branch doubles the previous entry, starting from the amount,
	/// so 10 gives 0, 10, 20, 40 and so on.
	/// </summary>
	private int[] GenerateTechLevelCurve() {
		// One entry more than the tech count, so with 3 techs the curve has 4 entries, indices 0
		// to 3.
		int maxlevel = Tech.GetAllTechs().Count + 1;
		int[] curve = new int[maxlevel];
		
		int progressiveAmount = 0;
		for (int i = 0; i < maxlevel; ++i) {
			curve[i] = progressiveAmount;
			if (techLevelProgressionType == TechLevelProgressionType.Arithmetic) {
				progressiveAmount = curve[i] + techLevelProgressionAmount;
			}
			else {
				// Taking the max with the amount moves the second entry off zero, since doubling 0
				// would stay 0 forever.
				progressiveAmount = Mathf.Max(curve[i] * 2, techLevelProgressionAmount);
			}
		}
		return curve;
	}
	
	/// <summary>
	/// Flipped by the Regen Mode button; while true, Update heals each player by 5 every frame.
	/// </summary>
	private bool regen = false;
	
	void Awake() {
		progress = new PlayerProgress();
		
		techLevelCurve = GenerateTechLevelCurve();
		
		lastInput = Time.time;
		
		player = ReInput.players.GetPlayer(0);
	}
	
	private bool showCheats = false;
	private bool showSecrets = false;

	public enum TechLevelProgressionType
	{
		Arithmetic,
		Exponential
	};

	void Update()
	{
		// These keys work only in the editor or with the debug flag on, while the F12, F8, pause
		// and submit handling below always runs.
		if (Application.isEditor || GameSettings.debug) {
			//f10 - cheat menu
			if(Input.GetKeyDown( KeyCode.F10 ) )
			{
				// F10 flips the cheat menu that OnGUI draws, and the cursor lock follows it, so
				// the cursor is unlocked while the menu is open.
				this.showCheats = !this.showCheats;
				if (this.debugGUI != null) {
					this.debugGUI.gameObject.SetActive(this.showCheats);
				}
				//dirty hack, CursorVisible is not a setting but a getter.
				Screen.lockCursor = !showCheats;
				
				if (this.showCheats) {
					// Opening the cheat menu records the debug achievement.
					AchievementTracker.SetAchievement("debug");
				}
			}
			
			//ctrl+alt+d - debug menu
			if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.D)) {
				this.showSecrets = !this.showSecrets;
				
				//dirty hack, CursorVisible is not a setting but a getter.
				Screen.lockCursor = !showSecrets;
			}

			if (Input.GetKeyDown(KeyCode.Backspace)) {
				Debug.Break();
			}

			// Inside this block, the local named player is the Director's player fighter and hides
			// the Rewired field. Ctrl+K sends that fighter's guided target a critical DamageEvent
			// of 9999999 through OnDamage.
			if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.K)) {

				Fighter player = Director.Instance.player;
				Debug.Log("DEBUG: killing target " + player.guidedTarget.name);
				DamageEvent e = new DamageEvent(player.gameObject, 9999999, 0, 0, TargetingSystem.TargetType.UNKNOWN);
				e.bullet = player.gameObject;
				e.isCritical = true;
				player.guidedTargetDestroyable.SendMessage("OnDamage", e);
				
			}
		}
		
		if (Input.GetKeyDown(KeyCode.F12)) {
			// Produces the first unused numbered name in the screenshot folder.
			string filename = GetScreenshotFilename("screenshot_{0}.png");
			Application.CaptureScreenshot(filename);
			Debug.Log("Saved screenshot to: " + filename);

		}
		if (Input.GetKeyDown(KeyCode.F8)) {
			FlightCamera cam = GameObject.FindObjectOfType<FlightCamera>();
			cam.ForceToggleGUI();
		}

		//for now, we can't pause at certain times in the menu.
		bool isSafeToPause = GameSettings.Instance.currentMenu == null || GameSettings.Instance.currentMenu.CanPause();

		//DEBUG paused screen
		if (isSafeToPause && ControlInput.GetButtonDownAnyPlayer("Pause")) {
			// The time scale doubles as the pause state: above zero means running, so the button
			// pauses; zero means paused, so it resumes.
			if (Time.timeScale > 0) {
				OnPauseGame(true);
			}
			else {
				OnPauseGame(false);
			}
		}
		if (Director.Instance != null) {
			// Submit, while a Director exists, hides the pause screen and asks the Director to
			// quit.
			if (ControlInput.GetButtonDownAnyPlayer("UISubmit")) {
				pausedScreen.gameObject.SetActive(false);
				Director.Instance.TryQuit();
			}
		}
		if (regen) {
			
			// The heal is 5 per frame, so the amount per second depends on the frame rate; null
			// player slots are skipped.
			foreach ( Fighter fighter in Director.Instance.players )
			{
				if (fighter == null) {
					continue;
				}
				Destroyable destroyable = fighter.GetComponent<Destroyable>();		
				destroyable.Heal(5);			
			}
		}
	}

	public static string GetScreenshotFilename(string filenameFormat) {
		string filename;
		// The folder sits beside the data folder, one level above Application.dataPath.
		string screenshotDirectory = Application.dataPath + "/../Screenshots/";
		
		//ensure the screenshot directory exists
		Directory.CreateDirectory(screenshotDirectory);
		
		//find an unused filename
		int i = 1;
		// Counts up from 1: if screenshot_1.png and screenshot_2.png exist, the loop returns
		// screenshot_3.png. The format needs a {0} placeholder, or every candidate is the same
		// name.
		do {
			filename = screenshotDirectory + string.Format(filenameFormat, i);
			++i;
		} while(File.Exists(filename));
		
		return filename;
	}
	
	/// <summary>
	/// Pausing saves the game first, then shows the screen, stops time, sets the GameTime flag and
	/// pauses the music. Resuming reverses these without saving. With no pause screen assigned,
	/// nothing changes, not even the time scale.
	/// </summary>
	void OnPauseGame(bool paused) {
		if (pausedScreen != null) {
			if (paused) {
				GameSettings.Instance.SaveGame();
				pausedScreen.gameObject.SetActive(true);
				Time.timeScale = 0;
				GameTime.isPaused = paused;
				Jukebox.Instance.Pause();	
			}
			else {
				pausedScreen.gameObject.SetActive(false);
				Time.timeScale = 1;
				GameTime.isPaused = paused;
				Jukebox.Instance.UnPause();
			}
		}
		else {
			Debug.LogWarning("Unable to pause game because 'paused screen' is unassigned");
		}
	}
	
		
	void OnGUI()
	{
		if(this.showCheats)
		{
			GUILayout.BeginArea( new Rect(10, 10, 200f, 2000f));
			GUILayout.BeginVertical();
			PlayerPermanentProgress gameProgress = GameSettings.Instance.PlayerPermanentData;
			// The cheat buttons act on player 1's run data and on the permanent data.
			PlayerProgress progress = GameSettings.Instance.PlayerDatas[0];
			if (GUILayout.Button("+$1000")) {
				progress.AddCash(1000);
				// Cash is added to both the run progress and the permanent progress.
				gameProgress.AddCash(1000);
			}
			if (GUILayout.Button ("+10 techpoint")) {
				gameProgress.AddTechPoints(10);
				gameProgress.Save();
			}
			if (GUILayout.Button ("Get all techs")) {
				List<Tech> techs = Tech.GetAllTechs();
				foreach (Tech tech in techs) {
					gameProgress.AddTech(tech);
				}
				gameProgress.Save();
			}
			if (GUILayout.Button ("Get All Upgrades")) {
				List<Tech> techs = Tech.GetAllTechs();
				foreach (Tech tech in techs) {
					// Sets every tech's upgrade entry to 3.
					progress.upgrades[tech.name] = 3;
				}
				progress.Save(1);
			}
			if (GUILayout.Button ("God Mode")) {
				foreach ( Fighter fighter in Director.Instance.players )
				{
					if (fighter == null) {
						continue;
					}
					Destroyable destroyable = fighter.GetComponent<Destroyable>();		
					// Flips each player's Destroyable on or off separately, so players already out
					// of step stay out of step.
					destroyable.enabled = !destroyable.enabled;
				}
			}
			if (GUILayout.Button ("Regen Mode")) {
				regen = !regen;
			}
			if (GUILayout.Button ("+1 threat level")) {
				ReinforcementSpawner spawner = Director.Instance.GetComponent<ReinforcementSpawner>();
				// Adds one threat level's worth of score through the spawner.
				spawner.AddThreat((int)spawner.scorePerThreatLevel);
			}
			if (GUILayout.Button ("+1 island num")) {
				foreach (PlayerProgress progress2 in GameSettings.Instance.PlayerDatas) {
					if (progress2 == null) {
						continue;
					}
					// Advances every non-null player by one island, then saves once after the
					// loop.
					progress2.islandNum++;
				}
				GameSettings.Instance.SaveGame();
			}
			if (GUILayout.Button ("I R WINNAR!")) {
				Director.Instance.SendMessage("OnEndIsland");
			}
			
			GUILayout.Space(20);
			if (GUILayout.Button ("Toggle HUD")) {
				FlightCamera cam = GameObject.FindObjectOfType<FlightCamera>();
				cam.ForceToggleGUI();
			}
			if (GUILayout.Button ("Circularize input")) {
				FlightController.circularizeInput = !FlightController.circularizeInput;
			}
			if (GUILayout.Button ("Reset tutorial")) {
				gameProgress.ResetTutorial();
			}
			if (GUILayout.Button ("Reload save data")) {
				GameSettings.Instance.LoadSaveData();
			}
			if (GUILayout.Button ("Delete savegame")) {
				PlayerProgress.ResetAllPlayers();
				GameSettings.Instance.PlayerDatas[0] = new PlayerProgress();
			}
			if (GUILayout.Button ("Delete PERMANENT savegame")) {
				GameSettings.Instance.PlayerPermanentData.DestroySave();
			}
			
			if (GUILayout.Button ("Cinematic Camera")) {
				var cinematicCamera = Camera.main.transform.parent.GetComponent<CinematicCamera>();
				if (!cinematicCamera.enabled) {
					cinematicCamera.OnEnable();
				}
				else {
					cinematicCamera.OnDisable();
				}
			}
			
			if (GUILayout.Button ("Fatal error")) {
				GameSettings.FatalError();
			}
			GUILayout.Space(20);
			
			//Fun time!
			if (GUILayout.Button ("x2 Ammo")) {
				GameSettings.doubleAmmo = !GameSettings.doubleAmmo;
			}
			if (GUILayout.Button ("Instant Lockon")) {
				GameSettings.instantLockOn = !GameSettings.instantLockOn;
			}
			GUILayout.EndVertical();
		    GUILayout.EndArea ();
			
			//music state
			string musicStateString;
			// Shows the music state in a box to the right of the menu, red while the Director
			// reports danger and green otherwise.
			if (Director.Instance.isDanger) {
				GUI.backgroundColor = Color.red;
				GUI.color = Color.red;
				musicStateString = "music: DANGER";
			}
			else {
				GUI.backgroundColor = Color.green;
				GUI.color = Color.green;
				musicStateString = "music: chill";
			}
			GUI.Box ( new Rect (250,40,150,20), musicStateString);
		}
		
		if (showSecrets) {
			// Opens a second menu whose buttons load scenes by name.
			GUILayout.BeginArea( new Rect(200, 10, 200f, 2000f));
			GUILayout.BeginVertical();
			GUILayout.Label("Super Secret Menu");
			if (GUILayout.Button ("Music Gym")) {
				Application.LoadLevel("gym_music");
			}
			if (GUILayout.Button("Arid")) {
				Application.LoadLevel("island_2_arid");
			}
			if (GUILayout.Button ("Snow")) {
				Application.LoadLevel("island_3_snow");
			}
			if (GUILayout.Button ("Endboss")) {
				Application.LoadLevel("island_4_endboss");
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}

	public int GetTechPointsForLevel(int level) {
		// Levels past the end clamp to the last entry, so asking for level 99 on a 4-entry curve
		// returns curve[3].
		if(level >= techLevelCurve.Length) {
			return techLevelCurve[techLevelCurve.Length-1];
		}
		return techLevelCurve[level];
	}

	/// <summary>
	/// Returns -1 when techPoints is below curve[0], which is 0. Returns the last index when
	/// techPoints reaches or passes the last entry.
	/// </summary>
	public int GetLevel(int techPoints) {
		//find the highest level with the given amount of tech points
		for(int i = 0; i < techLevelCurve.Length; ++i) {
			// With a curve of 0, 10, 20, 30: 15 points fails at i=2 (15 < 20) and returns 1, while
			// 30 points passes every entry and returns 3.
			if(techPoints < techLevelCurve[i]) {
				return i-1;
			}
		}

		return techLevelCurve.Length - 1;
	}
}
