/*
 * Plays interface sound clips through one AudioSource that persists across scene loads. The first
 * instance to wake becomes the shared singleton and later copies destroy themselves. Static Play
 * creates an instance from the GameSettings prefab on first use.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GUIAudio : MonoBehaviour {
    [EnumList(typeof(GUIAudioKey))]
    public AudioClip[] sounds;
    AudioSource audio;

    static GUIAudio singleton;

    void Awake() {
        if(singleton == null) {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else {
            Destroy(gameObject);
        }
        AwakeContinued();
    }

    static void SpawnInstance() {
        GameObject prefab = GameSettings.Instance.guiAudioPrefab;
        GameObject a = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        a.name = "GUIAudio";
    }

    public static GUIAudio Instance {
        get {
            return singleton;
        }
    }

    void AwakeContinued() {
        audio = GetComponent<AudioSource>();
        DontDestroyOnLoad(gameObject); // Do not destroy the audio source between scenes.
    }

    public void PlaySound(GUIAudioKey key) {
        // The key's integer value is the array index, so sounds needs a clip slot for each key
        // that is played.
        AudioClip clip = sounds[(int)key];
        audio.PlayOneShot(clip);
    }

    public static void Play(GUIAudioKey key) {
        if(Instance == null) {
            // Instantiating an active prefab runs its Awake immediately, which assigns singleton
            // before Instance is read on the next line.
            GUIAudio.SpawnInstance();
        }
        Instance.PlaySound(key);
    }
}
