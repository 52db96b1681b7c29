/// <summary>
/// Distinguishes keyboard from gamepad input; Keyboard is the default zero value.
/// </summary>
public enum ControllerType {
	Keyboard,
	Gamepad
}
