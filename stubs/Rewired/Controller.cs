// Stand-in for Rewired's controllers: the joysticks (gamepads) the host plugs in.
namespace Rewired {
	public abstract class Controller {
		public string name { get; internal set; }
		public string hardwareName { get; internal set; }
	}

	public sealed class Joystick : Controller { }
}
