// Engine (host side): loads a ScriptableObject asset as the Unity player does.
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
	}
}
