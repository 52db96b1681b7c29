/*
 * Box-selectable objects expose selected and preSelected flags plus their Transform.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions {
  public interface IBoxSelectable {
    bool selected { get; set; }
    bool preSelected { get; set; }
    Transform transform { get; }
  }
}
