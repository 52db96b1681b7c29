using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of Airfoil: the flight values a mod aero sets.
  /// </summary>
  public class CustomAirfoil : MonoBehaviour {
    public float maxThrust = 1000f;
    public float maxSpeed = 100f;
    public float stallAirspeed = 10f;
    public float ceiling = 1000f;
    public float throttleChangeSpeed = 0.5f;
    public float throttleYprScalar;
    public Vector3 yprSpeed;
    public Transform afterburnerTrail;
    public AudioSource engineAudio;
    public AudioSource engineAudioHigh;
  }
}
