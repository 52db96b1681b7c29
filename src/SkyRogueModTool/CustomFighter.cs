using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of Fighter.
  /// </summary>
  public class CustomFighter : MonoBehaviour {
    public float damageShake = 0.5f;
    public float radarRange = 2000f;
    public bool hideGraphicsWhenInCockpit;
  }
}
