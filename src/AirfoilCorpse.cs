/*
 * Turns a downed aircraft into a falling wreck. AddCorpse attaches the component, and its Start
 * switches the body to falling physics, strips the AI, upgrader and fighter components, and spawns
 * effects through AddFX. While the wreck lasts it keeps calling Roll and CutEngines on the
 * Airfoil. It blows up once it drops below y 0 or hits something that is not a bullet.
 */
using UnityEngine;

public static class ExtensionMethods {
	public static void AddFX(this DeathFXSettings settings, Transform transform) {
		GameObject host = transform.gameObject;
		Object.Instantiate (settings.boomPrefab, transform.position, transform.rotation);
		if (settings.trailPrefab != null) {
			GameObject trail = Object.Instantiate (settings.trailPrefab, transform.position, transform.rotation);
			trail.transform.SetParent (transform);
		}

		// Each optional pass adds its own BoomSpawner and starts it at once; booms stay in world
		// space, while trails are parented so they follow the wreck.
		if (settings.extraBooms > 0) {
			MeshFilter mesh = transform.GetComponentInChildren<MeshFilter> ();
			if (mesh) {
				BoomSpawner spawner = host.AddComponent<BoomSpawner> ();
				spawner.prefab = settings.boomPrefab;
				spawner.sourceMesh = mesh.sharedMesh;
				spawner.attachBooms = false;
				spawner.OnKill ();
			}
		}

		if (settings.extraTrails > 0) {
			MeshFilter mesh = transform.GetComponentInChildren<MeshFilter> ();
			if (mesh) {
				BoomSpawner spawner = host.AddComponent<BoomSpawner> ();
				spawner.prefab = settings.trailPrefab;
				spawner.sourceMesh = mesh.sharedMesh;
				spawner.attachBooms = true;
				spawner.OnKill ();
			}
		}

	}
}

public class AirfoilCorpse : MonoBehaviour {
	
	public DeathFXSettings deathFX;

	Airfoil airfoil;
	Rigidbody rigidbody;

	public static void AddCorpse(GameObject host, DeathFXSettings deathFX) {
		AirfoilCorpse corpse = host.AddComponent<AirfoilCorpse> ();
		corpse.deathFX = deathFX;
	}

	void Start()
	{	
		airfoil = GetComponent<Airfoil> ();
		rigidbody = GetComponent<Rigidbody>();
		// With a MeshCollider the body stays kinematic and FixedUpdate moves it by hand; otherwise
		// Unity gravity drives it with all constraints released.
		if (GetComponent<MeshCollider> () != null) {
			rigidbody.isKinematic = true;
		} else {
			rigidbody.useGravity = true;
			rigidbody.isKinematic = false;
			rigidbody.constraints = RigidbodyConstraints.None;
		}

		AIFlyer ai = GetComponent<AIFlyer> ();
		if (ai != null) Destroy (ai);

		AeroUpgrader upgrader = GetComponent<AeroUpgrader> ();
		if (upgrader != null) Destroy (upgrader);
		Fighter fighter = GetComponent<Fighter> ();
		if (fighter != null) Destroy (fighter);

		deathFX.AddFX (transform);

	}
	
	void Update()
	{
		airfoil.Roll (1f);
		airfoil.CutEngines ();
		if (transform.position.y < 0) {
			KillCorpse ();
		}
	}
	
	void FixedUpdate() {
		if (rigidbody.isKinematic) {
			// This is a constant speed, not an acceleration: with gravity -9.81 and a 0.02 s step
			// the wreck moves about 0.98 units down per step.
			transform.Translate (Physics.gravity * 5 * Time.fixedDeltaTime, Space.World);
		} else {
			rigidbody.drag = 0.1f;
		}

	}
	
	void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.CompareTag ("Bullet"))
			return;

		Destroyable d = collision.gameObject.GetComponent<Destroyable> ();
		if (d != null && d.dontHurtCollidingVehicles) return;

		KillCorpse ();
	}

	private void KillCorpse() {

		deathFX.boomPrefab.Spawn (transform.position, Quaternion.identity);
		// Destroy takes effect at the end of the frame, so the child trails can still be found
		// here and told to fade out.
		Destroy (gameObject);

		var trails = GetComponentsInChildren<ParticleAutodestruct> ();
		foreach (var trail in trails) {
			trail.DestroyGracefully ();
		}
	}
}
