using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Asset that holds game-wide settings and startup. Awake publishes it through Instance; most state
/// is static, so it lasts across scenes and reloads.
/// </summary>
public class GameSettings : ScriptableObject {
	private static GameSettings singleton;

	public const string devStage = "";
	public const int version = 1; //Alpha
	public const string subversion = ".0.1";
	public const bool demo = false;
	public static bool steamBuild = false;
	public const int demoMaxTech = 5;
	public const int demoMaxIsland = 1;
	public const string demoBuyScene = "demo_buy_the_game";

	//Debug Flags
	public static bool debug = true;
	public static bool doubleAmmo = false;
	public static bool instantLockOn = false;

	//Game Configuration
	public const bool newProgression = true;
	public const bool loadoutMenuOnLanding = false;

	public const bool booth = false;
	public const float boothResetDelay = 120f;
	public const string boothResetScene = "title";

    //mix sfx
    public AudioMixer mixer;
	
	public GameObject gameLevelPrefab;
	public GameObject guiAudioPrefab;
	public GameObject baseAeroPrefab;
	public GameObject baseSkinPrefab;
	public EnemyDescription baseEnemyDescription;

	//Player data
	public Loadout defaultLoadout;
	public List<GameObject> startingWeaponPrefabs;
	public List<GameObject> startingSkinPrefabs;
	public List<GameObject> startingAeros;
	public GameObject aeroDodgePrefab;
	public GameObject defaultBoom;
	public GameObject defaultBigBoom;

	//DeathFX settings, this is replaced per aeroplane
	public DeathFXSettings defaultDeathFX;
	public GameObject rewiredManagerPrefab;
	public EnemySet endlessEnemySet;

	//Mods
	public List<GameObject> modAeros = new List<GameObject>();
	public List<GameObject> modSkins = new List<GameObject>();
	public List<GameObject> modWeapons = new List<GameObject>();
	public List<MissionData> modMissions  = new List<MissionData>();
	public bool mouseControls = true;
	public static bool disableStalling = false;
	public static bool musicDisabled = false;

	public Material hudMaterial;

	public ReplacementSettings replacementSettings; //Settings for mod replacement assets

	private PlayerPermanentProgress _playerPermanentData;
	private PlayerProgress[] _playerDatas;
	private PlayerSettings[] _playerSettings;
	public static int playerCount = 0;
	public const int maxPlayers = 4;

	public const float buttonHoldDelay = 0.2f;
	public const float interactHoldDelay = 1f;
	//Player Game Settings
	public static GameOptions options = new GameOptions();

	//Combat Settings
	public const float criticalHitMultiplier = 3f;

    //auto-targeting
    public const float autoTargetAngleNext = 20f;
    public const float autoTargetAngleCurrent = 30f;
    public const int autoTargetRange = 100;
    public const float autoTargetFocusDelay = 0.1f;

    /// <summary>
    /// Some StateMachineBehaviours need to wait a few items to avoid finding attackers too soon
    /// This is so that when the player dies, enemies that were attacking them will go back to regular state
    /// </summary>
    public const float aiGracePeriod = 10f;

	public static PlayerProfile profile;


	//Gameplay things
	public static GameMode gameMode = GameMode.Default;
	public static MultiplayerMode multiplayerMode = MultiplayerMode.Singleplayer;
	public static MultiplayerMethod multiplayerMethod = MultiplayerMethod.None;

	//Story
	public const int maxIsland = 13; //Change to match number of islands, this will still work if we skip number between missions, but won't change up to the number of islands.

	/// <summary>
	/// Keys are the first island number that uses each scene. Gaps are filled by
	/// GetDefaultLevelForIslandNum, which picks the highest key at or below the request; e.g.
	/// islands 5 to 8 all play "island_2_arid".
	/// </summary>
	public static Dictionary<int, string> islandNumToSceneName = new Dictionary<int, string>() {
		{ 1, "island_1_blue"},
		{ 5, "island_2_arid"},
		{ 9, "island_3_snow"},
		{ maxIsland, "island_4_endboss"}
	};

	public GameObject promptCanvasPrefab;
	public Font[] gameFontHack;
	public Font fallbackFont;
	public ITopLevelMenu currentMenu;

	public List<EnemyDescription> missionTargetDescriptions;

	private static bool initialized = false;
	private static bool migratedAlpha28 = false;

	public bool[] ready = null;

	public FlightModelSettings flightModel;

	public TextAsset islandNamesFile;
	public TextAsset operationAdjectivesFile;
	public TextAsset operationNounsFile;

    //per biome names (after EXSO 3) overrides other file
    public TextAsset[] islandNamesFilePerBiome;

    public MissionData customMission;
	public string customMissionFilename;

	public EnvironmentSettings customEnvironment;

	[HideInInspector]
	public string[] islandNames;

	[HideInInspector]
	public string[] operationAdjectives;

	[HideInInspector]
	public string[] operationNouns;

	public delegate void InitCompleted();

	/// <summary>
	/// Order matters: options is reset before the first InitGame, which replaces it from file, and
	/// Init then reads options.mods and options.lockMouse. InitGame returns early once initialized,
	/// so a second Awake keeps the loaded options and only reruns Init.
	/// </summary>
	public void Awake() {
		singleton = this;
		if (!initialized) {
			options = new GameOptions();
		}

		InitGame();
		Init();
	}

	public static GameSettings Instance {
		get { return singleton; }
	}

	/// <summary>
	/// Reads out the version name.
	/// </summary>
	/// <value>The full version.</value>
	public static string versionName { 
		get {
			string seriesName = string.Empty;
			return string.Format("{0} {1}{2}{3}", seriesName, version, subversion, devStage);
		}
	}

	public static bool isInitialized {
		get { return initialized; }
	}


	public PlayerPermanentProgress PlayerPermanentData {
		get {
			return _playerPermanentData;
		}
	}

	/// <summary>
	/// Built lazily on first read, always with maxPlayers slots. Slot i-1 holds player i; a failed
	/// or missing load gives fresh progress, so slots are never null after this.
	/// </summary>
	public PlayerProgress[] PlayerDatas {
		get {
			if (_playerDatas == null || _playerDatas.Length == 0) {
				_playerDatas = new PlayerProgress[maxPlayers];
				for (int i = 1; i <= maxPlayers; i++) {
					PlayerProgress data = null;
					try {
						data =  PlayerProgress.Load<PlayerProgress>(i);
					}
					catch {

						Debug.Log("Couldn't load progress for player, possible corrupted save: " + i);
					}
					if (data == null) {
						_playerDatas[i - 1] = new PlayerProgress();
					} else {
						_playerDatas[i - 1] = data;
					}
				}
			}
			return _playerDatas;
		}
	}

	/// <summary>
	/// Same lazy, 1-based loading as PlayerDatas. A corrupt file is only logged and replaced by
	/// defaults in memory, and it stays on disk until the next save.
	/// </summary>
	public PlayerSettings[] PlayerSettingsDatas {
		get {
			if (_playerSettings == null || _playerSettings.Length == 0) {
				_playerSettings = new PlayerSettings[maxPlayers];
				for (int i = 1; i <= maxPlayers; i++) {
					PlayerSettings settings = null;
					try {
						settings = PlayerSettings.Load<PlayerSettings>(i);
					}
					catch {
						Debug.Log("Couldn't load options for player, possible corrupted save: " + i);
					}
					if (settings == null) {
						_playerSettings[i - 1] = new PlayerSettings();
					} else {
						_playerSettings[i - 1] = settings;
					}
				}
			}
			return _playerSettings;
		}
	}

	/// <summary>
	/// Runs at most once per session because of the initialized check. Settings must be loaded
	/// before RefreshGraphicsSettings and before the language is set, since both read options.
	/// </summary>
	public static void InitGame(InitCompleted gameInitCompleted = null) {
		//Don't initialize while in the editor outside of play mode
		if (Application.isEditor && !Application.isPlaying) {
			return;
		}

		//Only initialize once.
		if (initialized) {
			Debug.LogWarning("GameSettings already initialized, ignoring...");
			return;
		}

		// The file is looked for one folder above the data folder, or two folders up on macOS,
		// where the data folder sits deeper inside the app bundle.
		steamBuild = System.IO.File.Exists(Application.dataPath + "/../steam_appid.txt") || (Application.platform == RuntimePlatform.OSXPlayer && System.IO.File.Exists(Application.dataPath + "/../../steam_appid.txt"));

		//Load from file, replacing previous settings
		LoadSettingsFromFile();

		//Leave this here so that the Editor can work without setting player count
		if (playerCount <= 0) {
			playerCount = 1;
		}

		//Setup Resolution if our settings have a valid resolution setting
		RefreshGraphicsSettings();

		//Check if MouseBehaviour has been instantiated
		MouseBehaviour mouseBehaviour = FindObjectOfType<MouseBehaviour>();

		if (mouseBehaviour == null) {
			//create the mouseBehaviour object
			GameObject mouseBehaviourObj = new GameObject();
			mouseBehaviourObj.name = "MouseBehaviour";
			mouseBehaviourObj.AddComponent<MouseBehaviour>();
			DontDestroyOnLoad(mouseBehaviourObj);
		}

		ControlInput.Init();

		//setup localization language
		Localization.SetLanguage(options.language);

		initialized = true;
		if (gameInitCompleted != null) {
			gameInitCompleted();
		}

		Debug.Log("GameSettings initialized");

	}

	/// <summary>
	/// Confined keeps the visible cursor inside the window. When mouse controls are off the cursor
	/// is hidden and unlocked.
	/// </summary>
	public static void RefreshMouse(bool mouseControls) {

		if (mouseControls) {
			Cursor.visible = true;
			if(options.lockMouse) {
				Cursor.lockState = CursorLockMode.Confined;
			} else {
				Cursor.lockState = CursorLockMode.None;
			}
		}
		else {
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.None;
		}
	}

	/// <summary>
	/// Quality index 1 is used for low graphics and 0 otherwise, so the order of levels in the
	/// project's Quality settings must match.
	/// </summary>
	public static void RefreshGraphicsSettings() {
		
		Debug.Log("Refreshing graphics settings");
		
		//don't allow unity to limit frame rate
		Application.targetFrameRate = -1;

		//Setup Resolution if our settings have a valid resolution setting
		if (options.resolutionWidth > 0 && options.resolutionHeight > 0) {
			Screen.SetResolution(options.resolutionWidth, options.resolutionHeight, options.fullscreen);
		}


		//Graphics
		if (options.lowGraphics) {
			QualitySettings.SetQualityLevel(1);
		} 
		else {
			QualitySettings.SetQualityLevel(0);
		}

		if (options.vSync) {
			QualitySettings.vSyncCount = 1;
		}
		else {
			QualitySettings.vSyncCount = 0;
		}
    }

    //stubbed out so we can calibrate controls as needed.
    public static Vector2 ApplyDeadzone(Vector2 input) {
		return input;
	}

	/// <summary>
	/// Fatal game error, go to fatal error scene and inform that they need to contact support
	/// </summary>
	public static void FatalError() {
		Application.LoadLevel("fatalerror");
	}

	/// <summary>
	/// Loads the settings from file.
	/// Options file found at <Application.persistantDataPath>/GameOptions.sav
	/// </summary>
	public static void LoadSettingsFromFile() {
		// When loading throws, options keeps its earlier value, so defaults are only created and
		// saved if that value is null.
		try {
			options = GameOptions.Load<GameOptions>();
		}
		catch (Exception) {
			Debug.LogError("GameOptions.sav either can't be found or is corrupt! Resetting to defaults.");
		}
		if (options == null) {
			options = new GameOptions();
			options.Save();
		}


		//Try Loading profile, but if fails then don't worry
		try {
			profile = PlayerProfile.Load<PlayerProfile>();
		}
		catch (Exception) {
			Debug.LogError("PlayerProfile.sav either can't be found or is corrupt! Resetting to defaults.");
		}
		if (profile == null) {
			profile = new PlayerProfile();
			profile.Save();
		}
	}

	/// <summary>
	/// Returns the default level name for this number in the tech tree. This is the level played for this tech node when the game load the next
	/// level
	/// </summary>
	public static string GetLevelForIslandNum(int islandNum) {
		// Only endless mode wraps island numbers; every other mode maps them directly.
		if(gameMode == GameMode.Endless) {
			return GetEndlessLevelForIslandNum(islandNum);
		}

		return GetDefaultLevelForIslandNum(islandNum);
	}

	/// <summary>
	/// Numbers up to 12 pass straight through. Larger ones wrap with a +1; e.g. 13 becomes 13 % 12
	/// + 1 = 2, and 24 becomes 1.
	/// </summary>
	private static string GetEndlessLevelForIslandNum(int islandNum) {
		//Endless mode is not like a normal delta game, level is treated differently
		//For our sanity, first, redirect the player to loop back around to the start by using modulo
		//we know the max mission for a delta game is 12 right now
		const int numMissions = 12;
		int modIslandNum = islandNum;

		//Do we need a different level at all? If not then we get back default level, otherwise we re-setup the island num
		if(islandNum > numMissions) {
			//we use the plus one so that we don't get 0 for island num
			modIslandNum = (islandNum % numMissions) + 1;
		}

		return GetDefaultLevelForIslandNum(modIslandNum);
	}

	/// <summary>
	/// Values below 1 are clamped to 1. At or above the highest key the end scene is returned;
	/// otherwise the search walks down to the nearest key, e.g. 7 gives key 5.
	/// </summary>
	private static string GetDefaultLevelForIslandNum(int islandNum) {
		//player can't use a bad island num here, so we correct it to at least be the first level
		if(islandNum < 1) {
			islandNum = 1;
		}

		//iterate through match missions, return whichever one is first in sequence
		List<int> orderedMissionNumbers = new List<int>();

		foreach(int currentMissionNum in islandNumToSceneName.Keys) {
			orderedMissionNumbers.Add(currentMissionNum);
		}

		int[] orderedMissionNumbersArr = orderedMissionNumbers.ToArray();
		int highestMatchesOrLowest = Mathf.Max(orderedMissionNumbersArr);

		if(islandNum >= highestMatchesOrLowest) {
			return islandNumToSceneName[highestMatchesOrLowest];
		}

		//we iterate backwards so that the highest mission number that's less than or equal to what was requested
		//is used rather than a mission that's greater than the request
		for(int i = islandNum; i > 0; i--) {
			if(islandNumToSceneName.ContainsKey(i)) {
				return islandNumToSceneName[i];
			}
		}

		//if all else fails show the first mission which will always be 1, but this keeps the default scene above intact
		return islandNumToSceneName[1];
	}

	/// <summary>
	/// islandNamesFilePerBiome needs at least three entries, one for each named biome scene; any
	/// other level uses islandNamesFile. Splitting on '\n' leaves a '\r' on each line of a file
	/// with CRLF endings.
	/// </summary>
	public string[] GetIslandNamesForLevel(string levelName) {
        TextAsset textAsset = islandNamesFile;
        if (levelName == "island_1_blue") {
            textAsset = islandNamesFilePerBiome[0];
        }
        else if (levelName == "island_2_arid") {
            textAsset = islandNamesFilePerBiome[1];
        }
        else if (levelName == "island_3_snow") {
            textAsset = islandNamesFilePerBiome[2];
        }
        return textAsset.text.Split('\n');
	}

	/// <summary>
	/// Grabs the player progress for this player. Remember player number is indexed from 1 like all HUMANS
	/// </summary>
	/// <returns>The progress.</returns>
	/// <param name="playerNumber">Player number.</param>
	public static PlayerProgress GetProgress(int playerNumber = 1) {
		// Player numbers start at 1; passing 0 or a number above maxPlayers throws
		// IndexOutOfRange.
		return Instance.PlayerDatas[playerNumber - 1];
	}

	/// <summary>
	/// Grabs the player settings for this player. Remember player number is indexed from 1 like all HUMANS
	/// </summary>
	/// <returns>The player settings.</returns>
	/// <param name="playerNumber">Player number.</param>
	public static PlayerSettings GetSettings(int playerNumber = 1) {
		return Instance.PlayerSettingsDatas[playerNumber - 1];
	}

	public void Init() {
		//don't call init when we're not initializing a game
		if (Application.isEditor && !Application.isPlaying) {
			return;
		}

		//initialize the texts from the txt
		operationAdjectives = operationAdjectivesFile.text.Split('\n');
		operationNouns = operationNounsFile.text.Split('\n');

		//Allow re-initialization (otherwise we would get an Already Initialized error)
		modSkins.Clear();
		modAeros.Clear();
		modWeapons.Clear();
		modMissions.Clear();

		ModLoader.Init();

		//Load persistent progress stuff
		LoadSaveData();

		mouseControls = true;
		RefreshMouse(mouseControls);

		//Create the Rewired manager only if one doesn't exist
		InputManager inputManager = FindObjectOfType<InputManager>();

		if(inputManager == null) {
			GameObject rewiredManagerInstance = Instantiate(rewiredManagerPrefab);
			rewiredManagerInstance.name = "RewiredInputManager";
		}

		AchievementTracker.OnTechChosen();
	}

	//Sets up ready logic
	public void SetupReady() {
		// Must be called before IsReadyToLaunch when playerCount is 2 or more, otherwise ready is
		// null. The array length follows playerCount at the time of this call.
		ready = new bool[playerCount];
	}

	/// <summary>
	/// A single player is always ready. With more players, every slot must be set.
	/// </summary>
	public bool IsReadyToLaunch() {
		if (playerCount < 2) {
			return true;
		}

		for (int i = 0; i < ready.Length; i++) {
			if (ready[i] == false) {
				return false;
			}
		}
		return true;
	}

	public void TryOverrideMouseControls(Player player) {

		//If there's more than one player, then they cannot switch to using Mouse Controls within game scene
		if (playerCount > 1) {
			return;
		}

		//HACK: get whether we should be able to switch to mouse control
		bool playerExists = Director.Instance != null && Director.Instance.PlayerCount > 0;
		bool buttonTriggeredByController = playerExists && (player != null && player.GetAxis2D("Roll","Pitch") != Vector2.zero);

		bool shouldOverrideMouseControl = Input.GetMouseButtonDown(0) || 
										  Input.GetMouseButtonDown(1) || 
										  Input.GetMouseButtonDown(2);

		//Mouse button is pressed
		if (Input.mousePresent && shouldOverrideMouseControl) {
			mouseControls = true;
			RefreshMouse(mouseControls);
		}
		//else they're using a controller stick, so we need to make sure mouse is hidden
		else if (buttonTriggeredByController) {
			mouseControls = false;
			RefreshMouse(mouseControls);
		}
	}

	public void LoadVolumeOptions() {
		//Options function for Music class
		bool musicEnabled = options.IsMusicEnabled();
		if (Jukebox.Instance != null) {
			AudioSource source = Jukebox.Instance.GetComponent<AudioSource>();
			if(musicEnabled) {
				if (!source.isPlaying) {
					source.Play();
				}
			}
			else {
				source.Stop();
			}
		}

        //Linear conversion to our unused db range -80 - 0.
        //This mixer setting is tied to Logarithmic volume falloff across all Unity native audio sources used with this mixer.
        float musicVolumeLinear = (float)options.musicVolume;
        float sfxVolumeLinear = (float)options.sfxVolume;

        float mixerMusicScaled = Mathf.Lerp(-20f, 0f, musicVolumeLinear);
        if (musicVolumeLinear <= 0f) mixerMusicScaled = -80f;

        mixer.SetFloat("MusicVolume", mixerMusicScaled);

        float mixerSfxScaled = Mathf.Lerp(-20f, 0f, sfxVolumeLinear);
        if (sfxVolumeLinear <= 0f) mixerSfxScaled = -80f;

        mixer.SetFloat("SfxVolume", mixerSfxScaled);
    }

	public void ResetMods() {
		ModLoader.Clear();

		//reset out static memory so that mod packs aren't loaded twice in the editor
		modAeros.Clear();
		modSkins.Clear();
		modWeapons.Clear();
		modMissions.Clear();
	}

	public void ReloadMods() {
		ResetMods();
		TryLoadMods();
	}

	private void OnModAerosLoaded(List<GameObject> objects) {
		modAeros = objects;
		Debug.Log("Modded aeros loaded");
	}
	
	public void TryLoadMods() {
		// This only runs when no aeros and no skins are loaded yet, which stops a second call from
		// adding mods twice. A load of missions only does not count toward that check.
		if (options.mods && (modAeros.Count == 0 && modSkins.Count == 0)) //Load mods pop their modified data in these lists
        {
            modAeros.Clear();
            modSkins.Clear();
            modWeapons.Clear();
            modMissions.Clear();
            OnModAerosLoaded(ModLoader.LoadAeros(ModLoader.modRootDir, baseAeroPrefab));
			modSkins.AddRange(ModLoader.LoadSkins(ModLoader.modRootDir, baseSkinPrefab));
			modMissions.AddRange(ModLoader.LoadMissions(ModLoader.modRootDir));


			if (SteamManager.Initialized) {
				string steamRootDir = ModLoader.SteamModRootDir;

				Debug.Log("Loading Steam Workshop mods from: " + steamRootDir);
					
				modAeros.AddRange(ModLoader.LoadAeros(steamRootDir, baseAeroPrefab));
				modSkins.AddRange(ModLoader.LoadSkins(steamRootDir, baseSkinPrefab));
				modMissions.AddRange(ModLoader.LoadMissions(steamRootDir));
			}

			try {
				replacementSettings = ReplacementSettings.Load<ReplacementSettings>();
			} catch {
				Debug.LogWarning("Custom Enemy Settings not found, or corrupted");
			}
		}
	}

	/// <summary>
	/// True if any mod list has entries; TryLoadModsAsync uses this to skip reloading.
	/// </summary>
	public bool ModsLoaded {
		get { return modAeros.Count > 0 || modSkins.Count > 0 || modMissions.Count > 0 || modWeapons.Count > 0; }
	}

	//Loads mods in the background
	//The caller must set active the canvas, been having some issues with non-time related actions
	//not being reflected in the UI, so that's been my best practice so far
	public IEnumerator TryLoadModsAsync(Text statusText, Slider progressBar, InitCompleted completed) {
		// statusText and progressBar must not be null. completed is called even when no mods get
		// loaded.
		if (options.mods && !ModsLoaded) {

			//reset out static memory so that mod packs aren't loaded twice in the editor
			ResetMods();

			List<string> modPackDirectories = new List<string>();

			//get local mods
			Debug.Log("Loading local mods from: " + ModLoader.modRootDir);
			string[] localModPackDirectories = ModLoader.GetAllModPackRoots(ModLoader.modRootDir);
			modPackDirectories.AddRange(localModPackDirectories);

			List<ulong> subscribedItemIds = new List<ulong>();

			if (SteamManager.Initialized) {
				string steamRootDir = ModLoader.steamWorkshopRootDir;

				//mac version uses a different mods file structure.
				if (Application.platform == RuntimePlatform.OSXPlayer) {
					steamRootDir = ModLoader.steamWorkshopRootDir_Mac;
				}

				Debug.Log("Loading Steam Workshop mods from: " + steamRootDir);

				//get steam mods
				string[] steamWorkshopModPackDirectories = ModLoader.GetAllModPackRoots(steamRootDir);
				modPackDirectories.AddRange(steamWorkshopModPackDirectories);

				//Check if item is subscribed
				//we do this because we won't load mods that aren't explicitly subscribed to anymore
				PublishedFileId_t[] fileIds;
				uint numSubscribedItems = SteamUGC.GetNumSubscribedItems();
				fileIds = new PublishedFileId_t[numSubscribedItems];
				SteamUGC.GetSubscribedItems(fileIds, numSubscribedItems);
				System.Text.StringBuilder msg = new System.Text.StringBuilder("subscribed item ids: ");
				subscribedItemIds = new List<ulong>((int)numSubscribedItems);
				// numSubscribedItems sets both the array size and how far the loop runs, so the
				// ids read here match the array.
				for (int i = 0; i < numSubscribedItems; i++) {
					PublishedFileId_t pubFileId = fileIds[i];
					ulong itemId = pubFileId.m_PublishedFileId;
					subscribedItemIds.Add(itemId);
					msg.Append(itemId.ToString());
					msg.Append(", ");
				}
				Debug.Log(msg);
			}

			int packsDone = 0;
			foreach (string modPackRoot in modPackDirectories) {
				string modPackShortName = ModLoader.GetGameRelativePath(modPackRoot);
				
				// An empty game-relative path marks a workshop pack. Its folder name is parsed as
				// the numeric item id, and ulong.Parse throws if that name is not a number.
				if (!string.IsNullOrEmpty(modPackShortName)) {
					statusText.text = "Loading modpack: " + modPackShortName;
				}
				else {
					string modPackRelative = ModLoader.GetWorkshopRelativePath(modPackRoot);
					ulong modWorkshopIdx = ulong.Parse(modPackRelative);
					if (!subscribedItemIds.Contains(modWorkshopIdx)) {
						Debug.Log("Found Steam modpack but not loading because you've unsubscribed: " + modPackRelative);
						continue;
					}

					statusText.text = "Loading Steam modpack: " + modPackRelative;
				}


				//We don't need to call load asynchronously, our mods are all generic c# and it's pretty quick to run through everything
				if (Application.isEditor) {
					LoadModPack(modPackRoot);
				}
				//We should try/catch in release builds to ease mod creation
				else {
					try {
						LoadModPack(modPackRoot);
					}
					catch (Exception e) {
						Debug.LogError("Couldn't load modpack: " + modPackShortName + " error message: " + e.Message);
						Prompt.Print("Couldn't load modpack: " + modPackShortName + ", Check output_log.txt", string.Empty);
					}
				}

				// Waits one frame per pack so the status text and progress bar can redraw.
				// Skipped, unsubscribed packs leave the bar short of 1.
				yield return new WaitForEndOfFrame();
				++packsDone;
				float progress = (float)packsDone / modPackDirectories.Count;
				progressBar.value = progress;
			}
			packsDone = 0;

			try {
				replacementSettings = ReplacementSettings.Load<ReplacementSettings>();
			} catch {
				Debug.LogWarning("Custom Enemy Settings not found, or corrupted");
			}

		}

		if (completed != null) {
			completed();
		}
	}

	private void OnAssetBundleLoaded(AssetBundle bundle, ModPackContents assetBundleContents) {
		modAeros.AddRange(assetBundleContents.aeros);
		modSkins.AddRange(assetBundleContents.skins);
		modWeapons.AddRange(assetBundleContents.weapons);
		modMissions.AddRange(assetBundleContents.missions);
	}

	private void LoadModPack(string modPackRoot) {
		ModPackContents currentModPackContents = ModLoader.LoadModPack(modPackRoot, baseAeroPrefab, baseSkinPrefab);

		ModLoader.LoadAssetBundleModPack(modPackRoot, OnAssetBundleLoaded);

		modAeros.AddRange(currentModPackContents.aeros);
		modSkins.AddRange(currentModPackContents.skins);
		modMissions.AddRange(currentModPackContents.missions);

		Localization.AddLocalizationFiles(currentModPackContents.localizationPaths);
	}

	public void LoadCustomMission(string filename) {
		if (File.Exists(filename)) {
			customMissionFilename = filename;
		}
	}
		
	/// <summary>
	/// When the error text contains "eropedia", the old save is migrated once and the load is tried
	/// again by calling this method. Any other load failure goes to the fatal error scene.
	/// </summary>
	public void LoadSaveData() {
		//Load permanent data in background
		try {
			_playerPermanentData = PlayerPermanentProgress.Load<PlayerPermanentProgress>();
		}
		catch(Exception e) {
			Debug.LogError("Couldn't load permanent progress! Possible corrupted save. Error: " + e.ToString());

			//Migrate Alpha 2.8 progress if haven't already
			if (e.ToString().Contains("eropedia") && !migratedAlpha28) {
				migratedAlpha28 = true;
				PlayerPermanentProgress.MigrateFromAlpha28();

				//Re-try load
				LoadSaveData();
				return;
			}

			FatalError();
		}
		if (_playerPermanentData == null) {
			_playerPermanentData = new PlayerPermanentProgress();
		}

		_playerPermanentData.Init();
	}

	public List<GameObject> GetAvailableAeros() {
		List<GameObject> availableAeros = new List<GameObject>();
		availableAeros.AddRange(startingAeros); //Start off with the base game set of aeros

		//Grab the unlockables from resources, these are the base aeroplanes provided by the game
		foreach (string aeroFilename in PlayerPermanentData.unlockedAeroNames) {
			// Resources.Load gives null for a missing name, and that null is still added to the
			// list.
			availableAeros.Add(Resources.Load("Aeroplane/" + aeroFilename) as GameObject);
		}

		//Add our modded aeros
		if (options.mods) {
			//Now grab any mods we have
			availableAeros.AddRange(modAeros);
		}

		return availableAeros;
	}

	public List<GameObject> GetAvailableWeaponPrefabs() {
		List<GameObject> list = new List<GameObject>();
		list.AddRange(startingWeaponPrefabs);
		list.AddRange(startingSkinPrefabs);

		foreach (Tech tech in PlayerPermanentData.GetTechs()) {
			if (tech.prefab.GetComponent<AircraftItem>() != null) {
				list.Add(tech.prefab);
			}
		}

		list.AddRange(modWeapons);
		list.AddRange(modSkins);

		return list;
	}



	/// <summary>
	/// Saves the game progress for players, level persistence is not done here
	/// </summary>
	public void SaveGame() {
		// Player i+1 is saved from slot i; only the first playerCount players are saved.
		for (int i = 0; i < playerCount; i++) {
			if (PlayerDatas[i] != null) {
				PlayerDatas[i].Save(i + 1);
			}
		}

		PlayerPermanentData.Save();
	}

	public void LazySaveGame() {
		for (int i = 0; i < playerCount; i++) {
			if (PlayerDatas[i] != null) {
				PlayerDatas[i].LazySaveToFile(PlayerProgress.GetFilenameForPlayer(i + 1));
			}
		}

		PlayerPermanentData.LazySaveToFile(PlayerPermanentProgress.GetDefaultFilename());
	}

	public void SetupHUDColor(Transform hudRoot) {
		Color color = Utils.HexToColor(options.hudColorHTML);
		hudMaterial.color = color;
		foreach (TextMesh mesh in hudRoot.GetComponentsInChildren<TextMesh>()) {
			mesh.color = color;
		}
	}

	public bool ShouldLoadGeneratedMission() {
		if (PlayerPermanentData.tutorialComplete) {
			//sorry to copy this from mission generator
			if (gameMode == GameMode.Default || gameMode == GameMode.Endless || gameMode == GameMode.Coop_Splitscreen) {
				return true;
			}
		}

		return false;
	}


	//Can make progress if game mode is standard or in endless mode
	public static bool CanMakeProgress {
		get {
			return gameMode == GameMode.Default || gameMode == GameMode.Endless || gameMode == GameMode.Coop_Splitscreen;
		}
	}

	public static bool CanPlaySplitscreen {
		get {
			return ControlInput.ControllerCount >= 1 || Application.isEditor;
		}
	}

	public void BeginGameTimer() {
		// A start time of 0 or less means the timer has not started, so an earlier start is never
		// overwritten.
		if(PlayerDatas[0].gameStartTime <= 0f) {
			PlayerDatas[0].gameStartTime = Time.time;
		}
	}

	public double GetGameTimer() {
		return Time.time - PlayerDatas[0].gameStartTime;
	}
}
