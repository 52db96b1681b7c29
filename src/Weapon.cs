using UnityEngine;

/// <summary>
/// A gun, launcher or bomb bay that fires bulletPrefab when its group hears "Fire". A bullet
/// prefab may carry a Weapon too: the sub-munitions a MIRV releases. An ammo of -1 is endless.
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

	void Fire() {
		throw new System.NotImplementedException();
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
