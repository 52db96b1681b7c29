// Transform: the hierarchy and its math (local and world position, rotation and scale), as in Unity.
// RectTransform keeps the UI layout values as data.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos = Vector3.zero;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;

		protected Transform() { }

		// ---- local ----
		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = Normalize(value); } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles {
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		static Quaternion Normalize(Quaternion q) {
			float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (m < 1e-12f) return Quaternion.identity;
			if (Mathf.Abs(m - 1f) < 1e-6f) return q;
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		// ---- world ----
		public Vector3 position {
			get { return parentRef is null ? localPos : parentRef.TransformPoint(localPos); }
			set { localPos = parentRef is null ? value : parentRef.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentRef is null ? localRot : parentRef.rotation * localRot; }
			set { localRot = Normalize(parentRef is null ? value : Quaternion.Inverse(parentRef.rotation) * value); }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		/// <summary>
		/// The scales are multiplied axis by axis and rotation is ignored. Unity derives lossyScale
		/// from the world rotation-and-scale matrix, so the two differ for a rotated child under a
		/// non-uniformly scaled parent.
		/// </summary>
		public Vector3 lossyScale {
			get { return parentRef is null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}
		public Vector3 right {
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}
		public Vector3 up {
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 m = Matrix4x4.TRS(localPos, localRot, localScl);
				return parentRef is null ? m : parentRef.localToWorldMatrix * m;
			}
		}

		// ---- space conversions ----
		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = localRot * Vector3.Scale(localScl, p) + localPos;
			return parentRef is null ? v : parentRef.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (parentRef is not null) p = parentRef.InverseTransformPoint(p);
			return DivideScale(Quaternion.Inverse(localRot) * (p - localPos), localScl);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		static Vector3 DivideScale(Vector3 v, Vector3 s) {
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		// ---- movement ----
		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) {
			if (relativeTo == Space.World) position += translation;
			else position += TransformDirection(translation);
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulers, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRot * q;
			else { Quaternion r = rotation; rotation = r * (Quaternion.Inverse(r) * q * r); }
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			Vector3 worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
			rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 f = worldPosition - position;
			if (f.sqrMagnitude < 1e-10f) return;
			rotation = Quaternion.LookRotation(f, worldUp);
		}

		// ---- hierarchy ----
		public Transform parent {
			get { return parentRef; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, null) || p.destroyed) p = null;
			if (ReferenceEquals(p, parentRef)) return;
			for (Transform t = p; t is not null; t = t.parentRef) {
				if (ReferenceEquals(t, this)) {
					Debug.LogError("Can't set the parent of '" + name + "' to one of its own children.");
					return;
				}
			}
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			Engine.Reparent(this, p);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				localScl = p is null ? ws : DivideScale(ws, p.lossyScale);
			}
			Engine.ActivationChanged(gameObjectRef);
		}

		public Transform root {
			get { Transform t = this; while (t.parentRef is not null) t = t.parentRef; return t; }
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) {
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}
		public void DetachChildren() {
			foreach (Transform c in children.ToArray()) c.SetParent(null, true);
		}

		/// <summary>A child by name, or a path "a/b/c" of child names (inactive children too).</summary>
		public Transform Find(string n) {
			if (n == null) return null;
			Transform t = this;
			foreach (string part in n.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children) if (!c.destroyed && c.gameObjectRef.name == part) { next = c; break; }
				if (next is null) return null;
				t = next;
			}
			return t;
		}

		public int GetSiblingIndex() {
			if (parentRef is not null) return Engine.IndexOfRef(parentRef.children, this);
			return Engine.RootIndex(this);
		}

		public IEnumerator GetEnumerator() { return new ChildEnumerator(this); }

		sealed class ChildEnumerator : IEnumerator {
			readonly Transform outer;
			int index = -1;
			public ChildEnumerator(Transform t) { outer = t; }
			public object Current { get { return outer.children[index]; } }
			public bool MoveNext() { return ++index < outer.children.Count; }
			public void Reset() { index = -1; }
		}
	}

	public sealed class RectTransform : Transform {
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		/// <summary>
		/// With no anchors here, this is just localPosition's x and y. Unity measures
		/// anchoredPosition from the anchors' reference point, so the two agree only when the
		/// anchors sit at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return new Vector2(localPos.x, localPos.y); }
			set { localPos = new Vector3(value.x, value.y, localPos.z); }
		}
		/// <summary>The rectangle in local space: sizeDelta around the pivot.</summary>
		public Rect rect {
			// The size is sizeDelta alone. In Unity the rect's size is sizeDelta plus the parent's
			// size times the anchor spread, which matches this only when the anchors coincide.
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}
	}
}
