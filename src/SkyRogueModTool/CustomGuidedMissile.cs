using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of GuidedMissile.
  /// </summary>
  public class CustomGuidedMissile : MonoBehaviour {
    public GuidanceMethod guidance;
    public GuidanceAspect aspect;
    public float lockOnSpeed = 30f;
    public float targettingCone;
  }
}
