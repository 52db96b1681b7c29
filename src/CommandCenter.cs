using UnityEngine;

/// <summary>
/// Marks a mission target beside its Destroyable. On the target's death it tells the Director,
/// which ends the mission once no command center stands, and then removes itself.
/// </summary>
public class CommandCenter : MonoBehaviour
{
	public bool isDestroyed;

	void OnKill() {
		if (isDestroyed) {
			return;
		}
		isDestroyed = true;
		if (Director.Instance != null) {
			Director.Instance.SendMessage("OnCommandCenterDeath");
		}
		Destroy(this);
	}
}
