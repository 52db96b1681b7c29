using System.Collections.Generic;
using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of WeaponUpgrader: the cost and the added stats of each level past MkI.
  /// </summary>
  public class CustomWeaponUpgrader : MonoBehaviour {
    public string upgradePrefabKey;
    [EnumList(typeof(UpgradeLevels))]
    public List<int> upgradeCosts;
    public List<WeaponData> upgradeStats = new List<WeaponData>();
  }
}
