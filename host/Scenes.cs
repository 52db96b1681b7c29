// The scenes of the build, by build index and name: each builder creates the objects and the
// references that its scripts look up, as the saved scene would hold them. Art is left out.
using System.Collections.Generic;
using Rewired.UI.ControlMapper;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Scenes {
	public static void Register() {
		Engine.RegisterScene(0, "loading", Loading);
		Engine.RegisterScene(1, "language", Language);
		Engine.RegisterScene(2, "title", Title);
		string[] levels = { "campaign", "island_1_blue", "island_2_arid", "island_3_snow" };
		for (int i = 0; i < levels.Length; i++) {
			string level = levels[i];
			Engine.RegisterScene(3 + i, level, () => Island(level));
		}
		Engine.RegisterScene(7, "island_tutorial", () => Island("island_tutorial"));
		// The last island, with the boss (Ctrl+Alt+4 on the title), and the game's end.
		Engine.RegisterScene(8, "island_4_endboss", () => Island("island_4_endboss"));
		Engine.RegisterScene(9, "credits", Credits);
		// The splitscreen PvP island (TitleMenu's PvP_Splitscreen mode).
		Engine.RegisterScene(10, "island_pvp", () => Island("island_pvp"));
		Engine.RegisterScene(40, "gym_music", GymMusic);
		// The test level (Ctrl+Alt+` on the title).
		Engine.RegisterScene(41, "gym", Gym);
		// The mod previewer, which a modder opens by name.
		Engine.RegisterScene(42, "mod_previewer", ModPreviewer);
		// GameSettings.FatalError's stop: the build's last scene, only a camera.
		Engine.RegisterScene(99, "fatalerror", Camera);
	}

	static GameObject Obj(string name, Transform parent = null, bool active = true) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	static Text Label(string name, Transform parent, string text = "") {
		Text label = Obj(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>A label that Localizer translates from its key.</summary>
	static GameObject Entry(string key, Transform parent) {
		Text label = Label(key, parent, key);
		label.gameObject.AddComponent<Localizer>().key = key;
		return label.gameObject;
	}

	/// <summary>A MenuController over the children of a "Controls" object (new unless given), with its selection marker.</summary>
	static MenuController Menu(GameObject go, Transform controls = null) {
		MenuController menu = go.AddComponent<MenuController>();
		menu.root = controls != null ? controls : Obj("Controls", go.transform).transform;
		menu.selected = Obj("Selected", go.transform).transform;
		menu.selectControlsInSiblingOrder = true;
		return menu;
	}

	static void Camera() {
		GameObject cam = Obj("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		Obj("EventSystem").AddComponent<EventSystem>();
	}

	/// <summary>0: "Loading…", the mods, then the next scene.</summary>
	static void Loading() {
		Camera();
		Object.Instantiate(GameSettings.Instance.gameLevelPrefab).name = "GameLevel";
		Teams();
		GameObject canvas = Obj("LoadingCanvas");
		canvas.AddComponent<Canvas>();
		StartupLoader loader = canvas.AddComponent<StartupLoader>();
		loader.statusText = Label("Status", canvas.transform, "Loading...");
		loader.progressBar = Obj("Progress", canvas.transform).AddComponent<Slider>();
	}

	static void Teams() {
		TeamSettings teams = Obj("TeamSettings").AddComponent<TeamSettings>();
		teams.teamMaterials = new[] { new Material(Shader.Find("team0")), new Material(Shader.Find("team1")), new Material(Shader.Find("team2")) };
		teams.teamDecalMaterials = new[] { new Material(Shader.Find("decal0")), new Material(Shader.Find("decal1")), new Material(Shader.Find("decal2")) };
	}

	/// <summary>"gym": the test level of the scripts no other scene holds. The overworld character
	/// (OverworldController) under the day-night cycle, whose clock shows on a GUIText, with the
	/// legacy GUITexture buttons that send it OnSaveGame and LoadLevel("title"); the campaign map's
	/// island grid, a noise terrain (LoadHeightmap) and a midpoint-displacement texture (RMDTexture).</summary>
	static void Gym() {
		Camera();
		RenderSettings.skybox = new Material(Shader.Find("sky"));
		GameObject dayNightObject = Obj("DayNight");
		DayNightCycle dayNight = dayNightObject.AddComponent<DayNightCycle>();
		dayNight.sunlight = Obj("Sun", dayNightObject.transform).AddComponent<Light>();
		dayNight.sunlightColors = new[] { new Color(1f, 0.6f, 0.3f, 1f), Color.white, new Color(1f, 0.5f, 0.3f, 1f) };
		dayNight.moonlightColors = new Color[0];
		dayNight.timeDisplay = Obj("Clock", dayNightObject.transform).AddComponent<GUIText>();

		GameObject island = Obj("Overworld");
		SkyRogueContinentGenerator continent = island.AddComponent<SkyRogueContinentGenerator>();
		continent.width = continent.height = 32;
		Overworld overworld = island.AddComponent<Overworld>();
		overworld.continentGen = continent;
		overworld.daynight = dayNight;
		GameObject character = Obj("Character");
		OverworldController controller = character.AddComponent<OverworldController>();
		controller.overworld = overworld;
		controller.dayNight = dayNight;
		controller.data = new Calnolor.Data.CharacterData { name = "gym" };
		LegacyButton("SaveButton", 0.5f, controller.transform, "OnSaveGame", null);
		LegacyButton("ExitButton", 0.2f, controller.transform, "LoadLevel", "title");

		Obj("CampaignMap").AddComponent<CampaignMap>().islandPrefab = Engine.BuildPrefab("MapIsland", go => Blank("graphics", go.transform));
		GameObject terrain = Obj("Terrain");
		terrain.AddComponent<Terrain>().terrainData = new TerrainData();
		terrain.AddComponent<LoadHeightmap>();
		Blank("RMDTexture", null).AddComponent<RMDTexture>();
	}

	/// <summary>A GUITexture button (GUIControl, GUITextureButton) at the screen's centre column,
	/// <paramref name="y"/> up the viewport; its click sends the message to the recipient.</summary>
	static void LegacyButton(string name, float y, Transform recipient, string message, string argument) {
		GameObject button = Obj(name);
		button.transform.position = new Vector3(0.5f, y, 0f);
		button.transform.localScale = new Vector3(0.2f, 0.1f, 1f);
		button.AddComponent<GUITexture>();
		button.AddComponent<GUIControl>();
		button.AddComponent<GUITextureButton>();
		GUITriggeredSender sender = button.AddComponent<GUITriggeredSender>();
		sender.recipient = recipient;
		sender.message = message;
		sender.argument = argument;
	}

	/// <summary>1: the language list, on the first start only.</summary>
	static void Language() {
		Camera();
		GameObject canvas = Obj("LanguageMenu");
		canvas.AddComponent<Canvas>();
		MenuController menu = Menu(canvas);
		GUITemplateList list = canvas.AddComponent<GUITemplateList>();
		list.buttonRoot = menu.root;
		list.buttonPrefab = Engine.BuildPrefab("LanguageButton", go => {
			go.AddComponent<GUITemplate>();
			Label("Text", go.transform);
		});
		LanguageMenu languages = canvas.AddComponent<LanguageMenu>();
		languages.controller = menu;
		languages.buttonList = list;
	}

	/// <summary>2: the title, with the main, options and booth menus.</summary>
	static void Title() {
		Camera();
		GameSettings settings = GameSettings.Instance;
		MusicBox(null, "title");

		GameObject canvas = Obj("Title");
		canvas.AddComponent<Canvas>();
		TitleMenu title = canvas.AddComponent<TitleMenu>();
		canvas.AddComponent<SteamOverlayHack>();
		OptionsMenu options = canvas.AddComponent<OptionsMenu>();
		options.mixer = settings.mixer;
		title.titleLogo = Obj("TitleLogo", canvas.transform).transform;
		title.pressAText = Obj("PressA", title.titleLogo).transform;
		title.pullTriggerText = Obj("PullTrigger", title.titleLogo).transform;
		// The start prompts show the icon of the current controller's binding (wired before they wake).
		title.titleLogo.gameObject.SetActive(false);
		InputIconTransform pressA = title.pressAText.gameObject.AddComponent<InputIconTransform>();
		pressA.buttonIcon = Obj("ButtonIcon", title.pressAText).AddComponent<Image>().transform;
		pressA.buttonIcon.GetComponent<Image>().sprite = new Sprite { name = "button_a" };
		pressA.keyboardIcon = Obj("KeyboardIcon", title.pressAText).AddComponent<Image>().transform;
		pressA.keyboardIcon.GetComponent<Image>().sprite = new Sprite { name = "key_submit" };
		title.pullTriggerText.gameObject.AddComponent<Image>().sprite = new Sprite { name = "trigger" };
		title.pullTriggerText.gameObject.AddComponent<InputIcon>().keyboardIcon = new Sprite { name = "key_fire" };
		title.titleLogo.gameObject.SetActive(true);
		title.versionText = Obj("Version", canvas.transform).AddComponent<TextMeshProUGUI>();
		title.gamepadInfoText = Label("GamepadInfo", canvas.transform);
		GameObject white = Obj("WhiteOut", canvas.transform, false);
		white.AddComponent<Image>();
		title.whiteOut = white.AddComponent<FullScreenTransition>();
		title.controlMapper = Obj("ControlMapper", canvas.transform).AddComponent<ControlMapper>();

		GameObject main = Obj("MainMenu", canvas.transform, false);
		MenuController mainMenu = Menu(main);
		title.menuRoot = main.transform;
		Button campaign = MainEntry("title_campaign", mainMenu);
		campaign.onClick.AddListener(() => title.BeginGame("Default"));
		MainEntry("title_endless", mainMenu).onClick.AddListener(() => title.BeginGame("Endless"));
		title.coopButton = MainEntry("title_coop", mainMenu);
		title.coopButton.onClick.AddListener(() => title.BeginGame("Coop_Splitscreen"));
		title.customMissionButton = MainEntry("title_custom_mission", mainMenu);
		MainEntry("title_options", mainMenu).onClick.AddListener(() => title.OnOptionsMenu("true"));
		MainEntry("title_quit", mainMenu).onClick.AddListener(title.Quit);

		GameObject optionsObject = Obj("OptionsMenu", canvas.transform, false);
		// The rows come before their menu, so an open selector reads a press before the menu does.
		Transform optionRows = Obj("Controls", optionsObject.transform).transform;
		OptionWidgets(options, optionRows);
		title.optionMenu = Menu(optionsObject, optionRows);
		foreach (Selector selector in optionRows.GetComponentsInChildren<Selector>(true)) selector.controller = title.optionMenu;
		title.optionMenu.parentMenu = mainMenu;
		optionsObject.AddComponent<CancelTrigger>().onCancel = () => title.OnOptionsMenu("false");

		GameObject booth = Obj("BoothMenu", canvas.transform, false);
		title.boothMenu = booth.AddComponent<RectTransform>();
		Menu(booth);
		BoothMenu boothMenu = booth.AddComponent<BoothMenu>();
		boothMenu.titleMenu = title;
		boothMenu.boothOnlyStuff = new Transform[0];
		// The presets' aircraft, from the build's prefabs: gun and missiles, bombs, rockets, the Swift.
		List<GameObject> weapons = settings.startingWeaponPrefabs, skins = settings.startingSkinPrefabs;
		boothMenu.loadouts = new[] { new Loadout(settings.defaultLoadout), BoothLoadout(settings.startingAeros[1], weapons[0], weapons[2], skins[1]),
			new Loadout(Assets.TutorialLoadout), BoothLoadout(Resources.Load<GameObject>("Aeroplane/Swift"), weapons[0], weapons[1], skins[0]) };
		boothMenu.environments = new EnvironmentSettings[0];
		System.Action[] presets = { boothMenu.Play_Blue, boothMenu.Play_Arid, boothMenu.Play_Snow, boothMenu.Play_Shmup, boothMenu.Play_Carrier, boothMenu.Play_Main };
		foreach (System.Action play in presets) Label(play.Method.Name, booth.GetComponent<MenuController>().root, play.Method.Name).gameObject.AddComponent<Button>().onClick.AddListener(() => play());

		MenuController customMissions = CustomMissions(title, canvas.transform, mainMenu);
		title.customMissionButton.onClick.AddListener(() => title.OpenSubmenu(customMissions));
		// Nothing in the scripts opens the environment list: the options menu's last row does.
		MenuController environments = EnvironmentList(title, canvas.transform);
		Label("environment", optionRows, "Environment").gameObject.AddComponent<Button>().onClick.AddListener(() => title.OpenSubmenu(environments));
	}

	/// <summary>A title submenu of rows (GUITemplateList, its buttons under the menu's controls);
	/// cancel goes back to the parent menu.</summary>
	static GUITemplateList ListMenu(GameObject go, TitleMenu title, MenuController parent) {
		MenuController menu = Menu(go);
		menu.parentMenu = parent;
		go.AddComponent<CancelTrigger>().onCancel = title.OpenParentMenu;
		GUITemplateList list = go.AddComponent<GUITemplateList>();
		list.buttonRoot = menu.root;
		list.buttonPrefab = Engine.BuildPrefab(go.name + "Button", b => {
			b.transform.localPosition = new Vector3(0, -1, 0);
			b.AddComponent<GUITemplate>();
			Label("Text", b.transform);
		});
		return list;
	}

	/// <summary>The mod missions: a back entry, then a row for each mission (CustomMissionMenu reads
	/// the selection one past the back entry), and the selected mission's name and description.</summary>
	static MenuController CustomMissions(TitleMenu title, Transform canvas, MenuController mainMenu) {
		GameObject go = Obj("CustomMissionMenu", canvas, false);
		GUITemplateList list = ListMenu(go, title, mainMenu);
		CustomMissionMenu missions = go.AddComponent<CustomMissionMenu>();
		missions.controller = go.GetComponent<MenuController>();
		missions.missionList = list;
		missions.titleMenu = title;
		Label("Back", missions.controller.root, "Back").gameObject.AddComponent<Button>().onClick.AddListener(title.OpenParentMenu);
		missions.template = Obj("Mission", go.transform).AddComponent<GUITemplate>();
		Label("Name", missions.template.transform);
		Label("Description", missions.template.transform);
		return missions.controller;
	}

	/// <summary>The environments (EnvironmentMenu): a click stores the choice.</summary>
	static MenuController EnvironmentList(TitleMenu title, Transform canvas) {
		GameObject go = Obj("EnvironmentMenu", canvas, false);
		GUITemplateList list = ListMenu(go, title, title.optionMenu);
		EnvironmentMenu environments = go.AddComponent<EnvironmentMenu>();
		environments.controller = go.GetComponent<MenuController>();
		environments.buttonList = list;
		return environments.controller;
	}

	/// <summary>A booth preset's aircraft with a primary weapon, a second weapon and a skin.</summary>
	static Loadout BoothLoadout(GameObject aero, GameObject primary, GameObject weapon2, GameObject skin) {
		Loadout loadout = new Loadout { aeroPrefab = aero };
		loadout.slotPrefabs[(int)LoadoutSlots.Primary] = primary;
		loadout.slotPrefabs[(int)LoadoutSlots.Weapon2] = weapon2;
		loadout.slotPrefabs[(int)LoadoutSlots.Skin] = skin;
		return loadout;
	}

	static Button MainEntry(string key, MenuController menu) {
		GameObject entry = Entry(key, menu.root);
		return entry.AddComponent<Button>();
	}

	static Toggle OptionToggle(string name, Transform menu, UnityEngine.Events.UnityAction<bool> onSet) {
		Toggle toggle = Label(name, menu, name).gameObject.AddComponent<Toggle>();
		toggle.onValueChanged.AddListener(onSet);
		return toggle;
	}

	static Slider OptionSlider(string name, Transform menu, UnityEngine.Events.UnityAction<float> onSet) {
		Slider slider = Label(name, menu, name).gameObject.AddComponent<Slider>();
		slider.onValueChanged.AddListener(onSet);
		return slider;
	}

	/// <summary>A selector row: its value label, its arrows, and a click that opens it.</summary>
	static T OptionSelector<T>(string name, Transform menu) where T : Selector {
		GameObject row = Obj(name, menu);
		T selector = row.AddComponent<T>();
		selector.keys = new List<string>();
		selector.template = row.AddComponent<GUITemplate>();
		Label("Value", row.transform);
		selector.arrows = Obj("Arrows", row.transform).transform;
		row.AddComponent<Button>().onClick.AddListener(selector.OnGUISubmit);
		return selector;
	}

	/// <summary>The options menu's widgets (rows under <paramref name="menu"/>), each wired to its
	/// OptionsMenu handler.</summary>
	static void OptionWidgets(OptionsMenu o, Transform menu) {
		o.invertXButton = OptionToggle("invert_x", menu, o.OnSetInvertX);
		o.invertYButton = OptionToggle("invert_y", menu, o.OnSetInvertY);
		o.musicButton = OptionToggle("music", menu, o.OnSetMusic);
		o.flightAssistButton = OptionToggle("flight_assist", menu, o.OnSetFlightAssist);
		o.lockButton = OptionToggle("lock_mouse", menu, o.OnSetLockedMouse);
		o.vsyncButton = OptionToggle("vsync", menu, o.OnSetVSync);
		o.lowGraphicsButton = OptionToggle("low_graphics", menu, o.OnSetLowGraphics);
		o.fullscreenButton = OptionToggle("fullscreen", menu, o.OnSetFullscreen);
		o.autoTargetButton = OptionToggle("auto_target", menu, o.OnSetAutoTarget);
		o.bombCameraButton = OptionToggle("bomb_camera", menu, o.OnSetBombCamera);
		o.gunCameraButton = OptionToggle("gun_camera", menu, o.OnSetGunCamera);
		o.modsButton = OptionToggle("mods", menu, o.OnSetMods);
		o.swapRollYawButton = OptionToggle("swap_roll_yaw", menu, o.OnSetSwapRollYaw);
		o.requireLockOnButton = OptionToggle("require_lock_on", menu, o.OnSetRequireLockOn);
		o.verticalSplitButton = OptionToggle("vertical_split", menu, o.OnSetVerticalSplit);
		o.mouseSensitivitySlider = OptionSlider("mouse_sensitivity", menu, o.OnSetMouseSensitivity);
		o.lookSensitivitySlider = OptionSlider("look_sensitivity", menu, o.OnSetLookSensitivity);
		o.musicVolumeSlider = OptionSlider("music_volume", menu, o.OnSetMusicVolume);
		o.sfxVolumeSlider = OptionSlider("sfx_volume", menu, o.OnSetSoundVolume);
		o.deadzoneSlider = OptionSlider("deadzone", menu, o.OnSetDeadzone);
		o.languageSelector = OptionSelector<LanguageSelector>("language", menu);
		OptionSelector<ResolutionSelector>("resolution", menu);
	}

	static TextMesh Mesh(string name, Transform parent, string text = "") {
		TextMesh mesh = Obj(name, parent).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static GameObject Blank(string name, Transform parent, bool active = true) {
		GameObject go = Obj(name, parent, active);
		go.AddComponent<MeshFilter>().sharedMesh = new UnityEngine.Mesh();
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("blank"));
		return go;
	}

	/// <summary>A blank clip of that length.</summary>
	static AudioClip Clip(string name, float seconds = 0.1f) {
		return AudioClip.Create(name, (int)(seconds * 22050), 2, 22050, false);
	}

	/// <summary>The flight camera's rig, the main camera (with the listener) under it.</summary>
	static FlightCamera FlightCameraRig() {
		GameObject rig = Obj("CameraRig");
		FlightCamera flightCamera = rig.AddComponent<FlightCamera>();
		flightCamera.guiRoots = new Transform[0];
		// The secret menu's filming camera, switched off until that menu turns it on.
		rig.SetActive(false);
		rig.AddComponent<CinematicCamera>().enabled = false;
		rig.SetActive(true);
		GameObject cam = Obj("Main Camera", rig.transform);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<Shake>();
		return flightCamera;
	}

	/// <summary>3 "campaign" and the island scenes: the island of the level's biome (the campaign
	/// takes the biome of player 1's island), generated by SiteRenderer from the current mission
	/// (a custom mission's from its files, by CustomMissionSetup),
	/// the player's carrier with its spawn point, the Director with the player's controls and HUD
	/// texts. The campaign opens on the hangar (CampaignMenu), whose launch starts the island, so
	/// its Director launches nobody at Start (the inspector's freeFlight flag); the island scenes
	/// launch at once with the saved loadout.</summary>
	static void Island(string level) {
		GameSettings settings = GameSettings.Instance;
		bool hangar = level == "campaign";
		string biomeLevel = hangar ? GameSettings.GetLevelForIslandNum(GameSettings.GetProgress(1).GetIslandNum()) : level;
		int biome = System.Array.IndexOf(new[] { "island_1_blue", "island_2_arid", "island_3_snow" }, biomeLevel);
		if (biome < 0) biome = 0;

		FlightCamera flightCamera = FlightCameraRig();
		Obj("EventSystem").AddComponent<EventSystem>();
		// Initialises the game when the scene is the first one played (it is already, past scene 0).
		GameObject loader = Obj("GameSettingsLoader", null, false);
		loader.AddComponent<GameSettingsLoader>().gameSettingsFile = settings;
		loader.SetActive(true);
		if (level == "island_pvp") {
			// The PvP island fixes its mode, also when it is the first scene played.
			GameObject mode = Obj("GameModeSetter", null, false);
			mode.AddComponent<GameModeSetter>().mode = GameMode.PvP_Splitscreen;
			mode.SetActive(true);
		}
		Teams();
		// The campaign's hangar opens on the menu music, held by the jukebox's source, and its island
		// plays the game playlist; the island scenes play a dynamic track.
		Jukebox jukebox = MusicBox(hangar ? null : DynamicTrack("skies", false), "flight_1", "flight_2", "flight_3");
		if (hangar) {
			jukebox.GetComponent<AudioSource>().clip = jukebox.menuMusic;
			jukebox.GetComponent<AudioSource>().loop = true;
		}
		PaletteTexture palette = Obj("Palette").AddComponent<PaletteTexture>();
		palette.palette = new Texture2D(4, 4);
		palette.baseMaterial = new Material(Shader.Find("palette"));
		DifficultySettings difficulty = Obj("DifficultySettings").AddComponent<DifficultySettings>();
		difficulty.enemies = new List<EnemyDescription> { Assets.FighterDescription };

		// The player's carrier, moved along the south shore by SiteRenderer.
		GameObject carrier = Obj("Carrier");
		carrier.AddComponent<AirbaseLanding>();
		SphereCollider landingZone = carrier.AddComponent<SphereCollider>();
		landingZone.isTrigger = true;
		landingZone.radius = 150f;
		GameObject carrierGraphics = Blank("graphics", carrier.transform, false);
		carrierGraphics.AddComponent<PaletteColorizer>().palette = palette;
		carrierGraphics.SetActive(true);
		GameObject spawn = Obj("SpawnPoint", carrier.transform);
		spawn.tag = "Respawn";
		spawn.transform.localPosition = new Vector3(0, 20, 0);
		spawn.AddComponent<PlayerSpawnPoint>();

		// The ground and the sea's surface, flat at y = 0 (the hex terrain's pieces are art).
		UnityEngine.Mesh flat = new UnityEngine.Mesh();
		flat.bounds = new Bounds(new Vector3(1000, -10, 1000), new Vector3(20000, 20, 20000));
		Obj("Ground").AddComponent<MeshCollider>().sharedMesh = flat;

		GameObject island = Obj("Island");
		SkyRogueContinentGenerator continent = island.AddComponent<SkyRogueContinentGenerator>();
		continent.width = continent.height = 32;
		continent.temperature = new[] { 0.6f, 0.8f, 0.1f }[biome];
		continent.moisture = new[] { 0.6f, 0.15f, 0.4f }[biome];
		island.AddComponent<SiteGenerator>();
		Overworld overworld = island.AddComponent<Overworld>();
		overworld.continentGen = continent;
		overworld.chunkSize = new Vector2(62.5f, 62.5f);
		overworld.maxElevation = 400f;
		overworld.scenery = Obj("Scenery", island.transform).transform;
		overworld.hexGrid = Obj("HexGrid", island.transform).AddComponent<HexGrid>();
		island.AddComponent<OverworldRenderer>().overworld = overworld;
		SiteRenderer sites = island.AddComponent<SiteRenderer>();
		sites.sceneryRoot = overworld.scenery;
		sites.overworld = overworld;
		sites.playerStartRoot = carrier.transform;
		sites.overrideStartPosition = true;
		sites.commandPrefabs = new[] { Assets.CommandCenterPrefab };
		sites.spotPrefabs = new[] { Assets.OutpostPrefab };
		sites.seaPrefabs = new[] { Assets.TowerPrefab };
		sites.seaPatrolPrefabs = new[] { Assets.PatrolZonePrefab };
		sites.airShipPrefabs = new GameObject[0];
		sites.airbasePrefabs = new[] { Assets.AirbasePrefab };
		sites.carrierPrefabs = new[] { Assets.AirbasePrefab };
		sites.airPatrolPrefabs = new[] { Assets.PatrolZonePrefab };
		sites.defensePrefabs = new[] { Assets.TowerPrefab };
		sites.seaDefensePrefab = Assets.TowerPrefab;
		sites.popcornLandPrefabs = new List<GameObject> { Assets.TowerPrefab };
		sites.popcornSeaPrefabs = new List<GameObject>();
		sites.bonfirePrefabs = new GameObject[0];
		sites.treePrefabs = new[] { Assets.TreesPrefab };
		// Command centres 4 cells apart: the 14 of the last island before the boss fit on the continent's
		// command rows (land, y >= 10), and their rings of defences stay clear of each other.
		sites.commandSpacing = 4f;
		sites.landSites = 4;
		sites.seaSites = 2;
		sites.maxSiteSize = 3;
		sites.airbaseCount = 2;
		sites.airShipCount = 0;
		sites.seaPatrolCount = 1;
		sites.bonfireChance = 0f;
		sites.treeCoverage = 0.1f;

		// Ahead of the environment, so a custom mission's own environment is in place before it is applied.
		CustomMissionSetup custom = Obj("CustomMission").AddComponent<CustomMissionSetup>();
		custom.continent = continent;
		custom.renderer = sites;
		EnvironmentSetup environment = Obj("Environment").AddComponent<EnvironmentSetup>();
		custom.environment = environment;
		environment.settings = Assets.Environments[biome];
		environment.sun = Obj("Sun", environment.transform).AddComponent<Light>();
		environment.waterRoot = Obj("Water", environment.transform).transform;
		Blank("Ocean", environment.waterRoot);
		OceanWrapper ocean = environment.waterRoot.gameObject.AddComponent<OceanWrapper>();
		ocean.puppet = flightCamera.transform;
		ocean.boundsZ = 1000f;
		environment.skySphere = Blank("Sky", environment.transform).transform;
		environment.clouds = Obj("Clouds", environment.transform).AddComponent<CloudSpawner>();
		Blank("Cloud", environment.clouds.transform).AddComponent<BackfaceMesh>();
		environment.overworld = overworld;
		environment.hexTerrain = overworld.hexGrid;
		environment.waterBaseMaterial = new Material(Shader.Find("water"));
		environment.skyboxBaseMaterial = new Material(Shader.Find("sky"));
		environment.cloudBaseMaterial = new Material(Shader.Find("cloud"));
		environment.groundBaseMaterial = new Material(Shader.Find("ground"));

		GameObject directorObject = Obj("Director");
		Director director = directorObject.AddComponent<Director>();
		directorObject.AddComponent<AchievementTracker>();
		// The network prototype: a launch spawns the peer's aircraft through the Server, whose seed RPC
		// reaches the Client through the same NetworkView.
		directorObject.AddComponent<NetworkView>();
		directorObject.AddComponent<Server>();
		directorObject.AddComponent<Client>();
		director.freeFlight = hangar;
		GameObject white = Obj("WhiteIn", directorObject.transform, false);
		white.AddComponent<Image>();
		director.whiteIn = white.AddComponent<FullScreenTransition>();
		TweenText tween = Obj("TweenText", directorObject.transform).AddComponent<TweenText>();
		tween.waveDisplay = Mesh("Text", tween.transform);
		tween.waveDisplay.gameObject.SetActive(false);
		TweenText dialog = Obj("DialogBox", directorObject.transform).AddComponent<TweenText>();
		dialog.dialogBoxRoot = tween.dialogBoxRoot = Obj("Box", dialog.transform, false).transform;
		Label("Text", tween.dialogBoxRoot);
		director.tweenTexts = new[] { tween };
		IslandEnd(director);
		// Reinforcements: a patrol each maxSpawnInterval at threat level 1, four times as often at the top level.
		ReinforcementSpawner reinforcements = directorObject.AddComponent<ReinforcementSpawner>();
		reinforcements.intervalMultiplierPerThreatLevel = new AnimationCurve(new Keyframe(1, 1), new Keyframe(5, 0.25f));
		reinforcements.levelGainText = Mesh("ThreatLevelUp", directorObject.transform, "THREAT LEVEL UP").transform;
		reinforcements.levelGainText.gameObject.SetActive(false);

		// Player 1's controls: they ride in the fighter once it is launched.
		GameObject controlsObject = Obj("Controls");
		FlightController controls = controlsObject.AddComponent<FlightController>();
		controls.flightCamera = flightCamera;
		controlsObject.AddComponent<LockedMouse>();
		PlayerControls playerControls = controlsObject.AddComponent<PlayerControls>();
		playerControls.pausedScreen = PauseMenu(director);
		playerControls.wingmen = new Fighter[0];
		GameObject map = Obj("Minimap", controlsObject.transform, false);
		playerControls.minimapRoot = map.transform;
		Minimap minimap = Obj("Map", map.transform).AddComponent<Minimap>();
		minimap.continent = continent;
		minimap.overworld = overworld;
		minimap.mapScale = 0.01f;
		minimap.chunkPrefab = Engine.BuildPrefab("MapCell", go => {
			go.AddComponent<MeshFilter>().sharedMesh = new UnityEngine.Mesh();
			go.AddComponent<MeshRenderer>();
		});
		controlsObject.AddComponent<WeaponsController>().gunsight = Obj("Gunsight", controlsObject.transform, false).transform;
		controlsObject.AddComponent<InteractController>();
		Hud(controlsObject, flightCamera);
		WeaponHud(controlsObject);
		director.playerControls = new[] { controls };

		if (hangar) Hangar(controls);
		if (biomeLevel == "island_4_endboss") EndBoss();
		if (GameSettings.playerCount > 1) Player2(director, flightCamera, spawn.transform, hangar, level == "island_pvp");
		if (level == "island_tutorial") Tutorial(director, sites, spawn.transform, landingZone);
	}

	/// <summary>"island_tutorial": the island with no sites, the TutorialDirector (its question
	/// whether to fly assisted, its loadout and spawn point, the command centre ahead of the carrier,
	/// hidden until its task), a welcome (TutorialDialog), the TweenText on the Director that slides
	/// each task's prompt in and out, and the MissionDirector's tasks in order, each on its own object
	/// with its prompt.</summary>
	static void Tutorial(Director director, SiteRenderer sites, Transform spawnPoint, Collider landingZone) {
		sites.commandCenters = sites.landSites = sites.seaSites = sites.airbaseCount = sites.seaPatrolCount = 0;
		director.gameObject.AddComponent<TweenText>();
		TutorialDirector tutorial = Obj("TutorialDirector").AddComponent<TutorialDirector>();
		tutorial.spawnPoint = spawnPoint;
		tutorial.loadout = Assets.TutorialLoadout;

		GameObject canvas = Obj("AssistedFlight");
		tutorial.assistedFlightCanvas = canvas.AddComponent<RectTransform>();
		canvas.AddComponent<Canvas>();
		GameObject panel = Obj("Panel", canvas.transform);
		Entry("tutorial_assisted_flight", panel.transform);
		MenuController menu = Menu(panel);
		Entry("yes", menu.root).AddComponent<Button>().onClick.AddListener(() => tutorial.SetAssistedFlight(true));
		Entry("no", menu.root).AddComponent<Button>().onClick.AddListener(() => tutorial.SetAssistedFlight(false));
		menu.OnGUIFocus();

		TutorialDialog welcome = Obj("Welcome").AddComponent<TutorialDialog>();
		welcome.dialogBox = Entry("tutorial_welcome", welcome.transform).transform;

		// The command centre stands on high ground ahead of the carrier, a weaker one than the islands'.
		GameObject commandCentre = Obj("CommandCentre", spawnPoint.root, false);
		commandCentre.transform.localPosition = new Vector3(0, 100, 1500);
		GameObject building = Object.Instantiate(Assets.CommandCenterPrefab);
		building.transform.SetParent(commandCentre.transform, false);
		building.GetComponent<Destroyable>().hitPoints = 300;
		tutorial.commandCenter = building.AddComponent<CommandCenter>();

		MissionDirector mission = Obj("MissionDirector").AddComponent<MissionDirector>();
		mission.missionScripts = new List<MonoBehaviour>();
		System.Func<string, System.Type, TutorialMissionScript> task = (name, type) => {
			GameObject go = Obj(name, mission.transform);
			TutorialMissionScript script = (TutorialMissionScript)go.AddComponent(type);
			script.dialogBox = Obj("Prompt", go.transform, false).transform;
			Entry("tutorial_" + name, script.dialogBox);
			mission.missionScripts.Add(script);
			return script;
		};
		task("look", typeof(TutorialMission_look));
		task("move", typeof(TutorialMission_move));
		task("throttle", typeof(TutorialMission_throttle));
		((TutorialMission_shoot)task("shoot", typeof(TutorialMission_shoot))).targetDronePrefab = Assets.DronePrefab;
		((TutorialMission_target)task("target", typeof(TutorialMission_target))).targetDronePrefab = Assets.DronePrefab;
		task("weapon", typeof(TutorialMission_weapon));
		task("special", typeof(TutorialMission_special));
		task("dodge", typeof(TutorialMission_dodge));
		task("focus", typeof(TutorialMission_focus));
		task("drones", typeof(TutorialMission_drones));
		((TutorialMission_command)task("command", typeof(TutorialMission_command))).cc = tutorial.commandCenter;
		task("destroy", typeof(Mission_destroy));
		((TutorialMission_end)task("end", typeof(TutorialMission_end))).landingTrigger = landingZone;
	}

	/// <summary>Player 2 of a splitscreen game: Splitscreen on the Director (it wakes first, clones
	/// player 1's rig and GUI camera and wires the clone to player 2's controls), a second spawn
	/// point (beside player 1's, or in PvP ahead of it, both high up), and under "Player2" (P2Stuff,
	/// HackMenuPlayer 2) their controls, HUD, intro text and, in the campaign, their hangar; their
	/// scoreboard is a copy of player 1's.</summary>
	static void Player2(Director director, FlightCamera flightCamera, Transform spawn, bool hangar, bool pvp) {
		GameObject guiCamera = Obj("GUICamera");
		guiCamera.AddComponent<Camera>();
		GameObject spawn2 = Obj("SpawnPoint_2", spawn.parent);
		spawn2.tag = "Respawn";
		// In PvP both start high above the carrier (a wreck falls for a while), player 2 ahead.
		if (pvp) spawn.localPosition += new Vector3(0, 200, 0);
		spawn2.transform.localPosition = spawn.localPosition + (pvp ? new Vector3(0, 0, 150) : new Vector3(30, 0, 0));
		spawn2.AddComponent<PlayerSpawnPoint>();

		GameObject root = Obj("Player2");
		root.AddComponent<HackMenuPlayer>().playerNumber = 2;
		GameObject controlsObject = Obj("Controls", root.transform);
		FlightController controls = controlsObject.AddComponent<FlightController>();
		controls.playerNumber = 2;
		PlayerControls playerControls = controlsObject.AddComponent<PlayerControls>();
		playerControls.playerNumber = 2;
		playerControls.pausedScreen = director.GetComponent<SkyRoguePlayer>().pausedScreen;
		playerControls.minimapRoot = Obj("Minimap", controlsObject.transform, false).transform;
		playerControls.wingmen = new Fighter[0];
		controlsObject.AddComponent<WeaponsController>().gunsight = Obj("Gunsight", controlsObject.transform, false).transform;
		controlsObject.AddComponent<InteractController>();
		Hud(controlsObject, null);
		WeaponHud(controlsObject);
		controlsObject.GetComponent<Telemetry>().template.transform.parent.SetParent(root.transform, false);
		foreach (string name in new[] { "GoFastParticles", "GoFastParticlesReverse" }) Obj(name, controlsObject.transform).AddComponent<ParticleSystem>();
		TweenText tween = Obj("TweenText", root.transform).AddComponent<TweenText>();
		tween.waveDisplay = Mesh("Text", tween.transform);
		tween.waveDisplay.gameObject.SetActive(false);
		director.tweenTexts = new[] { director.tweenTexts[0], tween };
		Transform scores = Object.Instantiate(director.scoreDisplays[0], director.scoreDisplays[0].parent);
		scores.name = "Scoreboard_2";
		director.scoreDisplays = new[] { director.scoreDisplays[0], scores };
		director.playerControls = new[] { director.playerControls[0], controls };
		if (hangar) Hangar(controls, root.transform);

		flightCamera.gameObject.AddComponent<HackMenuPlayer>();
		Splitscreen split = director.gameObject.AddComponent<Splitscreen>();
		split.P2Stuff = root.transform;
		split.P1CameraHolder = flightCamera.transform;
		split.P1GUI = guiCamera.GetComponent<Camera>();
		split.P1Controller = director.playerControls[0];
		split.P2Controller = controls;
	}

	/// <summary>What the Director shows when the island ends: the debriefing (DebriefingMenu's
	/// stats, DebriefingAnimation's parts), and on a game over player 1's scoreboard, the tech level
	/// count-up and the research chooser.</summary>
	static void IslandEnd(Director director) {
		Transform root = director.transform;
		GameObject debriefing = Obj("Debriefing", root, false);
		director.debriefing = debriefing.transform;
		DebriefingMenu menu = debriefing.AddComponent<DebriefingMenu>();
		menu.statsTemplate = debriefing.AddComponent<GUITemplate>();
		DebriefingAnimation animation = debriefing.AddComponent<DebriefingAnimation>();
		animation.title = Rect("Title", debriefing.transform);
		animation.subTitle = Rect("IslandNum", debriefing.transform);
		animation.details = Rect("Details", debriefing.transform);
		animation.instructions = Rect("Instructions", debriefing.transform);
		Label("Text", animation.subTitle);
		Entry("mission_complete", animation.title);
		foreach (string binding in new[] { "Kills", "AirKills", "GroundKills", "Progress", "KillList", "KillList_2", "KillList_3" }) Label(binding, animation.details);

		GameObject gameOver = Obj("GameOver", root, false);
		GameObject scores = Obj("Scoreboard", gameOver.transform);
		scores.AddComponent<GUITemplate>();
		GameObject left = Obj("left", scores.transform);
		foreach (string binding in new[] { "Kills", "Progress", "Deaths", "KilledBy", "Time" }) Mesh(binding, left.transform);
		Blank("bar_progress", Obj("right", scores.transform).transform);
		Obj("label_instructions", scores.transform);
		director.scoreDisplays = new[] { scores.transform };

		GameObject techLevel = Obj("TechLevel", gameOver.transform, false);
		techLevel.AddComponent<GUITemplate>();
		Mesh("techlevel", techLevel.transform).gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("text"));
		Mesh("techpoints", techLevel.transform);
		Mesh("next", techLevel.transform);
		Blank("mesh", Obj("bar_techpoints", techLevel.transform).transform);
		director.techLevelDisplay = techLevel.transform;

		TechChooser techs = ItemChooser<TechChooser>("TechChooser", gameOver.transform);
		techs.label_stats = Mesh("Stats", techs.transform);
		director.techChooser = techs;
	}

	/// <summary>An inactive chooser: the pivot of its visuals, its name and loadout stats labels.</summary>
	static T ItemChooser<T>(string name, Transform parent) where T : Chooser {
		GameObject go = Obj(name, parent, false);
		go.AddComponent<AudioSource>();
		T chooser = go.AddComponent<T>();
		chooser.moveSound = Clip("move");
		chooser.pivot = Obj("Pivot", go.transform).transform;
		chooser.arrows = new Transform[0];
		chooser.choicePrefabs = new List<GameObject>();
		chooser.label_name = Mesh("Name", go.transform);
		chooser.label_loadoutStats = Mesh("LoadoutStats", go.transform);
		return chooser;
	}

	static RectTransform Rect(string name, Transform parent) {
		return Obj(name, parent).AddComponent<RectTransform>();
	}

	/// <summary>The pause screen (SkyRoguePlayer's, on the Director): while it shows, submit quits;
	/// its restart button resumes time and reloads the island.</summary>
	static Transform PauseMenu(Director director) {
		SkyRoguePlayer player = director.gameObject.AddComponent<SkyRoguePlayer>();
		GameObject paused = Obj("Paused", director.transform, false);
		player.pausedScreen = paused.transform;
		Label("Title", paused.transform, "Paused");
		Label("Restart", paused.transform, "Restart").gameObject.AddComponent<Button>().onClick.AddListener(() => {
			player.SendMessage("OnPauseGame", false);
			director.TryRestart();
		});
		return paused.transform;
	}

	/// <summary>Player 1's HUD: Telemetry on the controls with its template (the indicators, bars
	/// and prompts it looks up), the weapon and special icons beside it, the targeting cone, and the
	/// flight camera's reticle canvas.</summary>
	static void Hud(GameObject controlsObject, FlightCamera flightCamera) {
		controlsObject.AddComponent<AudioSource>();
		Telemetry telemetry = controlsObject.AddComponent<Telemetry>();
		// Player 2's camera (with its reticles) is cloned from player 1's by Splitscreen.
		if (flightCamera != null) telemetry.cam = flightCamera.GetComponentInChildren<Camera>();
		telemetry.lockOnAudio = controlsObject.AddComponent<AudioSource>();
		telemetry.missileAlertSound = Clip("missile_alert");
		telemetry.diveAlertSound = Clip("dive_alert");
		telemetry.errorSound = Clip("error");
		telemetry.newBombsight = Blank("Bombsight", null, false).transform;
		GameObject cone = Blank("reticle_targettingcone", controlsObject.transform);
		Blank("overlay", cone.transform);
		GameObject hud = Obj("HUD");
		hud.AddComponent<Canvas>();
		GameObject template = Obj("Telemetry", hud.transform);
		telemetry.template = template.AddComponent<GUITemplate>();
		foreach (string name in new[] { "indicator_speed", "indicator_attitude", "indicator_horizon", "indicator_throttle", "indicator_ceiling", "indicator_stall", "indicator_incoming", "indicator_lockonwarning", "indicator_divewarning", "bar_hitpoints", "bar_fuel", "reticle_flightassist", "flightassist_active", "TrackCamera" }) {
			Obj(name, template.transform);
		}
		foreach (string name in new[] { "aero_name", "airspeed", "altitude", "weapon_shortName", "weapon_ammo", "weapon_upgrade", "special_name", "scrap_up", "tech_up" }) {
			Mesh(name, template.transform);
		}
		Mesh("throttle", template.transform);
		Mesh("heading", template.transform);
		Mesh("text", template.transform.Find("indicator_stall"), "STALL");
		Mesh("text", template.transform.Find("indicator_divewarning"), "PULL UP");
		telemetry.compassBlipPrefab = Engine.BuildPrefab("CompassBlip", null);
		telemetry.compassBlipTargetPrefab = Engine.BuildPrefab("CompassBlipTarget", null);
		GameObject arrow = Obj("indicator_targetDirection", template.transform);
		arrow.AddComponent<GUITemplate>();
		Mesh("Name", arrow.transform);
		Mesh("Range", arrow.transform);
		GameObject prompt = Obj("interaction_prompt", template.transform);
		prompt.AddComponent<GUITemplate>();
		prompt.AddComponent<Shake>();
		Obj("icon", Mesh("text", prompt.transform).transform);
		Blank("compass", template.transform);
		GameObject weaponInfo = Obj("WeaponInfo", Obj("RightAnchor", hud.transform).transform);
		Obj("bar_reload", weaponInfo.transform);
		Blank("mesh", Obj("weapon_graphics", weaponInfo.transform).transform);
		GameObject special = Obj("special_icon", weaponInfo.transform.parent);
		Obj("bar_special", special.transform);
		Blank("graphics", special.transform);
		if (flightCamera == null) return;
		GameObject reticles = Obj("Reticles", flightCamera.transform);
		flightCamera.reticleCanvas = reticles.AddComponent<Canvas>();
		Obj("reticle_bombsight", reticles.transform);
		Obj("reticle_lockon", reticles.transform).AddComponent<WorldToScreen>();
	}

	/// <summary>What the weapons add to player 1's HUD: the weapon wheel, the lock-on marker, the
	/// scrap and tech readouts, and the targeting, weapon and lock-on sounds.</summary>
	static void WeaponHud(GameObject controlsObject) {
		WeaponsController weapons = controlsObject.GetComponent<WeaponsController>();
		Telemetry telemetry = controlsObject.GetComponent<Telemetry>();
		Transform hud = telemetry.template.transform.parent;
		weapons.weaponWheel = Obj("WeaponWheel", hud, false).AddComponent<HUDWeaponWheel>();
		// The lock-on reticle's marker, which Telemetry shows on a lock (player 2's comes with the
		// camera Splitscreen clones).
		FlightCamera flightCamera = controlsObject.GetComponent<FlightController>().flightCamera;
		if (flightCamera != null) Obj("marker", flightCamera.transform.Find("Reticles/reticle_lockon"), false);
		weapons.targetSound = Clip("target");
		weapons.weaponSelectSound = Clip("weapon_select");
		telemetry.lockedOnSound = Clip("locked_on");
		telemetry.lockingOnLoop = Clip("locking_on");
		Mesh("scrap", telemetry.template.transform);
		Mesh("tech", telemetry.template.transform);
	}

	/// <summary>The aerolab panel: its WorkshopChooser (focused with the panel) shows each weapon's
	/// and aircraft's stats, next level's stats and cost, a "Mk" label on upgraded ones; its submit
	/// buys the next level, its cancel goes back to the hub.</summary>
	static Transform Aerolab(Transform root) {
		GameObject panel = Obj("Aerolab", root, false);
		panel.AddComponent<AudioSource>();
		WorkshopChooser workshop = panel.AddComponent<WorkshopChooser>();
		workshop.parentMenu = root;
		workshop.moveSound = Clip("move");
		workshop.unlockSound = Clip("unlock");
		workshop.pivot = Obj("Pivot", panel.transform).transform;
		workshop.arrows = new Transform[0];
		workshop.choicePrefabs = new List<GameObject>();
		workshop.visualLabelPrefab = Engine.BuildPrefab("MkLabel", go => Mesh("Text", go.transform));
		workshop.label_name = Mesh("Name", panel.transform);
		workshop.label_loadoutStats = Mesh("LoadoutStats", panel.transform);
		workshop.label_stats = Mesh("Stats", panel.transform);
		workshop.label_upgradeStats = Mesh("UpgradeStats", panel.transform);
		workshop.label_cost = Mesh("Cost", panel.transform);
		workshop.label_player_scrap = Mesh("Scrap", panel.transform);
		return panel.transform;
	}

	/// <summary>The campaign hub: the main panel (mission briefing, the ways into the hangar and the
	/// aerolab), the loadout panel (FighterChooser above the GUISlotAssigner's slots, in a MenuList)
	/// and the aerolab panel.</summary>
	static void Hangar(FlightController controls, Transform parent = null) {
		GameObject root = Obj("CampaignMenu", parent);
		CampaignMenu menu = root.AddComponent<CampaignMenu>();
		menu.playerNumber = controls.playerNumber;
		menu.label_cash = Mesh("Cash", root.transform);

		GameObject main = Obj("Main", root.transform);
		menu.mainMenu = main.transform;
		MenuController mainController = Menu(main);
		GameObject hangarEntry = Label("Hangar", mainController.root, "Hangar").gameObject;
		hangarEntry.AddComponent<Button>().onClick.AddListener(() => menu.OnOpenMenu("Loadout"));
		Label("Aerolab", mainController.root, "Aerolab").gameObject.AddComponent<Button>().onClick.AddListener(() => menu.OnOpenMenu("Aerolab"));
		menu.missionInfo = Obj("Mission", main.transform).AddComponent<GUITemplate>();
		foreach (string binding in new[] { "island", "operation", "objective" }) Mesh(binding, menu.missionInfo.transform);

		GameObject loadout = Obj("Loadout", root.transform, false);
		menu.loadoutMenu = loadout.transform;
		menu.aerolabMenu = Aerolab(root.transform);
		MenuList list = loadout.AddComponent<MenuList>();
		loadout.AddComponent<AudioSource>();
		list.moveSound = Clip("move");
		list.chooserHighlight = Obj("Highlight", loadout.transform).transform;

		FighterChooser fighters = Fighters(loadout.transform, controls, list);

		GameObject slotsObject = Obj("Slots", loadout.transform);
		slotsObject.AddComponent<AudioSource>();
		GUISlotAssigner slots = slotsObject.AddComponent<GUISlotAssigner>();
		MenuController slotController = Menu(slotsObject, Obj("controls", slotsObject.transform).transform);
		slotController.menuList = list;
		slotController.enabled = false;
		slots.controller = slotController;
		slots.fighterChooser = fighters;
		fighters.slotAssigner = slots;
		slots.fighterGraphics = Obj("FighterGraphics", slotsObject.transform).transform;
		slots.defaultSkin = GameSettings.Instance.startingSkinPrefabs[0];
		slots.emptyItem = Engine.BuildPrefab("Empty", go => {
			go.AddComponent<Description>().shortName = "Empty";
			go.AddComponent<MeshFilter>();
			Obj("graphics", go.transform).AddComponent<MeshFilter>().sharedMesh = new UnityEngine.Mesh();
		});
		slots.openChooserSound = Clip("open");
		slots.addComponentSound = Clip("add");
		slots.removeComponentSound = Clip("remove");
		slots.errorSound = Clip("error");
		for (int i = 0; i < 7; i++) {
			GameObject slot = Obj("slot_" + (i + 1), slotController.root);
			slot.transform.localPosition = new Vector3(0, -i, 0);
			slot.AddComponent<GUITemplate>();
			// The labels sit under the graphics, which an empty slot hides.
			GameObject graphics = Obj("graphics", slot.transform);
			Mesh("shortName", graphics.transform);
			Mesh("upgradeLevel", graphics.transform);
			Blank("mesh", graphics.transform);
			string index = i.ToString();
			slot.AddComponent<Button>().onClick.AddListener(() => slots.SendMessage("ActivateSlotChooser", index));
		}
		slotController.upExit = slotController.root.GetChild(0);
		slots.loadoutInfo = Obj("LoadoutInfo", slotsObject.transform).AddComponent<GUITemplate>();
		foreach (string binding in new[] { "chassis", "avionics_max", "avionics_free", "payload_max", "payload_free", "chassis_stats" }) Mesh(binding, slots.loadoutInfo.transform);
		Obj("bar_avionics", slots.loadoutInfo.transform);
		Obj("bar_payload", slots.loadoutInfo.transform);

		// The slot's item chooser: its submit equips the chosen item, its cancel closes it.
		Chooser items = ItemChooser<Chooser>("ItemChooser", slotsObject.transform);
		items.label_weaponStats = Mesh("WeaponStats", items.transform);
		items.gameObject.AddComponent<Button>().onClick.AddListener(() => slots.SendMessage("AssignItemToSlot"));
		items.gameObject.AddComponent<CancelTrigger>().onCancel = () => slots.SendMessage("OnGUICancel");
		slots.selectedSlotChooser = items;

		list.choosers = new[] { fighters.transform, slotsObject.transform };
	}

	/// <summary>The hangar's aircraft chooser: its model root (Pivot) and its texts and bars, on its
	/// own object unless a panel is given.</summary>
	static FighterChooser Fighters(Transform parent, FlightController controls, MenuList list, Transform panel = null) {
		GameObject fighterObject = Obj("FighterChooser", parent);
		Transform texts = panel != null ? panel : fighterObject.transform;
		fighterObject.AddComponent<AudioSource>();
		FighterChooser fighters = fighterObject.AddComponent<FighterChooser>();
		fighters.controls = controls;
		fighters.menuList = list;
		fighters.moveSound = Clip("move");
		fighters.pivot = Obj("Pivot", fighterObject.transform).transform;
		fighters.arrows = new Transform[0];
		fighters.label_name = Mesh("Name", texts);
		fighters.label_desc = Mesh("Description", texts);
		fighters.label_stats = Mesh("Stats", texts);
		fighters.label_chassisStats = Mesh("ChassisStats", texts);
		fighters.bar_durability = Obj("bar_durability", texts).transform;
		fighters.bar_speed = Obj("bar_speed", texts).transform;
		fighters.bar_maneuver = Obj("bar_maneuver", texts).transform;
		fighters.bar_acceleration = Obj("bar_acceleration", texts).transform;
		return fighters;
	}

	/// <summary>42 "mod_previewer", the scene a modder opens to look at their aircraft: the hangar's
	/// aircraft chooser with its texts in a panel, and the ModPreviewerControls that turn its model
	/// root, hide the panel and reload the mods.</summary>
	static void ModPreviewer() {
		Camera();
		Teams();
		GameObject root = Obj("ModPreviewer");
		Transform panel = Obj("Panel", root.transform).transform;
		ModPreviewerControls previewer = root.AddComponent<ModPreviewerControls>();
		previewer.fighterChooser = Fighters(root.transform, null, null, panel);
		previewer.aeroGraphics = previewer.fighterChooser.pivot;
		previewer.chooserGraphics = panel;
	}

	/// <summary>8 "island_4_endboss" (and the campaign at its islands): no sites (the carrier stays at
	/// the origin, facing the boss) and the boss 1500 ahead: the shroud (stage 1) over the mech, whose
	/// torso carries the cannon turret with the two arms (stage 2), the core and the flak turret that
	/// the jumpjet launch (stage 3) brings into the fight; the mech's own Destroyable only gives it
	/// its team.</summary>
	static void EndBoss() {
		Object.FindObjectOfType<SiteRenderer>().enabled = false;
		GameObject gun = Assets.TowerPrefab.GetComponentInChildren<Weapon>(true).gameObject;

		GameObject boss = Obj("Boss");
		boss.transform.position = new Vector3(0, 0, 1500);
		MechaBossStages stages = boss.AddComponent<MechaBossStages>();
		stages.gameRules = boss.AddComponent<EndBossGameRules>();
		stages.mechaAudio = boss.AddComponent<AudioSource>();
		stages.roar = Clip("roar");
		stages.roarPissed = Clip("roar_pissed");
		stages.mechaShroud = BossPart("Shroud", "SHR", boss.transform, new Vector3(0, 25, 0), 200, 50);

		GameObject mecha = Obj("Mecha", boss.transform);
		stages.mechaRoot = mecha.transform;
		Destroyable body = mecha.AddComponent<Destroyable>();
		body.team = 2;
		body.enabled = false;
		stages.jumpjetAnim = mecha.AddComponent<Animation>();
		stages.jumpjetAnim.clip = new AnimationClip { length = 3f };
		MechaMover mover = mecha.AddComponent<MechaMover>();
		stages.mecha = mover;
		mover.rotateSpeed = 45f;
		mover.moveSpeed = new Vector3(0, 40, 80);
		mover.delayBetweenCharges = 6f;
		Blank("Legs", mecha.transform);
		mover.blastoffEffect = Obj("Jumpjets", mecha.transform, false).transform;
		Obj("Flames", mover.blastoffEffect).AddComponent<ParticleSystem>();
		Transform torso = Blank("Torso", mecha.transform).transform;
		torso.localPosition = new Vector3(0, 25, 0);
		mover.centerPoint = torso;

		Transform cannon = BossTurret(Obj("Cannon", torso).transform, gun);
		stages.mechaAI = cannon.GetComponent<AITower>();
		stages.mechaArms = new[] {
			BossPart("ArmLeft", "ARM", cannon, new Vector3(-3, -4, 10), 100, 5),
			BossPart("ArmRight", "ARM", cannon, new Vector3(3, -4, 10), 100, 5),
		};
		foreach (Destroyable arm in stages.mechaArms) BossTurret(arm.transform, gun);
		stages.mechaCore = BossPart("Core", "COR", torso, Vector3.zero, 200, 40);
		stages.flakTurretDestroyable = BossPart("Flak", "FLK", torso, new Vector3(0, -10, -15), 150, 6);
		stages.flakTurretAI = BossTurret(stages.flakTurretDestroyable.transform, gun).GetComponent<AITower>();
	}

	/// <summary>A part of the boss the player shoots: the short name its kill counts under, its
	/// hit points and the sphere they hit.</summary>
	static Destroyable BossPart(string name, string shortName, Transform parent, Vector3 position, int hitPoints, float radius) {
		GameObject go = Blank(name, parent);
		go.AddComponent<Description>().shortName = shortName;
		go.transform.localPosition = position;
		go.AddComponent<SphereCollider>().radius = radius;
		Destroyable part = go.AddComponent<Destroyable>();
		part.team = 2;
		part.hitPoints = hitPoints;
		part.boom = GameSettings.Instance.defaultDeathFX.boomPrefab;
		return part;
	}

	/// <summary>The turret's AI on the object and the tower's gun at its front.</summary>
	static Transform BossTurret(Transform turret, GameObject gun) {
		turret.gameObject.AddComponent<AITower>();
		GameObject mounted = Object.Instantiate(gun, turret);
		mounted.name = gun.name;
		mounted.transform.localPosition = new Vector3(0, 0, 15);
		return turret;
	}

	/// <summary>9 "credits": the credits text scrolling over the blended environments, the players'
	/// aircraft in formation followed by the flight camera, the jukebox playing the credits song,
	/// and the endgame stats (the run's kills) hidden until the song ends.</summary>
	static void Credits() {
		FlightCamera flightCamera = FlightCameraRig();
		Teams();
		AudioSource song = MusicBox(null).GetComponent<AudioSource>();
		song.clip = Clip("credits", 30);
		song.Play();

		EnvironmentSetup environment = Obj("Environment").AddComponent<EnvironmentSetup>();
		environment.settings = Assets.Environments[0];
		environment.sun = Obj("Sun", environment.transform).AddComponent<Light>();
		environment.waterRoot = Obj("Water", environment.transform).transform;
		environment.skySphere = Blank("Sky", environment.transform).transform;
		environment.clouds = Obj("Clouds", environment.transform).AddComponent<CloudSpawner>();
		environment.waterBaseMaterial = new Material(Shader.Find("water"));
		environment.skyboxBaseMaterial = new Material(Shader.Find("sky"));
		environment.cloudBaseMaterial = new Material(Shader.Find("cloud"));

		GameObject canvas = Obj("Credits");
		canvas.AddComponent<Canvas>();
		CreditsSequence credits = canvas.AddComponent<CreditsSequence>();
		credits.creditsText = Label("CreditsText", canvas.transform, "THE END\n\nDesign\nProgramming\nArt\nMusic\nSound\n\nThank you for playing!");
		credits.scrollSpeed = 12f;
		credits.environmentSetup = environment;
		credits.environments = Assets.Environments;
		credits.skyMaterial = new Material(Shader.Find("sky_blend"));
		credits.waterMaterial = new Material(Shader.Find("water_blend"));
		credits.cameraHolder = flightCamera;
		credits.fighterGraphics = new Transform[GameSettings.maxPlayers];
		for (int i = 0; i < credits.fighterGraphics.Length; i++) {
			credits.fighterGraphics[i] = Obj("Formation" + (i + 1)).transform;
			credits.fighterGraphics[i].position = new Vector3(i * 20 * (i % 2 == 0 ? 1 : -1), 300 - i * 10, -i * 15);
		}
		GameObject stats = Obj("EndgameStats", canvas.transform, false);
		stats.AddComponent<GUITemplate>();
		Entry("mission_complete", stats.transform);
		Label("Kills", stats.transform);
		credits.endgameStats = stats.transform;
	}

	/// <summary>The scene's Jukebox with its three sources (flight, combat, transition), the menu
	/// music, the game playlist and the dynamic track, if any, whose two layers loop.</summary>
	static Jukebox MusicBox(DynamicMusicTrack dynamicMusic, params string[] gameMusic) {
		GameObject box = Obj("Jukebox");
		Jukebox jukebox = box.AddComponent<Jukebox>();
		box.AddComponent<AudioSource>();
		box.AddComponent<AudioSource>();
		jukebox.mixer = GameSettings.Instance.mixer;
		jukebox.menuMusic = Clip("menu", 60);
		jukebox.gameMusic = new List<AudioClip>();
		foreach (string name in gameMusic) jukebox.gameMusic.Add(Clip(name, 90));
		jukebox.dynamicMusic = dynamicMusic;
		if (dynamicMusic != null) {
			AudioSource[] sources = box.GetComponents<AudioSource>();
			sources[0].loop = sources[1].loop = true;
		}
		return jukebox;
	}

	/// <summary>A dynamic track: flight and combat layers of 60 s with a switch point every 15 s,
	/// bridged by 2 s clips or cross-faded.</summary>
	static DynamicMusicTrack DynamicTrack(string name, bool transitionClips) {
		return Engine.LoadAsset<DynamicMusicTrack>(name, track => {
			track.flightMusic = Clip(name + "_flight", 60);
			track.combatMusic = Clip(name + "_combat", 60);
			track.transitionTimes = new[] { 0f, 15f, 30f, 45f };
			track.flightToCombatTransitions = new AudioClip[4];
			track.combatToFlightTransitions = new AudioClip[4];
			for (int i = 0; i < 4; i++) {
				track.flightToCombatTransitions[i] = Clip(name + "_to_combat_" + i, 2);
				track.combatToFlightTransitions[i] = Clip(name + "_to_flight_" + i, 2);
			}
			track.playTransitionClips = transitionClips;
		});
	}

	/// <summary>"gym_music": MusicGym's buttons over a jukebox playing dynamic tracks.</summary>
	static void GymMusic() {
		Camera();
		MusicGym gym = Obj("MusicGym").AddComponent<MusicGym>();
		gym.dynamicMusics = new[] { DynamicTrack("skies", false), DynamicTrack("storm", true) };
		gym.jukebox = MusicBox(gym.dynamicMusics[0]);
	}
}

/// <summary>The scene's cancel event on a menu (an EventTrigger's Cancel entry): what
/// MenuController.Cancel reaches through ExecuteEvents, and a chooser's OnGUICancel message.</summary>
class CancelTrigger : MonoBehaviour, ICancelHandler {
	public System.Action onCancel;

	public void OnCancel(BaseEventData eventData) { onCancel(); }

	void OnGUICancel() { onCancel(); }
}
