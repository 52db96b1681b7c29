/*
 * Menus implementing this report through CanPause whether pausing is currently allowed.
 */
using UnityEngine;

public interface ITopLevelMenu {
  bool CanPause();
}
