using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of AircraftItem.
  /// </summary>
  public class CustomAircraftItem : MonoBehaviour {
    public AircraftSlot slot;
    public int payload;
    public int avionics;
  }
}
