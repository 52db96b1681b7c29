// Stand-in for UnityEngine.ParticleSystem: counts particles and their lifetimes over scaled time (emission rate, Emit, duration, looping); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class ParticleSystem : Component {
		// Live state is not copied by Instantiate.
		[System.NonSerialized] readonly List<float> ages = new List<float>();
		[System.NonSerialized] float emitDebt, m_Time;
		[System.NonSerialized] bool playing;

		public bool loop = true;
		public float duration = 5f;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startLifetime = 5f;

		void OnEnable() { if (playOnAwake && !playing) Play(false); }

		void Update() {
			float dt = Time.deltaTime;
			// Each particle here is only a remaining lifetime that starts at startLifetime; it has
			// no position, velocity or size, unlike Unity's particles.
			for (int i = ages.Count - 1; i >= 0; i--) if ((ages[i] -= dt) <= 0) ages.RemoveAt(i);
			if (!playing) return;
			float emitTime = loop ? dt : Mathf.Min(dt, duration - m_Time);
			m_Time += dt;
			if (loop && duration > 0) m_Time %= duration;
			if (enableEmission && emitTime > 0) {
				emitDebt += emissionRate * emitTime;
				Emit((int)emitDebt);
				emitDebt -= (int)emitDebt;
			}
			if (!loop && m_Time >= duration) { m_Time = duration; if (ages.Count == 0) playing = false; }
		}

		public void Play(bool withChildren) {
			foreach (ParticleSystem p in Family(withChildren)) {
				if (!p.playing) p.m_Time = 0;
				p.playing = true;
			}
		}

		public void Emit(int count) { for (int i = 0; i < count; i++) ages.Add(startLifetime); }

		IEnumerable<ParticleSystem> Family(bool withChildren) {
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}
}
