// Key for an array of direction vectors.
public enum HexDirection {
  /// <summary>
  /// Runs clockwise from NE, 0 to 5; arrays keyed by it need six entries.
  /// </summary>
  NE,
  E,
  SE,
  SW,
  W,
  NW
}
