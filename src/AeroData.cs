using System.Text;
using UnityEngine;

/// <summary>
/// An aircraft's upgradable stats: its base values, or one upgrade step's additions.
/// </summary>
[System.Serializable]
public class AeroData : UpgradeData
{
	public int hitPoints;
	public float maxThrust;
	public float throttleChangeSpeed;
	public Vector3 yprSpeed;

	public AeroData() {
	}

	/// <summary>
	/// The fighter's current values, read from its Destroyable and Airfoil.
	/// </summary>
	public AeroData(Fighter f) {
		hitPoints = f.GetComponent<Destroyable>().hitPoints;
		Airfoil airfoil = f.GetComponent<Airfoil>();
		maxThrust = airfoil.maxThrust;
		throttleChangeSpeed = airfoil.throttleChangeSpeed;
		yprSpeed = airfoil.yprSpeed;
	}

	public static AeroData operator +(AeroData a, AeroData b) {
		AeroData sum = new AeroData();
		sum.hitPoints = a.hitPoints + b.hitPoints;
		sum.maxThrust = a.maxThrust + b.maxThrust;
		sum.throttleChangeSpeed = a.throttleChangeSpeed + b.throttleChangeSpeed;
		sum.yprSpeed = a.yprSpeed + b.yprSpeed;
		return sum;
	}

	/// <summary>
	/// One line per stat in Fighter.GetStats order, showing the value with upgrade added where
	/// it differs from data.
	/// </summary>
	public override string GetUpgradeStats(UpgradeData data, UpgradeData upgrade) {
		AeroData a = (AeroData)data;
		AeroData b = a + (AeroData)upgrade;
		StringBuilder builder = new StringBuilder();
		AddUpgradeStat(builder, a.hitPoints, b.hitPoints);
		AddUpgradeStat(builder, a.maxThrust, b.maxThrust);
		AddUpgradeStat(builder, a.yprSpeed.x, b.yprSpeed.x);
		AddUpgradeStat(builder, a.throttleChangeSpeed, b.throttleChangeSpeed);
		return builder.ToString();
	}
}
