/*
 * Runs the workshop menu, where player 1 spends cash upgrading weapons and aircraft. On focus it
 * rebuilds the choice list from starting weapons, unlocked items and available aircraft. Selecting
 * a choice fills the stats, upgrade preview and cost labels. Submitting calls UpgradeItem, which
 * charges the player, raises the stored level and saves; after a weapon purchase,
 * UpdateAllChoosersInScene refreshes cash and menus across the scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class WorkshopChooser : Chooser
{
	public Transform parentMenu;
	public Chooser primaryWeaponChooser;
	public Chooser[] secondaryWeaponChoosers;

	public Chooser aeromodChooser;

	public TextMesh label_stats;
	public TextMesh label_upgradeStats;
	public TextMesh label_cost;

	public TextMesh label_player_scrap;
	public GameObject boughtOverlayPrefab;

	public AudioClip unlockSound;

	public void OnGUIFocus()
	{
		UpdateChoicePrefabs();
		UpdateUnlockVisuals();
		UpdateCashDisplay();

		base.OnGUIFocus();
	}

	public void OnGUILoseFocus()
	{
		base.OnGUILoseFocus();
	}

	public override void Submit()
	{
		// Submit acts as the upgrade action for this chooser.
		AltAction();
	}

	public override void Cancel ()
	{
		if(parentMenu != null)
		{
			// Leaving the menu is handed to the parent menu by message.
			parentMenu.gameObject.SendMessage("OnAerolabEnd");
		}
	}

	/// <summary>
	/// Upgrade levels are stored per key in player 1's progress. The key is the Upgrader's key if
	/// present, otherwise the prefab name, and is then mapped through the mod loader's alias so
	/// aliased items share one level.
	/// </summary>
	public static bool UpgradeItem(GameObject prefab)
	{
		PlayerPermanentProgress data = GameSettings.Instance.PlayerPermanentData;
		//Player 1 in order to upgrade
		PlayerProgress progress = GameSettings.Instance.PlayerDatas[0];

		if(progress.upgrades == null)
		{
			progress.upgrades = new Dictionary<string, int>();
		}

		Upgrader upgrader = prefab.GetComponent<Upgrader>();

		string prefabKey = prefab.name;
		if(upgrader != null)
		{
			prefabKey = upgrader.upgradePrefabKey;
		}

		prefabKey = SkyRogueModLoader.GetAlias (prefabKey);

		// Items that were never upgraded are level 1, and that level is written back so the key
		// exists.
		int currentLevel = 1;
		if(progress.upgrades.ContainsKey(prefabKey))
		{
			currentLevel = progress.upgrades[prefabKey];
		}
		else
		{
			// Make sure we have a current level.
			progress.upgrades[prefabKey] = currentLevel;
		}

		WeaponUpgrader weaponUpgrade = prefab.GetComponent<WeaponUpgrader>();
		if(weaponUpgrade != null)
		{
			int nextLevel = currentLevel + 1;

			// upgrade cost[0] is what you need to pay to go from level 1 to 2.
			// so, the next level will cost upgradeCost matching level-2
			int nextCostIndex = nextLevel - 2;
			// From level 3 the next level is 4, at cost index 2, which requires upgradeStats to
			// have more than two entries. The level only rises when Buy succeeds.
			if(nextCostIndex < weaponUpgrade.upgradeStats.Count && progress.Buy(weaponUpgrade.upgradeCosts[nextCostIndex], true))
			{
				progress.upgrades[prefabKey] = nextLevel;

				// save player progress.
				progress.Save(1);

				// Only the weapon path refreshes the other choosers; the generic Upgrader path
				// below only saves.
				UpdateAllChoosersInScene();

				Debug.LogFormat("Upgraded {0} to {1}!", prefab.name, nextLevel);

				return true;
			}
		}
		else if(upgrader != null)
		{
			int nextLevel = currentLevel + 1;

			int nextCostIndex = nextLevel - 2;
			if(nextCostIndex < upgrader.GetTotalUpgradeLevels() && progress.Buy(upgrader.upgradeCosts[nextCostIndex], true))
			{
				progress.upgrades[prefabKey] = nextLevel;

				progress.Save(1);
				Debug.LogFormat("Upgraded {0} to {1}!", prefabKey, nextLevel);
				return true;
			}
		}
		else
		{
			Debug.LogError("Tried to upgrade item with no upgrader: " + prefab.name);
		}

		return false;
	}

	public override void AltAction()
	{
		// On success, the visuals are rebuilt and the current choice is reselected so its labels
		// show the new level. Cash is refreshed either way.
		bool success = UpgradeItem(choicePrefabs[currentIndex]);
		if(success)
		{
			GetComponentInParent<AudioSource>().PlayOneShot(unlockSound);

			SetupVisuals();
			SelectChoice(currentIndex);
		}

		UpdateCashDisplay();
	}

	public override void SelectChoice (int index)
	{
		base.SelectChoice (index);

		if(choicePrefabs.Count < 1)
		{
			label_cost.text = String.Empty;
			return;
		}

		GameObject prefab = choicePrefabs[index];

		Fighter fighter = prefab.GetComponent<Fighter>();


		Weapon weapon = prefab.GetComponent<Weapon>();
		if(weapon != null)
		{
			prefab = weapon.bulletPrefab;
		}

		AircraftItem item = null;
		if(weapon != null)
		{
			item = weapon.GetComponent<AircraftItem>();
		}
		else
		{
			item = prefab.GetComponent<AircraftItem>();
		}


		if(item != null)
		{
			label_loadoutStats.text = item.GetStats();
		}
		else
		{
			if(fighter == null)
			{
				Debug.LogError(weapon.name + " is in the workshop, but has no AircraftItem component, and it's not a Fighter");
			}
		}

		if(weapon != null)
		{
			label_stats.text = weapon.GetStats();
			// The weapon's guidance stats are appended to the item's loadout text.
			label_loadoutStats.text += "\n" + weapon.GetGuidanceStats();
		}
		else if(fighter != null)
		{
			label_stats.text = fighter.GetWorkshopStats();
			label_loadoutStats.text = String.Empty;
		}
		else
		{
			label_stats.text = String.Empty;
		}

		bool isUpgradeable = false;

		// The cost stays "----" and the upgrade preview is cleared unless an upgrader reports a
		// positive next cost.
		string costsString = "----";
		if(weapon != null)
		{
			WeaponUpgrader upgrader = item.GetComponent<WeaponUpgrader>();
			if(upgrader != null)
			{
				int upgradeLevel = upgrader.GetUpgradeLevel();
				int cost = upgrader.GetUpgradeCost(-1);
				if(cost > 0)
				{
					costsString = cost.ToString();
					WeaponData oldData = new WeaponData(weapon);
					// The preview compares the current data with the data for the next level.
					WeaponData newData = upgrader.GetUpgradeData(1, upgradeLevel+1);
					label_upgradeStats.text = WeaponData.GetUpgradeStats(oldData, newData);
					isUpgradeable = true;
				}
			}
		}
		else if(fighter != null)
		{
			AeroUpgrader upgrader = fighter.GetComponent<AeroUpgrader>();
			if(upgrader != null)
			{
				int upgradeLevel = upgrader.GetUpgradeLevel();
				int cost = upgrader.GetUpgradeCost(-1);
				if(cost > 0)
				{
					costsString = cost.ToString();
					AeroData oldData = new AeroData(fighter);
					UpgradeData newData = upgrader.GetUpgradeData(1, upgradeLevel+1);
					label_upgradeStats.text = oldData.GetUpgradeStats(oldData, newData);
					isUpgradeable = true;
				}
			}
		}

		if(!isUpgradeable)
		{
			label_upgradeStats.text = string.Empty;
		}

		// The quad tag draws an inline icon from the text's second material before the number; the
		// cash label uses the same icon.
		string costText = "<quad material=1 size=128 x=0 y=0 width=1 height=1/> " + costsString;
		label_cost.text = costText;
	}

	void UpdateChoicePrefabs()
	{
		PlayerPermanentProgress progress = GameSettings.Instance.PlayerPermanentData;
		// Choices are ordered as starting weapons, then unlocked items, then available aircraft,
		// and currentIndex and SelectChoice index into this list.
		choicePrefabs.Clear();
		foreach(GameObject prefab in GameSettings.Instance.startingWeaponPrefabs)
		{
			choicePrefabs.Add(prefab);
		}
		foreach(string itemName in progress.unlockedItemNames)
		{
			GameObject prefab = AircraftItem.GetItemPrefab(itemName);
			choicePrefabs.Add(prefab);
		}

		List<GameObject> availableAeros = GameSettings.Instance.GetAvailableAeros ();
		foreach(GameObject aero in availableAeros)
		{
			choicePrefabs.Add(aero);
		}
	}

	void UpdateUnlockVisuals()
	{
	}

	void UpdateCashDisplay()
	{
		int budget = GameSettings.Instance.PlayerPermanentData.cash;
		// For now this just gives funds to player 1 to avoid repeating data in campaign save files. This will need a rework to be multiplayer compatible.
		budget = GameSettings.Instance.PlayerDatas[0].cash;
		string budget_text = Localization.Get("current") + ": " + "<quad material=1 size=128 x=0 y=0 width=1 height=1/> " + budget;
		label_player_scrap.text = budget_text;
	}

	/// <summary>
	/// Splits the available weapon prefabs by their AircraftItem slot, so every prefab needs that
	/// component. All secondary choosers receive the same list instance.
	/// </summary>
	void UpdateWeaponChoices(Chooser primaryChooser, Chooser[] secondaryWeaponChoosers, Chooser aeromodChooser)
	{
    List<GameObject> weaponPrefabs = GameSettings.Instance.GetAvailableWeaponPrefabs();

    var primaryWeaponPrefabs = weaponPrefabs.Where(item => item.GetComponent<AircraftItem>().slot == AircraftSlot.PrimaryWeapon).ToList();
    var secondaryWeaponPrefabs = weaponPrefabs.Where(item => item.GetComponent<AircraftItem>().slot == AircraftSlot.SecondaryWeapon).ToList();
    var aeromodPrefabs = weaponPrefabs.Where(item => item.GetComponent<AircraftItem>().slot == AircraftSlot.AeroMod).ToList();

    primaryChooser.choicePrefabs = primaryWeaponPrefabs;
    primaryChooser.SetupVisuals();
    foreach (Chooser secondaryWeaponChooser in secondaryWeaponChoosers)
    {
        secondaryWeaponChooser.choicePrefabs = secondaryWeaponPrefabs;
        secondaryWeaponChooser.SetupVisuals();
    }
    aeromodChooser.choicePrefabs = aeromodPrefabs;
		aeromodChooser.SetupVisuals();
	}

	/// <summary>
	/// Refreshes every workshop chooser, campaign menu and slot assigner in the scene so cash and
	/// unlock state match after a purchase.
	/// </summary>
	public static void UpdateAllChoosersInScene()
	{
		WorkshopChooser[] choosers = FindObjectsOfType<WorkshopChooser>();
		for(int i=0; i<choosers.Length; i++)
		{
			choosers[i].UpdateUnlockVisuals();
			choosers[i].UpdateCashDisplay();
		}

		CampaignMenu[] menus = FindObjectsOfType<CampaignMenu>();
		for(int i=0; i<menus.Length; i++)
		{
			menus[i].UpdateGUI();
		}

		GUISlotAssigner[] slotAssigners = FindObjectsOfType<GUISlotAssigner>();
		for(int i=0; i<slotAssigners.Length; i++)
		{
			slotAssigners[i].RefreshSlotVisuals();
		}
	}
}
