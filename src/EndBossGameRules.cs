using UnityEngine;

/// <summary>
/// Rules of the final boss island; its presence marks the level as the boss level.
/// </summary>
public class EndBossGameRules : MonoBehaviour {
	/// <summary>
	/// Called when the boss dies: how the game ends is the boss fight's.
	/// </summary>
	public void OnIslandEnded() {
		throw new System.NotImplementedException();
	}
}
