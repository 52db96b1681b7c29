/*
 * Names the kinds of binding source, with None as the zero value.
 */
namespace InControl {
  public enum BindingSourceType {
    None,
    DeviceBindingSource,
    KeyBindingSource,
    MouseBindingSource,
    UnknownDeviceBindingSource
  }
}
