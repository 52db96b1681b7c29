using System.Collections;
using UnityEngine;

/// <summary>
/// Rules of the final boss island; its presence marks the level as the boss level.
/// </summary>
public class EndBossGameRules : MonoBehaviour {
	/// <summary>
	/// The scene the game's end goes to.
	/// </summary>
	public string creditsScene = "credits";

	/// <summary>
	/// Seconds the boss's death plays before the screen whites out.
	/// </summary>
	public float endDelay = 3f;

	/// <summary>
	/// Called when the boss dies: the island ends as the game's end (no debriefing), then the
	/// credits roll.
	/// </summary>
	public void OnIslandEnded() {
		Director director = Director.Instance;
		director.endGame = true;
		director.OnEndIsland();
		StartCoroutine(DoEndGame(director));
	}

	IEnumerator DoEndGame(Director director) {
		yield return new WaitForSeconds(endDelay);
		Jukebox.Instance.FadeOutMusic(1);
		director.whiteIn.OnTransitionOut();
		yield return new WaitForSeconds(1);
		GameLevel.LoadLevel(creditsScene);
	}
}
