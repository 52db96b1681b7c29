// Stand-in for UnityEngine.AudioSource, AudioClip, AudioListener, AudioSettings and AudioType: no sound is made; a source's time runs with unscaled frame time × pitch and stops at the clip's length; the host hears what plays through Engine.Heard and OneShotPlayed.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum AudioType { OGGVORBIS = 14 }

	public sealed class AudioClip : Object {
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public static class AudioSettings {
		/// <summary>The audio clock: real (unscaled) time since the start, in seconds.</summary>
		public static double dspTime { get { return Time.unscaledTime; } }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour {
		AudioClip m_Clip;
		// Playback state is not copied by Instantiate.
		[NonSerialized] float m_Time;
		[NonSerialized] bool playing, paused;
		[NonSerialized] double startDsp;
		[NonSerialized] readonly List<float> oneShots = new List<float>();
		float m_Volume = 1f;

		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		/// <summary>Changing the clip stops playback and rewinds.</summary>
		public AudioClip clip {
			get { return m_Clip; }
			set { if (value != m_Clip) { m_Clip = value; playing = false; m_Time = 0; } }
		}

		/// <summary>The playback position in seconds, within the clip.</summary>
		public float time {
			get { return m_Time; }
			set { m_Time = Mathf.Clamp(value, 0f, m_Clip != null ? m_Clip.length : 0f); }
		}

		/// <summary>True while the clip (or a one-shot) is playing or scheduled, and not paused.</summary>
		public bool isPlaying { get { return !paused && (playing || oneShots.Count > 0); } }

		void OnEnable() { if (playOnAwake && m_Clip != null) Play(); }
		void OnDisable() { Stop(); }

		void Update() {
			if (paused) return;
			float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
			for (int i = oneShots.Count - 1; i >= 0; i--) if ((oneShots[i] -= dt) <= 0) oneShots.RemoveAt(i);
			double sinceStart = AudioSettings.dspTime - startDsp;
			if (!playing || m_Clip == null || sinceStart <= 0) return;
			m_Time += (float)Math.Min(dt, sinceStart * Mathf.Abs(pitch));
			float len = m_Clip.length;
			if (m_Time < len) return;
			if (loop && len > 0) m_Time %= len;
			else { playing = false; m_Time = 0; }
		}

		/// <summary>Starts from the current time, or from the top when it was already playing.</summary>
		public void Play() {
			if (m_Clip == null) return;
			if (playing && !paused) m_Time = 0;
			playing = true; paused = false; startDsp = 0;
		}

		/// <summary>Starts playing when AudioSettings.dspTime reaches the given time.</summary>
		public void PlayScheduled(double time) {
			if (m_Clip == null) return;
			playing = true; paused = false; startDsp = time;
		}

		public void PlayOneShot(AudioClip clip) {
			if (clip != null && clip.length > 0) oneShots.Add(clip.length);
			if (clip != null) Engine.OnOneShot(this, clip);
		}

		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		public void Stop() { playing = paused = false; m_Time = 0; oneShots.Clear(); }

		/// <summary>Playing its clip now (started, not paused) above -60 dB.</summary>
		internal bool Audible { get { return playing && !paused && m_Clip != null && AudioSettings.dspTime >= startDsp && m_Volume > 0.001f; } }
	}

	public static partial class Engine {
		/// <summary>Raised by each PlayOneShot, with its source and clip.</summary>
		public static event Action<AudioSource, AudioClip> OneShotPlayed;

		internal static void OnOneShot(AudioSource source, AudioClip clip) { if (OneShotPlayed != null) OneShotPlayed(source, clip); }

		/// <summary>The clip a listener hears from this source now, or null.</summary>
		public static AudioClip Heard(AudioSource source) { return source.Audible ? source.clip : null; }
	}
}
