using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mounts a loadout on an aircraft. weaponGroups holds the primary, secondary, weapongroup_3,
/// weapongroup_4 and special groups, which take the loadout's slots 0 to 4; staticSlotTypes
/// says what each loadout slot takes.
/// </summary>
public class WeaponSpawner : MonoBehaviour
{
	public WeaponGroupData[] weaponGroups;
	public AircraftSlot[] staticSlotTypes = {
		AircraftSlot.PrimaryWeapon, AircraftSlot.SecondaryWeapon, AircraftSlot.SecondaryWeapon,
		AircraftSlot.SecondaryWeapon, AircraftSlot.Special, AircraftSlot.Skin, AircraftSlot.AeroMod
	};
	public Material skin;
	public Material decal;

	Loadout currentLoadout;

	public Loadout GetCurrentLoadout() {
		return currentLoadout;
	}

	/// <summary>
	/// A weapon goes onto every hardpoint (child) of its group, or onto the group itself when it
	/// has none. The skin sets skin and decal and dresses the craft; the aeromod rides on the craft.
	/// </summary>
	public void SpawnLoadout(Loadout loadout) {
		currentLoadout = loadout;
		for (int i = 0; i < loadout.slotPrefabs.Count; i++) {
			GameObject prefab = loadout.slotPrefabs[i];
			if (prefab == null) {
				continue;
			}
			if (i == (int)LoadoutSlots.Skin) {
				skin = PrefabUtils.GetSkinMaterial(prefab);
				decal = PrefabUtils.GetDecalMaterial(prefab);
				TeamSettings.Instance.SetSkin(gameObject, skin, decal);
			} else if (i == (int)LoadoutSlots.Aeromod) {
				Mount(prefab, transform);
			} else if (i < weaponGroups.Length && weaponGroups[i].root != null) {
				Transform root = weaponGroups[i].root;
				List<Transform> hardpoints = new List<Transform>();
				foreach (Transform hardpoint in root) {
					hardpoints.Add(hardpoint);
				}
				if (hardpoints.Count == 0) {
					hardpoints.Add(root);
				}
				foreach (Transform hardpoint in hardpoints) {
					Mount(prefab, hardpoint);
				}
			}
		}
	}

	/// <summary>
	/// The copy keeps the prefab's name, under which its upgrade level is saved.
	/// </summary>
	static void Mount(GameObject prefab, Transform parent) {
		GameObject item = Instantiate(prefab, parent.position, parent.rotation);
		item.name = prefab.name;
		item.transform.SetParent(parent);
		item.SetActive(true);
	}
}
