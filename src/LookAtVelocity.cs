using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class LookAtVelocity : MonoBehaviour
{
	/// <summary>
	/// A zero velocity would give LookRotation a zero vector, which Unity reports and answers with
	/// the identity, so the rotation is left as it is then.
	/// </summary>
	private void FixedUpdate()
	{
		if (base.GetComponent<Rigidbody>().velocity != Vector3.zero)
		{
			base.transform.rotation = Quaternion.LookRotation(base.GetComponent<Rigidbody>().velocity, Vector3.up);
		}
	}
}
