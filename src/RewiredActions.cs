/*
 * Rewired action ids as named integer constants, each tagged with its category and display name
 * through ActionIdFieldInfo.
 */
using Rewired.Dev;

/// <summary>
/// Each constant must equal the id the Rewired input configuration gives that action; code reading
/// input through a constant gets whatever action owns that id, so renumbering here alone would
/// silently read another action.
/// </summary>
public static class RewiredActions {
  #region Actions

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Roll")]
  public const int Roll = 0;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Pitch")]
  public const int Pitch = 1;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Yaw")]
  public const int Yaw = 2;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Fire")]
  public const int Fire = 3;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Target")]
  public const int Target = 4;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Special")]
  public const int Special = 5;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Change Weapon")]
  public const int ChangeWeapon = 6;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Gun")]
  public const int Gun = 7;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Dodge")]
  public const int Dodge = 8;

  /// <summary>
  /// Zoom is 19 although declared between Dodge at 8 and Throttle at 9; declaration order does not
  /// follow id order, so position in this class never reveals an id.
  /// </summary>
  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Zoom")]
  public const int Zoom = 19;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Throttle")]
  public const int Throttle = 9;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Look Horizontal")]
  public const int LookHorizontal = 16;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Look Vertical")]
  public const int LookVertical = 17;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Track Target")]
  public const int TrackTarget = 22;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Change Camera")]
  public const int ChangeCamera = 20;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Pause")]
  public const int Pause = 21;

  /// <summary>
  /// Weapon1 through Weapon4 take consecutive ids 23 to 26, so Weapon3, for example, is 22 + 3 =
  /// 25.
  /// </summary>
  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 1")]
  public const int Weapon1 = 23;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 2")]
  public const int Weapon2 = 24;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 3")]
  public const int Weapon3 = 25;

  [ActionIdFieldInfo(categoryName = "Default", friendlyName = "Weapon 4")]
  public const int Weapon4 = 26;

  /// <summary>
  /// Menu actions sit in the Menu category, and their friendly names, such as Menu Vertical, differ
  /// from the UI-prefixed constant names.
  /// </summary>
  [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Vertical")]
  public const int UIVertical = 12;

  [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Horizontal")]
  public const int UIHorizontal = 13;

  [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Submit")]
  public const int UISubmit = 14;

  [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Cancel")]
  public const int UICancel = 15;

  [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Quit")]
  public const int UIQuit = 18;

  #endregion
}
