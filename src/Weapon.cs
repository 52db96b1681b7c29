using UnityEngine;

/// <summary>
/// A gun, launcher or bomb bay that fires bulletPrefab when its group hears "Fire". A bullet
/// prefab may carry a Weapon too: the sub-munitions a MIRV releases. An ammo of -1 is endless.
/// rate is the time between shots and reloadRate the time a reload takes, in seconds; clipSize is
/// what is left of a clip of maxClipSize (0: no clip), ammo what is left in reserve.
/// </summary>
public class Weapon : MonoBehaviour
{
	public GameObject bulletPrefab;
	public bool isGun;
	public float rate;
	public float accuracy;
	public float reloadRate;
	public float reloadCooldown;
	public int clipSize;
	public int maxClipSize;
	public int ammo = -1;

	public Texture2D targetConeTexture;
	public Texture2D outerTargetConeTexture;
	public GameObject targetConePrefab;
	public GameObject outerTargetConePrefab;

	/// <summary>
	/// What this weapon's WeaponUpgrader applied; null until then.
	/// </summary>
	internal WeaponData upgrade;

	float nextShot;

	void Start() {
		bulletPrefab.CreatePool();
		clipSize = maxClipSize;
	}

	void Update() {
		if (reloadCooldown > 0) {
			reloadCooldown -= Time.deltaTime;
			if (reloadCooldown <= 0) {
				Reload();
			}
		}
	}

	void Reload() {
		reloadCooldown = 0;
		clipSize = ammo < 0 ? maxClipSize : Mathf.Min(maxClipSize, ammo);
		if (ammo > 0) {
			ammo -= clipSize;
		}
	}

	/// <summary>
	/// One shot from the muzzle (a "muzzle" child, else this transform) when the rate, the clip
	/// and the ammo allow; an emptied clip starts the reload.
	/// </summary>
	void Fire() {
		if (reloadCooldown > 0 || Time.time < nextShot || (maxClipSize > 0 ? clipSize <= 0 : ammo == 0)) {
			return;
		}
		WeaponData data = GetWeaponData() ?? new WeaponData(this);
		nextShot = Time.time + data.rate;
		Transform muzzle = transform.Find("muzzle") ?? transform;
		Destroyable shooter = GetComponentInParent<Destroyable>();
		GameObject owner = shooter != null ? shooter.gameObject : null;
		Rigidbody body = owner != null ? owner.GetComponent<Rigidbody>() : null;
		Bullet bullet = Shoot(muzzle, owner, shooter != null ? shooter.team : 0, data.accuracy, body != null ? body.velocity : Vector3.zero);
		if (maxClipSize <= 0) {
			if (ammo > 0) {
				ammo--;
			}
		} else if (--clipSize <= 0) {
			reloadCooldown = data.reloadRate;
			if (reloadCooldown <= 0) {
				Reload();
			}
		}
		if (owner != null) {
			owner.BroadcastMessage("OnFiredBullet", bullet, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Spawns one bullet from the pool at from, turned up to spread degrees off its aim, moving at
	/// velocity, with the shooter's owner and team and this weapon's upgrade.
	/// </summary>
	internal Bullet Shoot(Transform from, GameObject owner, int team, float spread, Vector3 velocity) {
		Quaternion aim = from.rotation * Quaternion.Euler(Random.Range(-spread, spread), Random.Range(-spread, spread), 0);
		GameObject shot = bulletPrefab.Spawn(from.position, aim);
		Bullet bullet = shot.GetComponent<Bullet>();
		bullet.owner = owner;
		bullet.team = team;
		if (upgrade != null) {
			bullet.ApplyUpgrade(upgrade);
		}
		Rigidbody body = shot.GetComponent<Rigidbody>();
		if (body != null) {
			body.velocity = velocity;
		}
		return bullet;
	}

	/// <summary>
	/// This weapon's values with its applied upgrade, or null when none was applied.
	/// </summary>
	public WeaponData GetWeaponData() {
		return upgrade == null ? null : new WeaponData(this) + upgrade;
	}

	/// <summary>
	/// Damage, range, speed, rate and reload rate, one a line, at the given upgrade level; -1 is
	/// the saved level.
	/// </summary>
	public string GetStats(int level = -1) {
		WeaponData data = new WeaponData(this);
		WeaponUpgrader upgrader = GetComponent<WeaponUpgrader>();
		if (upgrader != null) {
			if (level < 0) {
				level = upgrader.GetUpgradeLevel();
			}
			data += upgrader.GetUpgradeData(1, level);
		}
		return string.Format("{0}\n{1}\n{2}\n{3}\n{4}", data.damage, data.range, data.speed, data.rate, data.reloadRate);
	}

	/// <summary>
	/// The bullet's guidance method and aspect, one a line; empty for unguided bullets.
	/// </summary>
	public string GetGuidanceStats() {
		GuidedMissile missile = bulletPrefab.GetComponent<GuidedMissile>();
		return missile == null ? string.Empty : missile.guidance + "\n" + missile.aspect;
	}

	/// <summary>
	/// One description per group, null where the group is missing or holds no weapon.
	/// </summary>
	public static WeaponDescription[] DiscoverAllWeapons(Transform[] groups) {
		WeaponDescription[] result = new WeaponDescription[groups.Length];
		for (int i = 0; i < groups.Length; i++) {
			result[i] = DiscoverWeapon(groups[i]);
		}
		return result;
	}

	public static WeaponDescription DiscoverWeapon(Transform group) {
		if (group == null) {
			return null;
		}
		WeaponDescription d = new WeaponDescription(group);
		return d.isValid ? d : null;
	}

	/// <summary>
	/// Where a bomb dropped now from "from" at this velocity meets the height altitude, falling
	/// under gravity alone.
	/// </summary>
	public static Vector3 BombPrediction(Transform from, Vector3 velocity, float altitude) {
		float g = -Physics.gravity.y;
		float drop = from.position.y - altitude;
		float t = (velocity.y + Mathf.Sqrt(Mathf.Max(0, velocity.y * velocity.y + 2 * g * drop))) / g;
		Vector3 landing = from.position + velocity * t;
		landing.y = altitude;
		return landing;
	}
}
