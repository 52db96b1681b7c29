// What a player hears, written to the log: each music clip of the scene's jukebox as it becomes
// audible or falls silent, and each interface sound (GUIAudio) as it plays.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

static class Hearing {
	public static void Attach(TextWriter output) {
		List<string> heard = new List<string>();
		Engine.Updated += () => {
			List<string> now = new List<string>();
			if (Jukebox.Instance != null) {
				foreach (AudioSource source in Jukebox.Instance.GetComponents<AudioSource>()) {
					AudioClip clip = Engine.Heard(source);
					if (clip != null && !now.Contains(clip.name)) now.Add(clip.name);
				}
			}
			foreach (string name in heard) if (!now.Contains(name)) output.WriteLine("audio: music stops " + name);
			foreach (string name in now) if (!heard.Contains(name)) output.WriteLine("audio: music plays " + name);
			heard = now;
		};
		Engine.OneShotPlayed += (source, clip) => {
			if (source.GetComponent<GUIAudio>() != null) output.WriteLine("audio: GUIAudio " + clip.name);
		};
	}
}
