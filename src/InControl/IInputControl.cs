using System.Linq;
using UnityEngine;


namespace InControl {
  /// <summary>
  /// WasPressed and WasReleased are one-tick edges; IsPressed is the held level between them.
  /// </summary>
  public interface IInputControl {
    // True every tick (i.e., from Update to Update) while the analog value has changed.
    bool HasChanged { get; }

    // True every tick (i.e., from Update to Update) while the control has a state of true.
    bool IsPressed { get; }

    // True only once when state goes from false to true.
    bool WasPressed { get; }

    // True only once when state goes from true to false.
    bool WasReleased { get; }
  }
}
