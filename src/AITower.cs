using UnityEngine;

/// <summary>
/// The AI of a turret: it picks the nearest enemy and aims and fires the Weapons under it.
/// </summary>
public class AITower : MonoBehaviour
{
	public Transform target;

	void Update() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Picks the nearest target that is not on the turret's team.
	/// </summary>
	public void CheckForTarget() {
		Destroyable self = GetComponentInParent<Destroyable>();
		target = AI.GetClosestTarget(transform, self != null ? self.team : 0, false, false);
	}
}
