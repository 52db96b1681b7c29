using UnityEngine;

/// <summary>
/// A collider that stands for another object's Destroyable: hits on it go to the owner.
/// </summary>
public class DestroyableProxy : MonoBehaviour
{
	public Transform owner;

	void OnDamage(DamageEvent e) {
		if (owner != null) {
			owner.SendMessage("OnDamage", e, SendMessageOptions.DontRequireReceiver);
		}
	}
}
