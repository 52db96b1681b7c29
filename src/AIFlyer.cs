using UnityEngine;

/// <summary>
/// The AI pilot of a craft: it fights combatTarget, or flies beside escortTarget while it has one.
/// Wingmen take the player's follow and attack commands.
/// </summary>
public class AIFlyer : MonoBehaviour
{
	public Transform combatTarget;
	public Transform escortTarget;

	void FixedUpdate() {
		throw new System.NotImplementedException();
	}

	public void Escort(Transform target) {
		escortTarget = target;
	}

	void OnAICommandFollow(Transform leader) {
		Escort(leader);
	}

	/// <summary>
	/// Leaves any escort to go hunting.
	/// </summary>
	void OnAICommandAttack() {
		escortTarget = null;
	}
}
