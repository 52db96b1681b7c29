using UnityEngine;

namespace SkyRogueModTool {
  /// <summary>
  /// Mod-tool twin of Weapon; bulletPrefab is the pack's own bullet, loaded with the weapon.
  /// </summary>
  public class CustomWeapon : MonoBehaviour {
    public GameObject bulletPrefab;
    public bool isGun;
    public float rate;
    public float accuracy;
    public float reloadRate;
    public float reloadCooldown;
    public int clipSize;
    public int maxClipSize;
    public int ammo = -1;
    public Texture2D targetConeTexture;
    public Texture2D outerTargetConeTexture;
    public GameObject targetConePrefab;
    public GameObject outerTargetConePrefab;
  }
}
