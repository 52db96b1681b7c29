using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of MIRVSpawner; its presence makes a bullet split.
  /// </summary>
  public class CustomMIRVSpawner : MonoBehaviour {
  }
}
