using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Names the built-in aero (under Resources/Aeroplane) whose flight and upgrade values a mod aero takes.
  /// </summary>
  public class CustomAeroTemplate : MonoBehaviour {
    public string templateName;
  }
}
