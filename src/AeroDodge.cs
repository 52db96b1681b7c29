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

	/// <summary>
	/// One dodge moves the craft this far sideways, over dodgeTime seconds.
	/// </summary>
	const float dodgeDistance = 40f;
	const float dodgeTime = 0.5f;

	float dodging;
	Vector3 aside;

	/// <summary>
	/// Spends a charge and starts the move to the side the pilot's stick or yaw points to (a
	/// random side without one). The owner's dodge shows its graphics while the move lasts.
	/// </summary>
	void Fire() {
		if (dodging > 0 || ammo <= 0) {
			return;
		}
		if (ammo == maxAmmo) {
			reloadCooldown = rate;
		}
		ammo--;
		Transform craft = owner != null ? owner : transform.root;
		FlightController controls = craft.GetComponentInChildren<FlightController>();
		float side = controls != null ? controls.GetCurrentStick().x + controls.input.GetAxis("Yaw") : 0;
		if (side == 0) {
			side = Random.value - 0.5f;
		}
		aside = craft.right * Mathf.Sign(side) * (dodgeDistance / dodgeTime);
		dodging = dodgeTime;
		ShowGraphics(true);
	}

	void FixedUpdate() {
		if (dodging > 0) {
			(owner != null ? owner : transform.root).position += aside * Time.fixedDeltaTime;
			dodging -= Time.fixedDeltaTime;
			if (dodging <= 0) {
				ShowGraphics(false);
			}
		}
	}

	void Update() {
		if (ammo < maxAmmo) {
			reloadCooldown -= Time.deltaTime;
			if (reloadCooldown <= 0) {
				ammo++;
				reloadCooldown = ammo < maxAmmo ? rate : 0;
			}
		}
	}

	void ShowGraphics(bool show) {
		Transform graphics = PrefabUtils.GetGraphicsRoot(gameObject);
		if (owner != null && graphics != null) {
			graphics.gameObject.SetActive(show);
		}
	}
}
