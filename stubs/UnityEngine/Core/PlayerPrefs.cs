// PlayerPrefs: int and string values kept in PlayerPrefs.json in the game's folder (beside Data),
// read on first use and written on each change, so they last from one start to the next.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> loaded;

		static string FilePath { get { return Path.Combine(Path.GetDirectoryName(Application.dataPath), "PlayerPrefs.json"); } }

		static Dictionary<string, object> values {
			get {
				if (loaded != null) return loaded;
				loaded = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return loaded;
				foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject()) {
					loaded[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
				}
				return loaded;
			}
		}

		static void Write() { File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }

		public static void SetInt(string key, int value) { values[key] = value; Write(); }
		public static void SetString(string key, string value) { values[key] = value ?? ""; Write(); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void DeleteKey(string key) { if (values.Remove(key)) Write(); }
	}
}
