using UnityEngine;

/// <summary>
/// One hit: who dealt it and how much. The Destroyable that takes it fills in the victim and
/// whether the hit killed, before it passes the event on.
/// </summary>
public class DamageEvent
{
	public GameObject owner;
	public GameObject bullet;
	public int damage;
	public int team;
	public Vector3 impactPoint;
	public bool isCritical;
	public TargetingSystem.TargetType targetType;

	public Destroyable victim;
	public bool isKill;

	public Destroyable victimDestroyable { get { return victim; } }

	public DamageEvent() {
	}

	/// <summary>
	/// critChance is the chance, 0 to 1, that the hit is critical.
	/// </summary>
	public DamageEvent(GameObject owner, int damage, int team, float critChance, TargetingSystem.TargetType targetType) {
		this.owner = owner;
		this.damage = damage;
		this.team = team;
		this.isCritical = Random.value < critChance;
		this.targetType = targetType;
	}
}
