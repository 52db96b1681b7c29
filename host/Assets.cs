// The assets the Unity player would load with the build: the GameSettings asset and the prefabs it
// names, built in code from the scripts' own components. Art (meshes, textures, sounds) is blank.
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

static class Assets {
	/// <summary>The prefabs the island generator places, and the enemy fighter's description.</summary>
	public static GameObject CommandCenterPrefab, AirbasePrefab, TowerPrefab, OutpostPrefab, TreesPrefab, PatrolZonePrefab;
	public static EnemyDescription FighterDescription;
	/// <summary>The tutorial's: the Falcon with gun, missiles and rockets; the drone that hovers to be shot.</summary>
	public static Loadout TutorialLoadout;
	public static GameObject DronePrefab;
	/// <summary>The three biomes' environments, in GameSettings.islandNamesFilePerBiome order.</summary>
	public static EnvironmentSettings[] Environments;

	/// <summary>Loads the GameSettings asset (its Awake runs once its fields are in place, as Unity
	/// loads an asset) and the prefabs it refers to.</summary>
	public static void Register() {
		Engine.LoadAsset<GameSettings>("GameSettings", gs => {
			gs.mixer = new AudioMixer("Flight", "Combat", "Transition");
			gs.gameLevelPrefab = GameLevelPrefab();
			gs.guiAudioPrefab = GUIAudioPrefab();
			gs.promptCanvasPrefab = PromptPrefab();
			gs.rewiredManagerPrefab = Engine.BuildPrefab("RewiredInputManager", go => go.AddComponent<InputManager>());
			gs.aeroDodgePrefab = AeroDodge();
			// An item's levels are keyed under its prefab's name, as the booth menu's presets write them.
			GameObject gun = Weapon("Gun", "GUN", "Cannon", AircraftSlot.PrimaryWeapon, 0, 1, true, Bullet("Shell", 20, 15000, 1500),
				go => Levels(go.AddComponent<WeaponUpgrader>(), "Gun", 100, 250).upgradeStats = new List<WeaponData> { new WeaponData { damage = 5, range = 100 }, new WeaponData { damage = 10, range = 200 } });
			GameObject missile = Weapon("Missile", "MSL", "Homing missile", AircraftSlot.SecondaryWeapon, 2, 1, false, Bullet("MissileBody", 150, 10000, 3000, GuidanceAspect.Air));
			GameObject bomb = Weapon("Bomb", "BMB", "Iron bomb", AircraftSlot.SecondaryWeapon, 4, 0, false, Bullet("BombBody", 400, 0, 0));
			gs.startingWeaponPrefabs = new List<GameObject> { gun, missile, bomb };
			GameObject grey = Skin("Skin_Grey", "Grey", new Color(0.5f, 0.5f, 0.5f, 1f)), sand = Skin("Skin_Sand", "Sand", Color.yellow);
			gs.startingSkinPrefabs = new List<GameObject> { grey, sand };
			gs.defaultDeathFX = DeathFX = new DeathFXSettings { boomPrefab = Effect("Boom", false), trailPrefab = Effect("SmokeTrail", true) };
			// A boom shakes the camera within 100 units.
			DeathFX.boomPrefab.AddComponent<LocalScreenShake>().radius = 100f;
			gs.startingAeros = new List<GameObject> {
				Aero("Falcon", "F-1", "Falcon", 100, 6000, 30, 0.25f, 4, 2,
					go => Levels(go.AddComponent<AeroUpgrader>(), "Falcon", 150, 300).aeroUpgradeStats = new List<AeroData> { new AeroData { hitPoints = 20, maxThrust = 500 }, new AeroData { hitPoints = 30, maxThrust = 500 } }),
				Aero("Hawk", "A-2", "Hawk", 160, 4500, 20, 0.2f, 8, 3),
			};
			foreach (GameObject aero in gs.startingAeros) Engine.RegisterResource("Aeroplane/" + aero.name, aero);
			gs.defaultLoadout = new Loadout { aeroPrefab = gs.startingAeros[0] };
			gs.defaultLoadout.slotPrefabs[(int)LoadoutSlots.Primary] = gun;
			gs.defaultLoadout.slotPrefabs[(int)LoadoutSlots.Weapon2] = missile;
			gs.defaultLoadout.slotPrefabs[(int)LoadoutSlots.Skin] = grey;
			GameObject rockets = Tech("Rockets", Weapon("Rockets", "RKT", "Rocket pod", AircraftSlot.SecondaryWeapon, 2, 0, false, Bullet("Rocket", 100, 450, 2000, GuidanceAspect.Ground)));
			TutorialLoadout = new Loadout { aeroPrefab = gs.startingAeros[0] };
			TutorialLoadout.slotPrefabs[(int)LoadoutSlots.Primary] = gun;
			TutorialLoadout.slotPrefabs[(int)LoadoutSlots.Weapon2] = missile;
			TutorialLoadout.slotPrefabs[(int)LoadoutSlots.Weapon3] = rockets;
			TutorialLoadout.slotPrefabs[(int)LoadoutSlots.Skin] = grey;
			DronePrefab = Aero("TargetDrone", "DRN", "Target drone", 20, 0, 0, 0, 0, 0, go => {
				go.GetComponent<Rigidbody>().isKinematic = true;
				go.GetComponent<SphereCollider>().radius = 10f;
				go.GetComponent<Destroyable>().team = 2;
			});
			GameObject swift = Tech("Swift", Aero("Swift", "S-3", "Swift", 90, 7000, 35, 0.3f, 4, 3));
			Engine.RegisterResource("Aeroplane/" + swift.name, swift);
			CommandCenterPrefab = CommandCenter();
			AirbasePrefab = Airbase();
			TowerPrefab = Tower(Weapon("TowerGun", "AA", "Flak gun", AircraftSlot.PrimaryWeapon, 0, 0, true, Bullet("Flak", 5, 15000, 800)));
			OutpostPrefab = Outpost(TowerPrefab, AirbasePrefab);
			TreesPrefab = Trees();
			FighterDescription = Enemy("fighter", EnemyFighter(gun), true, 1);
			PatrolZonePrefab = PatrolZone(FighterDescription);
			// The buildings a custom mission's file places by resource name (SpawnType.ModPrefab).
			foreach (GameObject building in new[] { CommandCenterPrefab, AirbasePrefab, TowerPrefab }) Engine.RegisterResource("ModPrefabs/Buildings/" + building.name, building);
			Engine.RegisterResource("Enemies/fighter", FighterDescription);
			gs.missionTargetDescriptions = new List<EnemyDescription> {
				Enemy("command_center", CommandCenterPrefab, false, 1),
				Enemy("fighter_wing", Wing(FighterDescription), true, 2),
			};
			Environments = new[] { Environment("blue"), Environment("arid"), Environment("snow") };
			gs.fallbackFont = new Font("fallback");
			gs.gameFontHack = new Font[0];
			gs.hudMaterial = new Material(Shader.Find("hud"));
			gs.islandNamesFile = Text("island_names");
			gs.islandNamesFilePerBiome = new[] { Text("island_names_blue"), Text("island_names_arid"), Text("island_names_snow") };
			gs.operationAdjectivesFile = Text("operation_adjectives");
			gs.operationNounsFile = Text("operation_nouns");
			gs.baseAeroPrefab = BaseAeroPrefab();
			gs.baseSkinPrefab = BaseSkinPrefab();
			gs.flightModel = FlightModel();
			// The fades OverworldController lays over the screen: each removes itself.
			foreach (string fade in new[] { "fromblack", "black" }) Engine.RegisterResource("Effects/effect_fullscreenfade_" + fade, Engine.BuildPrefab("effect_fullscreenfade_" + fade, go => go.AddComponent<DestroyTimer>().lifetime = 1f));
		});
	}

	static DeathFXSettings DeathFX;

	/// <summary>A blank particle effect that removes itself (a boom) or lasts until released (a trail).</summary>
	static GameObject Effect(string name, bool loop) {
		return Engine.BuildPrefab(name, go => {
			go.AddComponent<ParticleSystem>().loop = loop;
			go.AddComponent<ParticleAutodestruct>();
		});
	}

	/// <summary>Lift rises with the angle of attack (0.1 a degree at first) to its best at 15°,
	/// falls off past it and is gone side-on; the drag holds a 6000-thrust craft at full throttle
	/// near 200.</summary>
	static FlightModelSettings FlightModel() {
		FlightModelSettings model = new FlightModelSettings();
		model.dragCoefficient = 0.15f;
		model.liftCoefficient = new AnimationCurve(new Keyframe(0, 0, 0.1f, 0.1f), new Keyframe(15, 1.2f), new Keyframe(40, 0.8f), new Keyframe(90, 0));
		return model;
	}

	static TextAsset Text(string name) {
		return Resources.Load<TextAsset>("Text/" + name);
	}

	/// <summary>GameLevel with its loading canvas.</summary>
	static GameObject GameLevelPrefab() {
		return Engine.BuildPrefab("GameLevel", go => {
			GameObject canvas = new GameObject("LoadingCanvas");
			canvas.transform.SetParent(go.transform);
			canvas.AddComponent<CanvasGroup>();
			canvas.AddComponent<LoadingCanvas>();
			go.AddComponent<GameLevel>().loadingCanvas = canvas.AddComponent<Canvas>();
		});
	}

	static GameObject Graphics(GameObject parent, Material material = null) {
		GameObject graphics = Child("graphics", parent);
		graphics.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		graphics.AddComponent<MeshRenderer>().sharedMaterial = material ?? new Material(Shader.Find("blank"));
		return graphics;
	}

	static Description Describe(GameObject go, string shortName, string fullName) {
		Description d = go.AddComponent<Description>();
		d.shortName = shortName;
		d.fullName = fullName;
		d.description = fullName;
		return d;
	}

	/// <summary>An aircraft: its flight model, hit points, chassis limits, the five weapon groups
	/// (primary with two hardpoints) and a collider.</summary>
	static GameObject Aero(string name, string shortName, string fullName, int hitPoints, float thrust, float ypr, float throttleSpeed, int payload, int avionics, System.Action<GameObject> more = null) {
		return Engine.BuildPrefab(name, go => {
			go.AddComponent<Rigidbody>().mass = 100f;
			go.AddComponent<SphereCollider>().radius = 2f;
			Airfoil airfoil = go.AddComponent<Airfoil>();
			airfoil.maxThrust = thrust;
			airfoil.maxSpeed = thrust / 30f;
			airfoil.stallAirspeed = 30f;
			airfoil.engineAudio = go.AddComponent<AudioSource>();
			airfoil.engineAudioHigh = go.AddComponent<AudioSource>();
			airfoil.afterburnerTrail = Child("afterburner", go).transform;
			airfoil.yprSpeed = new Vector3(ypr, ypr * 0.5f, ypr * 2f);
			airfoil.throttleChangeSpeed = throttleSpeed;
			Destroyable destroyable = go.AddComponent<Destroyable>();
			destroyable.hitPoints = hitPoints;
			destroyable.isAirTarget = true;
			go.AddComponent<AutoHeal>();
			go.AddComponent<AirfoilFX>();
			go.AddComponent<Fighter>().deathFX = DeathFX;
			go.AddComponent<LockOn>();
			go.AddComponent<NetworkView>();
			HealthBarOf(go);
			Describe(go, shortName, fullName);
			LoadoutChassis chassis = go.AddComponent<LoadoutChassis>();
			chassis.basePayload = payload;
			chassis.baseAvionics = avionics;
			WeaponSpawner spawner = go.AddComponent<WeaponSpawner>();
			string[] groups = { "primary", "secondary", "weapongroup_3", "weapongroup_4", "special" };
			spawner.weaponGroups = new WeaponGroupData[groups.Length];
			for (int i = 0; i < groups.Length; i++) {
				spawner.weaponGroups[i] = new WeaponGroupData { root = Child(groups[i], go).transform };
			}
			Child("gun_left", spawner.weaponGroups[0].root.gameObject).transform.localPosition = new Vector3(-1, 0, 1);
			Child("gun_right", spawner.weaponGroups[0].root.gameObject).transform.localPosition = new Vector3(1, 0, 1);
			Graphics(go);
			if (more != null) more(go);
		});
	}

	static GameObject Bullet(string name, int damage, float speed, float range, GuidanceAspect aspect = GuidanceAspect.None) {
		return Engine.BuildPrefab(name, go => {
			go.tag = "Bullet";
			// Only bombs fall (Bullet.isBomb: no speed, gravity).
			go.AddComponent<Rigidbody>().useGravity = speed == 0;
			go.AddComponent<SphereCollider>().isTrigger = true;
			Bullet bullet = go.AddComponent<Bullet>();
			bullet.damage = damage;
			bullet.speed = speed;
			bullet.range = range;
			bullet.boomPrefab = Engine.BuildPrefab(name + "Boom", null);
			if (speed == 0) {
				BulletAOE blast = go.AddComponent<BulletAOE>();
				blast.damage = damage;
				blast.radius = 30f;
				// It falls nose first.
				go.AddComponent<LookAtVelocity>();
			}
			if (aspect != GuidanceAspect.None) {
				GuidedMissile guided = go.AddComponent<GuidedMissile>();
				guided.guidance = GuidanceMethod.FireAndForget;
				guided.aspect = aspect;
				guided.targettingCone = 30f;
			}
			Graphics(go);
		});
	}

	/// <summary>A loadout item that fires its bullet.</summary>
	static GameObject Weapon(string name, string shortName, string fullName, AircraftSlot slot, int payload, int avionics, bool isGun, GameObject bullet, System.Action<GameObject> more = null) {
		return Engine.BuildPrefab(name, go => {
			AircraftItem item = go.AddComponent<AircraftItem>();
			item.slot = slot;
			item.payload = payload;
			item.avionics = avionics;
			Weapon weapon = go.AddComponent<Weapon>();
			weapon.bulletPrefab = bullet;
			weapon.isGun = isGun;
			weapon.rate = isGun ? 0.1f : 1f;
			weapon.accuracy = isGun ? 0.5f : 0f;
			weapon.reloadRate = isGun ? 0f : 5f;
			weapon.clipSize = weapon.maxClipSize = isGun ? -1 : 2;
			weapon.ammo = isGun ? 400 : 4;
			// Bullets leave ahead of the aircraft's collider, bombs below it.
			Child("muzzle", go).transform.localPosition = bullet.GetComponent<Bullet>().speed == 0 ? new Vector3(0, -3, 0) : new Vector3(0, 0, 3);
			Describe(go, shortName, fullName);
			Graphics(go);
			if (more != null) more(go);
		});
	}

	/// <summary>The levels on sale in the aerolab: saved under the key, each past level 1 at its cost.</summary>
	static T Levels<T>(T upgrader, string key, params int[] costs) where T : Upgrader {
		upgrader.upgradePrefabKey = key;
		upgrader.upgradeCosts = new List<int>(costs);
		return upgrader;
	}

	/// <summary>A skin: its body material on graphics, its decal material on graphics/decals.</summary>
	static GameObject Skin(string name, string shortName, Color color) {
		return Engine.BuildPrefab(name, go => {
			go.AddComponent<AircraftItem>().slot = AircraftSlot.Skin;
			Describe(go, shortName, shortName + " paint");
			Material body = new Material(Shader.Find("skin"));
			body.color = color;
			GameObject graphics = Graphics(go, body);
			GameObject decals = Child("decals", graphics);
			decals.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			decals.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("decal"));
		});
	}

	static EnemyDescription Enemy(string name, GameObject prefab, bool air, int difficulty) {
		return Engine.LoadAsset<EnemyDescription>(name, e => {
			e.prefab = prefab;
			e.isAirTarget = air;
			e.difficulty = difficulty;
		});
	}

	/// <summary>A building the island generator places: hit points, reward, name.</summary>
	static GameObject Building(string name, string shortName, int hitPoints, int cash, System.Action<GameObject> more = null) {
		return Engine.BuildPrefab(name, go => {
			go.AddComponent<SphereCollider>().radius = 10f;
			go.AddComponent<Destroyable>().hitPoints = hitPoints;
			KillReward reward = go.AddComponent<KillReward>();
			reward.cash = cash;
			reward.warScore = cash / 10;
			reward.techPoints = 1;
			Describe(go, shortName, name);
			Graphics(go);
			Wreckage(go);
			if (more != null) more(go);
		});
	}

	/// <summary>What a target shows of its hit points (HealthBar, a sprite per fifth) and leaves
	/// when it dies (its boom, and more booms around it: BoomSpawner).</summary>
	static void Wreckage(GameObject go) {
		go.GetComponent<Destroyable>().boom = DeathFX.boomPrefab;
		BoomSpawner booms = go.AddComponent<BoomSpawner>();
		booms.prefab = DeathFX.boomPrefab;
		booms.boomAreaRadius = 5f;
		booms.boomCount = 3;
		HealthBarOf(go);
	}

	/// <summary>What a target or an aircraft shows of its hit points (HealthBar): a sprite per
	/// fifth, none at full health.</summary>
	static void HealthBarOf(GameObject go) {
		GameObject bar = Child("HealthBar", go);
		HealthBar health = bar.AddComponent<HealthBar>();
		health.image = bar.AddComponent<Image>();
		health.destroyable = go.GetComponent<Destroyable>();
		health.barTextures = new Sprite[5];
		for (int i = 0; i < 5; i++) health.barTextures[i] = new Sprite { name = "health " + (i + 1) + "/5" };
	}

	/// <summary>The dodge every aircraft gets (Fighter adds it): two charges, one back every 3 s.</summary>
	static GameObject AeroDodge() {
		return Engine.BuildPrefab("AeroDodge", go => {
			AeroDodge dodge = go.AddComponent<AeroDodge>();
			dodge.maxAmmo = dodge.ammo = 2;
			dodge.rate = 3f;
			Graphics(go);
		});
	}

	/// <summary>A built-in environment (Resources "Environments"): its palette (sunlight, ambient,
	/// fog and cloud colours) from Resources/Environments/NAME/environment.png when shipped, else
	/// blank like its other textures.</summary>
	static EnvironmentSettings Environment(string name) {
		return Engine.LoadAsset<EnvironmentSettings>(name, e => {
			Engine.RegisterResource("Environments/" + name, e);
			e.environmentName = name;
			e.environmentPalette = Resources.Load<Texture2D>("Environments/" + name + "/environment") ?? new Texture2D(1, 4);
			e.groundPalette = new Texture2D(4, 4);
			e.groundPalette.name = name + "_ground";
			e.skyboxTexture = new Texture2D(1, 1);
			e.waterTexture = new Texture2D(1, 1);
		});
	}

	/// <summary>The headquarters, its name kept on screen (GUIWorldToScreen: pinned to the edge when out of view).</summary>
	static GameObject CommandCenter() {
		return Building("CommandCenter", "HQ", 800, 500, go => {
			GameObject label = Child("Label", go);
			label.transform.localPosition = new Vector3(0, 30, 0);
			label.AddComponent<GUIText>().text = "HQ";
			label.AddComponent<GUIWorldToScreen>().clampToEdge = true;
		});
	}

	static GameObject Airbase() { return Building("Airbase", "AB", 600, 300, go => go.AddComponent<AirbaseSpawner>()); }

	/// <summary>A tower on a land or a sea base; the base that fits stays (TowerBaseSpawner). Its
	/// turret aims and fires the gun (AITower); killing one slows every tower's reload
	/// (BuildingMetaGame_TowerROF).</summary>
	static GameObject Tower(GameObject gun) {
		return Engine.BuildPrefab("Tower", go => {
			TowerBaseSpawner bases = go.AddComponent<TowerBaseSpawner>();
			bases.landBase = Child("landBase", go).transform;
			bases.seaBase = Child("seaBase", go).transform;
			Graphics(bases.landBase.gameObject);
			Graphics(bases.seaBase.gameObject);
			GameObject turret = Child("turret", go);
			turret.AddComponent<SphereCollider>().radius = 3f;
			turret.AddComponent<Destroyable>().hitPoints = 150;
			KillReward reward = turret.AddComponent<KillReward>();
			reward.cash = 50;
			reward.techPoints = 1;
			reward.threat = 500;
			Describe(turret, "TWR", "Tower");
			Graphics(turret);
			Wreckage(turret);
			turret.AddComponent<AITower>();
			turret.AddComponent<BuildingMetaGame_TowerROF>();
			Weapon towerGun = Mount(gun, turret.transform, new Vector3(0, 0, 1)).GetComponent<Weapon>();
			towerGun.rate = 0.5f;
			towerGun.accuracy = 3f;
			towerGun.clipSize = towerGun.maxClipSize = 10;
			towerGun.reloadRate = 3f;
		});
	}

	/// <summary>A land site that is a tower, or an airbase from island difficulty 2 (RandomSpawner).</summary>
	static GameObject Outpost(GameObject tower, GameObject airbase) {
		return Engine.BuildPrefab("Outpost", go => {
			RandomSpawner spawner = go.AddComponent<RandomSpawner>();
			spawner.possiblePrefabs = new List<GameObject> { tower, airbase };
			spawner.weights = new List<float> { 2f, 1f };
		});
	}

	static GameObject Trees() {
		return Engine.BuildPrefab("Trees", go => {
			TreeSpawner trees = go.AddComponent<TreeSpawner>();
			trees.minCount = 1;
			trees.maxCount = 3;
			trees.randomOffset = new Vector3(20, 0, 20);
			trees.prefabs = new[] { Engine.BuildPrefab("Tree", tree => Graphics(tree)) };
		});
	}

	/// <summary>A research (Resources/Techs) that unlocks the prefab.</summary>
	static GameObject Tech(string name, GameObject prefab) {
		Engine.RegisterResource("Techs/" + name, Engine.LoadAsset<Tech>(name, t => t.prefab = prefab));
		return prefab;
	}

	/// <summary>A patrol zone with one fighter of its own (WingmanSpawner), which patrols it; the
	/// fighter starts 100 above the zone, clear of the sea.</summary>
	static GameObject PatrolZone(EnemyDescription fighter) {
		return Engine.BuildPrefab("PatrolZone", go => {
			go.AddComponent<PatrolZone>();
			GameObject spawner = Child("Patrol", go);
			spawner.transform.localPosition = new Vector3(0, 100, 0);
			WingmanSpawner patrol = spawner.AddComponent<WingmanSpawner>();
			patrol.team = 2;
			patrol.descriptions = new[] { fighter };
		});
	}

	/// <summary>An enemy fighter: the aircraft with its AI pilot, the gun on both hardpoints, a
	/// threat reward.</summary>
	static GameObject EnemyFighter(GameObject gun) {
		GameObject fighter = Aero("EnemyFighter", "MiG", "Bandit", 80, 5000, 25, 0.25f, 2, 1);
		fighter.AddComponent<AIFlyer>();
		KillReward reward = fighter.AddComponent<KillReward>();
		reward.cash = 100;
		reward.threat = 250;
		foreach (Transform hardpoint in fighter.transform.Find("primary")) Mount(gun, hardpoint, Vector3.zero);
		return fighter;
	}

	/// <summary>A copy of the item on the hardpoint, named as the item (as WeaponSpawner mounts it).</summary>
	static GameObject Mount(GameObject item, Transform hardpoint, Vector3 position) {
		GameObject mounted = Object.Instantiate(item, hardpoint);
		mounted.name = item.name;
		mounted.transform.localPosition = position;
		mounted.SetActive(true);
		return mounted;
	}

	/// <summary>A wing of three fighters (WingmanSpawner), each a mission target.</summary>
	static GameObject Wing(EnemyDescription fighter) {
		return Engine.BuildPrefab("FighterWing", go => {
			Describe(go, "Bandits", "Fighter wing");
			WingmanSpawner wing = go.AddComponent<WingmanSpawner>();
			wing.team = 2;
			wing.descriptions = new[] { fighter, fighter, fighter };
			wing.isMissionObjective = true;
		});
	}

	/// <summary>The prompt canvas: its Title and Text bindings, the one- and two-button rows.</summary>
	static GameObject PromptPrefab() {
		return Engine.BuildPrefab("PromptCanvas", go => {
			go.AddComponent<Canvas>();
			go.AddComponent<GUITemplate>();
			Prompt prompt = go.AddComponent<Prompt>();
			foreach (string binding in new[] { "Title", "Text" }) Child(binding, go).AddComponent<Text>();
			prompt.singleButton = Child("SingleButton", go, false).transform;
			prompt.twoButton = Child("TwoButton", go, false).transform;
			Child("OK", prompt.singleButton.gameObject).AddComponent<Text>().text = "OK";
			Child("Yes", prompt.twoButton.gameObject).AddComponent<Text>().text = "OK";
			Child("No", prompt.twoButton.gameObject).AddComponent<Text>().text = "Cancel";
		});
	}

	static GameObject Child(string name, GameObject parent, bool active = true) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>GUIAudio with a blank clip for each GUIAudioKey.</summary>
	static GameObject GUIAudioPrefab() {
		return Engine.BuildPrefab("GUIAudio", go => {
			GUIAudio audio = go.AddComponent<GUIAudio>();
			string[] keys = System.Enum.GetNames(typeof(GUIAudioKey));
			audio.sounds = new AudioClip[keys.Length];
			for (int i = 0; i < keys.Length; i++) audio.sounds[i] = AudioClip.Create(keys[i], 4410, 1, 44100, false);
		});
	}

	/// <summary>The aircraft a mod's aero.json is built on: the components ModLoader.LoadAeroFile
	/// fills (flight model with its two engine sounds, hit points, chassis, five weapon groups). It
	/// has no children: the file's graphics and hardpoints take their places.</summary>
	static GameObject BaseAeroPrefab() {
		return Engine.BuildPrefab("Aeroplane_base", go => {
			go.AddComponent<Rigidbody>().mass = 100f;
			go.AddComponent<SphereCollider>().radius = 2f;
			go.AddComponent<LockOn>();
			go.AddComponent<Description>();
			go.AddComponent<Destroyable>();
			Airfoil airfoil = go.AddComponent<Airfoil>();
			airfoil.engineAudio = go.AddComponent<AudioSource>();
			airfoil.engineAudioHigh = go.AddComponent<AudioSource>();
			go.AddComponent<Fighter>();
			go.AddComponent<LoadoutChassis>();
			go.AddComponent<AeroUpgrader>();
			WeaponSpawner spawner = go.AddComponent<WeaponSpawner>();
			spawner.weaponGroups = new WeaponGroupData[5];
			for (int i = 0; i < spawner.weaponGroups.Length; i++) spawner.weaponGroups[i] = new WeaponGroupData();
		});
	}

	/// <summary>The skin item a mod's PNG is painted on: "graphics" takes the texture, "decals" the
	/// _DECAL image.</summary>
	static GameObject BaseSkinPrefab() {
		return Engine.BuildPrefab("Skin_base", go => {
			go.AddComponent<Description>();
			go.AddComponent<AircraftItem>().slot = AircraftSlot.Skin;
			foreach (string part in new[] { "graphics", "decals" }) {
				GameObject child = new GameObject(part);
				child.transform.SetParent(go.transform, false);
				child.AddComponent<MeshFilter>().sharedMesh = new Mesh();
				child.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("skin"));
			}
		});
	}
}
