/*
 * Base component that, on Start, reads the saved level for its prefab key from the first player's
 * upgrades dictionary and applies every upgrade step up to that level once. The key is first
 * resolved through SkyRogueModLoader.GetAlias. Subclasses supply the step count, the data for each
 * step and how to apply it. Level 1 is the base level, so level 2 is the first upgrade.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Upgrader : MonoBehaviour {

	public string upgradePrefabKey;
    public bool UpgradeComplete { get; private set; }
    [EnumList(typeof(UpgradeLevels))]
    public List<int> upgradeCosts;

    public int level = 1;

    // Start is called before the first frame update
    public void Start() {
        // Subclasses can override CanUpgrade to skip loading and applying upgrades.
        if (CanUpgrade()) {
            int levelToLoad = LoadUpgradeLevel();
            UpgradeToLevel(levelToLoad);
        }
    }

    protected virtual bool CanUpgrade() {
        return true;
    }

    protected int LoadUpgradeLevel() {
        string prefabName = SkyRogueModLoader.GetAlias(this.upgradePrefabKey);
        Dictionary<string, int> upgradesDictionary = GameSettings.Instance.PlayerDatas[0].upgrades;
        if (upgradesDictionary.ContainsKey(prefabName)) {
            return upgradesDictionary[prefabName];
        }
        else {
            // A missing key means nothing was bought, so the base level 1 is returned.
            return 1;
        }
    }

    public int GetUpgradeLevel() {
        return GetUpgradeLevel(upgradePrefabKey);
    }

    public static int GetUpgradeLevel(string prefabName) {
        prefabName = SkyRogueModLoader.GetAlias(prefabName);
        Dictionary<string, int> upgradesDictionary = GameSettings.Instance.PlayerDatas[0].upgrades;
        if (upgradesDictionary.ContainsKey(prefabName)) {
            return upgradesDictionary[prefabName];
        } else {
            return 1;
        }
    }

    public int GetUpgradeCost(int level = -1) {
        if (level <= -1) {
            // By default this asks for the cost of the next level: a saved level of 3 gives level
            // 4, which is index 2.
            level = GetUpgradeLevel(upgradePrefabKey) + 1;
        }
        // Level 2 maps to index 0. Levels below 2 or past the list return -1.
        int currentLevelIndex = level - 2;
        if(currentLevelIndex >= 0 && currentLevelIndex < upgradeCosts.Count) {
            return upgradeCosts[currentLevelIndex];
        } else {
            return -1;
        }
    }

    public virtual int GetTotalUpgradeLevels() {
        return 0;
    }

    protected virtual UpgradeData GetUpgradeAt(int index) {
        return null;
    }

    public List<UpgradeData> GetUpgrades(int oldLevel, int newLevel) {
        List<UpgradeData> result = new List<UpgradeData>();
        // Both ends are included. With oldLevel 1 and newLevel 3, i=1 is skipped and indices 0 and
        // 1 are collected.
        for (int i = oldLevel; i <= newLevel; i++) {
            int index = i - 2;
            if (index < 0 || index >= GetTotalUpgradeLevels()) {
                continue;
            } else {
                UpgradeData data = GetUpgradeAt(index);
                result.Add(data);
            }
        }
        return result;
    }

    public void UpgradeToLevel(int newLevel) {
        // The flag means only the first call applies upgrades, and any later calls are ignored.
        if (!UpgradeComplete) {
            ApplyUpgrades(GetUpgrades(level, newLevel));
            this.level = newLevel;
            UpgradeComplete = true;
        }
    }

    public virtual UpgradeData GetUpgradeData(int oldLevel, int newLevel) {
        return null;
    }

    protected virtual void ApplyUpgrades(List<UpgradeData> data) {

    }
}
