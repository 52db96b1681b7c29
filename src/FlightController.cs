using UnityEngine;

/// <summary>
/// A player's flight input, on the controller object that rides in the player's craft beside
/// PlayerControls, WeaponsController, Telemetry and InteractController. playerNumber is 1-based.
/// </summary>
public class FlightController : MonoBehaviour
{
	public static bool circularizeInput = true;

	public int playerNumber = 1;
	public FlightCamera flightCamera;
	public bool mouseControls;
	public bool doomyControls;

	public Rewired.Player input { get { return Rewired.ReInput.players.GetPlayer(playerNumber - 1); } }

	void Update() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// The roll and pitch stick, zero inside WeaponsController.deadZone; with circularizeInput it
	/// is kept within the unit circle.
	/// </summary>
	public Vector2 GetCurrentStick() {
		Vector2 stick = input.GetAxis2D("Roll", "Pitch");
		if (stick.magnitude < WeaponsController.deadZone) {
			return Vector2.zero;
		}
		return circularizeInput ? Vector2.ClampMagnitude(stick, 1f) : stick;
	}

	/// <summary>
	/// When a weapon for only air or only ground targets is chosen, a target of the other kind
	/// is swapped for the best one of the right kind.
	/// </summary>
	public void UpdateTargetAspect(GuidanceAspect aspect) {
		Fighter fighter = GetComponentInParent<Fighter>();
		if (fighter == null || aspect == GuidanceAspect.None || aspect == GuidanceAspect.Both) {
			return;
		}
		bool air = aspect == GuidanceAspect.Air;
		Destroyable target = fighter.guidedTargetDestroyable;
		if (target == null || target.isAirTarget != air) {
			fighter.guidedTarget = fighter.GetBestTarget(!air);
		}
	}
}
