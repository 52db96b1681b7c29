// Stand-in for Calnolor.Data.CharacterData: an overworld character saved as JSON beside the other saves.
using System.IO;
using UnityEngine;

namespace Calnolor.Data {
	public class CharacterData {
		public string name;
		/// <summary>Rounded world x and z.</summary>
		public int[] worldPosition;
		/// <summary>Game time in ticks.</summary>
		public long time;

		/// <summary>Writes this character to filename, relative to the Save folder beside the data folder.</summary>
		public bool SaveToFile(string filename) {
			string path = Application.dataPath + "/../Save/" + filename;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, TinyJSON.JSON.Dump(this));
			return true;
		}
	}
}
