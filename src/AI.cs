using UnityEngine;

/// <summary>
/// Target search shared by the AI scripts.
/// </summary>
public static class AI
{
	/// <summary>
	/// The nearest living, visible target of another team among the Director's targets, or
	/// null; team 0 is nobody's, so never a target. airOnly and groundOnly narrow the search to
	/// that kind.
	/// </summary>
	public static Transform GetClosestTarget(Transform from, int team, bool airOnly, bool groundOnly) {
		Transform closest = null;
		float min = Mathf.Infinity;
		foreach (Destroyable d in Director.Instance.targets) {
			if (d == null || d.team == team || d.team == 0 || d.hidden || d.currentHitPoints <= 0
				|| (airOnly && !d.isAirTarget) || (groundOnly && d.isAirTarget)) {
				continue;
			}
			float d2 = (d.transform.position - from.position).sqrMagnitude;
			if (d2 < min) {
				min = d2;
				closest = d.transform;
			}
		}
		return closest;
	}
}
