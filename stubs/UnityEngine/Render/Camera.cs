// Stand-in for UnityEngine.Camera: real perspective/orthographic projection from the transform onto the screen; nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		static readonly List<Camera> enabledCameras = new List<Camera>();

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float depth { get; set; }

		void OnEnable() { if (!enabledCameras.Contains(this)) enabledCameras.Add(this); }
		void OnDisable() { enabledCameras.Remove(this); }

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (Camera c in enabledCameras) if (c != null && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>The enabled cameras, lowest depth first.</summary>
		public static Camera[] allCameras {
			get {
				List<Camera> l = enabledCameras.FindAll(c => c != null);
				l.Sort((a, b) => a.depth.CompareTo(b.depth));
				return l.ToArray();
			}
		}

		/// <summary>This camera's part of the screen in pixels.</summary>
		public Rect pixelRect {
			get {
				float sw = Screen.width, sh = Screen.height;
				Rect r = rect;
				float x0 = Mathf.Clamp01(r.xMin), y0 = Mathf.Clamp01(r.yMin), x1 = Mathf.Clamp01(r.xMax), y1 = Mathf.Clamp01(r.yMax);
				return new Rect(x0 * sw, y0 * sh, (x1 - x0) * sw, (y1 - y0) * sh);
			}
		}
		public float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; } }

		// Camera space: x right, y up, z forward from the camera's position and rotation (scale ignored).
		Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

		/// <summary>Half extents of the view at distance 1 (perspective) or in world units (orthographic).</summary>
		Vector2 HalfView() {
			float hy = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(hy * aspect, hy);
		}

		/// <summary>x and y from 0 to 1 across this camera's view, z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 p = ToCamera(position);
			Vector2 half = HalfView();
			float d = orthographic ? 1f : p.z;
			return new Vector3(0.5f + p.x / (d * half.x) * 0.5f, 0.5f + p.y / (d * half.y) * 0.5f, p.z);
		}

		/// <summary>Whether a world box is at least partly inside the view volume (no corner set lies wholly outside one plane).</summary>
		internal bool Sees(Bounds b) {
			Vector3[] c = new Vector3[8];
			for (int i = 0; i < 8; i++)
				c[i] = ToCamera(b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
			Vector2 half = HalfView();
			Func<Vector3, bool>[] outside = {
				p => p.z < nearClipPlane, p => p.z > farClipPlane,
				p => p.x < -half.x * (orthographic ? 1 : p.z), p => p.x > half.x * (orthographic ? 1 : p.z),
				p => p.y < -half.y * (orthographic ? 1 : p.z), p => p.y > half.y * (orthographic ? 1 : p.z),
			};
			foreach (var o in outside) if (Array.TrueForAll(c, p => o(p))) return false;
			return true;
		}
	}
}
