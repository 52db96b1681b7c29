/*
 * Scans a Unity asset bundle for aero and weapon prefabs, makes an inactive copy of each, attaches
 * the mod tool's component pairs through ModLoader, and registers the results as resource prefabs.
 * LoadSkyRogueAssetBundle drives the scan and gathers the results into a ModPackContents.
 * LoadAeroCustomPrefab and LoadWeaponCustomPrefab each build one item, and the weapon path calls
 * LoadBulletCustomPrefab, which recurses through chains of nested bullets. An aero can also copy
 * settings from a built-in template under Resources, after GetAlias maps its template name. The
 * only shared state is the read-only alias table.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;

using UnityEngine;
using SkyRogueModTool;
using Rewired;


//this class handles the loading of skyrogue modpacks
public class SkyRogueModLoader {

/// <summary>
/// Maps a template name given by a mod to the Resources prefab loaded in its place; for example
/// "Aeroplane_rogue" resolves to "Aeroplane_aerowing".
/// </summary>
public static readonly Dictionary<string, string> templateNameAliases = new Dictionary<string, string>() {
		{"Aeroplane_rogue", "Aeroplane_aerowing"},
		{"Aeroplane_zulu", "Aeroplane_zoke"}
	};
	

	//------------------------------------------
	//  Load from asset bundle

	public static ModPackContents LoadSkyRogueAssetBundle(AssetBundle bundle)
	{
		// Created before the null check, so a null bundle still yields an empty, non-null contents
		// object.
		ModPackContents exportedItems = new ModPackContents();

		// Stays true unless at least one aero or weapon was produced, and is read only for the log
		// message at the end.
		bool bEmpty = true;
		if (bundle == null) {
			return exportedItems;
		}

		string[] assetnames = bundle.GetAllAssetNames();

		// Names are matched by suffix, so "x.aero.prefab" takes the aero path, "x.weapon.prefab"
		// takes the weapon path, and any other asset is skipped.
		foreach (var assetName in assetnames)
		{
			//load aeros
			if (assetName.EndsWith(".aero.prefab")) {
				// Load asset from assetBundle.
				GameObject customPrefab = bundle.LoadAsset(assetName) as GameObject;

				// Instantiate the prefab
				GameObject outputObject = LoadAeroCustomPrefab(customPrefab);
				if (outputObject != null) {
					exportedItems.aeros.Add(outputObject);
					
					ModLoader.AddResourcePrefab(outputObject);
					
					bEmpty = false;
					Debug.Log("Loaded custom aero: " + outputObject.name);
				}
			}


			//load weapons
			if (assetName.EndsWith(".weapon.prefab")) {
				// Load asset from assetBundle.
				GameObject customPrefab = bundle.LoadAsset(assetName) as GameObject;
				
				// Instantiate the prefab
				List<GameObject> spawned = LoadWeaponCustomPrefab(customPrefab);
				// The weapon loader returns the weapon first and its bullets after it, and an
				// empty list means that load failed.
				if (spawned != null && spawned.Count > 0) {
					//weapon data
					GameObject parentWeapon = spawned[0];
					// Only the weapon goes into the exported list; its bullets are registered as
					// resource prefabs below but are not exported.
					exportedItems.weapons.Add(parentWeapon);

					//register all bullets and the parent weapon
					for (int i = 0; i < spawned.Count; ++i) {
						ModLoader.AddResourcePrefab(spawned[i]);
					}

					
					bEmpty = false;
					Debug.Log("Loaded custom weapon: " + parentWeapon.name);

				}
			}

		}
		
		if (bEmpty) {
			Debug.Log("Asset bundle was empty :(  " + bundle.name);
		}
		return exportedItems;
	}
	
	/// <summary>
	/// Names missing from the alias table pass through unchanged.
	/// </summary>
	public static string GetAlias(String name) {
		if (templateNameAliases.ContainsKey(name)) {
			return templateNameAliases[name];
		}
		return name;
	}
	

	public static GameObject LoadAeroCustomPrefab(GameObject customPrefab) {
		

		DateTime time = DateTime.Now;
		
		GameObject aero = GameObject.Instantiate(customPrefab, Vector3.zero, Quaternion.identity);
		// Instantiate appends "(Clone)" to the name, so the prefab's own name is restored to keep
		// the copy matching its asset.
		aero.name = customPrefab.name;

		//add custom components
		ModLoader.AddCustomComponent<CustomAirfoil, Airfoil>(aero, true);
		ModLoader.AddCustomComponent<CustomFighter, Fighter>(aero, true);
		ModLoader.AddCustomComponent<CustomDestroyable, Destroyable>(aero, true);
		ModLoader.AddCustomComponent<CustomSwingWing, SwingWing>(aero, false);
		ModLoader.AddCustomComponent<CustomAeroUpgrader, AeroUpgrader>(aero, false);

		CustomAeroTemplate customTemplate = aero.GetComponent<CustomAeroTemplate>();
		if (customTemplate != null) { // check the aero's template and apply it

			// The alias is applied before the Resources lookup, so "Aeroplane_zulu" loads
			// "Aeroplane/Aeroplane_zoke"; if no prefab is found there, the template step is
			// skipped and the aero keeps its own settings.
			string templateParent = GetAlias(customTemplate.templateName);
			//load the parent prefab as a template, and determine the name.

			GameObject templatePrefab = Resources.Load("Aeroplane/" + templateParent) as GameObject;
			if (templatePrefab != null) {
				ModLoader.LoadTemplate(aero, templatePrefab);
			}
		}
		
		//load the death effects.
		Fighter fighter = aero.GetComponent<Fighter>();
		if (fighter != null) {
			// Death effects come from the game settings rather than from the mod prefab.
			fighter.deathFX = GameSettings.Instance.defaultDeathFX;
		}
		Destroyable destroyable = aero.GetComponent<Destroyable>();
		if (destroyable != null) {
			destroyable.boom = GameSettings.Instance.defaultDeathFX.boomPrefab;
		}

		//add a spawner
		WeaponSpawner spawner = aero.AddComponent<WeaponSpawner>();
		// Five groups in a fixed order: primary, secondary, weapongroup_3, weapongroup_4, special.
		// A child that is not found leaves that group's root null.
		spawner.weaponGroups = new WeaponGroupData[5];
		spawner.weaponGroups[0] = new WeaponGroupData();
		spawner.weaponGroups[1] = new WeaponGroupData();
		spawner.weaponGroups[2] = new WeaponGroupData();
		spawner.weaponGroups[3] = new WeaponGroupData();
		spawner.weaponGroups[4] = new WeaponGroupData();
		spawner.weaponGroups[0].root = aero.transform.Find("primary");
		spawner.weaponGroups[1].root = aero.transform.Find("secondary");
		spawner.weaponGroups[2].root = aero.transform.Find("weapongroup_3");
		spawner.weaponGroups[3].root = aero.transform.Find("weapongroup_4");
		spawner.weaponGroups[4].root = aero.transform.Find("special");

		// add lockon ability to Player
		aero.AddComponent<LockOn>();

		TimeSpan loadTime = DateTime.Now - time;

		Debug.Log("Successfully loaded aero: " + aero.gameObject.name + " time elapsed (ms): " + loadTime.TotalMilliseconds);
		// Deactivated before returning, so the loaded copy stays dormant while it is kept as a
		// prefab.
		aero.SetActive(false);
		
		return aero;
	}

	public static List<GameObject> LoadCustomPrefabAndDependencies(GameObject customPrefab) {
		
		return new List<GameObject>();
	}

	public static List<GameObject> LoadWeaponCustomPrefab(GameObject customPrefab) {
		
		DateTime time = DateTime.Now;
		
		GameObject weapon = GameObject.Instantiate(customPrefab, Vector3.zero, Quaternion.identity);
		weapon.name = customPrefab.name;

		//add custom components
		ModLoader.AddCustomComponent<CustomAircraftItem, AircraftItem>(weapon, true);
		ModLoader.AddCustomComponent<CustomWeapon, Weapon>(weapon, true);
		ModLoader.AddCustomComponent<CustomWeaponUpgrader, WeaponUpgrader>(weapon, false);
		ModLoader.AddCustomComponent<CustomMIRVSpawner, MIRVSpawner>(weapon, false);
		
		Weapon weaponComponent = weapon.GetComponent<Weapon>();
		CustomWeapon customWeapon = weapon.GetComponent<CustomWeapon>();
		List<GameObject> spawned = new List<GameObject>();
		
		// With no Weapon component or no bullet prefab the returned list is empty, and the caller
		// then exports nothing for this asset.
		if (weaponComponent != null && customWeapon.bulletPrefab != null) {

			//need to load the bullet, too!!! or set it to the default bullet...
			List<GameObject> bulletSpawned = LoadBulletCustomPrefab(customWeapon.bulletPrefab);
			// Element 0 of the bullet list is the top-level bullet copy, so the weapon fires the
			// loaded copy and not the mod's original prefab.
			weaponComponent.bulletPrefab = bulletSpawned[0];
			
			TimeSpan loadTime = DateTime.Now - time;		
			Debug.Log("Successfully loaded weapon: " + weapon.gameObject.name + " time elapsed (ms): " + loadTime.TotalMilliseconds);
			
			weapon.SetActive(false);
			// The weapon is added before its bullets because the caller treats index 0 as the
			// weapon.
			spawned.Add(weapon);
			spawned.AddRange(bulletSpawned);
		}
		else {
			Debug.LogError("Couldn't load custom weapon: " + weapon.name);
			Prompt.Print("Couldn't load custom weapon: " + weapon.name, string.Empty);
		}
		
		return spawned;
	}
	
	/// <summary>
	/// Returns the bullet copy first, followed by copies of any bullets it fires in turn, each one
	/// deactivated.
	/// </summary>
	public static List<GameObject> LoadBulletCustomPrefab(GameObject customPrefab) {

		if (customPrefab == null) {
			Debug.LogError("Tried to load null bullet prefab!");
		}

		GameObject bullet = GameObject.Instantiate(customPrefab, Vector3.zero, Quaternion.identity);
		bullet.name = customPrefab.name;
		
		//add custom components
		ModLoader.AddCustomComponent<CustomBullet, Bullet>(bullet, true);
		ModLoader.AddCustomComponent<CustomGuidedMissile, GuidedMissile>(bullet, false);
		ModLoader.AddCustomComponent<CustomMIRVSpawner, MIRVSpawner>(bullet, false);
		ModLoader.AddCustomComponent<CustomWeapon, Weapon>(bullet, false);
		
		bullet.SetActive(false);
		List<GameObject> ret = new List<GameObject>();
		ret.Add(bullet);

		//handle nested bullets if they exist.
		Weapon weapon = bullet.GetComponent<Weapon>();
		if (weapon != null && weapon.bulletPrefab != null) {
			// A bullet that names itself as its own nested prefab is pointed at its new copy
			// instead of being loaded again, which would otherwise never end.
			if (weapon.bulletPrefab == customPrefab) {
				weapon.bulletPrefab = bullet;
			}
			else {
				// The recursion repeats for deeper chains. subBullet[0] is the next level's copy,
				// and every level is appended so the caller registers all of them.
				List<GameObject> subBullet = LoadBulletCustomPrefab(weapon.bulletPrefab);
				weapon.bulletPrefab = subBullet[0];
				ret.AddRange(subBullet);
			}
		}
		
		return ret;
	}
}
