/*
 * Sources read one control from an InputDevice as analog value or boolean state.
 */
using UnityEngine;


namespace InControl {
  public interface InputControlSource {
    float GetValue(InputDevice inputDevice);
    bool GetState(InputDevice inputDevice);
  }
}
