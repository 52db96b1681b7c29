using System.Text;
using UnityEngine;

/// <summary>
/// A weapon's upgradable stats: its base values, or one upgrade step's additions. Damage, speed,
/// range, target cone and MIRV count belong to the bullet; accuracy and the rates to the weapon.
/// </summary>
[System.Serializable]
public class WeaponData : UpgradeData
{
	public int damage;
	public float speed;
	public int range;
	public float targetCone;
	public float accuracy;
	public float reloadRate;
	public float rate;
	public int mirvCount;

	public WeaponData() {
	}

	/// <summary>
	/// The weapon's own values, without upgrades; the bullet ones come from its bullet prefab.
	/// </summary>
	public WeaponData(Weapon w) {
		Bullet bullet = w.bulletPrefab.GetComponent<Bullet>();
		damage = bullet.damage;
		speed = bullet.speed;
		range = (int)bullet.range;
		GuidedMissile missile = w.bulletPrefab.GetComponent<GuidedMissile>();
		if (missile != null) {
			targetCone = missile.targettingCone;
		}
		Weapon mirv = w.bulletPrefab.GetComponent<Weapon>();
		if (mirv != null) {
			mirvCount = mirv.maxClipSize;
		}
		accuracy = w.accuracy;
		reloadRate = w.reloadRate;
		rate = w.rate;
	}

	public static WeaponData operator +(WeaponData a, WeaponData b) {
		WeaponData sum = new WeaponData();
		sum.damage = a.damage + b.damage;
		sum.speed = a.speed + b.speed;
		sum.range = a.range + b.range;
		sum.targetCone = a.targetCone + b.targetCone;
		sum.accuracy = a.accuracy + b.accuracy;
		sum.reloadRate = a.reloadRate + b.reloadRate;
		sum.rate = a.rate + b.rate;
		sum.mirvCount = a.mirvCount + b.mirvCount;
		return sum;
	}

	/// <summary>
	/// One line per stat in Weapon.GetStats order, showing the value with upgrade added where it
	/// differs from data.
	/// </summary>
	public static string GetUpgradeStats(WeaponData data, WeaponData upgrade) {
		WeaponData b = data + upgrade;
		StringBuilder builder = new StringBuilder();
		AddUpgradeStat(builder, data.damage, b.damage);
		AddUpgradeStat(builder, data.range, b.range);
		AddUpgradeStat(builder, data.speed, b.speed);
		AddUpgradeStat(builder, data.rate, b.rate);
		AddUpgradeStat(builder, data.reloadRate, b.reloadRate);
		return builder.ToString();
	}
}
