using UnityEngine;

public class GameTime {
    public static bool isPaused = false;

    /// <summary>
    /// Guards for pausing, if we're paused then the delta time is 0, otherwise it's normal.
    /// </summary>
    public static float deltaTime {
        get {
            return !isPaused ? Time.deltaTime : 0f;
        }
    }
}
