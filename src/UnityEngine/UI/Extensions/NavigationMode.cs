/*
 * Navigation is Auto at zero or Manual at one, explicitly numbered.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions {
  public enum NavigationMode {
    Auto = 0, Manual = 1
  }
}
