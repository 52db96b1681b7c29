using UnityEngine;


namespace InControl {
  /// <summary>
  /// None is 0, so an unset rejection means the binding was accepted.
  /// </summary>
  public enum BindingSourceRejectionType {

    // The binding was not rejected.
    None,

    // The binding was rejected because it was already bound to another action in its OWN action set.
    DuplicateBindingOnAction,

    // The binding was rejected because it was already bound to another action in ANOTHER action set.
    DuplicateBindingOnActionSet,
  }
}
