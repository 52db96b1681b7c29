/*
 * Chooses whether a touch sprite's shape is an oval or a rectangle.
 */
namespace InControl {
  public enum TouchSpriteShape {
    Oval,
    Rectangle
  }
}
