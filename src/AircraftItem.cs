using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A loadout item (weapon, special, skin, aeromod): its slot and what it costs of the chassis'
/// payload and avionics.
/// </summary>
public class AircraftItem : MonoBehaviour
{
	public AircraftSlot slot;
	public int payload;
	public int avionics;

	public string GetStats()
	{
		return string.Format("Payload\t{0}\nAvionics\t{1}", payload, avionics);
	}

	/// <summary>
	/// Finds an item prefab by name among the starting items, every tech's item and the mods'
	/// weapons and skins; null when unknown.
	/// </summary>
	public static GameObject GetItemPrefab(string name)
	{
		if (string.IsNullOrEmpty(name)) {
			return null;
		}
		GameSettings s = GameSettings.Instance;
		GameObject prefab = Find(s.startingWeaponPrefabs, name) ?? Find(s.startingSkinPrefabs, name);
		if (prefab == null) {
			foreach (Tech t in Tech.GetAllTechs()) {
				if (t.prefab != null && t.prefab.name == name && t.prefab.GetComponent<AircraftItem>() != null) {
					return t.prefab;
				}
			}
		}
		return prefab ?? Find(s.modWeapons, name) ?? Find(s.modSkins, name);
	}

	/// <summary>
	/// One prefab per name, in order; empty or unknown names stay null so slots keep their place.
	/// </summary>
	public static List<GameObject> GetItemPrefabs(List<string> names)
	{
		List<GameObject> prefabs = new List<GameObject>();
		if (names != null) {
			foreach (string n in names) {
				prefabs.Add(GetItemPrefab(n));
			}
		}
		return prefabs;
	}

	static GameObject Find(List<GameObject> list, string name)
	{
		return list == null ? null : list.Find(x => x != null && x.name == name);
	}
}
