/*
 * Heals the object in whole points sent as OnHeal messages. Healing pauses while
 * Airfoil.recentMotion exceeds the threshold or for lastDamageThreshhold seconds after positive
 * damage.
 */
using UnityEngine;

public class AutoHeal : MonoBehaviour {

	public float motionThreshhold = 0.2f;
	public float lastDamageThreshhold = 10f;
	public int healPerSecond = 1;

	public float healCharge{ get; private set; }

	public bool heal;

	Airfoil airfoil;
	Destroyable destroyable;

	#region MonoBehaviour callbacks
	void Awake() {
		airfoil = GetComponent<Airfoil>();
		destroyable = GetComponent<Destroyable>();
	}

	/// <summary>
	/// The fixedTime of the last damage.
	/// </summary>
	private float lastDamageTime;
	private float healPoints;

	/// <summary>
	/// Since lastDamageTime starts at 0, no healing happens in the first lastDamageThreshhold
	/// seconds of fixed time.
	/// </summary>
	void FixedUpdate() {
		heal = true;
		if (airfoil.recentMotion > motionThreshhold) heal = false;
		else if (Time.fixedTime - lastDamageTime < lastDamageThreshhold)
			heal = false;

		if (heal) {
			// Fractions carry over between steps: at 1 point per second and a 0.02 s step, about
			// 50 steps pass before OnHeal(1) is sent.
			healPoints += Time.fixedDeltaTime * healPerSecond;
			int intPoints = Mathf.FloorToInt (healPoints);
			if (intPoints > 0) {
				gameObject.SendMessage ("OnHeal", intPoints);
				healPoints -= intPoints;
			}
		}
	}

	void OnDamaged(DamageEvent d) {
		if (d.damage > 0) lastDamageTime = Time.fixedTime;
	}
	#endregion

}
