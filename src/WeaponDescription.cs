/*
 * Gathers the stats of a group of identical weapons into one record. The constructor takes the
 * group's root transform and uses the first Weapon in its children, or else its first AeroDodge.
 * It copies fixed stats once via SetWeapon or SetSpecial, and UpdateData multiplies ammo counts by
 * the group's child count. UpdateData must be called again whenever the live ammo values should be
 * refreshed.
 */
using UnityEngine;

public class WeaponDescription
{
    // Edit these to combine all weapons from the respective group into one thing, and to update it at any time.
    public Transform weaponGroupRoot;
    public string shortName;

    public int clipSize;
    public int maxClipSize;
    public float reloadRate;
    public float reloadCooldown;
    public int ammo;
    public int range;
    public int sqrRange;
    public float speed;
    public float targetCone;
    public float rate;
    public float accuracy;
    public GameObject outerTargetConePrefab;
    public GameObject targetConePrefab;
    public GuidanceMethod guidanceMethod;
    public GuidanceAspect guidanceAspect;
    public Texture2D outerTargetConeTexture;
    public Texture2D targetConeTexture;
    public Mesh weaponMesh;
    public Mesh bulletMesh;
    public bool isValid = true;
    public float lockOnSpeed = 30f;
    public bool isGun;

    public int upgradeLevel = 1;
    public float recentMotionDriftMultiplier = 1.0f;

    /// <summary>
    /// The source component found in the group, and the child count used to scale clip size and
    /// ammo.
    /// </summary>
    Weapon waffe;
    Bullet kugel;
    AeroDodge special;
    int weaponCount;

    public WeaponDescription()
    {
    }

    public WeaponDescription(Transform weaponGroup)
    {
        if (weaponGroup == null)
        {
            // A null group, or a group with neither a Weapon nor an AeroDodge, leaves the record
            // marked invalid with no stats.
            isValid = false;
            return;
        }

        weaponGroupRoot = weaponGroup;
        weaponCount = weaponGroup.childCount;
        waffe = weaponGroup.GetComponentInChildren<Weapon>();
        special = weaponGroup.GetComponentInChildren<AeroDodge>();

        if (waffe != null)
        {
            SetWeapon(waffe);
            UpdateData();
        }
        else
        {
            if (special != null)
            {
                SetSpecial(special);
                UpdateData();
            }
            else
            {
                isValid = false;
            }
        }
    }

    /// <summary>
    /// True only for records built from a real group. The parameterless constructor leaves isValid
    /// true but weaponGroupRoot null.
    /// </summary>
    public bool isRuntime
    {
        get { return isValid && weaponGroupRoot != null; }
    }

    public bool isBomb
    {
        // A range of zero or less is treated as a bomb.
        get { return (range <= 0); }
    }

    public float reloadPercent
    {
        // The fraction of the reload that has passed. For example, reloadRate 2 and reloadCooldown
        // 0.5 give 0.75.
        get { return (reloadRate - reloadCooldown) / reloadRate; }
    }

    public void SetWeapon(Weapon waffe)
    {
        // Data
        WeaponData weaponData = waffe.GetWeaponData();

        if (weaponData == null)
        {
            // With no stored data on the weapon, a WeaponData is built from the weapon itself.
            weaponData = new WeaponData(waffe);
        }

        kugel = waffe.bulletPrefab.GetComponent<Bullet>();
        recentMotionDriftMultiplier = kugel.recentMotionDriftMultiplier;

        speed = weaponData.speed;
        range = weaponData.range;

        // The squared range is stored so callers can compare it with squared distances. For
        // example, range 40 gives 1600.
        sqrRange = range * range;
        targetCone = weaponData.targetCone;
        accuracy = weaponData.accuracy;
        isGun = waffe.isGun;

        // In case targetCone is never set in file, just multiply accuracy to get the cone. Not the best move.
        if (targetCone == 0)
        {
            // For example, accuracy 5 with no cone set gives a target cone of 10.
            targetCone = weaponData.accuracy * 2;
        }

        // Check for guided missile
        GuidedMissile guidedMissile = waffe.bulletPrefab.GetComponent<GuidedMissile>();

        // Lock-on speed and guidance are copied only from guided missiles. Other weapons keep
        // lockOnSpeed 30 and default guidance.
        if (guidedMissile != null)
        {
            lockOnSpeed = guidedMissile.lockOnSpeed;

            guidanceMethod = guidedMissile.guidance;
            guidanceAspect = guidedMissile.aspect;
        }

        reloadRate = weaponData.reloadRate;

        rate = weaponData.rate;

        targetConeTexture = waffe.targetConeTexture;
        outerTargetConeTexture = waffe.outerTargetConeTexture;
        targetConePrefab = waffe.targetConePrefab;
        outerTargetConePrefab = waffe.outerTargetConePrefab;

        Description desc = waffe.GetComponent<Description>();

        if (desc != null)
        {
            shortName = desc.shortName;
        }

        // Mesh stuff
        Transform graphicsTransformWeapon = waffe.transform.Find("graphics");

        // The weapon mesh is set only when a "graphics" child exists. Otherwise it stays null.
        if (graphicsTransformWeapon != null)
        {
            weaponMesh = graphicsTransformWeapon.GetComponent<MeshFilter>().sharedMesh;
        }

        MeshFilter bulletMeshFilter = waffe.bulletPrefab.transform.Find("graphics").GetComponent<MeshFilter>();

        if (bulletMeshFilter != null)
        {
            bulletMesh = bulletMeshFilter.sharedMesh;
        }

        // Upgrades
        WeaponUpgrader upgrader = waffe.GetComponent<WeaponUpgrader>();

        if (upgrader != null)
        {
            // Looked up under the upgrader's key, as purchases store it. Without an upgrader the level stays 1.
            upgradeLevel = upgrader.GetUpgradeLevel();
        }
    }

    public void SetSpecial(AeroDodge special)
    {
        // A special has no range, speed or cone of its own. Range stays 0, so isBomb reports true
        // for it.
        reloadRate = special.rate;
        shortName = special.GetComponent<Description>().shortName;

        // Mesh stuff
        MeshFilter bulletMeshFilter = special.transform.Find("graphics").GetComponent<MeshFilter>();

        if (bulletMeshFilter != null)
        {
            bulletMesh = bulletMeshFilter.sharedMesh;
        }
    }

    // For grouped weapons, update this data instead of accessing references.
    public void UpdateData()
    {
        if (waffe != null)
        {
            // Per-weapon values are scaled by the number of weapons in the group. For example, 2
            // launchers with a clip of 4 report a clip of 8. The reload cooldown is left unscaled.
            clipSize = waffe.clipSize * weaponCount;
            maxClipSize = waffe.maxClipSize * weaponCount;
            ammo = waffe.ammo * weaponCount;
            reloadCooldown = waffe.reloadCooldown;
        }
        else if (special != null)
        {
            // A special takes its counts as they are, without scaling.
            clipSize = special.ammo;
            maxClipSize = special.maxAmmo;
            ammo = special.ammo;
            reloadCooldown = special.reloadCooldown;
        }
    }
}
