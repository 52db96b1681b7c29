// Stand-in for UnityEngine.Rigidbody and RigidbodyConstraints: a body integrated by Physics each fixed step.
namespace UnityEngine {
	public enum RigidbodyConstraints { None = 0 }

	public class Rigidbody : Component {
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		// Acceleration from the forces added since the last step.
		Vector3 m_Accel;

		void OnEnable() { Physics.s_Bodies.Add(this); }
		void OnDisable() { Physics.s_Bodies.Remove(this); }

		public void AddForce(Vector3 force) { m_Accel += force / mass; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }

		static Vector3 Freeze(Vector3 v, RigidbodyConstraints c, int first) {
			for (int i = 0; i < 3; i++)
				if (((int)c & (first << i)) != 0) v[i] = 0;
			return v;
		}

		/// Applies the added forces, gravity and drag to the velocities (Unity's drag: v *= 1 / (1 + drag * dt); at most 7 rad/s of spin).
		internal void Integrate(float dt) {
			Vector3 a = m_Accel;
			m_Accel = Vector3.zero;
			if (isKinematic) return;
			if (useGravity) a += Physics.gravity;
			velocity = Freeze((velocity + a * dt) / (1 + drag * dt), constraints, 2);
			angularVelocity = Vector3.ClampMagnitude(Freeze(angularVelocity / (1 + angularDrag * dt), constraints, 16), 7);
		}

		internal void Move(float dt) {
			if (isKinematic) return;
			Transform t = transform;
			t.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation;
		}
	}
}
