/*
 * Runs on the startup screen: it starts the game if that has not been done, then loads mods or
 * skips them, and moves on to the next level. LoadModsCompleted is the single end point, reached
 * directly or as the callback of the async mod load. Unless GameLevel handles it, it loads the
 * named destination or else the next build index.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// Script for takiing the "Loading title..." screen at start
// and properly loading mods or the save file first
public class StartupLoader : MonoBehaviour {
	public string destinationLevelName = null;

	public Text statusText;
	public Slider progressBar;

	public bool dontLoadMods = false;

	void Start () {
		if (!GameSettings.isInitialized) {
			GameSettings.InitGame(null);

			Stats.Init(gameObject);
			Stats.Event("game_test", "title", "start");
		}

		StartCoroutine(LoadMods());
	}

	IEnumerator LoadMods() {
		if (TeamSettings.Instance == null) {
			yield return new WaitForEndOfFrame();
		}
		if (!dontLoadMods && GameSettings.options.mods) {
			Debug.Log("Beginning mod loading...");
			StartCoroutine(GameSettings.Instance.TryLoadModsAsync(statusText, progressBar, LoadModsCompleted));
		} else {
			Debug.Log("Mods disabled!");
			LoadModsCompleted();
		}
	}
	
	void LoadModsCompleted() {
		Debug.Log ("Mod loading complete!");
		if (GameLevel.Instance.LoadModsCompleted()) {
			return;
		}
		
		if (string.IsNullOrEmpty(destinationLevelName)) {
			GameLevel.LoadLevel(Application.loadedLevel + 1);
		}
		else {
			GameLevel.LoadLevel(destinationLevelName);
		}
	}
}
