using UnityEngine;

/// <summary>
/// The flight model of an aircraft, beside its Rigidbody. throttle runs 0 to 1 (1.5 boosts a
/// launch); yprSpeed holds the yaw, pitch and roll rates in degrees per second. The read-outs
/// below come from the body's motion.
/// </summary>
public class Airfoil : MonoBehaviour
{
	public float throttle;
	public float maxThrust = 1000f;
	public float maxSpeed = 100f;
	public float stallAirspeed = 10f;
	public float ceiling = 1000f;
	public float throttleChangeSpeed = 0.5f;
	public float throttleYprScalar;
	public Vector3 yprSpeed;
	/// <summary>
	/// The yaw, pitch and roll asked of the craft this step, -1 to 1 each in yprSpeed's order:
	/// positive yaw turns right, positive pitch raises the nose, positive roll rolls right. The
	/// player's FlightController (or an AI pilot) sets it.
	/// </summary>
	public Vector3 steer;

	public Transform afterburnerTrail;
	public AudioSource engineAudio;
	public AudioSource engineAudioHigh;

	/// <summary>
	/// A sink that would reach the ground within this many seconds is a dive danger.
	/// </summary>
	const float diveDangerTime = 3f;

	Rigidbody body;

	public float airspeed { get { return body.velocity.magnitude; } }
	/// <summary>
	/// Nose above the horizon in degrees, -90 to 90.
	/// </summary>
	public float climbAngle { get { return Mathf.Asin(Mathf.Clamp(transform.forward.y, -1f, 1f)) * Mathf.Rad2Deg; } }
	/// <summary>
	/// Roll in degrees, positive with the right wing down.
	/// </summary>
	public float bankAngle { get { return -Mathf.Asin(Mathf.Clamp(transform.right.y, -1f, 1f)) * Mathf.Rad2Deg; } }
	/// <summary>
	/// How fast the craft is turning, in radians per second.
	/// </summary>
	public float recentMotion { get { return body.angularVelocity.magnitude; } }
	public bool isStalling { get { return airspeed < stallAirspeed; } }
	public bool isDiveDanger { get { return body.velocity.y < 0 && transform.position.y < -body.velocity.y * diveDangerTime; } }

	void Awake() {
		body = GetComponent<Rigidbody>();
	}

	void FixedUpdate() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Pushes along the nose with amount times the maximum thrust.
	/// </summary>
	public void Thrust(float amount) {
		body.AddForce(transform.forward * maxThrust * amount);
	}

	/// <summary>
	/// Rolls for this frame at amount times the roll rate; positive rolls right.
	/// </summary>
	public void Roll(float amount) {
		transform.Rotate(0f, 0f, -amount * yprSpeed.z * Time.deltaTime, Space.Self);
	}

	public void CutEngines() {
		throttle = 0f;
	}
}
