using UnityEngine;
using UnityEngine.UI;

// Enum used to switch active menu panel.
public enum CampaignMenuState {
  /// <summary>
  /// Main is 0, so an unset menu state starts on Main.
  /// </summary>
  Main,
  Loadout,
  Aerolab
}
