// Engine (host side): loads a ScriptableObject asset as the Unity player does, and registers assets for Resources.Load.
using System;

namespace UnityEngine {
	public static partial class Engine {
		/// <summary>Creates the asset, lets <paramref name="setup"/> fill its serialized fields, then runs
		/// its Awake, as Unity does when an asset loads.</summary>
		public static T LoadAsset<T>(string name, Action<T> setup) where T : ScriptableObject {
			T asset = (T)CreateInstance(typeof(T));
			asset.name = name;
			if (setup != null) setup(asset);
			AwakeScriptable(asset);
			return asset;
		}

		/// <summary>Makes an asset loadable by Resources.Load under the path (no extension), as if it
		/// lay in a Resources folder of the build.</summary>
		public static void RegisterResource(string path, Object asset) {
			Resources.registered[path.Replace('\\', '/').Trim('/')] = asset;
		}
	}
}
