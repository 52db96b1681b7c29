/*
 * Debug panel for the jukebox's dynamic music. It shows the current track, mode and time, toggles
 * between flight and combat, and switches tracks. It also lists the track's transition times.
 * Pressing one of those times seeks playback to a point ahead of that transition and then toggles
 * danger.
 */
using UnityEngine;

public class MusicGym : MonoBehaviour {

    public Jukebox jukebox;
    public DynamicMusicTrack[] dynamicMusics;

	void Start () {
        jukebox.OnBeginMusic();
	}

    void OnGUI()
    {
        int w = 800, h = 800;
        GUI.Box(new Rect(20, 20, w, h), "Music Gym!");

        GUILayout.BeginArea(new Rect(20, 20, 200, h));

        // The track and its transition times are read once per OnGUI call, so choosing a new track
        // still lists the previous track's times until the next GUI pass.
        DynamicMusicTrack currentTrack = jukebox.dynamicMusic;
        float[] transitionTimes = currentTrack.transitionTimes;

        GUILayout.Label(currentTrack.name);

        if (jukebox.inDanger)
        {
            GUILayout.Label("Current mode: Combat");
        }
        else
        {
            GUILayout.Label("Current mode: Flight");
        }


        GUILayout.Label("Current time:   " + jukebox.GetTime().ToString());

        if (GUILayout.Button("Transition NOW"))
        {
            if (!jukebox.inDanger)
            {
                jukebox.OnDangerBegin();
            }
            else
            {
                jukebox.OnDangerEnd();
            }
        }

        GUILayout.Label("Choose track:");

        for (int j = 0; j < dynamicMusics.Length; j++)
        {
            DynamicMusicTrack track = dynamicMusics[j];
            if (GUILayout.Button(track.name))
            {
                jukebox.dynamicMusic = track;
                jukebox.OnBeginMusic();
            }
        }

        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect(250, 40, 300, h));

        for (int i = 0; i < transitionTimes.Length; i++)
        {
            if (GUILayout.Button(transitionTimes[i].ToString()))
            {
                // The lead time is the crossfade duration. When transition clips are on, it is
                // instead the clip length for the direction being entered: index 1 when going into
                // combat, 0 when leaving it.
                float f = currentTrack.crossFadeDuration;

                if (currentTrack.playTransitionClips)
                {
                    int combatIndex = 1;
                    if (jukebox.inDanger)
                    {
                        combatIndex = 0;
                    }
                    AudioClip ac = currentTrack.GetClipForTransition(combatIndex, i);
                    f = ac.length;
                }

                float prepTime = 1;


                // Example: a transition at 10 s with a 2 s lead and 1 s prep seeks to 7 s. A
                // transition at 2 s gives -1 s, which wraps to the current mode's clip length
                // minus 1.
                float timeInClip = transitionTimes[i] - f - prepTime;
                if (timeInClip < 0)
                {
                    if (jukebox.inDanger)
                    {
                        timeInClip = currentTrack.combatMusic.length + timeInClip;
                    }
                    else
                    {
                        timeInClip = currentTrack.flightMusic.length + timeInClip;
                    }
                }
                jukebox.Seek(timeInClip);

                // The danger toggle comes after the seek, so it starts from the new position.
                if (!jukebox.inDanger)
                {
                    jukebox.OnDangerBegin();
                }
                else
                {
                    jukebox.OnDangerEnd();
                }
            }
        }
        GUILayout.EndArea();
    }

}
