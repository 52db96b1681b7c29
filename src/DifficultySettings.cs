using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that fits spawners to the difficulty, player 1's island number (at least 1).
/// Enemies come from the pool when they can spawn at that difficulty; as with mission targets,
/// harder enemies come in smaller groups.
/// </summary>
public class DifficultySettings : MonoBehaviour {
	public List<EnemyDescription> enemies = new List<EnemyDescription>();
	public int maxPatrolSize = 4;
	/// <summary>
	/// Docking cost per difficulty step.
	/// </summary>
	public int dockingCost = 100;

	static DifficultySettings singleton;

	public static DifficultySettings Instance {
		get { return singleton; }
	}

	void Awake() {
		singleton = this;
	}

	int Difficulty {
		get { return Mathf.Max(1, GameSettings.Instance.PlayerDatas[0].GetIslandNum()); }
	}

	/// <summary>
	/// Each threat level counts as one more step of difficulty.
	/// </summary>
	public List<EnemyDescription> GetReinforcementEnemies(int threatLevel) {
		return enemies.FindAll(e => e.CanSpawn(Difficulty + threatLevel));
	}

	public int GetReinforcementPatrolSize(int threatLevel, EnemyDescription e) {
		return Mathf.Clamp(Mathf.FloorToInt((float)(Difficulty + threatLevel) / e.difficulty), 1, maxPatrolSize);
	}

	public int GetMaxPatrolSize(EnemyDescription e) {
		return GetReinforcementPatrolSize(0, e);
	}

	public void ApplyDifficulty(SiteRenderer site) {
		site.currentEnemies = GetReinforcementEnemies(0);
	}

	/// <summary>
	/// Picks the next patrol: a random enemy for the spawner's threat level (null when none fits) and its group size.
	/// </summary>
	public void ApplyDifficulty(ReinforcementSpawner spawner) {
		List<EnemyDescription> pool = GetReinforcementEnemies(spawner.threatLevel);
		spawner.currentEnemy = pool.Count > 0 ? pool[Random.Range(0, pool.Count)] : null;
		if (spawner.currentEnemy != null) {
			spawner.patrolCount = GetReinforcementPatrolSize(spawner.threatLevel, spawner.currentEnemy);
		}
	}

	/// <summary>
	/// A zone holds one patroller per difficulty step, up to maxPatrolSize.
	/// </summary>
	public void ApplyDifficulty(PatrolZone zone) {
		zone.maxPatrollers = Mathf.Clamp(Difficulty, 1, maxPatrolSize);
	}

	/// <summary>
	/// The choices are listed easiest first; one more of them is open per difficulty step.
	/// </summary>
	public void ApplyDifficulty(RandomSpawner spawner) {
		int open = Mathf.Clamp(Difficulty, 1, spawner.possiblePrefabs.Count);
		spawner.possiblePrefabs.RemoveRange(open, spawner.possiblePrefabs.Count - open);
		if (spawner.weights.Count > open) {
			spawner.weights.RemoveRange(open, spawner.weights.Count - open);
		}
	}

	public void ApplyDifficulty(DockingArea area) {
		area.cost = dockingCost * Difficulty;
	}
}
