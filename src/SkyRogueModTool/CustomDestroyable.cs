using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of Destroyable.
  /// </summary>
  public class CustomDestroyable : MonoBehaviour {
    public int hitPoints = 100;
    public bool isAirTarget;
    public bool dontHurtCollidingVehicles;
  }
}
