/*
 * Nine anchor positions, listed column by column from left, each top to bottom.
 */
using UnityEngine;


namespace InControl {
  public enum TouchControlAnchor {
    TopLeft,
    CenterLeft,
    BottomLeft,
    TopCenter,
    Center,
    BottomCenter,
    TopRight,
    CenterRight,
    BottomRight
  }
}
