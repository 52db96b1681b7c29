using UnityEngine;

namespace Moments {
  /// <summary>
  /// An enum representing the recorder's states
  /// </summary>
  public enum RecorderState {
    /// <summary>
    /// The recorder is warmed up and recording the game
    /// </summary>
    Recording,
    /// <summary>
    /// The recorder is warmed up but not recording
    /// </summary>
    Paused,
    /// <summary>
    /// The recorder is performing written to disk and timelapse encoding
    /// </summary>
    PreProcessing
  }
}
