/*
 * Draws a beam from the firing object, held as its child, out to the first thing a sphere cast
 * hits or to the bullet's full range. The hit test runs once at Start when oneHit is set,
 * otherwise on every physics step. The object destroys itself after duration, and the beam can
 * fade its alpha over that time.
 */
using UnityEngine;

[RequireComponent(typeof(Bullet))]
public class LaserBullet : MonoBehaviour {

	public bool oneHit;
	public float duration = 1f;
	public float beamRadius = 0.5f;
	
	public bool fadeOut;
	public Color beamColor;
	
	private LineRenderer beamLine;
	private Bullet bullet;
	private float fireTime;
	private float totalDamage;
	
	private void Start () {
		bullet = GetComponent<Bullet>();
		beamLine = GetComponentInChildren<LineRenderer>();
		
		// Parenting to the owner makes the beam follow the shooter while it lasts.
		transform.parent = bullet.owner.transform;
		
		totalDamage = bullet.damage;
		
		Vector3 rangeVector = Vector3.forward * bullet.range;
		
		beamLine.SetPosition(0, Vector3.zero);
		beamLine.SetPosition(1, rangeVector);
		beamLine.SetColors(beamColor, beamColor);
		
		if(oneHit) {
			HitScan ();
		}
		fireTime = Time.time;
		Destroy(gameObject, duration);
	}
	
	void Update () {
		if(fadeOut) {
			// p runs from 0 to 1 over the lifetime; with duration 1, at 0.25 s the alpha is 0.75.
			float p = (Time.time - fireTime) / duration;
			float invP = 1f - p;
			Color fadeColor = beamColor;
			fadeColor.a = invP;
			beamLine.SetColors(fadeColor, fadeColor);
		}
	}
	
	private void FixedUpdate () {
		if(!oneHit) {
			HitScan ();
		}
	}
	
	private void HitScan () {
		Ray ray = new Ray(transform.position, transform.forward);
		RaycastHit hitInfo;
		
		if(Physics.SphereCast(ray, beamRadius, out hitInfo, bullet.range)) {
			bullet.SetImpactPoint(hitInfo.point);
			// The hit is delivered through the same OnTriggerEnter message that components on this
			// object receive for collider contacts.
			SendMessage("OnTriggerEnter", hitInfo.collider);
			
			// The beam is cut short at the hit distance.
			Vector3 lengthVector = Vector3.forward * hitInfo.distance;
			beamLine.SetPosition(1, lengthVector);
		} else {
			// A miss gives the beam its full range again.
			beamLine.SetPosition(1, Vector3.forward * bullet.range);
		}
	}
}
