/*
 * Each frame, hands Rewired player 0 to the game settings' mouse-control override.
 */
using UnityEngine;
using Rewired;

public class MouseBehaviour : MonoBehaviour {
    void Update()
    {
        Player player = ReInput.players.GetPlayer(0);
        GameSettings.Instance.TryOverrideMouseControls(player);
    }
}
