using System;
using UnityEngine;

/// <summary>
/// Hit points of anything that can be shot down. OnDamage messages take hit points; a disabled
/// Destroyable, a dead one, or a hit from its own team (team 0 is nobody's) takes none. Each
/// hit sends OnDamaged and raises OnDamagedEvent; the killing one also tells the Director
/// (OnDestroyed), raises OnDestroyableKilled, spawns the boom, broadcasts OnKill and then
/// removes this component.
/// </summary>
public class Destroyable : MonoBehaviour
{
	public int team;
	public int hitPoints = 100;
	public int currentHitPoints;
	public bool isAirTarget;
	public bool hidden;
	public bool dontHurtCollidingVehicles;
	public bool dontUseTeamMaterial;
	public GameObject boom;

	public event Action<DamageEvent> OnDamagedEvent;
	public event Action<Destroyable> OnDestroyableKilled;

	bool dead;

	/// <summary>
	/// A part of a larger target: some parent also has a Destroyable.
	/// </summary>
	public bool IsSubSection {
		get { return transform.parent != null && transform.parent.GetComponentInParent<Destroyable>() != null; }
	}

	void Start() {
		currentHitPoints = hitPoints;
		if (Director.Instance != null) {
			Director.Instance.Register(this);
		}
		ApplyTeamMaterial();
	}

	void OnDestroy() {
		if (!dead && Director.Instance != null) {
			Director.Instance.Unregister(this);
		}
	}

	public void SetTeam(int newTeam) {
		team = newTeam;
		ApplyTeamMaterial();
	}

	void ApplyTeamMaterial() {
		if (!dontUseTeamMaterial && TeamSettings.Instance != null) {
			TeamSettings.Instance.SetTeamMaterial(gameObject, team);
		}
	}

	public void Heal(int points) {
		if (!dead) {
			currentHitPoints = Mathf.Min(hitPoints, currentHitPoints + points);
		}
	}

	public void HealFull() {
		currentHitPoints = hitPoints;
	}

	void OnHeal(int points) {
		Heal(points);
	}

	void OnDamage(DamageEvent e) {
		if (!enabled || dead || (e.team != 0 && e.team == team)) {
			return;
		}
		currentHitPoints = Mathf.Max(0, currentHitPoints - e.damage);
		e.victim = this;
		e.isKill = currentHitPoints <= 0;
		SendMessage("OnDamaged", e, SendMessageOptions.DontRequireReceiver);
		if (OnDamagedEvent != null) {
			OnDamagedEvent(e);
		}
		if (e.isKill) {
			Die(e);
		}
	}

	void Die(DamageEvent e) {
		dead = true;
		if (Director.Instance != null) {
			Director.Instance.SendMessage("OnDestroyed", e);
		}
		if (OnDestroyableKilled != null) {
			OnDestroyableKilled(this);
		}
		if (boom != null) {
			Instantiate(boom, transform.position, transform.rotation);
		}
		BroadcastMessage("OnKill", SendMessageOptions.DontRequireReceiver);
		Destroy(this);
	}

	public static bool IsAirTarget(GameObject go) {
		Destroyable d = go.GetComponentInChildren<Destroyable>();
		return d != null && d.isAirTarget;
	}

	/// <summary>
	/// Both craft take the same hit: one point per unit of closing speed, dealt by self.
	/// </summary>
	public static DamageEvent GetRammingDamage(Transform self, Transform other) {
		Rigidbody a = self.GetComponent<Rigidbody>();
		Rigidbody b = other.GetComponent<Rigidbody>();
		Vector3 closing = (a != null ? a.velocity : Vector3.zero) - (b != null ? b.velocity : Vector3.zero);
		DamageEvent e = new DamageEvent();
		e.owner = self.gameObject;
		e.damage = Mathf.RoundToInt(closing.magnitude);
		return e;
	}
}
