using UnityEngine;

/// <summary>
/// The loading screen on GameLevel's loading canvas: GameLevel sends Open when a load begins and
/// Close once the scene is in.
/// </summary>
public class LoadingCanvas : MonoBehaviour {
	public void Open() {
		GetComponent<Canvas>().enabled = true;
		Debug.Log("Loading screen: open");
	}

	public void Close() {
		GetComponent<Canvas>().enabled = false;
		Debug.Log("Loading screen: closed");
	}
}
