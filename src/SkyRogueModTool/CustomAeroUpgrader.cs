using System.Collections.Generic;
using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of AeroUpgrader: the cost and the added stats of each level past MkI.
  /// </summary>
  public class CustomAeroUpgrader : MonoBehaviour {
    public string upgradePrefabKey;
    [EnumList(typeof(UpgradeLevels))]
    public List<int> upgradeCosts;
    public List<AeroData> aeroUpgradeStats = new List<AeroData>();
  }
}
