using UnityEngine;

/// <summary>
/// The special mount's dodge: on "Fire" it throws the owner craft aside. It holds up to maxAmmo
/// charges; rate is the time one charge takes to come back, reloadCooldown what is left of it.
/// </summary>
public class AeroDodge : MonoBehaviour
{
	public Transform owner;
	public float rate;
	public int ammo;
	public int maxAmmo;
	public float reloadCooldown;

	void Fire() {
		throw new System.NotImplementedException();
	}
}
