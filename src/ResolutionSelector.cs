/*
 * Offers the monitor's reported resolutions as selector keys. Init builds values and keys in the
 * same order, so one index addresses both. OnFinished writes the choice back and refreshes
 * graphics each time the selector closes, on submit or cancel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Selector for video resolution, only allowing resolutions supported by the user's monitor.
/// </summary>
public class ResolutionSelector : Selector {
    public List<Resolution> values;

    public Resolution Value {
        get {
            return values[currentKeyIndex];
        }
    }

    protected override void Init() {
        values = Utils.CopyList(Screen.resolutions);
        keys.Clear();
        for(int i = 0; i < values.Count; i++) {
            Resolution res = values[i];
            string s = string.Format("{0}x{1}", res.width, res.height);
            keys.Add(s);
        }

        int width = GameSettings.options.resolutionWidth;
        int height = GameSettings.options.resolutionHeight;

        // Matches on width and height alone, so the first entry of that size is picked, for
        // example 1920x1080 at any refresh rate. With no match the index is left as it was.
        int newIndex = values.FindIndex(x => (x.width == width && x.height == height));
        if(newIndex >= 0) {
            currentKeyIndex = newIndex;
        }
    }

    protected override void OnFinished() {
        Resolution res = values[currentKeyIndex];
        GameSettings.options.resolutionWidth = res.width;
        GameSettings.options.resolutionHeight = res.height;
        GameSettings.RefreshGraphicsSettings();
    }
}
