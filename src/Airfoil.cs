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
	float maxLift;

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

	/// <summary>
	/// Turns at yprSpeed (faster at low throttle by throttleYprScalar), pushes along the nose up
	/// to maxSpeed, holds the craft up and lifts its path towards the nose by
	/// FlightModelSettings' liftCoefficient over the angle of attack (neither while stalling, so
	/// it falls), drags by dragCoefficient and climbs no higher than the ceiling. A launch boost
	/// above full throttle falls back to 1.
	/// </summary>
	void FixedUpdate() {
		float dt = Time.fixedDeltaTime;
		if (throttle > 1f) {
			throttle = Mathf.MoveTowards(throttle, 1f, throttleChangeSpeed * dt);
		}
		UpdateEngineFX();
		if (body.isKinematic) {
			return;
		}

		Vector3 rates = Vector3.Scale(steer, yprSpeed) * (1f + throttleYprScalar * (1f - Mathf.Clamp01(throttle)));
		body.angularVelocity = transform.TransformDirection(new Vector3(-rates.y, rates.x, -rates.z) * Mathf.Deg2Rad);

		// Thrust stops short of pushing past maxSpeed.
		float speed = airspeed;
		if (speed < maxSpeed) {
			Thrust(Mathf.Min(throttle, (maxSpeed - speed) * body.mass / (maxThrust * dt)));
		}

		FlightModelSettings model = GameSettings.Instance.flightModel;
		Vector3 velocity = body.velocity;
		if (speed > 0.01f) {
			body.AddForce(-velocity.normalized * model.dragCoefficient * speed * speed);

			// Flying, the wings hold the craft up (only gravity along the nose is left) and lift
			// pulls the velocity towards the nose, at most all the way in one step; at the stall
			// speed the best of the curve pulls at one g.
			if (!isStalling || GameSettings.disableStalling) {
				Vector3 gravity = Physics.gravity;
				body.AddForce((Vector3.Dot(gravity, transform.forward) * transform.forward - gravity) * body.mass);
				Vector3 across = Vector3.Dot(velocity, transform.forward) * transform.forward - velocity;
				if (across.sqrMagnitude > 1e-6f) {
					if (maxLift <= 0f) {
						maxLift = MaxLift(model.liftCoefficient);
					}
					float lift = model.liftCoefficient.Evaluate(Vector3.Angle(transform.forward, velocity)) / maxLift
						* -gravity.y * (speed * speed) / (stallAirspeed * stallAirspeed);
					body.AddForce(Vector3.ClampMagnitude(across.normalized * lift, across.magnitude / dt) * body.mass);
				}
			}
		}

		if (transform.position.y > ceiling && body.velocity.y > 0f) {
			Vector3 v = body.velocity;
			v.y = 0f;
			body.velocity = v;
		}
	}

	/// <summary>
	/// The highest lift coefficient of the curve (sampled each degree up to 90).
	/// </summary>
	static float MaxLift(AnimationCurve curve) {
		float best = 0.01f;
		for (int a = 0; a <= 90; a++) {
			best = Mathf.Max(best, curve.Evaluate(a));
		}
		return best;
	}

	/// <summary>
	/// The low engine sound fades into the high one and rises in pitch with the throttle; the
	/// afterburner trail shows above half throttle and stretches with it.
	/// </summary>
	void UpdateEngineFX() {
		float t = Mathf.Clamp01(throttle);
		if (engineAudio != null) {
			engineAudio.volume = engineAudioHigh != null ? 1f - t : 1f;
			engineAudio.pitch = 0.8f + 0.4f * t;
		}
		if (engineAudioHigh != null) {
			engineAudioHigh.volume = t;
			engineAudioHigh.pitch = 0.8f + 0.4f * t;
		}
		if (afterburnerTrail != null) {
			afterburnerTrail.gameObject.SetActive(throttle > 0.5f);
			afterburnerTrail.localScale = new Vector3(1f, 1f, throttle);
		}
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
