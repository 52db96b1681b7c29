/*
 * Holds the neighbouring control for each direction, so menu navigation can find where Up, Down,
 * Left or Right leads.
 */
using UnityEngine;

public class NextMenuControl : MonoBehaviour {

  public Transform up;
  public Transform down;
  public Transform left;
  public Transform right;

  public Transform GetNextControl(MenuAction action) {
    if(action == MenuAction.Up) {
      return up;
    } else if(action == MenuAction.Down) {
      return down;
    } else if(action == MenuAction.Left) {
      return left;
    } else if(action == MenuAction.Right) {
      return right;
    }
    
    // Any other action, such as Submit or Cancel, has no neighbour.
    return null;
  }
}
