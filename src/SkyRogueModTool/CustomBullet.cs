/*
 * Stores a bullet's damage, speed, range, delays, flags, boom prefab and release sound as public
 * fields with defaults. The class has no methods, so nothing in it reads or applies these values.
 */
using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of Bullet.
  /// </summary>
  public class CustomBullet : MonoBehaviour {
    public GameObject boomPrefab;
    public int damage = 100;
    public float speed = 100f;
    public float drift;
    public float range = 1000f;
    public float ignitionDelay;
    public float accelerationDelay;
    public float triggerDelay;
    public Collider delayedTrigger;
    public bool continuousForce;
    public bool penetrates;
    public bool aoe;
    public bool multiplyDriftByRecentMotion;
    public float recentMotionDriftMultiplier = 1f;
    public bool onlyBoomOnHit;
    public Vector3 manualVelocity;
    public AudioClip releaseSound;
  }
}
