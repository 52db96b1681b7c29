using UnityEngine;

/// <summary>
/// A filming camera on the flight camera's rig: while enabled it replaces the FlightCamera,
/// stays where it is and turns smoothly to keep the followed aircraft in view. Starts disabled.
/// </summary>
public class CinematicCamera : MonoBehaviour
{
	public float turnSpeed = 2f;

	public void OnEnable()
	{
		enabled = true;
		SetFlightCamera(false);
	}

	public void OnDisable()
	{
		enabled = false;
		SetFlightCamera(true);
	}

	void SetFlightCamera(bool on)
	{
		FlightCamera fc = GetComponent<FlightCamera>();
		if (fc != null) {
			fc.enabled = on;
		}
	}

	void LateUpdate()
	{
		FlightCamera fc = GetComponent<FlightCamera>();
		Transform target = fc != null ? fc.Puppet : null;
		if (target != null && target.position != transform.position) {
			Quaternion look = Quaternion.LookRotation(target.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, look, turnSpeed * Time.deltaTime);
		}
	}
}
