// Stand-in for UnityEngine.Physics: gravity, casts against collider bounds, and the fixed step that moves bodies and raises trigger/collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		internal static readonly List<Collider> s_Colliders = new List<Collider>();
		internal static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
		// Overlapping pairs of the last step (lower id first) and whether each is a trigger pair.
		static Dictionary<(Collider, Collider), bool> s_Pairs = new Dictionary<(Collider, Collider), bool>();

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init() {
			Engine.FixedStepped += Step;
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Cast(ray, radius, maxDistance, layerMask, out hitInfo);
		}
		public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Cast(ray, radius, maxDistance, layerMask, out _);
		}

		/// Nearest collider whose bounds, grown by radius, the ray enters within maxDistance; colliders around the origin are skipped, as in Unity.
		static bool Cast(Ray ray, float radius, float maxDistance, int layerMask, out RaycastHit hit) {
			hit = new RaycastHit();
			float best = maxDistance;
			foreach (Collider c in s_Colliders.ToArray()) {
				if (!c.active || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				b.Expand(radius * 2);
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > best) continue;
				best = d;
				Vector3 p = ray.GetPoint(d), n = Vector3.zero;
				int axis = 0;
				for (int i = 1; i < 3; i++)
					if (Math.Abs((p[i] - b.center[i]) / b.extents[i]) > Math.Abs((p[axis] - b.center[axis]) / b.extents[axis])) axis = i;
				n[axis] = p[axis] >= b.center[axis] ? 1 : -1;
				hit = new RaycastHit { point = p - n * radius, distance = d, collider = c };
			}
			return hit.collider != null;
		}

		static void Step() {
			float dt = Time.fixedDeltaTime;
			Rigidbody[] bodies = s_Bodies.ToArray();
			foreach (Rigidbody rb in bodies)
				if (rb != null) rb.Integrate(dt);
			// Bodies stop moving into the solids they touched last step.
			foreach (var kv in s_Pairs) {
				Collider a = kv.Key.Item1, b = kv.Key.Item2;
				if (kv.Value || !a.active || !b.active) continue;
				Vector3 n = Normal(a.bounds, b.bounds);
				Stop(a.attachedRigidbody, n);
				Stop(b.attachedRigidbody, -n);
			}
			foreach (Rigidbody rb in bodies)
				if (rb != null) rb.Move(dt);
			Detect();
		}

		static void Stop(Rigidbody rb, Vector3 n) {
			if (rb == null || rb.isKinematic) return;
			float d = Vector3.Dot(rb.velocity, n);
			if (d < 0) rb.velocity -= n * d;
		}

		/// Axis of least overlap, pointing from b towards a.
		static Vector3 Normal(Bounds a, Bounds b) {
			int axis = 0;
			float least = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				float o = Math.Min(a.max[i], b.max[i]) - Math.Max(a.min[i], b.min[i]);
				if (o < least) { least = o; axis = i; }
			}
			Vector3 n = Vector3.zero;
			n[axis] = a.center[axis] >= b.center[axis] ? 1 : -1;
			return n;
		}

		static void Detect() {
			var live = new List<Collider>();
			foreach (Collider c in s_Colliders)
				if (c.active) live.Add(c);
			var bounds = new Bounds[live.Count];
			var bodies = new Rigidbody[live.Count];
			for (int i = 0; i < live.Count; i++) { bounds[i] = live[i].bounds; bodies[i] = live[i].attachedRigidbody; }
			var pairs = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++) {
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ra == rb || !bounds[i].Intersects(bounds[j])) continue;
					bool trigger = live[i].isTrigger || live[j].isTrigger;
					// Unity: triggers need a body on either side; collisions a non-kinematic one.
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					pairs[live[i].id < live[j].id ? (live[i], live[j]) : (live[j], live[i])] = trigger;
				}
			var old = s_Pairs;
			s_Pairs = pairs;
			foreach (var kv in pairs) {
				string phase = old.TryGetValue(kv.Key, out bool was) && was == kv.Value ? "Stay" : "Enter";
				Raise(kv.Key.Item1, kv.Key.Item2, kv.Value, phase);
			}
			foreach (var kv in old)
				if (!pairs.ContainsKey(kv.Key) && kv.Key.Item1 != null && kv.Key.Item2 != null)
					Raise(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
		}

		static void Raise(Collider a, Collider b, bool trigger, string phase) {
			if (trigger) {
				Send(a, "OnTrigger" + phase, b);
				Send(b, "OnTrigger" + phase, a);
				return;
			}
			Send(a, "OnCollision" + phase, new Collision { collider = b });
			Send(b, "OnCollision" + phase, new Collision { collider = a });
		}

		/// To the collider's object, and to its body's object when that is another one.
		static void Send(Collider c, string message, object arg) {
			if (c == null) return;
			GameObject go = c.gameObject;
			Rigidbody rb = c.attachedRigidbody;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
