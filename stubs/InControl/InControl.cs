// Stand-in for the InControl types that src/InControl does not declare: legacy input with no devices attached.
using System.Collections.Generic;

namespace InControl {
	/// <summary>One button or axis of a device; its state is what the device last reported.</summary>
	public class InputControl {
		public bool IsPressed { get; internal set; }
	}

	public class InputDevice {
		/// <summary>The device used when none is attached: it has no controls.</summary>
		public static readonly InputDevice Null = new InputDevice();
		public readonly List<InputControl> Controls = new List<InputControl>();

		/// <summary>The first pressed control, or null when none is pressed.</summary>
		public InputControl AnyButton {
			get {
				foreach (InputControl c in Controls) {
					if (c.IsPressed) return c;
				}
				return null;
			}
		}
	}

	public static class InputManager {
		/// <summary>No devices are attached on these machines, so this is always the Null device.</summary>
		public static InputDevice ActiveDevice {
			get { return InputDevice.Null; }
		}
	}

	public abstract class BindingSource { }

	public class BindingListenOptions { }

	public class UnityInputDeviceProfile { }
}
