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
		Engine.RegisterScene(40, "gym_music", GymMusic);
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

	/// <summary>A MenuController over the children of a "Controls" object, with its selection marker.</summary>
	static MenuController Menu(GameObject go) {
		MenuController menu = go.AddComponent<MenuController>();
		menu.root = Obj("Controls", go.transform).transform;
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
		GameObject team = Obj("TeamSettings");
		TeamSettings teams = team.AddComponent<TeamSettings>();
		teams.teamMaterials = new[] { new Material(Shader.Find("team0")), new Material(Shader.Find("team1")), new Material(Shader.Find("team2")) };
		teams.teamDecalMaterials = new[] { new Material(Shader.Find("decal0")), new Material(Shader.Find("decal1")), new Material(Shader.Find("decal2")) };
		GameObject canvas = Obj("LoadingCanvas");
		canvas.AddComponent<Canvas>();
		StartupLoader loader = canvas.AddComponent<StartupLoader>();
		loader.statusText = Label("Status", canvas.transform, "Loading...");
		loader.progressBar = Obj("Progress", canvas.transform).AddComponent<Slider>();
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
		MusicBox("title");

		GameObject canvas = Obj("Title");
		canvas.AddComponent<Canvas>();
		TitleMenu title = canvas.AddComponent<TitleMenu>();
		OptionsMenu options = canvas.AddComponent<OptionsMenu>();
		options.mixer = settings.mixer;
		title.titleLogo = Obj("TitleLogo", canvas.transform).transform;
		title.pressAText = Obj("PressA", title.titleLogo).transform;
		title.pullTriggerText = Obj("PullTrigger", title.titleLogo).transform;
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
		title.optionMenu = Menu(optionsObject);
		title.optionMenu.parentMenu = mainMenu;
		OptionWidgets(options, title.optionMenu);

		GameObject booth = Obj("BoothMenu", canvas.transform, false);
		title.boothMenu = booth.AddComponent<RectTransform>();
		Menu(booth);
		BoothMenu boothMenu = booth.AddComponent<BoothMenu>();
		boothMenu.titleMenu = title;
		boothMenu.boothOnlyStuff = new Transform[0];
		boothMenu.loadouts = new Loadout[0];
		boothMenu.environments = new EnvironmentSettings[0];
	}

	static Button MainEntry(string key, MenuController menu) {
		GameObject entry = Entry(key, menu.root);
		return entry.AddComponent<Button>();
	}

	static Toggle OptionToggle(string name, MenuController menu, UnityEngine.Events.UnityAction<bool> onSet) {
		Toggle toggle = Label(name, menu.root, name).gameObject.AddComponent<Toggle>();
		toggle.onValueChanged.AddListener(onSet);
		return toggle;
	}

	static Slider OptionSlider(string name, MenuController menu, UnityEngine.Events.UnityAction<float> onSet) {
		Slider slider = Label(name, menu.root, name).gameObject.AddComponent<Slider>();
		slider.onValueChanged.AddListener(onSet);
		return slider;
	}

	/// <summary>The options menu's widgets, each wired to its OptionsMenu handler.</summary>
	static void OptionWidgets(OptionsMenu o, MenuController menu) {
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
		GameObject language = Obj("language", menu.root);
		LanguageSelector selector = language.AddComponent<LanguageSelector>();
		selector.controller = menu;
		selector.template = language.AddComponent<GUITemplate>();
		Label("Value", language.transform);
		selector.arrows = Obj("Arrows", language.transform).transform;
		o.languageSelector = selector;
	}

	/// <summary>A blank clip of that length.</summary>
	static AudioClip Clip(string name, float seconds) {
		return AudioClip.Create(name, (int)(seconds * 22050), 2, 22050, false);
	}

	/// <summary>The scene's Jukebox with its three sources (flight, combat, transition), the menu
	/// music and the game playlist.</summary>
	static Jukebox MusicBox(params string[] gameMusic) {
		GameObject box = Obj("Jukebox");
		Jukebox jukebox = box.AddComponent<Jukebox>();
		box.AddComponent<AudioSource>();
		box.AddComponent<AudioSource>();
		jukebox.mixer = GameSettings.Instance.mixer;
		jukebox.menuMusic = Clip("menu", 60);
		jukebox.gameMusic = new List<AudioClip>();
		foreach (string name in gameMusic) jukebox.gameMusic.Add(Clip(name, 90));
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
		Jukebox jukebox = MusicBox();
		MusicGym gym = Obj("MusicGym").AddComponent<MusicGym>();
		gym.jukebox = jukebox;
		gym.dynamicMusics = new[] { DynamicTrack("skies", false), DynamicTrack("storm", true) };
		jukebox.dynamicMusic = gym.dynamicMusics[0];
	}
}
