/*
 * Loads scenes behind a loading canvas through a single GameObject that lives across scene loads.
 * The static LoadLevel calls spawn that object from GameSettings when it is missing. A static
 * loading flag then drops further calls until the current load ends. The coroutine shows the
 * canvas, waits for the end of the frame, loads the scene and closes the canvas.
 * LoadLevelWithModReload stores the target scene, resets mods and goes to the "loading" scene;
 * LoadModsCompleted later loads the stored target once.
 */
using System.Collections;
using UnityEngine;

public class GameLevel : MonoBehaviour
{
	/// <summary>
	/// Build indices of the scenes loaded by number.
	/// </summary>
	public enum Type { TitleScreen = 2 }

	private static GameLevel _instance;
	public static GameLevel Instance
	{ get { return _instance; }
	}

	public Canvas loadingCanvas;

	/// <summary>
	/// -1 means no scene index is waiting for the mod reload.
	/// </summary>
	private int sceneIndexAfterLoad = -1;
	private string sceneNameAfterLoad;

	/// <summary>
	/// Static so the guard holds across instances.
	/// </summary>
	private	static bool loading = false;

	const bool asyncLoadLevel = false;

	void Awake()
	{
		loadingCanvas.enabled = false;

		// A copy arriving with a later scene destroys itself, so the first instance is the one
		// kept.
		if( !_instance ) {
			_instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	private static void SpawnInstance()
	{
		GameObject prefab = GameSettings.Instance.gameLevelPrefab;
		GameObject instance = Instantiate(prefab, Vector3.zero, Quaternion.identity);
		instance.name = "GameLevel";
	}

	public static void LoadLevel( int index )
	{
		if (loading)
			return;

		loading = true;

		if( _instance == null ) {
			// Instantiate runs Awake on the new object, so _instance is already set on the next
			// line.
			SpawnInstance();
		}

		_instance.StartCoroutine(DoLoadImmediate(null, index));
	}

	public static void LoadLevel( string levelName )
	{
		if (loading)
			return;

		loading = true;

		if( _instance == null ) {
			SpawnInstance();
		}

		_instance.StartCoroutine(DoLoadImmediate(levelName, 0));
	}

	public static void LoadLevelWithModReload(string levelName)
	{
		// Needs an existing instance and neither checks nor sets the loading flag.
		_instance.StartCoroutine(DoLoadReloadMods(levelName, 0));
	}

	static IEnumerator DoLoad( string levelName, int index) {
		AsyncOperation async;
		
		if( !string.IsNullOrEmpty(levelName) ) {
			async = Application.LoadLevelAsync(levelName);
		} else {
			async =	Application.LoadLevelAsync(index);
		}

		_instance.loadingCanvas.SendMessage("Open");

		yield return async;

		Debug.Log("GameLevel: scene loaded");

		_instance.loadingCanvas.SendMessage("Close");
		
		loading = false;
	}

	static IEnumerator DoLoadImmediate(string levelName, int index) {
		_instance.QuickOpenCanvas();
		
		// Waiting lets the opened canvas be drawn before the synchronous load blocks the frame.
		yield return new WaitForEndOfFrame();

		// A non-empty name takes priority; the name overload passes 0 as the index.
		if (!string.IsNullOrEmpty(levelName))
			Application.LoadLevel(levelName);
		else
			Application.LoadLevel(index);
		
		Debug.Log("GameLevel: scene loaded");
		
		_instance.loadingCanvas.SendMessage("Close");
		
		loading = false;
	}

	static IEnumerator DoLoadReloadMods(string levelName, int index)
	{
		_instance.sceneNameAfterLoad = levelName;
		_instance.sceneIndexAfterLoad = index;

		GameSettings.Instance.ResetMods();

		_instance.QuickOpenCanvas();

		yield return new WaitForEndOfFrame();

		Application.LoadLevel("loading");

		_instance.loadingCanvas.SendMessage("Close");
		
		loading = false;
	}
	
	/// <summary>
	/// Returns true if a stored target was loaded. The name is checked before the index, and each
	/// is cleared before loading, so it is used only once.
	/// </summary>
	public bool LoadModsCompleted()
	{
		if (!string.IsNullOrEmpty(sceneNameAfterLoad))
		{
			var scene = sceneNameAfterLoad;

			sceneNameAfterLoad = null;
			LoadLevel(scene);
			return true;
		}
		if (sceneIndexAfterLoad > -1)
		{
			var sceneIndex = sceneIndexAfterLoad;

			sceneIndexAfterLoad = -1;
			LoadLevel(sceneIndex);
			return true;
		}

		return false;
	}

	void QuickOpenCanvas() {
		_instance.loadingCanvas.enabled = true;
		// Sets alpha straight to 1 so the canvas shows at once.
		_instance.loadingCanvas.GetComponent<CanvasGroup>().alpha = 1f;
	}

}
