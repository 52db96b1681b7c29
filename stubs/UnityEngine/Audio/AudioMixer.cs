// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup: exposed parameters are stored; the mixer's one group is "Master".
using System.Collections.Generic;

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		internal readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

		/// <summary>A mixer with its Master group and the named groups under it.</summary>
		public AudioMixer(params string[] groupNames) {
			groups.Add(new AudioMixerGroup { name = "Master", path = "Master" });
			foreach (string name in groupNames) groups.Add(new AudioMixerGroup { name = name, path = "Master/" + name });
		}

		public bool SetFloat(string name, float value) { parameters[name] = value; return true; }

		/// <summary>The groups whose path ("Master/Name") contains subPath, Master first.</summary>
		public AudioMixerGroup[] FindMatchingGroups(string subPath) {
			return groups.FindAll(g => g.path.Contains(subPath)).ToArray();
		}
	}

	public class AudioMixerGroup : Object {
		internal string path;

		internal AudioMixerGroup() { }
	}
}
