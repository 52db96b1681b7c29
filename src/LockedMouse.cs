/*
 * Keeps a virtual cursor in normalized screen coordinates, 0 to 1 on each axis, in a static field
 * shared by every instance and read through Position. Update moves it by mouse motion while the
 * component is enabled, and the enable, disable and focus handlers confine or free the real cursor
 * to match.
 */
using UnityEngine;

public class LockedMouse : MonoBehaviour
{
	public static Vector2 Position
	{
		get
		{
			return LockedMouse.currentPosition;
		}
	}

	private void Awake()
	{
		FlightController flightController = base.GetComponent<FlightController>();
		FlightCamera flightCamera = flightController.flightCamera;
		flightCamera.onNewCanvas += this.SetCanvas;
		// The stored option is halved, so an option of 2 gives a sensitivity of 1.
		this.sensitivity = (float)GameSettings.options.mouseSensitivity * 0.5f;
		if (ControlInput.ControllerCount > 0 || !GameSettings.options.lockMouse)
		{
			this.OnDisable();
		}
	}

	public void SetCanvas(Canvas newCanvas)
	{
		this.canvas = newCanvas;
	}

	private void OnApplicationFocus(bool focus)
	{
		if (!base.enabled)
		{
			return;
		}
		if (focus)
		{
			Cursor.lockState = CursorLockMode.Confined;
		}
		else
		{
			Cursor.lockState = CursorLockMode.None;
		}
	}

	public void OnEnable()
	{
		base.enabled = true;
		Cursor.lockState = CursorLockMode.Confined;
		// Zero is the starting value, so the first enable centres the cursor; a cursor clamped
		// into the bottom-left corner is centred again too.
		if (LockedMouse.currentPosition == Vector2.zero)
		{
			LockedMouse.currentPosition = new Vector2(0.5f, 0.5f);
		}
	}

	public void OnDisable()
	{
		base.enabled = false;
		Cursor.lockState = CursorLockMode.None;
	}

	/// <summary>
	/// Moves the virtual cursor by the mouse's motion on its axes (pixels), kept on the screen; at
	/// the default sensitivity (0.1) it follows the pointer one to one.
	/// </summary>
	private void Update()
	{
		LockedMouse.lastPosition = LockedMouse.currentPosition;
		// Dividing by screen size makes motion a fraction of the screen: at sensitivity 1, an axis
		// reading of 19.2 on a 1920-pixel-wide screen moves the cursor 19.2 / 1920 * 10 = 0.1
		// across.
		Vector2 motion = new Vector2(Input.GetAxis(this.xAxisName) / Screen.width, Input.GetAxis(this.yAxisName) / Screen.height) * (this.sensitivity * 10f);
		LockedMouse.currentPosition = new Vector2(Mathf.Clamp01(LockedMouse.currentPosition.x + motion.x), Mathf.Clamp01(LockedMouse.currentPosition.y + motion.y));
	}

	public string xAxisName = "mouse x";

	public string yAxisName = "mouse y";

	public float sensitivity = 1f;

	private Canvas canvas;

	private static Vector2 lastPosition;

	private static Vector2 currentPosition = Vector2.zero;
}
