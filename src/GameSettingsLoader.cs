using System.Collections;
using UnityEngine;

public class GameSettingsLoader : MonoBehaviour {

	public GameSettings gameSettingsFile;
	public bool dontLoadMods;

	// Use this for initialization
	void Awake () {
		// Only the first loader does anything. Later ones destroy this component, but the
		// GameObject is kept.
		if(GameSettings.isInitialized) {
			Destroy(this);
			return;
		}

		GameSettings.InitGame();

		// Covers the case where Unity has not yet called Awake on the settings asset, so Instance
		// is still null.
		if (GameSettings.Instance == null) {
			gameSettingsFile.Awake();
		}

		if (Application.isEditor) {
			if (GameSettings.Instance.ModsLoaded == false) {
				StartCoroutine(LoadMods());
			}
		}
	}

	IEnumerator LoadMods() {
		//Wait for Team Settings
		if (TeamSettings.Instance == null) {
			yield return new WaitForEndOfFrame();
		}

		//Mods only load if we are told to, sometimes need to skip it in editor for non-mod loading scenes
		if (!dontLoadMods) {
			if (GameSettings.options.mods) {
				GameSettings.Instance.TryLoadMods();
			}
		}
	}
}
