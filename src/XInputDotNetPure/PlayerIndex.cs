/*
 * Four player slots, One through Four, with underlying values zero to three.
 */
namespace XInputDotNetPure
{
	public enum PlayerIndex
	{
		One,
		Two,
		Three,
		Four
	}
}
