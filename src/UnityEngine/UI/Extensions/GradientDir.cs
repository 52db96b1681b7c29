/*
 * Four gradient directions: vertical, horizontal and both diagonal orientations.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions {
  public enum GradientDir {
    Vertical,
    Horizontal,
    DiagonalLeftToRight,
    DiagonalRightToLeft
  }
}
