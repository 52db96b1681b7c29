using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Upgrades an aircraft: each level past 1 adds one entry of aeroUpgradeStats to the fighter.
/// </summary>
public class AeroUpgrader : Upgrader
{
	public List<AeroData> aeroUpgradeStats = new List<AeroData>();

	public override int GetTotalUpgradeLevels() {
		return aeroUpgradeStats.Count;
	}

	protected override UpgradeData GetUpgradeAt(int index) {
		return aeroUpgradeStats[index];
	}

	/// <summary>
	/// What levels oldLevel to newLevel add together, as in Upgrader.GetUpgrades.
	/// </summary>
	public override AeroData GetUpgradeData(int oldLevel, int newLevel) {
		return Sum(GetUpgrades(oldLevel, newLevel));
	}

	protected override void ApplyUpgrades(List<UpgradeData> data) {
		GetComponent<Fighter>().ApplyUpgrade(Sum(data));
		if (data.Count > 0) {
			Debug.LogFormat("{0} upgraded: hit points {1}, thrust {2}", name, GetComponent<Destroyable>().hitPoints, GetComponent<Airfoil>().maxThrust);
		}
	}

	static AeroData Sum(List<UpgradeData> data) {
		AeroData sum = new AeroData();
		foreach (AeroData d in data) {
			sum += d;
		}
		return sum;
	}
}
