using UnityEngine;

/// <summary>
/// Knows whether the player's aircraft is inside an interaction area (a docking area); while it
/// is, WeaponsController holds fire. The areas send OnDockingAreaEnter/Exit to this object.
/// </summary>
public class InteractController : MonoBehaviour
{
	DockingArea area;

	public bool CanInteract {
		get { return area != null; }
	}

	void OnDockingAreaEnter(DockingArea a)
	{
		area = a;
	}

	void OnDockingAreaExit(DockingArea a)
	{
		if (area == a) {
			area = null;
		}
	}
}
