// Stand-in for UnityEngine.Renderer, MeshRenderer, TrailRenderer and LineRenderer: materials, world bounds and visibility, nothing is drawn.
namespace UnityEngine {
	public class Renderer : Component {
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		/// <summary>Reading it gives this renderer its own copy of the shared material, as Unity does.</summary>
		public Material material {
			get { return m_Materials.Length == 0 ? null : m_Materials[0] = Own(m_Materials[0]); }
			set { sharedMaterial = value; }
		}

		Material Own(Material m) {
			if (m == null || ReferenceEquals(m.owner, this)) return m;
			return new Material(m) { name = m.name + " (Instance)", owner = this };
		}

		/// <summary>The world-space box around the local bounds, from the MeshFilter's mesh beside it.</summary>
		public Bounds bounds {
			get {
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds();
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
				Vector3 e = local.extents;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}

		/// <summary>True when enabled, active and inside the view of some enabled camera.</summary>
		public bool isVisible {
			get {
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Bounds b = bounds;
				foreach (Camera c in Camera.allCameras) if (c.Sees(b)) return true;
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer {
		Vector3[] positions = { Vector3.zero, new Vector3(0, 0, 1) };

		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;

		public void SetPosition(int index, Vector3 position) {
			if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			positions[index] = position;
		}

		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}
}
