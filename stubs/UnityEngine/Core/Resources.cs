// Resources: the files under the game's Resources folder (<app base>/Resources): a .png becomes a
// Texture2D, any other file a TextAsset; paths are given without extension. A loaded file is the
// same object on every call.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> fileCache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		/// <summary>Assets the host registered (Engine.RegisterResource), by path; found before files.</summary>
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		static string Normalize(string p) { return (p ?? "").Replace('\\', '/').Trim('/'); }
		static string LastPart(string p) { int i = p.LastIndexOf('/'); return i < 0 ? p : p.Substring(i + 1); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance) {
			if (string.IsNullOrEmpty(path)) return null;
			if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
			path = Normalize(path);
			Object asset;
			if (registered.TryGetValue(path, out asset) && Object.IsAlive(asset) && Matches(asset, systemTypeInstance)) return Unwrap(asset, systemTypeInstance);
			string dir = Path.GetDirectoryName(Path.Combine(folder, path));
			if (dir == null || !Directory.Exists(dir)) return null;
			string stem = LastPart(path);
			foreach (string file in Directory.GetFiles(dir)) {
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase)) continue;
				if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				Object o = LoadFile(file);
				if (o != null && Matches(o, systemTypeInstance)) return Unwrap(o, systemTypeInstance);
			}
			return null;
		}

		static bool Matches(Object o, Type t) {
			if (t.IsInstanceOfType(o)) return true;
			GameObject go = o as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(t) && go.GetComponent(t) != null;
		}
		static Object Unwrap(Object o, Type t) {
			if (t.IsInstanceOfType(o)) return o;
			return ((GameObject)o).GetComponent(t);
		}

		static Object LoadFile(string file) {
			string full = Path.GetFullPath(file);
			Object o;
			if (fileCache.TryGetValue(full, out o) && Object.IsAlive(o)) return o;
			string name = Path.GetFileNameWithoutExtension(file);
			byte[] bytes = File.ReadAllBytes(file);
			if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)) {
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				tex.name = name;
				o = tex;
			} else {
				o = new TextAsset(bytes) { name = name };
			}
			fileCache[full] = o;
			return o;
		}

		/// <summary>Every loaded object of the type, inactive ones and assets included.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object {
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindObjects(typeof(T), true)) list.Add((T)o);
			return list.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			Object[] all = LoadAll(path, typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < r.Length; i++) r[i] = (T)all[i];
			return r;
		}
		/// <summary>Everything under the folder (registered assets, then files, recursively).</summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance) {
			if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
			path = Normalize(path);
			List<Object> list = new List<Object>();
			foreach (KeyValuePair<string, Object> entry in registered) {
				if (entry.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase) && Object.IsAlive(entry.Value) && Matches(entry.Value, systemTypeInstance)) list.Add(Unwrap(entry.Value, systemTypeInstance));
			}
			string dir = Path.Combine(folder, path);
			if (Directory.Exists(dir)) {
				string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files) {
					if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
					Object o = LoadFile(file);
					if (o != null && Matches(o, systemTypeInstance)) list.Add(Unwrap(o, systemTypeInstance));
				}
			}
			return list.ToArray();
		}
	}

	/// <summary>A text or binary file as an asset.</summary>
	public class TextAsset : Object {
		byte[] data;
		string textValue;

		internal TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }

		public string text {
			get {
				if (textValue == null) {
					int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
					textValue = System.Text.Encoding.UTF8.GetString(data, start, data.Length - start);
				}
				return textValue;
			}
		}
		public override string ToString() { return text; }
	}

	/// <summary>An asset bundle. The stand-in cannot read Unity's bundle format: a bundle file loads
	/// as an empty bundle (LoadAsset gives null, GetAllAssetNames nothing).</summary>
	public class AssetBundle : Object {
		public Object LoadAsset(string name) { return null; }
		public string[] GetAllAssetNames() { return new string[0]; }
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	/// <summary>The legacy WWW for local files (file:// URLs or paths): done at once. Other URLs load
	/// nothing (no network).</summary>
	public class WWW : CustomYieldInstruction, IDisposable {
		readonly byte[] data;
		AssetBundle bundle;

		public WWW(string url) {
			string path = LocalPath(url);
			if (path != null && File.Exists(path)) data = File.ReadAllBytes(path);
			filePath = path;
		}

		readonly string filePath;

		static string LocalPath(string url) {
			if (string.IsNullOrEmpty(url)) return null;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				string p = Uri.UnescapeDataString(url.Substring(7));
				// "file:///C:/x" on Windows, "file:///home/x" elsewhere
				if (p.Length > 3 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
				while (p.StartsWith("//")) p = p.Substring(1);
				return p;
			}
			if (url.Contains("://")) return null;
			return url;
		}

		public override bool keepWaiting { get { return false; } }
		public AssetBundle assetBundle {
			get {
				if (bundle == null && data != null) bundle = new AssetBundle { name = Path.GetFileName(filePath) };
				return bundle;
			}
		}
		public void Dispose() { }
	}
}

namespace UnityEngine {
	/// <summary>The asset bundle download cache: there is none, so cleaning always succeeds.</summary>
	public static class Caching {
		public static bool CleanCache() { return true; }
	}
}
