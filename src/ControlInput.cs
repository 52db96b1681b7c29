using System.Collections.Generic;
using Rewired;
using UnityEngine;

/// <summary>
/// Input façade over Rewired. Menu players are 1-based (HackMenuPlayer numbers; player n reads
/// Rewired player n-1); 0 reads every player.
/// </summary>
public static class ControlInput
{
	/// <summary>How far a menu axis must lean to count as a press.</summary>
	const float menuThreshold = 0.5f;

	class MenuState
	{
		public int frame = -1;
		public float vertical, horizontal;
		public MenuAction action;
	}

	static readonly Dictionary<int, MenuState> menuStates = new Dictionary<int, MenuState>();

	/// <summary>
	/// Forgets menu input state and, once Rewired is up, gives the keyboard to player 1 alone.
	/// </summary>
	public static void Init()
	{
		menuStates.Clear();
		if (ReInput.isReady) {
			SetupKeyboardInput();
		}
		Debug.Log("ControlInput: " + ControllerCount + " gamepad(s)");
	}

	public static int ControllerCount {
		get { return ReInput.controllers.joystickCount; }
	}

	public static bool ControllerPresent {
		get { return ControllerCount > 0; }
	}

	public static IEnumerable<Controller> Controllers {
		get { return ReInput.controllers.Joysticks; }
	}

	/// <summary>
	/// solo: the keyboard and mouse belong to player 1 only; otherwise the keyboard is shared by
	/// players 1 and 2 (splitscreen).
	/// </summary>
	public static void SetupKeyboardInput(bool solo = true)
	{
		if (!ReInput.isReady) {
			return;
		}
		IList<Player> players = ReInput.players.GetPlayers();
		for (int i = 0; i < players.Count; i++) {
			players[i].controllers.hasKeyboard = i == 0 || (!solo && i == 1);
			players[i].controllers.hasMouse = i == 0;
		}
	}

	public static bool GetButtonDownAnyPlayer(string action)
	{
		if (!ReInput.isReady) {
			return false;
		}
		foreach (Player p in ReInput.players.GetPlayers()) {
			if (p.GetButtonDown(action)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The menu action that began this frame: Submit/Cancel buttons, or a menu axis that just
	/// crossed the threshold.
	/// </summary>
	public static MenuAction GetMenuAction(int player)
	{
		if (!ReInput.isReady) {
			return MenuAction.None;
		}
		if (player > 0) {
			return GetMenuAction(player - 1, ReInput.players.GetPlayers());
		}
		IList<Player> players = ReInput.players.GetPlayers();
		for (int i = 0; i < players.Count; i++) {
			MenuAction a = GetMenuAction(i, players);
			if (a != MenuAction.None) {
				return a;
			}
		}
		return MenuAction.None;
	}

	static MenuAction GetMenuAction(int index, IList<Player> players)
	{
		if (index < 0 || index >= players.Count) {
			return MenuAction.None;
		}
		MenuState s;
		if (!menuStates.TryGetValue(index, out s)) {
			s = new MenuState();
			menuStates[index] = s;
		}
		if (s.frame == Time.frameCount) {
			return s.action;
		}
		Player p = players[index];
		float v = p.GetAxis("UIVertical");
		float h = p.GetAxis("UIHorizontal");
		MenuAction a = MenuAction.None;
		if (p.GetButtonDown("UISubmit")) {
			a = MenuAction.Submit;
		} else if (p.GetButtonDown("UICancel")) {
			a = MenuAction.Cancel;
		} else if (Crossed(v, s.vertical)) {
			a = v > 0 ? MenuAction.Up : MenuAction.Down;
		} else if (Crossed(h, s.horizontal)) {
			a = h > 0 ? MenuAction.Right : MenuAction.Left;
		}
		s.frame = Time.frameCount;
		s.vertical = v;
		s.horizontal = h;
		s.action = a;
		return a;
	}

	static bool Crossed(float value, float previous)
	{
		return Mathf.Abs(value) >= menuThreshold && (Mathf.Abs(previous) < menuThreshold || Mathf.Sign(value) != Mathf.Sign(previous));
	}
}
