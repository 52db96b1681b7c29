// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup: exposed parameters are stored (a change is logged); the groups are "Master" and those named when the mixer is made.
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

		/// <summary>Stores the parameter; a change is logged, as nothing is heard.</summary>
		public bool SetFloat(string name, float value) {
			float old;
			if (!parameters.TryGetValue(name, out old) || old != value) Debug.Log("AudioMixer: " + name + " = " + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			parameters[name] = value;
			return true;
		}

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
