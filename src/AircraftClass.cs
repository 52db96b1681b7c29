using UnityEngine;

// Expresses what performance level or cost an Aircraft can be.
public enum AircraftClass {
  /// <summary>
  /// Any is 0, so an unassigned AircraftClass field reads as Any.
  /// </summary>
  Any, Fighter, Intercetpor, Bomber, Megabomber, Utility
}
