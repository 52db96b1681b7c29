using UnityEngine;

/// <summary>
/// A piece of music in two layers, flight and combat, of the same length. transitionTimes are the
/// points (seconds into the loop) where the music may switch layers; with playTransitionClips a
/// short clip bridges each switch, else the layers cross-fade.
/// </summary>
public class DynamicMusicTrack : ScriptableObject
{
	public AudioClip flightMusic;
	public AudioClip combatMusic;
	public float[] transitionTimes;
	/// <summary>
	/// One bridge clip per transition time, per direction.
	/// </summary>
	public AudioClip[] flightToCombatTransitions;
	public AudioClip[] combatToFlightTransitions;
	public bool playTransitionClips;
	public float crossFadeDuration = 2f;

	/// <summary>
	/// The transition point that comes soonest after src's play position, at least minDelay
	/// seconds away (the loop wraps around).
	/// </summary>
	public int GetClosestTransitionIndex(AudioSource src, float minDelay)
	{
		int best = 0;
		float bestWait = float.MaxValue;
		for (int i = 0; i < transitionTimes.Length; i++) {
			float wait = GetTransitionStartTime(i, src);
			if (wait < minDelay) {
				wait += LoopLength(src);
			}
			if (wait < bestWait) {
				bestWait = wait;
				best = i;
			}
		}
		return best;
	}

	/// <summary>
	/// Seconds from src's play position until the transition point, wrapping around the loop.
	/// </summary>
	public float GetTransitionStartTime(int index, AudioSource src)
	{
		float wait = transitionTimes[index] - src.time;
		if (wait < 0f) {
			wait += LoopLength(src);
		}
		return wait;
	}

	/// <summary>
	/// The bridge clip into toTrack (1 combat, 0 flight) at a transition point; null if missing.
	/// </summary>
	public AudioClip GetClipForTransition(int toTrack, int index)
	{
		AudioClip[] clips = toTrack == 1 ? flightToCombatTransitions : combatToFlightTransitions;
		return clips != null && index >= 0 && index < clips.Length ? clips[index] : null;
	}

	float LoopLength(AudioSource src)
	{
		return src.clip != null ? src.clip.length : flightMusic.length;
	}
}
