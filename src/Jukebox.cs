/*
 * Plays either a looping menu track, a shuffled game playlist, or layered flight and combat music
 * with timed transitions, all through the AudioSource components on this object. Index 0 carries
 * the menu, playlist or flight track, index 1 the combat track and index 2 the transition clips. A
 * static instance is set in Awake, and Start hooks player death. The fadeOut flag is shared by the
 * fade and transition coroutines and by Update: while it is set, the playlist does not advance and
 * new danger transitions are refused. OnBeginMusic or OnMenuMusic start playback, and the danger
 * calls switch tracks when dynamicMusic is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The attribute ensures only one source, but with dynamicMusic set the code indexes sources 1 and
/// 2, so the object then needs three.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Jukebox : MonoBehaviour {

	public float fadeOutDelay = 2.5f;
	public UnityEngine.Audio.AudioMixer mixer;
	public DynamicMusicTrack dynamicMusic;
	public List<AudioClip> gameMusic;
	public AudioClip menuMusic;
	/// <summary>
	/// Set by OnDangerBegin and cleared by OnDangerEnd, so each state change starts at most one
	/// transition.
	/// </summary>
	public bool inDanger;
	/// <summary>
	/// Position in gameMusic of the clip now playing; Update moves it on and wraps it.
	/// </summary>
	private int currentGameMusicIndex = 0;
	private bool fadeOut = false;
	private static Jukebox singleton;

	private AudioSource[] audioSources;

	public bool isPlayingGameMusic {
		// Checks only the assigned clip, not isPlaying, so a playlist clip that has ended still
		// counts and Update can notice it and start the next one.
		get { return gameMusic.Contains(audioSources[0].clip); }
	}
	public bool IsPlayingMenuMusic {
		get { return audioSources[0].clip == menuMusic && audioSources[0].isPlaying; }
	}

	private UnityEngine.Audio.AudioMixerGroup flightGroup, combatGroup, transitionGroup;

	void Awake() {
		singleton = this;
		AwakeContinued();
	}

	public static Jukebox Instance {
		get {
			return singleton;
		}
	}
	
	void AwakeContinued() {
		audioSources = GetComponents<AudioSource>();
	}

	// Use this for initialization
	void Start () {
		GameSettings.Instance.LoadVolumeOptions();
		if(Director.Instance != null) {
			Director.Instance.OnPlayerDeathEvent += OnPlayerDeath;
		}
	}

	public void Pause() {
		AudioSource[] allSources = FindObjectsOfType<AudioSource>();
		foreach(AudioSource source in allSources) {
			source.Pause();
		}
		// Silences sound effects through the mixer at -80 dB; UnPause restores the level by
		// reloading the saved volume options rather than setting a fixed value.
		mixer.SetFloat("SfxVolume", -80);
	}
	
	public void UnPause() {
		AudioSource[] allSources = FindObjectsOfType<AudioSource>();
		foreach(AudioSource source in allSources) {
			source.UnPause();
		}
		GameSettings.Instance.LoadVolumeOptions();
	}
	
	public void OnBeginMusic() {
		if(!GameSettings.options.IsMusicEnabled()) { return; }
		currentGameMusicIndex = 0;
		fadeOut = false;
		if (dynamicMusic != null) {
			audioSources[0].clip = dynamicMusic.flightMusic;
			audioSources[1].clip = dynamicMusic.combatMusic;

			// FindMatchingGroups(...)[0] throws if the mixer has no group by that name.
			flightGroup = mixer.FindMatchingGroups("Flight")[0];
			combatGroup = mixer.FindMatchingGroups("Combat")[0];
			transitionGroup = mixer.FindMatchingGroups("Transition")[0];
			// Both layers restart together so their playback positions match; combat runs silent
			// at volume 0 until a transition raises it.
			audioSources[0].Stop ();
			audioSources[0].volume = 1;
			audioSources[0].Play ();
			audioSources[1].Stop ();
			audioSources[1].volume = 0;
			audioSources[1].Play ();
			audioSources[2].Stop ();
		} else if (gameMusic.Count > 0) {
			Debug.Log ("MUSIC: "+gameMusic[0].name);
			AudioSource player = audioSources[0];
			player.Stop ();
			player.clip = gameMusic[0];
			// The playlist moves on when a clip ends, so a loop left by the menu music is undone.
			player.loop = false;
			player.volume = 1;
			player.Play();
		}

		// Reapplied after playback starts so the saved volume settings hold for the new music.
		GameSettings.Instance.LoadVolumeOptions();
	}
	
	/// <summary>
	/// The game playlist moves to its next track when a clip has ended, shuffled anew for each
	/// round. Music left stopped stays so: a fade-out, a pause, music turned off, the last player's
	/// death.
	/// </summary>
	void Update() {
		AudioSource player = audioSources[0];
		// A stopped clip advances only when no fade is running, the game is not paused, a playlist
		// clip is assigned and music is on.
		if(dynamicMusic != null || fadeOut || player.isPlaying || Time.timeScale == 0 || !isPlayingGameMusic || !GameSettings.options.IsMusicEnabled()) { return; }
		if(Director.Instance != null && Director.Instance.PlayerCount <= 0) { return; }
		// Example with 3 clips: the index goes 0, 1, 2, and then 3 wraps to 0, which reshuffles
		// the list and plays its new first clip.
		currentGameMusicIndex++;
		if(currentGameMusicIndex >= gameMusic.Count) {
			currentGameMusicIndex = 0;
			// Fisher–Yates shuffle: the int overload of Random.Range excludes its upper bound, so
			// i + 1 lets each element stay where it is.
			for(int i = gameMusic.Count - 1; i > 0; i--) {
				int j = Random.Range(0, i + 1);
				AudioClip swap = gameMusic[i];
				gameMusic[i] = gameMusic[j];
				gameMusic[j] = swap;
			}
		}
		Debug.Log ("MUSIC: "+gameMusic[currentGameMusicIndex].name);
		player.clip = gameMusic[currentGameMusicIndex];
		player.Play();
	}

	void OnPlayerDeath(DamageEvent damageEvent) {
		// only stop the music if there are no more players
		if(Director.Instance.PlayerCount <= 0) {
			audioSources[0].Stop();
			if(dynamicMusic != null) {
				audioSources[1].Stop();
				audioSources[2].Stop();
				// Cancels a pending transition or fade; fadeOut is left as it was and is reset by
				// OnBeginMusic or OnMenuMusic.
				StopAllCoroutines();
			}
		}
	}

	public void OnMenuMusic() {
		if(!GameSettings.options.IsMusicEnabled()) { return; }
		if(dynamicMusic != null) {
			audioSources[0].Stop ();
			audioSources[1].Stop();
			audioSources[2].Stop ();
			StopAllCoroutines();
		}
		AudioSource player = audioSources[0];
		// Menu music repeats until something else is played, unlike playlist clips.
		player.loop = true;
		fadeOut = false;
		player.Stop ();
		player.time = 0;
		player.clip = menuMusic;
		player.volume = 1;
		player.Play ();
	}
	
	/// <summary>
	/// A negative delay means fadeOutDelay is used; nothing starts if source 0 is silent.
	/// </summary>
	public void FadeOutMusic(float delay = -1f) {
		if(audioSources[0].isPlaying) {
			StartCoroutine(OnFadeOutMusic(delay));
		}
	}

	IEnumerator OnFadeOutMusic(float delay = -1f) {
		if(!GameSettings.options.IsMusicEnabled()) { yield break; }
		fadeOut = true;
		if(delay < 0) {
			delay = fadeOutDelay;
		}

		while(fadeOut && audioSources[0].volume > 0) {
			// Each step removes deltaTime / delay; with delay 2.5 at 60 fps that is about 0.0067
			// per frame, reaching zero after roughly 2.5 s. Clearing fadeOut ends the loop early.
			audioSources[0].volume -= Time.deltaTime / delay;
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	/// <summary>
	/// fadeToTrack 1 moves to combat and 0 back to flight; the other source is the one faded out.
	/// </summary>
	IEnumerator OnTransition(int fadeToTrack) {
		if(!GameSettings.options.IsMusicEnabled()) { yield break; }
		if(fadeOut) {
			Debug.LogError("Jukebox: beginning transition while one is already in progress!");
			yield break;
		}
		int fadeFromTrack = 0;
		if(fadeToTrack == 0) {
			fadeFromTrack = 1;
		}

		fadeOut = true;
		AudioSource fadeOutSource = audioSources[fadeFromTrack];
		AudioSource fadeInSource = audioSources[fadeToTrack];
		// The first flight-to-combat transition clip's length is passed as the minimum delay when
		// picking the transition point.
		float minDelay = dynamicMusic.flightToCombatTransitions[0].length;
		int transitionIndex = dynamicMusic.GetClosestTransitionIndex(fadeOutSource, minDelay);
		float transitionEndTime = dynamicMusic.transitionTimes[transitionIndex];
		float transitionStartTime = dynamicMusic.GetTransitionStartTime(transitionIndex, fadeOutSource);
		if(dynamicMusic.playTransitionClips) {
			AudioSource transitionSource = audioSources[2];
			AudioClip transitionClip = dynamicMusic.GetClipForTransition(fadeToTrack, transitionIndex);
			if(transitionClip == null) {
				Debug.LogError("Jukebox: couldn't find good transition clip!");
				fadeOut = false;
				yield break;
			}
			float duration = transitionClip.length;
			// transitionStartTime counts from now on the DSP clock. Example: if it is 4 s and the
			// clip lasts 1.5 s, the clip starts at now+2.5 and the target track starts at now+4,
			// at its own transitionEndTime position.
			double scheduledEndTime = AudioSettings.dspTime + transitionStartTime;
			double scheduledFadeTime = scheduledEndTime - duration;
			transitionSource.volume = 1;
			transitionSource.clip = transitionClip;
			transitionSource.PlayScheduled(scheduledFadeTime);

			fadeInSource.Stop();
			fadeInSource.volume = 1;
			fadeInSource.time = transitionEndTime;
			fadeInSource.PlayScheduled(scheduledEndTime);
			
			while(AudioSettings.dspTime < scheduledFadeTime) {
				yield return new WaitForSeconds(Time.deltaTime);
			}
			// The old track is muted rather than stopped, so it keeps its position for a later
			// switch back.
			fadeOutSource.volume = 0;
			while(AudioSettings.dspTime < scheduledEndTime) {
				yield return new WaitForSeconds(Time.deltaTime);
			}
			fadeOut = false;
		} else {
			float duration = dynamicMusic.crossFadeDuration;
			// The crossfade starts duration seconds before the transition point. Each step moves
			// deltaTime / duration of volume from one source to the other, until either limit is
			// hit.
			float scheduledFadeTime = Time.time + transitionStartTime - duration;
			while(Time.time < scheduledFadeTime) {
				yield return new WaitForSeconds(Time.deltaTime);
			}
			while(fadeOut && fadeInSource.volume < 1 && fadeOutSource.volume > 0) {
				fadeOutSource.volume -= Time.deltaTime / duration;
				fadeInSource.volume += Time.deltaTime / duration;
				yield return new WaitForSeconds(Time.deltaTime);
			}
			fadeOut = false;
		}
	}
	AudioSource currentFadeInSource;
	public void OnDangerBegin() {
		// Danger music is refused while the menu track plays or a transition is still running.
		if(!GameSettings.options.IsMusicEnabled() || inDanger || fadeOut || IsPlayingMenuMusic) { return; }
		inDanger = true;
		if(dynamicMusic != null) {
			StartCoroutine(OnTransition(1));
		}
	}

	public void OnDangerEnd() {
		if(!GameSettings.options.IsMusicEnabled() || !inDanger || fadeOut) { return; }
		inDanger = false;
		if(dynamicMusic != null) {
			StartCoroutine(OnTransition(0));
		}
	}

	public float GetTime() {
		// The combat layer counts as current whenever it is audible, including partway through a
		// crossfade.
		if(audioSources[1].volume > 0) {
			return audioSources[1].time;
		} else {
			return audioSources[0].time;
		}
	}
	public float GetCurrentMusicClipLength() {
		if(audioSources[1].volume > 0) {
			return audioSources[1].clip.length;
		} else {
			return audioSources[0].clip.length;
		}
	}

	public void Seek(float time) {
		// Both layers are moved together so flight and combat stay aligned for later transitions.
		audioSources[0].time = time;
		audioSources[1].time = time;
	}
}
