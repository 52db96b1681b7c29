/*
 * Chooses whether touch measurements are given as a percentage or in pixels.
 */
namespace InControl {
  public enum TouchUnitType {
    Percent,
    Pixels
  }
}
