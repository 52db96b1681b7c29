// Stand-in for UnityEngine.Vector4: a 4D vector (tangents, shader vectors).
using System;

namespace UnityEngine {
	[Serializable]
	public struct Vector4 {
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public override string ToString() { return Mathf.Format("F1", x, y, z, w); }
	}
}
