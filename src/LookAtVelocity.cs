using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class LookAtVelocity : MonoBehaviour
{
	/// <summary>
	/// A zero velocity gives LookRotation a zero vector, which Unity reports as an error and
	/// ignores.
	/// </summary>
	private void FixedUpdate()
	{
		base.transform.rotation = Quaternion.LookRotation(base.GetComponent<Rigidbody>().velocity, Vector3.up);
	}
}
