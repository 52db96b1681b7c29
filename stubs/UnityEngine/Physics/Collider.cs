// Stand-in for UnityEngine.Collider, SphereCollider, MeshCollider: each collider is its world-space bounding box.
using System;

namespace UnityEngine {
	public abstract class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		internal int id;
		static int s_NextId;

		protected void OnEnable() { id = ++s_NextId; Physics.s_Colliders.Add(this); }
		protected void OnDisable() { Physics.s_Colliders.Remove(this); }

		/// The world axis-aligned box around the collider's shape.
		public abstract Bounds bounds { get; }

		/// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal bool active => this != null && enabled && gameObject.activeInHierarchy;

		/// World bounds of a local box (center, size) under the transform's rotation and scale.
		protected Bounds WorldBox(Vector3 center, Vector3 size) {
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 s = Vector3.Scale(t.lossyScale, size * 0.5f), e = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				Vector3 axis = Vector3.zero;
				axis[i] = s[i];
				axis = r * axis;
				e += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
			}
			return new Bounds(t.TransformPoint(center), e * 2);
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
			}
		}
	}

	public class MeshCollider : Collider {
		/// When unset, the MeshFilter's mesh is used, as Unity does when the collider is added.
		public Mesh sharedMesh { get; set; }
		public override Bounds bounds {
			get {
				Mesh m = sharedMesh;
				if (m == null) {
					MeshFilter f = GetComponent<MeshFilter>();
					if (f != null) m = f.sharedMesh;
				}
				Bounds b = m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
				return WorldBox(b.center, b.size);
			}
		}
	}
}
