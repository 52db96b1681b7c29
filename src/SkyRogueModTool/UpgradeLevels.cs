/*
 * Upgrade marks MkII through MkV, with underlying values zero to three.
 */
namespace SkyRogueModTool {
  public enum UpgradeLevels {
    MkII,
    MkIII,
    MkIV,
    MkV,
  }
}
