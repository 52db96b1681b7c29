/*
 * Moves a projectile and resolves its hits. Start launches it as a dropped bomb, an instant shot
 * or a delayed-ignition rocket, schedules its range-based death and builds the single DamageEvent
 * it hands to whatever it hits. Trigger and collision callbacks send OnDamage to the target and
 * OnKill to this object. Because OnKill is a message, it reaches every component here, so
 * BulletAOE reacts to the same death. OnKill spawns the boom prefab, detaches trails and destroys
 * the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bullet : MonoBehaviour {

    public GameObject owner;

    public GameObject boomPrefab;
    public int damage = 100;
    public int team;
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

    bool hasSplit;
    bool hasHit;
    Vector3 oldPosition = Vector3.zero;

    DestroyTimer destroyer;

    float travelled;

    /// <summary>
    /// Bombs get only a horizontal scatter push in Start instead of thrust.
    /// </summary>
    public bool isBomb { get { return actualSpeed == 0 && rigidbody.useGravity; } }

    float actualSpeed;

    bool engineActive;

    float accelerationTime;

    float maxVelocity;

    /// <summary>
    /// Converts range into a lifetime in Start: lifetime = range / (|speed| * 0.02).
    /// </summary>
    float speedRangeRatio = 0.02f;

    DamageEvent damageEvent;

    /// <summary>
    /// Created in Start for aoe or penetrating bullets and filled for aoe ones, so each object is
    /// hit once.
    /// </summary>
    List<GameObject> alreadyHit;
    /// <summary>
    /// Set when a separate blast deals the damage, so trigger hits skip direct damage.
    /// </summary>
    bool hasAoEBoom;

    Transform trailRoot;

    new Rigidbody rigidbody;
    new Collider collider;

    float sphereCastRadius = 1f;

    void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        collider = GetComponent<Collider>();
        sphereCastRadius = collider.bounds.extents.x * 2f;
        actualSpeed = speed;
    }

	void Start ()
    {
        boomPrefab.CreatePool();

        if (multiplyDriftByRecentMotion)
        {
            // Needs an owner with an Airfoil; drift scales with its recentMotion times the
            // multiplier.
            drift *= owner.GetComponent<Airfoil>().recentMotion * recentMotionDriftMultiplier;
        }

        TrailRenderer tr = GetComponentInChildren<TrailRenderer>();
        if (tr != null)
        {
            trailRoot = tr.transform;
        }

        if (rigidbody != null)
        {
            if (isBomb)
            {
                Vector3 v = Random.insideUnitSphere * drift;

                if (owner != null)
                {
                    v = owner.transform.TransformDirection(v);
                }

                // The vertical part is dropped, so the random push only scatters the bomb sideways
                // in the owner's frame.
                v.y = 0;

                rigidbody.AddForce(v);
            }
            else
            {
                if (ignitionDelay <= 0)
                {
                    Ignition();
                }
                else
                {
                    // Release kick before ignition: ignitionDelay 0.5 gives 500 along the bullet's
                    // down axis and a random sideways push between -250 and 250; shorter delays
                    // kick harder.
                    float thrustRatio = 250f * (1.0f / ignitionDelay);

                    rigidbody.AddForce(transform.up * -thrustRatio);
                    rigidbody.AddForce(transform.right * thrustRatio * (Random.value - 0.5f));

                    if (releaseSound != null)
                    {
                        GetComponent<AudioSource>().PlayOneShot(releaseSound);
                    }

                    if (trailRoot != null)
                    {
                        // The trail stays hidden until Ignition turns it back on.
                        trailRoot.gameObject.SetActive(false);
                    }
                    Invoke("Ignition", ignitionDelay);
                }
            }

        }

        destroyer = GetComponent<DestroyTimer>();
        oldPosition = transform.position;

        GuidedMissile guidedMissile = GetComponent<GuidedMissile>();

        if (range > 0)
        {
            // Range 1000 and speed 100 give 1000 / (100 * 0.02) = 500 seconds before OnKill; a
            // guided missile gets 625.
            float r = range / (Mathf.Abs(speed) * speedRangeRatio);

            if (guidedMissile != null)
            {
                r *= 1.25f;
            }

            Invoke("OnKill", r);
        }

        damageEvent = new DamageEvent();
        damageEvent.damage = damage;
        damageEvent.owner = owner;
        damageEvent.team = team;
        damageEvent.bullet = gameObject;

        if (aoe || penetrates)
        {
            alreadyHit = new List<GameObject>();
        }

        if (aoe && boomPrefab != null)
        {
            GameObject boom = boomPrefab.Spawn(transform.position, transform.rotation);
            // An aoe bullet bursts at once and destroys itself after the burst's particle
            // duration.
            Invoke("Recycle", boom.GetComponent<ParticleSystem>().duration);
        }

        if ((boomPrefab != null && boomPrefab.GetComponent<Bullet>() != null) || GetComponent<BulletAOE>() != null)
        {
            hasAoEBoom = true;
            
        }

        // The collider, or delayedTrigger if assigned, stays off for triggerDelay seconds, so no
        // hits register until EnableTrigger runs.
        if (triggerDelay > 0)
        {
            if (delayedTrigger != null)
            {
                delayedTrigger.enabled = false;
            }
            else
            {
                GetComponent<Collider>().enabled = false;
            }

            Invoke("EnableTrigger", triggerDelay);
        }
    }

    void EnableTrigger()
    {
        if (delayedTrigger != null)
        {
            delayedTrigger.enabled = true;
        }
        else
        {
            GetComponent<Collider>().enabled = true;
        }
    }

    void Ignition()
    {
        if (trailRoot != null)
        {
            trailRoot.gameObject.SetActive(true);
        }

        accelerationTime = accelerationDelay;

        // With no acceleration delay, the forward push is applied once here; otherwise FixedUpdate
        // ramps it in.
        if (accelerationDelay <= 0)
        {
            rigidbody.AddForce(transform.forward * actualSpeed);
        }

        rigidbody.AddForce(Random.insideUnitSphere * drift);
        
        engineActive = true;

        AudioSource noise = GetComponent<AudioSource>();

        if (noise != null)
        {
            if (!noise.isPlaying)
            {
                noise.Play();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Trigger colliders are ignored; only solid ones count as hits.
        if (other.isTrigger == false)
        {
            hasHit = true;

            if (hasAoEBoom == false)
            {
                other.gameObject.SendMessage("OnDamage", damageEvent, SendMessageOptions.DontRequireReceiver);
            }

            if (penetrates == false)
            {
                // Broadcast so that every component on the bullet, including BulletAOE, handles
                // the death.
                gameObject.SendMessage("OnKill");
            }

            if (aoe)
            {
                alreadyHit.Add(other.gameObject);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Passes each overlapping object not yet in alreadyHit to OnTriggerEnter, so an aoe
        // trigger damages it once even without a fresh enter event.
        if (aoe && other.isTrigger == false && alreadyHit.Contains(other.gameObject) == false)
        {
            Debug.Log("AoE Bullet hit " + other.gameObject.name);
            OnTriggerEnter(other);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.isTrigger == false)
        {
            // Solid collisions always deal direct damage and end the bullet, even when penetrates
            // or a blast is set.
            collision.gameObject.SendMessage("OnDamage", damageEvent, SendMessageOptions.DontRequireReceiver);
            gameObject.SendMessage("OnKill");
        }
    }

    void Boom()
    {
        if (boomPrefab != null)
        {
            GameObject boom = boomPrefab.Spawn(transform.position, transform.rotation);

            Bullet boomBullet = boom.GetComponent<Bullet>();

            // A boom that is itself a Bullet inherits this bullet's owner, team and damage.
            if (boomBullet != null)
            {
                boomBullet.owner = owner;
                boomBullet.team = team;
                boomBullet.damage = damage;
            }
        }
    }

    void OnKill()
    {
        SendMessage("OnLostTarget", SendMessageOptions.DontRequireReceiver);

        if (onlyBoomOnHit == false || hasHit)
        {
            Boom();
        }

        TrailRenderer[] trails = transform.GetComponentsInChildren<TrailRenderer>();

        for (int i = 0; i < trails.Length; i++)
        {
            // Trails are unparented and destroyed three seconds later, so their streak outlives
            // the bullet.
            trails[i].transform.parent = null;

            Destroy(trails[i].gameObject, 3);
        }

        Recycle();
    }

    void Recycle()
    {
        Destroy(gameObject);
    }

    void FixedUpdate()
    {
        if (continuousForce && engineActive)
        {
            // The current speed is kept while the direction is forced to the bullet's forward axis
            // plus random drift.
            float m = rigidbody.velocity.magnitude;

            if (accelerationDelay > 0 && accelerationTime > 0)
            {
                accelerationTime -= Time.fixedDeltaTime;

                // During the ramp, actualSpeed 100 with accelerationDelay 2 adds 50 *
                // fixedDeltaTime of forward force each step for 2 seconds.
                float thrustRatio = actualSpeed / accelerationDelay;

                rigidbody.AddForce(transform.forward * thrustRatio * Time.fixedDeltaTime);
            }

            Vector3 newVelocity = transform.forward * m + (Random.insideUnitSphere * drift); // apply drift

            if (rigidbody.useGravity)
            {
                newVelocity.y = rigidbody.velocity.y;
            }

            rigidbody.velocity = newVelocity;
        }
    }

    public void ApplyUpgrade(WeaponData upgrade)
    {
        // Must run before Start, which copies damage into the DamageEvent and turns range and
        // speed into the lifetime.
        damage += upgrade.damage;
        speed += upgrade.speed;
        range += upgrade.range;

        Weapon wep = GetComponent<Weapon>();
        if (wep != null)
        {
            wep.maxClipSize += upgrade.mirvCount;
        }

        GuidedMissile missile = GetComponent<GuidedMissile>();
        if (missile != null)
        {
            missile.targettingCone += upgrade.targetCone;
        }
    }

    public void SetImpactPoint(Vector3 pos)
    {
        // damageEvent exists only after Start has run.
        damageEvent.impactPoint = pos;
    }
}
