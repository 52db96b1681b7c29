/*
 * Runs one level as a scene-wide singleton. Awake sizes the players array and collects the spawn
 * points tagged Respawn, and Start launches one fighter per configured player. Each launched
 * fighter is stored by its player number, and its kill damage comes back through OnPlayerDamaged.
 * In PvP that death leads to a respawn. Otherwise it shows a death scoreboard, and once no fighter
 * is left, a game-over tally of tech points follows. Landing either relaunches the player or ends
 * the island, and the debriefing and Update's button polling then lead to doLoadLevel, which picks
 * the next scene.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Director acts as the Game's main brain - determines whether the player has won/lost/finished an island,
/// spawns new instances of fighters, manages respawns, and tracks kills and debriefing
/// </summary>
public class Director : MonoBehaviour
{	
	/// <summary>
	/// Values above zero replace player 1's island number in AwakeContinued; zero or less leaves
	/// the saved number alone.
	/// </summary>
	public int islandNumOverride;
	/// <summary>
	/// Indexed by player number minus one and rebuilt in AwakeContinued with
	/// GameSettings.maxPlayers slots, so inspector entries are discarded. A slot is null until that
	/// player launches and is cleared again when the player dies outside PvP.
	/// </summary>
	public Fighter[] players;
	public Transform playerSpawnPoint;
	/// <summary>
	/// Filled in AwakeContinued in the order FindGameObjectsWithTag returns the tagged objects.
	/// OnLaunchPlayer reads slot playerNumber-1, so there must be at least as many entries as
	/// players; landing overwrites the lander's slot.
	/// </summary>
	public List<PlayerSpawnPoint> playerSpawnPoints = new List<PlayerSpawnPoint>();
	/// <summary>
	/// LaunchPlayer uses index p-1 for player p.
	/// </summary>
	public FlightController[] playerControls;
	/// <summary>
	/// Set in the inspector, it makes Start return before anything launches. Set from the game mode
	/// in Start, it does not stop the launch.
	/// </summary>
	public bool freeFlight;
	public bool tutorial;
	
	public TextMesh scoreDisplay;
	/// <summary>
	/// One scoreboard root per player index; DoYouDied activates its parent and animates its
	/// "left", "right" and "label_instructions" children.
	/// </summary>
	public Transform[] scoreDisplays;
    public TweenText[] tweenTexts;
	public Transform techLevelDisplay;
	public FullScreenTransition whiteIn;
	
	/// <summary>
	/// Set at the start of DoGameOver, or by a tutorial or free-flight death; once true, later
	/// deaths and kills are ignored.
	/// </summary>
	public bool gameOver;
	/// <summary>
	/// Becomes true only when the game-over tally finishes, which is what lets Update accept the
	/// submit button.
	/// </summary>
	public bool debriefingOver;	
	/// <summary>
	/// When true, losing the last command center ends the island at once instead of waiting for a
	/// landing.
	/// </summary>
	public bool endOnMissionComplete;
	/// <summary>
	/// Suppresses the debriefing in OnEndIsland.
	/// </summary>
	public bool endGame;
	
	public ChooserList[] menuChoosers;
    public Chooser techChooser;
	public Transform debriefing;

	/// <summary>
	/// Reset when the game begins and incremented on every landing.
	/// </summary>
	public int landingCount;
	
	/// <summary>
	/// Counted up during the tally in DoGameOver and counted down per tech chosen in OnTechChosen.
	/// </summary>
	int levelsGained;
	/// <summary>
	/// Set when the tally gained at least one level. While true, Update's submit/quit branch is
	/// skipped and the tech-menu branch is used instead.
	/// </summary>
	bool chooseTechsNow;
	
	enum debriefingState
	{
		YouDied,
		ChooseTech,
		Quitting
	};
	
	/// <summary>
	/// Raised from OnEndIsland only when the game is not over.
	/// </summary>
	public delegate void OnIslandEnded();
	public event OnIslandEnded islandEndedEvent;

	/// <summary>
	/// Raised from OnDestroyed only for kills by a registered player fighter on a victim of another
	/// team.
	/// </summary>
	public delegate void OnPlayerKill(Fighter playerKiller, DamageEvent deathEvent);
	public event OnPlayerKill OnPlayerKillEvent;

    /// <summary>
    /// Raised for player deaths outside tutorial, free flight and PvP, after the player's slot is
    /// cleared.
    /// </summary>
    public event Action<DamageEvent> OnPlayerDeathEvent;
	
	#region properties
		
	/// <summary>
	/// Slot 0; null whenever player 1 has no live fighter.
	/// </summary>
	public Fighter player { get { return players[0]; } }
    /// <summary>
    /// Counts live fighters, unlike GameSettings.playerCount, which counts configured players. With
    /// two players where player 1 has died, this returns 1.
    /// </summary>
    public int PlayerCount
    {
        get
        {
            int count = 0;
			for (int i = 0; i < players.Length; i++)
			{
				if (players[i] != null) count ++;
			}
			return count;
        }
	}
	
	/// <summary>
	/// Destroyables added by Register; each one is removed when its OnDestroyableKilled fires.
	/// </summary>
	public List<Destroyable> targets { get; private set; }
	/// <summary>
	/// Root transform of the first spawn point, usually the object the spawn point sits on; null
	/// when the list is empty.
	/// </summary>
	public Transform Carrier 		{ get { return Instance.playerSpawnPoints.Count > 0 ? Instance.playerSpawnPoints[0].transform.root : null; } }
	public bool isDanger { get; private set; }
	/// <summary>
	/// True from five seconds after the intro starts until the island ends or the game is over; it
	/// gates the play-time counter.
	/// </summary>
	public bool isInGame { get; private set; }	
	/// <summary>
	/// Mirrors the check in OnPlayerLanded that decides between relaunching and ending the island.
	/// </summary>
	public bool EndIslandOnLanding { get { return commandCenterDestroyed || (MissionDirector.Instance != null && MissionDirector.Instance.missionComplete); } }
	
	#endregion
	
	/// <summary>
	/// Each Awake overwrites this, so the last Director to wake is the one Instance returns.
	/// </summary>
	private static Director singleton;
    /// <summary>
    /// Seconds that danger lasts after the player's fighter stops detecting anything.
    /// </summary>
    private float dangerEndDelay = 5f;
    /// <summary>
    /// Time.time of the last detection poll in UpdateDanger.
    /// </summary>
    private float lastDangerUpdate;
    /// <summary>
    /// Countdown toward the end of danger; zero means no countdown is running.
    /// </summary>
    private float dangerEndCooldown;
    private bool isBossLevel;
    private Rewired.Player rewiredPlayer;
	
	/// <summary>
	/// Set by OnCommandCenterDeath once no undestroyed CommandCenter remains.
	/// </summary>
	[HideInInspector]
	public bool commandCenterDestroyed;
	[HideInInspector]
    public List<PatrolZone> patrolZones = new List<PatrolZone>();
	
	public static Director Instance
	{
		get { return singleton; }
	}

	/// <summary>
	/// Sets the singleton before the rest of setup, because setup code such as Carrier reads
	/// through Instance.
	/// </summary>
	void Awake()
	{
		singleton = this;
		AwakeContinued();
	}

	private void AwakeContinued()
	{
		targets = new List<Destroyable>();
		players = new Fighter[GameSettings.maxPlayers];
        // Only this first Rewired player is polled in Update, so only that player can use the
        // debriefing buttons.
        rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);

		// Split screen is switched on only for more than one player, and only if the component is
		// present.
		if (GameSettings.playerCount > 1)
		{
			var splitscreen = GetComponent<Splitscreen>();
			if (splitscreen)
			{
				splitscreen.enabled = true;
			}
		}
		
		PlayerPermanentProgress permanentData = GameSettings.Instance.PlayerPermanentData;
		PlayerProgress playerProgress = GameSettings.GetProgress (1);
		if (islandNumOverride > 0)
		{
			Debug.Log("Overriding island number: " + islandNumOverride);
			playerProgress.islandNum = islandNumOverride;
		}
        
        // A tagged object without a PlayerSpawnPoint adds a null entry; OnLaunchPlayer replaces a
        // null slot with the first spawn point found in the scene.
        GameObject[] respawns = GameObject.FindGameObjectsWithTag("Respawn");
        foreach (var t in respawns)
        {
            playerSpawnPoints.Add(t.GetComponent<PlayerSpawnPoint>());
        }

        isBossLevel = FindObjectOfType<EndBossGameRules>() != null;
	}

	/// <summary>
	/// Disabling the component here stops Update and also arms OnBeginGame, which runs only while
	/// enabled is false.
	/// </summary>
	void Start()
	{
		whiteIn.OnTransitionIn();
		enabled = false;

		debriefingOver = false;
		
		// Whether a TutorialDirector exists overrides the inspector value.
		tutorial = TutorialDirector.Instance != null;
		
		PlayerProgress playerProgress = GameSettings.GetProgress (1);

		if (tutorial)
		{
			playerProgress.islandNum = 0;
		}
		else if (Jukebox.Instance == null)
			Debug.LogWarning("No jukebox found!");

		Stats.Init(gameObject);
		Stats.Event("game_test", "islandNum_" + GameSettings.Instance.PlayerDatas[0].GetIslandNum(), "start");
		
		// An inspector-set free flight launches no players, leaves Update disabled and skips
		// collecting patrol zones.
		if (freeFlight)
		{
			return;
		}
		
		if (GameSettings.gameMode == GameMode.Freeflight)
		{
			freeFlight = true;
		}
		
		patrolZones = Utils.CopyList(FindObjectsOfType<PatrolZone> ());
		// In the tutorial nothing is launched here; because OnLaunchPlayer calls OnBeginGame
		// itself, a later launch still starts the game.
		if (!tutorial)
		{
			LaunchPlayers();
			OnBeginGame();
		}
	}

	// Launch one fighter for every player in the game
	void LaunchPlayers()
	{
		// Player numbers are 1-based; LaunchPlayer skips any player without settings.
		for (int p = 1; p <= GameSettings.playerCount; p++)
		{
			LaunchPlayer (p);
		}
	}

	/// <summary>
	/// Shared by the first launch, relaunch after landing and PvP respawn; with no spawn point
	/// given, the fighter appears at the player's slot in playerSpawnPoints.
	/// </summary>
	void LaunchPlayer(int p)
	{
		PlayerSettings playerSettings = GameSettings.GetSettings(p);
		if (playerSettings == null) return;
		Loadout loadout = playerSettings.GetCurrentLoadout();
		OnLaunchPlayer (playerControls[p-1], loadout);
	}
	
	/// <summary>
	/// Runs only after OnBeginGame has enabled the component.
	/// </summary>
	void Update()
	{
		// When the tally is done and there is no tech to pick, submit ends the debriefing and quit
		// sends OnQuitGame to this object's components, including this one.
		if (debriefingOver && gameOver && !chooseTechsNow)
		{
            if ( rewiredPlayer.GetButtonDown("UISubmit") )
			{
				OnDebriefingEnd();
			}
            else if ( rewiredPlayer.GetButtonDown("UIQuit") )
			{
				gameObject.SendMessage("OnQuitGame");
			}
		}
		else if (gameOver && levelsGained > 0)
		{
            // Opens the tech menu only while it is hidden; OnChooseTechBegin ignores presses made
            // before the tally finishes.
            if (!techChooser.gameObject.activeSelf && rewiredPlayer.GetButtonDown("UISubmit") )
			{
				OnChooseTechBegin();
			}
		}
		
		if (!gameOver)
		{
			UpdateDanger();
		}
		
		if (!gameOver && isInGame)
		{
			// Play time accumulates only on player 1's progress.
			GameSettings.GetProgress(1).inGameTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Only starts danger music; ending it is left to the countdown in UpdateDanger.
	/// </summary>
	public void OnDanger(Transform attacker, Transform defender)
	{
		if (IsPlayer(attacker.gameObject) || IsPlayer(defender.gameObject))
		{
			if (!isDanger)
			{
				isDanger = true;
                Jukebox.Instance.SendMessage("OnDangerBegin");
			}
		}
	}
	
	/// <summary>
	/// Counts the end-of-danger timer down every frame and polls player 1's detections every half
	/// second. For example, if detections stop at t=10, the next poll starts a 5-second countdown,
	/// and danger ends near t=15 unless a poll sees something first; a detection stops the
	/// countdown and the next empty poll starts it again from 5.
	/// </summary>
	void UpdateDanger()
	{
		if (dangerEndCooldown > 0)
		{
			dangerEndCooldown -= Time.deltaTime;
			
			if (dangerEndCooldown <= 0)
			{
				dangerEndCooldown = 0f;
				isDanger = false;
				Jukebox.Instance.OnDangerEnd();
			}
		}
		
		if (Time.time - lastDangerUpdate > 0.5f && !gameOver)
		{
			lastDangerUpdate = Time.time;
			
			Fighter playerFighter = players[0];
			if (playerFighter != null)
			{				
				List<Destroyable> detected = playerFighter.GetDetected (GuidanceAspect.Both);
				if (detected.Count > 0)
				{
					dangerEndCooldown = 0f;
					if (!isDanger)
					{
						isDanger = true;
						Jukebox.Instance.OnDangerBegin();
					}
				}
				else if (isDanger && dangerEndCooldown <= 0)
				{
					// Starts the countdown only when none is running, so repeated empty polls do
					// not push the end back.
					dangerEndCooldown = dangerEndDelay;
				}
			}
		}
	}
	
	/// <summary>
	/// Acts only while paused. It restores time scale first because the scene-load coroutine waits
	/// with WaitForSeconds, which never finishes at time scale zero.
	/// </summary>
	public void TryQuit()
	{
		if (Time.timeScale == 0)
		{
			Time.timeScale = 1f;
			GameTime.isPaused = false;
			gameObject.SendMessage("OnQuitGame");
		}
	}
	
	/// <summary>
	/// Saves, then reloads the current scene after the transition.
	/// </summary>
	public void TryRestart()
	{
		GameSettings.Instance.SaveGame();
		StartCoroutine(doLoadLevel(Application.loadedLevel));
	}
	
	/// <summary>
	/// Reached through SendMessage from Update and TryQuit; it loads scene index 3.
	/// </summary>
	public void OnQuitGame()
	{
		GameSettings.Instance.SaveGame();
		StartCoroutine(doLoadLevel(3));
	}

	/// <summary>
	/// A non-negative index loads that scene. For -1, custom missions go to "title"; the tutorial
	/// generates a mission if there is none, saves player 1 and loads that island's level; anything
	/// else loads "campaign".
	/// </summary>
	IEnumerator doLoadLevel(int levelId)
	{
		whiteIn.OnTransitionOut();
		yield return new WaitForSeconds(1);

		var playerData = GameSettings.GetProgress (1);
		if (levelId > -1)
		{
			GameLevel.LoadLevel(levelId);
		}
		else if (GameSettings.gameMode == GameMode.CustomMission)
		{
			GameLevel.LoadLevel("title");
		}
		else if (tutorial)
		{
			if (playerData.currentMission == null)
				playerData.currentMission = MissionDescription.Generate (3, false, false);
			playerData.Save (1);
			GameLevel.LoadLevel(GameSettings.GetLevelForIslandNum (playerData.GetIslandNum()));
		}
		else
		{
			GameLevel.LoadLevel("campaign");
		}
	}
	
	/// <summary>
	/// The enabled flag works as a run-once guard. Start and every OnLaunchPlayer call this, so
	/// only the first call resets landings and starts the intro.
	/// </summary>
	public void OnBeginGame()
	{
		if (!enabled)
		{
			enabled = true;
			landingCount = 0;
            StartCoroutine(OnBeginIsland());
		}
	}
	
	/// <summary>
	/// Registers the fighter under its controller's player number. With null controls the slot is
	/// not set, so the fighter does not count for PlayerCount or IsPlayer. The fighter starts in
	/// launching mode with zero throttle.
	/// </summary>
	public void SetupPlayerFighter(Transform spawnPoint, FlightController controls, Fighter fighter)
	{
		if (controls != null) players[controls.playerNumber-1] = fighter;
		fighter.gameObject.name = "Player";
		fighter.gameObject.tag = "Player";
		fighter.launching = true;
		fighter.GetComponent<Airfoil> ().throttle =0f;

        fighter.transform.SetParent(spawnPoint);
		// If the spawn point's root has an AirbaseLanding, the fighter is raised by its collider
		// height so it rests on the deck, and the base is told to begin the launch.
		AirbaseLanding airBase = spawnPoint.root.GetComponentInChildren<AirbaseLanding>();
		if (airBase != null)
		{            
            fighter.transform.parent = spawnPoint;
			float fighterHeight = fighter.GetComponent<Collider>().bounds.size.y;
			fighter.transform.Translate(0, fighterHeight, 0, Space.Self);
			airBase.SendMessage("OnBeginLaunch");
		}
		
		foreach (WeaponUpgrader upgrader in fighter.GetComponentsInChildren<WeaponUpgrader>())
		{
			upgrader.Start();
		}
		if (controls != null)
		{
			// The controls become a child of the fighter at its origin so they follow it;
			// DoPvPDied detaches them again before relaunching.
			controls.transform.parent = fighter.transform;
			controls.transform.localPosition = Vector3.zero;
			controls.transform.localRotation = Quaternion.identity;

			controls.SendMessage("SetPuppet", fighter.transform);
			controls.flightCamera.SendMessage("SetPuppet", fighter.transform);
			
			controls.GetComponent<PlayerControls>().UpdateMissionTargets();
        }
        
        var destroyable = fighter.GetComponent<Destroyable>();
        // Each launch subscribes its own fighter, which is how OnPlayerDeath is reached.
        destroyable.OnDamagedEvent += OnPlayerDamaged;
    }

    void OnPlayerDamaged(DamageEvent damage)
    {
        if (damage.isKill)
        {
            OnPlayerDeath(damage);
        }
    }

	/// <summary>
	/// With no spawn point given, controls must be non-null because the player's slot is read from
	/// it. Player fighters join DamageSource.PlayerTeam, except in PvP split screen, where each
	/// player's team is their player number, so their kills of each other count in OnDestroyed.
	/// </summary>
	public Fighter OnLaunchPlayer(FlightController controls, Loadout loadoutChoices, Transform spawnPoint = null)
	{
        Fighter fighter = null;

		if (spawnPoint == null)
		{
            int i = controls.playerNumber - 1;
            var spawnPointRef = playerSpawnPoints[i];

            if ( spawnPointRef == null )
            {
    	    	Debug.LogError("Player " + controls.playerNumber +" spawnpoint is null! Using the first valid spawnpoint in the scene.");
                var spawnPoints = FindObjectsOfType<PlayerSpawnPoint>();
                spawnPointRef = spawnPoints[0];
                playerSpawnPoints[i] = spawnPoints[0];
		    }

            spawnPoint = spawnPointRef.transform;
        }

		if (loadoutChoices == null)
		{
			Debug.LogError("Loadout choices null :(");
		}
		
		var fighterTeam = DamageSource.PlayerTeam;
		if (GameSettings.gameMode == GameMode.PvP_Splitscreen)
		{
			fighterTeam = controls.playerNumber;
		}
		
		fighter = AirbaseSpawner.SpawnFighter(loadoutChoices.aeroPrefab, spawnPoint.position, spawnPoint.rotation, fighterTeam, loadoutChoices);				

		SetupPlayerFighter(spawnPoint, controls, fighter);
		
		WeaponSpawner fighterSpawner = fighter.GetComponent<WeaponSpawner>();
		// With one player the skin recolors the shared team materials; with more, this fighter is
		// told not to use team material.
		if (fighterSpawner.skin != null)
		{
			if (GameSettings.playerCount < 2)
				TeamSettings.Instance.UpdateTeamMaterials(fighterTeam, fighterSpawner.skin, fighterSpawner.decal);
			else
			{
				var des = fighter.GetComponent<Destroyable>();
				des.dontUseTeamMaterial = true;
			}
		}
		
		// Spawning is mirrored to the server only when a network connection exists.
		if (Network.peerType != NetworkPeerType.Disconnected)
		{
			GetComponent<Server>().Spawn(GetComponent<NetworkView>().owner, loadoutChoices, spawnPoint);
		}
		
		GetComponent<AchievementTracker>().AddPlayer(fighter.gameObject);
		
		// Starts the game on the first launch; on later launches it does nothing.
		OnBeginGame ();

        return fighter;
	}
	
	/// <summary>
	/// Tutorial and free-flight deaths reload the current scene. PvP deaths respawn the player and
	/// keep their slot. Any other death shows the scoreboard, clears the slot, updates permanent
	/// data, and starts the game-over tally once no live fighter remains.
	/// </summary>
	void OnPlayerDeath(DamageEvent deathEvent)
	{
		if (gameOver) return;
		
		if (tutorial || GameSettings.gameMode == GameMode.Freeflight)
		{			
			gameOver = true;
			TryRestart();
			return;
		}
		
		var deadPlayerObj = deathEvent.victim;
		Debug.Log("Player Died :(");

        var deadFighter = deadPlayerObj.GetComponent<Fighter>();
		// Read from the FlightController under the wreck, so the controls must still be attached
		// at this point.
		int playerNumber = deadFighter.GetComponentInChildren<FlightController>().playerNumber;
		
		var permanentData = GameSettings.Instance.PlayerPermanentData;
		var playerData = GameSettings.Instance.PlayerDatas[playerNumber-1];
		var deadLoadout = deadPlayerObj.GetComponent<WeaponSpawner>().GetCurrentLoadout();
		
		if (GameSettings.gameMode == GameMode.PvP_Splitscreen)
		{
			StartCoroutine(DoPvPDied(deadFighter, deadLoadout));
		}
		else
		{
			// DoYouDied runs up to its first wait immediately, before the slot is cleared; after
			// its wait, the PlayerCount check it makes sees the cleared slot.
			StartCoroutine(DoYouDied(deadFighter, deadLoadout, deathEvent, playerData));
			players[playerNumber-1] = null;
			permanentData.aeropedia.OnPlayerDeath(deathEvent);
			permanentData.Save();
			
			if (OnPlayerDeathEvent != null) OnPlayerDeathEvent(deathEvent);
			
			if (PlayerCount <= 0)
			{
				PlayerProgress.ResetAllPlayers();
				bool levelGained = permanentData.ShouldLevelUp(GetComponent<SkyRoguePlayer>());

				var controls = deadPlayerObj.GetComponentInChildren<FlightController>();
				controls.enabled = false;

				// DoGameOver sets gameOver before its first wait, so the guard at the top blocks
				// further deaths straight away.
				StartCoroutine(DoGameOver());
				Stats.Event("game_test", "islandNum_" + GameSettings.GetProgress(1).GetIslandNum(), "died");
			}
			else
			{
				// True only when player 1 dies while player 2 is still flying, so players[1] is
				// non-null here.
				if (playerNumber == 1 && PlayerCount == 1 && GameSettings.playerCount == 2) // we're in splitscreen, turn off listener for p1 and switch it to p2
				{
					foreach (var listener in FindObjectsOfType<AudioListener>())
					{
						listener.enabled = false;
					}

					var cam = players[1].GetComponentInChildren<FlightController>().flightCamera;
					cam.GetComponentInChildren<AudioListener>().enabled = true;
				}
			}
		}
	}

	IEnumerator DoTutorialRespawn()
	{
		yield return new WaitForSeconds (1f);
		gameOver = false;
	}
	
	/// <summary>
	/// Chooses the intro text by mode; for example, island 4 gives the island name and "Mission 4"
	/// on two lines. After five seconds it marks the game as in progress and starts the mission,
	/// except in the tutorial.
	/// </summary>
	IEnumerator OnBeginIsland()
	{
		PlayerProgress playerData = GameSettings.GetProgress (1);
		
		string displayText;		
				
		if (GameSettings.gameMode == GameMode.Freeflight)
		{
			displayText = string.Format("~ {0} ~", Localization.Get("free_flight"));
		}
		else if (GameSettings.gameMode == GameMode.CustomMission)
		{
			var mission = GameSettings.Instance.customMission;
			displayText = string.Format("< {0} >", mission.name);
		}
		else if (playerData.GetIslandNum() > 0)
		{
			displayText = string.Format("-= {0} =-\nMission {1}", playerData.islandName, playerData.GetIslandNum());		
		}
		else
		{
			displayText = "-= mission 0 =-";
		}
		
		// The intro text is printed on the tween texts of every player in the game. It starts at
		// player 1's launch, so later players may have no fighter yet.
		for (int i = 0; i < tweenTexts.Length; i++)
		{
			if (i < GameSettings.playerCount)
			{
				tweenTexts[i].Print(displayText, 3);

			}
		}
		
		yield return new WaitForSeconds(5f);
		
		isInGame = true;
		
		if (!tutorial && MissionDirector.Instance != null)
		{
			MissionDirector.Instance.OnBeginMission();
		}
	}

	/// <summary>
	/// Slides the display in from 3 units to the left, holds for 2 seconds, moves it 3 units right
	/// over 1 second, then restores the original position and hides it so the next call starts from
	/// the same place.
	/// </summary>
	IEnumerator TweenText(Transform display)
	{
		Vector3 originalPos = display.position;
		StartCoroutine(TweenTextIn(display));
		yield return new WaitForSeconds(2);
		iTween.MoveTo(display.gameObject, display.position + Vector3.right*3, 1);
		yield return new WaitForSeconds(1);
		display.position = originalPos;
		iTween.Stop(display.gameObject);
		display.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The object is activated before MoveFrom so the tween runs on an active object.
	/// </summary>
	IEnumerator TweenTextIn(Transform display)
	{
		display.gameObject.SetActive(true);
		iTween.MoveFrom(display.gameObject, display.position - Vector3.right*3, 1);
		yield return null;
	}

	/// <summary>
	/// Counts command centers that are not yet destroyed; zero, including a scene with none,
	/// completes the objective.
	/// </summary>
	void OnCommandCenterDeath()
	{
		int commandCenters = 0;
		var allCommandCenters = FindObjectsOfType<CommandCenter>();
		for (int i = 0; i < allCommandCenters.Length; i++)
		{
			if (!allCommandCenters[i].isDestroyed)
			{
				commandCenters++;
			}
		}
		
		if (commandCenters <= 0)
		{
			commandCenterDestroyed = true;
			
			if (endOnMissionComplete)
			{
				OnEndIsland();
			}
			else
			{
				// display text to return to carrier
				foreach (var text in tweenTexts)
				{
					text.Print(Localization.Get("mission_complete"), 3);
				}
				
				var areas = FindObjectsOfType<DockingArea>();
				foreach (var area in areas)
				{
					// Docking is made free so returning to land costs nothing.
					area.cost = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Fades the music over 3 seconds. If the island is finished it ends the island after 3
	/// seconds; otherwise it fades out after 2.5 seconds, and OnPlayerLanded fades back in when it
	/// relaunches.
	/// </summary>
	IEnumerator OnPlayerIsLanding()
	{
		Jukebox.Instance.FadeOutMusic(3);
		MissionDirector missionDirector = FindObjectOfType<MissionDirector>();
		
		if (EndIslandOnLanding)
		{
			// end the island upon landing
			yield return new WaitForSeconds(3);
			OnEndIsland();			
		}
		else
		{
			yield return new WaitForSeconds(2.5f);
			whiteIn.OnTransitionOut();
		}
	}

	/// <summary>
	/// The lookup returns -1 for a fighter that is not registered. A given spawn point becomes the
	/// lander's new slot, or is appended when there is no valid index. While the island is
	/// unfinished, the same player is relaunched and difficulty is reapplied to every docking area.
	/// </summary>
	public void OnPlayerLanded(Fighter player, Transform spawnPoint)
	{
		Debug.Log("Player successfully landed");

        var playerObj = player.gameObject;
		int playerNumber = GetPlayerNumber(playerObj);
		landingCount++;

        if ( spawnPoint != null )
        {
            Debug.Log("Assigning new spawnpoint to player: " + spawnPoint.name);

            // Assign new spawnpoint to player and vice versa
		    playerSpawnPoint = spawnPoint;
		    PlayerSpawnPoint spawnPointRef = spawnPoint.GetComponent<PlayerSpawnPoint>();

		    Debug.Log("Finding index...");
		    int index = playerNumber - 1;
		    if ( index >= 0 )
		    {
                Debug.Log("found");
                playerSpawnPoints[index] = spawnPointRef;
            }
		    else
		    {
                Debug.Log("not found, adding spawnpoint to the end of the list");
                playerSpawnPoints.Add(spawnPointRef);
            }
        }

        if (!commandCenterDestroyed 
		&&  (MissionDirector.Instance == null || !MissionDirector.Instance.missionComplete))
		{
			whiteIn.OnTransitionIn();
			LaunchPlayer(playerNumber);
			
			var dockingAreas = FindObjectsOfType<DockingArea>();
			for ( int i = 0; i < dockingAreas.Length; i++ )
			{
				DifficultySettings.Instance.ApplyDifficulty(dockingAreas[i]);
			}
		}
	}
	
	public void OnPlayerDocked() {}

	/// <summary>
	/// Stops the play-time counter, records tutorial completion, and raises the island event only
	/// if the game is not over. The debriefing starts unless endGame is set.
	/// </summary>
	public void OnEndIsland()
	{
		isInGame = false;
		
		if (tutorial)
		{
			var permanentData = GameSettings.Instance.PlayerPermanentData;
			permanentData.SetTutorialComplete();
			AchievementTracker.SetAchievement("tutorial");
		}
		
		if (!gameOver && islandEndedEvent != null)
		{
			islandEndedEvent();
		}
		if (!endGame)
		{
			OnDebriefingBegin();
		}
	}
	
	/// <summary>
	/// The tutorial skips the debriefing screen and goes straight to loading.
	/// </summary>
	void OnDebriefingBegin()
	{
		if (tutorial)
		{
			OnDebriefingEnd();
		}
		else
		{
			debriefing.gameObject.SetActive(true);
			Jukebox.Instance.OnMenuMusic();
			GetComponent<AchievementTracker>().OnDebriefingBegin();
		}
	}
	
	/// <summary>
	/// Progress for every player advances and is saved only when the island ended without a game
	/// over and outside custom missions; the -1 load path then picks the next scene.
	/// </summary>
	void OnDebriefingEnd()
	{	
		debriefing.gameObject.SetActive(false);
				
		if (!gameOver && GameSettings.gameMode != GameMode.CustomMission)
		{			
			foreach (var playerData in GameSettings.Instance.PlayerDatas)
			{
				if (playerData == null) continue;
				playerData.OnEndIsland();
			}
			
			GameSettings.Instance.SaveGame();
		}
		Jukebox.Instance.FadeOutMusic(1);
		
		StartCoroutine(doLoadLevel(-1));
	}
	
	/// <summary>
	/// Does nothing until the tally is finished. It hides the intro texts and scoreboards, then
	/// opens the tech menu if levels were gained or restarts the current scene otherwise.
	/// </summary>
	void OnChooseTechBegin()
	{
        if (!debriefingOver)
        {
            return;
        }

        foreach (var text in tweenTexts)
        {
            text.Hide();
        }
        foreach (var display in scoreDisplays)
		{
            display.gameObject.SetActive(false);
        }

		if ( chooseTechsNow )
		{
			OpenTechMenu();
		}
		else
		{
			TryRestart();
		}
	}

	private void OpenTechMenu()
	{
		techChooser.gameObject.SetActive(true);
        techChooser.OnGUIFocus();
        // From() animates the scale from (1,0,0) up to the chooser's own scale over one second.
        techChooser.transform.DOScale(Vector3.right, 1f).From().SetEase(Ease.OutExpo);
        GUIAudio.Play(GUIAudioKey.Open);

        Jukebox.Instance.OnMenuMusic();
	}
	
	/// <summary>
	/// Each choice uses up one gained level. For example, with 2 gained, the first choice leaves 1
	/// and keeps the chooser open; the second reaches 0, closes it and ends the debriefing.
	/// </summary>
	void OnTechChosen()
	{
		levelsGained--;
		
		Debug.Log("Tech chosen, levels remain: " + levelsGained);
		AchievementTracker.OnTechChosen();
		
        bool disableLevelUpDisplay = false;
		if (levelsGained > 0 && !disableLevelUpDisplay)
		{
            techChooser.OnGUIFocus();
		}
		else
		{
			techChooser.gameObject.SetActive(false);
			OnDebriefingEnd();
		}
	}

	/// <summary>
	/// Ignored when no player fighter is alive, after game over, in free flight, and for
	/// subsections. Rewards apply only when the owner is a registered player fighter and the victim
	/// is on a different team.
	/// </summary>
	void OnDestroyed(DamageEvent deathEvent)
	{
		if (PlayerCount == 0
            || gameOver
            || GameSettings.gameMode == GameMode.Freeflight
            || deathEvent.victimDestroyable.IsSubSection)
        {
			return;
        }

        Debug.Log("KILL: " + (deathEvent.owner != null ? deathEvent.owner.name : "---") + " destroyed " + deathEvent.victim.name);

        var playerFighter = GetPlayer(deathEvent.owner);
		if (playerFighter != null)
		{
			var destroyable = playerFighter.GetComponent<Destroyable>();
			if (deathEvent.victimDestroyable.team != destroyable.team)
			{
				var permanentData = GameSettings.Instance.PlayerPermanentData;
				permanentData.aeropedia.OnPlayerKill(playerFighter, deathEvent);
				AddKill(playerFighter, deathEvent);
				
				if (OnPlayerKillEvent != null) OnPlayerKillEvent (playerFighter, deathEvent);
				
				GetComponent<AchievementTracker>().OnPlayerKill(playerFighter, deathEvent);
			}
		}
	}
	
	/// <summary>
	/// The kill is listed on the killer's own progress when the victim has a Description. Cash and
	/// war score go to player 1's progress whoever made the kill, casualties go to the killer's
	/// progress, and cash, casualties and tech points also go to permanent data; none of these
	/// rewards apply in custom missions.
	/// </summary>
	void AddKill(Fighter playerKiller, DamageEvent deathEvent)
	{		
        var id = deathEvent.victim.GetComponent<Description>();
        var destroyable = deathEvent.victim.GetComponent<Destroyable>();
		var reward = deathEvent.victim.GetComponent<KillReward>();

		var permanentData = GameSettings.Instance.PlayerPermanentData;		
		int playerNum = GetPlayerNumber(playerKiller.gameObject);
		PlayerProgress globalData = GameSettings.Instance.PlayerDatas[0];
		PlayerProgress playerData = GameSettings.Instance.PlayerDatas[playerNum-1];
		
		if (id != null)
		{
            playerData.AddKill(destroyable, id.shortName);
		}
			
		if (GameSettings.gameMode != GameMode.CustomMission)
		{
			if (reward != null)
			{
				globalData.AddCash(reward.cash);
				globalData.AddWarScore(reward.warScore);
				playerData.AddCasualties(reward.casualties);
				
				permanentData.AddCash(reward.cash);
				permanentData.AddCasualties(reward.casualties);
				permanentData.AddTechPoints(reward.techPoints);
			}
		}
	}		
	
	/// <summary>
	/// The dead fighter stays in its slot until the relaunch three seconds later overwrites it
	/// through SetupPlayerFighter.
	/// </summary>
	IEnumerator DoPvPDied(Fighter player, Loadout playerLoadout)
	{
		if (gameOver || player == null)
		{
			yield break;
		}
		
		var controller = player.GetComponentInChildren<FlightController>();
		int playerIndex = controller.playerNumber-1;
		
		controller.flightCamera.SwitchCameraMode(EFlightCameraMode.FlyBy);
		tweenTexts[playerIndex].Print(Localization.Get("you_died"), 0);
		// The controls leave the wreck before its OnKill reaches them (WeaponsController.OnKill
		// destroys its object), to fly the relaunched craft.
		controller.transform.parent = null;
		yield return new WaitForSeconds(3);
		
		LaunchPlayer(controller.playerNumber);
	}
	
	/// <summary>
	/// Reads the kill list, island, time and progress before the 3-second wait, then fills the
	/// player's scoreboard; the killer's short name comes from the damage owner's Description, or
	/// "---" if there is none.
	/// </summary>
	IEnumerator DoYouDied(Fighter player, Loadout playerLoadout, DamageEvent deathEvent,
                          PlayerProgress playerData)
	{
		if (gameOver || player == null)
		{
			yield break;
		}
		
		var controller = player.GetComponentInChildren<FlightController>();
		int playerIndex = controller.playerNumber-1;
		var permanentData = GameSettings.Instance.PlayerPermanentData;
		var killList = playerData.killList;
		var islandNum = playerData.GetIslandNum();
		var inGameTime = playerData.inGameTime;
		
		float progress = playerData.GetCampaignProgress();
		
		controller.flightCamera.SwitchCameraMode(EFlightCameraMode.FlyBy);
		tweenTexts[playerIndex].Print(Localization.Get("you_died"), 0);
		yield return new WaitForSeconds(3);

		string killListString = EndgameStats.PrintKillList(killList);

        var progressBuilder = new System.Text.StringBuilder();
		progressBuilder.AppendFormat(Localization.Get("day_x"), islandNum);

        var killerName = "---";
        if (deathEvent.owner != null)
        {
            var id = deathEvent.owner.GetComponent<Description>();
            if (id != null)
            {
                killerName = id.shortName;
            }
        }

		Transform scoreDisplayRoot = scoreDisplays[playerIndex];
        scoreDisplayRoot.parent.gameObject.SetActive(true);

		// From() slides each half in from x = -5 or x = 5 to its placed position.
		scoreDisplayRoot.Find ("left").DOLocalMoveX (-5, 1.0f).From().SetEase(Ease.OutExpo);
		scoreDisplayRoot.Find ("right").DOLocalMoveX (5, 1.0f).From().SetEase(Ease.OutExpo);
		var scoreboardTemplate = scoreDisplays[playerIndex].GetComponent<GUITemplate>();

		// Get total game time as a printable time string
		var hours = Mathf.FloorToInt((float)inGameTime / 3600f);
		var mins = Mathf.FloorToInt((float)inGameTime / 60f) % 60;
		var secs = Mathf.FloorToInt((float)inGameTime % 60f);
		var inGameTimeString = string.Format("{0}:{1:D2}:{2:D2}",
											 hours,
											 mins,
											 secs);
		
		scoreboardTemplate.OnUpdateGUI("Kills", killListString);
		scoreboardTemplate.OnUpdateGUI("Progress", progressBuilder.ToString());
		scoreboardTemplate.OnUpdateGUI("Deaths", (permanentData.deaths+1).ToString());
		scoreboardTemplate.OnUpdateGUI("KilledBy", killerName);
		scoreboardTemplate.OnUpdateGUI("Time", inGameTimeString);
		var progressBar = scoreDisplayRoot.Find("right/bar_progress").transform;
		Telemetry.UpdateBar(progressBar, progress);
		// While another player is still flying, the instructions are hidden; otherwise they slide
		// up from -5 after a one-second delay.
		if (GameSettings.playerCount > 1 && PlayerCount > 0)
		{
			scoreDisplayRoot.Find ("label_instructions").gameObject.SetActive (false);
		}
		else
		{
			scoreDisplayRoot.Find ("label_instructions").DOLocalMoveY (-5, 1.0f).From().SetEase(Ease.OutExpo).SetDelay(1);
		}
	}
	
	/// <summary>
	/// Runs once. After 3 seconds it shows the tech level with the points held at the start of this
	/// life, counts up the points earned since, levels up whenever the threshold is reached, and
	/// stores the remainder. Finally it marks the debriefing as ready and notifies permanent data
	/// of the death.
	/// </summary>
	IEnumerator DoGameOver()
	{
		if ( gameOver )
		{
			yield break;
		}
		
		gameOver = true;
		isInGame = false;
		var permanentData = GameSettings.Instance.PlayerPermanentData;
		
		yield return new WaitForSeconds(3f);
	
		techLevelDisplay.gameObject.SetActive(true);
		
		SkyRoguePlayer skyroguePlayer = GetComponent<SkyRoguePlayer>();
		int level = permanentData.GetTechLevel();
		levelsGained = 0;
		bool levelGained = permanentData.ShouldLevelUp(skyroguePlayer);
		
		Hashtable data = new Hashtable();
		data.Add("techlevel", level.ToString());
		data.Add("techpoints", permanentData.lastLifeTechPoints.ToString());
		data.Add("next", string.Empty);
		
		var techLevelTemplate = techLevelDisplay.GetComponent<GUITemplate>();
		techLevelTemplate.OnUpdateGUI(data);

		var bar = techLevelDisplay.Find("bar_techpoints");
		int levelTechPoints = permanentData.lastLifeTechPoints;
		// Points earned this life; for example, 300 total with 120 held at the start of the life
		// gives 180 to count.
		int pointsToCount = permanentData.techPoints - levelTechPoints;
		int nextLevelPoints = skyroguePlayer.GetTechPointsForLevel(level+1);
		
		var progress = (float)levelTechPoints / (float)nextLevelPoints;
		Telemetry.UpdateBar(bar, progress);
		
		yield return new WaitForSeconds (0.5f);
		
		var allTechs = Tech.GetAllTechs();
		var remainingTechs = Tech.GetResearchableTechs(permanentData);
		bool demoTechLimitReached = false;


		bool complete = remainingTechs.Count == 0;
		if (remainingTechs.Count > 0 && !demoTechLimitReached)
		{
			int step = Mathf.Max(1, nextLevelPoints / 5);
			var levelNumber = techLevelTemplate.GetBindingTarget("techlevel").transform;
            var levelNumberMaterial = levelNumber.GetComponent<Renderer>().material;

            // With nothing to count but the threshold already reached, one point is counted so the
            // loop runs and applies the pending level-up.
            if (pointsToCount <= 0 && levelTechPoints >= nextLevelPoints)
            {
                pointsToCount = 1;
            }

			// The count-up adds `step` points per tick until the points earned this life are used
			// up. The first step is a fifth of the next threshold and later steps are an eighth of
			// it, never below 1. For example, with a threshold of 400 the first tick adds 80 and
			// each later tick adds 50. The last tick adds only the points left.
			for (int countPoints = 0; countPoints < pointsToCount; )
			{
				// Clamps the last step to the points that remain.
				step = Mathf.Min(step, pointsToCount - countPoints);
				countPoints += step;
				levelTechPoints += step;
				// Recomputed every tick because the level may have risen on the previous tick.
				nextLevelPoints = skyroguePlayer.GetTechPointsForLevel(level+1);
				step = Mathf.Max(1, nextLevelPoints / 8);
				
				if (levelTechPoints >= nextLevelPoints)
				{
                    bar.GetComponentInChildren<MeshRenderer>().material.DOColor(Color.white, 0.5f).From();
                    levelNumber.DOComplete();
                    levelNumberMaterial.DOComplete();
                    levelNumberMaterial.DOFade(0, 0.5f).From();
                    levelNumber.DOScale(Vector3.one * 2, 0.5f).From();
					
					GUIAudio.Play(GUIAudioKey.LevelUp);

					level++;
					levelsGained++;
					// Carries the remainder into the new level; for example, 430 points against a
					// threshold of 400 becomes level+1 with 30 points.
					levelTechPoints -= nextLevelPoints;
					demoTechLimitReached = false;
					// Counting stops once the level reaches the number of techs.
					complete = level >= allTechs.Count;
					if (complete || demoTechLimitReached) break;
				}
				
				progress = (float)levelTechPoints / (float)nextLevelPoints;
				Telemetry.UpdateBar(bar, progress);
				
				data = new Hashtable();
				data.Add("techlevel", level.ToString());
				data.Add("techpoints", levelTechPoints.ToString());
				data.Add("next", Localization.Get("next") + ": " + nextLevelPoints);
				
				techLevelDisplay.SendMessage("OnUpdateGUI", data);
				GUIAudio.Play(GUIAudioKey.TickUp);
				yield return new WaitForSeconds(0.05f);
			}
			
			// Stores the leftover points after the level-ups; the display below reads this stored
			// value back.
			permanentData.SetTechPoints(levelTechPoints);
			nextLevelPoints = skyroguePlayer.GetTechPointsForLevel(level+1);
			
			int nextPoints = skyroguePlayer.GetTechPointsForLevel(level + 1) - permanentData.techPoints;

			data = new Hashtable();
			data.Add("techlevel", level.ToString());
			data.Add("techpoints", permanentData.techPoints.ToString());
			data.Add("next", Localization.Get("next") + ": " + nextLevelPoints);
			techLevelDisplay.SendMessage("OnUpdateGUI", data);


			// Routes Update's submit press to the tech menu instead of ending the debriefing.
			if (levelsGained > 0)
			{
				chooseTechsNow = true;
			}
		}
		
		// With every tech researched, the bar is filled and the "next" label reads complete.
		if (complete || demoTechLimitReached)
		{
			Telemetry.UpdateBar(bar, 1);
			data = new Hashtable();
			data.Add("techlevel", level.ToString());
			data.Add("techpoints", permanentData.techPoints.ToString());
			data.Add("next", Localization.Get("complete"));
			techLevelDisplay.SendMessage("OnUpdateGUI", data);
		}

		// From here on, Update accepts the submit and quit buttons.
		debriefingOver = true;
		
		permanentData.OnPlayerDeath();
    }
	
	/// <summary>
	/// A linear scan of the registered targets that returns a new list on each call; the second
	/// method also requires an air target.
	/// </summary>
	public List<Destroyable> GetFriendlies(int team)
	{
		var friendlies = new List<Destroyable>();
		
		for ( int i = 0; i < targets.Count; i++ )
		{
			Destroyable destroyable = targets[i];
			if (destroyable.team == team)
			{
				friendlies.Add (destroyable);
			}
		}
		
		return friendlies;
	}
	
	public List<Destroyable> GetFriendlyAircraft(int team)
	{
		var friendlies = new List<Destroyable>();
		
		for ( int i = 0; i < targets.Count; i++ )
		{
			Destroyable destroyable = targets[i];
			if (destroyable.team == team && destroyable.isAirTarget)
			{
				friendlies.Add (destroyable);
			}
		}
		
		return friendlies;
	}
	
	/// <summary>
	/// Returns a 1-based player number, or -1 when the object is not a live registered fighter;
	/// null slots are skipped.
	/// </summary>
	public int GetPlayerNumber(GameObject obj)
	{
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i] != null && players[i].gameObject == obj)
			{
				return i+1;
			}
		}
		
		return -1;
	}
	
	public Fighter GetPlayer(GameObject obj)
	{
		int playerNumber = GetPlayerNumber(obj);
		if (playerNumber > 0)
			return players[playerNumber-1];
		return null;
	}
	
	public bool IsPlayer(GameObject obj)
	{       
		return GetPlayerNumber(obj) > 0;
	}
	
	/// <summary>
	/// Unregister runs when the object is killed. Registering twice adds two entries and two
	/// handlers, and each handler call removes one entry, so both are removed on the kill.
	/// </summary>
	public void Register(Destroyable d)
	{
		targets.Add (d);
		d.OnDestroyableKilled += Unregister;
	}
	
	/// <summary>
	/// List.Remove does nothing when the entry is absent.
	/// </summary>
	public void Unregister(Destroyable d)
	{
		targets.Remove (d);
	}
}
