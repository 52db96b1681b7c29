using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Upgrades a weapon: each level past 1 adds one entry of upgradeStats. The sum is handed to the
/// Weapon beside it, which adds it to its own and its bullets' values.
/// </summary>
public class WeaponUpgrader : Upgrader
{
	public List<WeaponData> upgradeStats = new List<WeaponData>();

	public override int GetTotalUpgradeLevels() {
		return upgradeStats.Count;
	}

	protected override UpgradeData GetUpgradeAt(int index) {
		return upgradeStats[index];
	}

	/// <summary>
	/// What levels oldLevel to newLevel add together, as in Upgrader.GetUpgrades.
	/// </summary>
	public override WeaponData GetUpgradeData(int oldLevel, int newLevel) {
		return Sum(GetUpgrades(oldLevel, newLevel));
	}

	protected override void ApplyUpgrades(List<UpgradeData> data) {
		Weapon weapon = GetComponent<Weapon>();
		weapon.upgrade = Sum(data);
		if (data.Count > 0) {
			WeaponData d = weapon.GetWeaponData();
			Debug.LogFormat("{0} upgraded: damage {1}, range {2}, speed {3}, rate {4}", name, d.damage, d.range, d.speed, d.rate);
		}
	}

	static WeaponData Sum(List<UpgradeData> data) {
		WeaponData sum = new WeaponData();
		foreach (WeaponData d in data) {
			sum += d;
		}
		return sum;
	}
}
