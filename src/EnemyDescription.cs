using UnityEngine;

/// <summary>
/// An enemy the game can field: its prefab, the name shown for it, and how hard it is.
/// Assets live under Resources/Enemies.
/// </summary>
public class EnemyDescription : ScriptableObject {
	public GameObject prefab;
	/// <summary>
	/// Shown name; empty means the prefab's Description short name.
	/// </summary>
	public string shortName;
	public bool isAirTarget;
	/// <summary>
	/// The lowest mission difficulty that may field it; also the divisor of mission target counts.
	/// </summary>
	public int difficulty = 1;

	public EnemyDescription() { }

	public EnemyDescription(EnemyDescription source) {
		name = source.name;
		prefab = source.prefab;
		shortName = source.shortName;
		isAirTarget = source.isAirTarget;
		difficulty = source.difficulty;
	}

	/// <summary>
	/// A mission target from GameSettings, else the asset Resources/Enemies/name; null when unknown.
	/// </summary>
	public static EnemyDescription GetEnemyDescription(string name) {
		foreach (EnemyDescription e in GameSettings.Instance.missionTargetDescriptions) {
			if (e.name == name) return e;
		}
		return Resources.Load("Enemies/" + name) as EnemyDescription;
	}

	public bool CanSpawn(int difficulty) {
		return this.difficulty <= difficulty;
	}

	public string GetShortName() {
		if (!string.IsNullOrEmpty(shortName)) return shortName;
		Description d = prefab != null ? prefab.GetComponentInChildren<Description>(true) : null;
		return d != null ? d.shortName : name;
	}

	/// <summary>
	/// Names a spawned object after this description, so the HUD shows the same name.
	/// </summary>
	public void SetShortName(GameObject spawned) {
		Description d = spawned.GetComponentInChildren<Description>(true);
		if (d == null) d = spawned.AddComponent<Description>();
		d.shortName = GetShortName();
	}
}
