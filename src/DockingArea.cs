using UnityEngine;

/// <summary>
/// A trigger where a player can dock for cost. A player craft entering or leaving it hears
/// OnDockingAreaEnter/OnDockingAreaExit (its HUD shows the promptText prompt).
/// </summary>
public class DockingArea : MonoBehaviour
{
	public int cost;
	public string promptText = "repair_rearm";

	void OnTriggerEnter(Collider other) {
		Tell(other, "OnDockingAreaEnter");
	}

	void OnTriggerExit(Collider other) {
		Tell(other, "OnDockingAreaExit");
	}

	void Tell(Collider other, string message) {
		Fighter fighter = other.GetComponentInParent<Fighter>();
		if (fighter != null && Director.Instance != null && Director.Instance.IsPlayer(fighter.gameObject)) {
			fighter.BroadcastMessage(message, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
