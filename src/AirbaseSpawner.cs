using UnityEngine;

/// <summary>
/// Marks a site's airbase; its static helpers spawn fighters, a player's from a loadout and an
/// enemy's from its description.
/// </summary>
public class AirbaseSpawner : MonoBehaviour {
	/// <summary>
	/// The loadout's weapons are mounted at once, before the fighter's Start looks for them. A mod aero
	/// is kept inactive as a prefab, so the copy is switched on.
	/// </summary>
	public static Fighter SpawnFighter(GameObject prefab, Vector3 pos, Quaternion rot, int team, Loadout loadout, EnemyDescription description = null, int upgradeLevel = 0) {
		GameObject spawned = Instantiate(prefab, pos, rot);
		spawned.name = prefab.name;
		spawned.SetActive(true);
		if (loadout != null) {
			spawned.GetComponent<WeaponSpawner>().SpawnLoadout(loadout);
		}
		if (upgradeLevel > 0) {
			foreach (Upgrader upgrader in spawned.GetComponentsInChildren<Upgrader>()) {
				upgrader.UpgradeToLevel(upgradeLevel);
			}
		}
		SetupFighter(spawned, team, description);
		return spawned.GetComponent<Fighter>();
	}

	public static Fighter SpawnFighter(EnemyDescription d, Vector3 pos, Quaternion rot, int team) {
		return SpawnFighter(d.prefab, pos, rot, team, null, d);
	}

	/// <summary>
	/// Puts a spawned fighter on the team and, with a description, names it after it.
	/// </summary>
	public static void SetupFighter(GameObject spawned, int team, EnemyDescription d) {
		Destroyable destroyable = spawned.GetComponentInChildren<Destroyable>();
		if (destroyable != null) {
			destroyable.SetTeam(team);
		}
		if (d != null) {
			d.SetShortName(spawned);
		}
	}
}
