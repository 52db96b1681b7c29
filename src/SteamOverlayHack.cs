/*
 * Draws a fully transparent "Hack" label on every GUI pass.
 */
using LitJson;
using UnityEngine;
using Rewired;

public class SteamOverlayHack : MonoBehaviour  {
    void OnGUI () {
        GUI.contentColor = new Color(0,0,0,0);
        GUILayout.Label("Hack");
    }
}
