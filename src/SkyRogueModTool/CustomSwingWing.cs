using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of SwingWing; its presence gives the aero swing wings.
  /// </summary>
  public class CustomSwingWing : MonoBehaviour {
  }
}
