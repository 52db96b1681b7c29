/*
 * Listeners reset state; Listen returns a BindingSource for given options and device.
 */
using UnityEngine;


namespace InControl {
  public interface BindingSourceListener {
    void Reset();
    BindingSource Listen(BindingListenOptions listenOptions, InputDevice device);
  }
}
