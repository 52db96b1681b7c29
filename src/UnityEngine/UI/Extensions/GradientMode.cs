/*
 * Chooses a gradient's Global or Local mode, with Global as zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions {
  public enum GradientMode {
    Global,
    Local
  }
}
