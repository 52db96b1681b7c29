/*
 * Turns a bullet's death into a blast. When the host Bullet broadcasts OnKill, it spawns a
 * short-lived kinematic trigger sphere that carries its own Bullet, with this damage and the
 * host's owner and team.
 */
using UnityEngine;

public class BulletAOE : MonoBehaviour {


    public int damage;
    public float radius;

    Bullet hostBullet;

	void Awake ()
    {
        hostBullet = GetComponent<Bullet>();
	}


    void OnKill()
    {
        OnBulletBoom();
    }

    void OnBulletBoom()
    {
        CreateAOE();
    }

    GameObject CreateAOE()
    {
        GameObject aoeObj = new GameObject();
        aoeObj.name = "AOE";

        // The sphere comes first: Bullet.Awake reads the collider.
        SphereCollider collider = aoeObj.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        collider.radius = radius;

        // AddComponent runs Awake at once, but Start runs later, so the values set below still
        // reach the blast's DamageEvent.
        Bullet aoe = aoeObj.AddComponent<Bullet>();
        aoe.damage = damage;
        aoe.aoe = true;
        // Penetrating keeps the blast from dying on its first contact, and aoe makes it damage
        // each object inside once.
        aoe.penetrates = true;
        aoe.owner = hostBullet.owner;
        aoe.team = hostBullet.team;

        Rigidbody r = aoeObj.AddComponent<Rigidbody>();
        r.isKinematic = true;

        aoeObj.transform.position = transform.position;
        aoeObj.transform.rotation = transform.rotation;
        // The blast lasts a few physics steps, not the bullet's range-based lifetime.
        Destroy(aoeObj, 0.1f);

        return aoeObj;
    }
}
