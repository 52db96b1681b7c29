// Stand-in for UnityEngine.Collision, RaycastHit and LayerMask.
using System.Collections.Generic;

namespace UnityEngine {
	/// What a body touched, as seen from the receiving side.
	public class Collision {
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct RaycastHit {
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
	}

	/// A set of layers as a bit mask. Unity's built-in layer names are known; any other name gets the next free index from 8 on.
	public struct LayerMask {
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		public static int NameToLayer(string name) {
			if (!s_Layers.TryGetValue(name, out int layer)) {
				layer = 8;
				while (s_Layers.ContainsValue(layer)) layer++;
				if (layer > 31) return -1;
				s_Layers[name] = layer;
			}
			return layer;
		}
		public static int GetMask(params string[] names) {
			int mask = 0;
			foreach (string n in names) {
				int l = NameToLayer(n);
				if (l >= 0) mask |= 1 << l;
			}
			return mask;
		}
	}
}
