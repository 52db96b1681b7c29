// The assets the Unity player would load with the build: the GameSettings asset and the prefabs it
// names, built in code from the scripts' own components. Art (meshes, textures, sounds) is blank.
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

static class Assets {
	/// <summary>Loads the GameSettings asset (its Awake runs once its fields are in place, as Unity
	/// loads an asset) and the prefabs it refers to.</summary>
	public static void Register() {
		Engine.LoadAsset<GameSettings>("GameSettings", gs => {
			gs.mixer = new AudioMixer("Flight", "Combat", "Transition");
			gs.gameLevelPrefab = GameLevelPrefab();
			gs.guiAudioPrefab = GUIAudioPrefab();
			gs.rewiredManagerPrefab = Engine.BuildPrefab("RewiredInputManager", go => go.AddComponent<InputManager>());
			gs.startingWeaponPrefabs = new List<GameObject>();
			gs.startingSkinPrefabs = new List<GameObject>();
			gs.startingAeros = new List<GameObject>();
			gs.missionTargetDescriptions = new List<EnemyDescription>();
			gs.fallbackFont = new Font("fallback");
			gs.gameFontHack = new Font[0];
			gs.hudMaterial = new Material(Shader.Find("hud"));
			gs.islandNamesFile = Text("island_names");
			gs.islandNamesFilePerBiome = new[] { Text("island_names_blue"), Text("island_names_arid"), Text("island_names_snow") };
			gs.operationAdjectivesFile = Text("operation_adjectives");
			gs.operationNounsFile = Text("operation_nouns");
		});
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
			go.AddComponent<GameLevel>().loadingCanvas = canvas.AddComponent<Canvas>();
		});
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
}
