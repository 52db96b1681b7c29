/*
 * Pressed is zero, so an unset ButtonState defaults to Pressed.
 */
namespace XInputDotNetPure
{
	public enum ButtonState
	{
		Pressed,
		Released
	}
}
