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

	Airfoil airfoil;

	/// <summary>
	/// The craft this controller flies (the Director sends it at each launch).
	/// </summary>
	void SetPuppet(Transform puppet) {
		airfoil = puppet != null ? puppet.GetComponent<Airfoil>() : null;
	}

	/// <summary>
	/// Steers the craft by the player's Roll/Pitch stick (with mouseControls, plus the cursor's
	/// offset from the screen's centre) and Yaw, and moves its throttle at throttleChangeSpeed
	/// while Throttle is pushed either way. Positive Pitch raises the nose. The options invert
	/// the stick, swap roll and yaw and set the dead zone; with flight assist the wings level
	/// themselves while no roll is asked.
	/// </summary>
	void Update() {
		if (airfoil == null) {
			airfoil = GetComponentInParent<Airfoil>();
		}
		if (airfoil == null || !Rewired.ReInput.isReady) {
			return;
		}
		GameOptions options = GameSettings.options;
		WeaponsController.deadZone = (float)options.deadzone;
		mouseControls = GameSettings.Instance.mouseControls && input.controllers.hasMouse;

		Vector2 stick = GetCurrentStick();
		if (mouseControls) {
			stick = Vector2.ClampMagnitude(stick + GetMouseStick(), 1f);
		}
		float yaw = input.GetAxis("Yaw");
		if (Mathf.Abs(yaw) < WeaponsController.deadZone) {
			yaw = 0f;
		}
		if (options.invertX) {
			stick.x = -stick.x;
		}
		if (options.invertY) {
			stick.y = -stick.y;
		}
		float roll = stick.x;
		if (options.swapRollYaw) {
			roll = yaw;
			yaw = stick.x;
		}
		if (options.flightAssist && roll == 0f) {
			roll = Mathf.Clamp(-airfoil.bankAngle / 45f, -1f, 1f);
		}
		airfoil.steer = new Vector3(yaw, stick.y, roll);

		// With doomy controls the Throttle trigger fires (WeaponsController) and the throttle stays.
		float push = doomyControls ? 0f : input.GetAxis("Throttle");
		if (push != 0f) {
			float top = Mathf.Max(1f, airfoil.throttle);
			airfoil.throttle = Mathf.Clamp(airfoil.throttle + push * airfoil.throttleChangeSpeed * Time.deltaTime, 0f, top);
		}
	}

	/// <summary>
	/// The cursor (LockedMouse's while it holds one, else the pointer) as a stick: full at a
	/// quarter of the screen from its centre, zero inside the dead zone.
	/// </summary>
	Vector2 GetMouseStick() {
		Vector2 cursor = LockedMouse.Position;
		if (cursor == Vector2.zero) {
			cursor = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
		}
		Vector2 stick = Vector2.ClampMagnitude((cursor - new Vector2(0.5f, 0.5f)) * 4f, 1f);
		return stick.magnitude < WeaponsController.deadZone ? Vector2.zero : stick;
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
