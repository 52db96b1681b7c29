// The host's session: registers the game's assets and scenes, loads scene 0 and runs the typed
// commands (wait, press, hold, release, axis, key, mouse, click, drag, message, screen, scene, quit) against the engine stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameHost {
	readonly string dir;
	readonly TextWriter output;

	public bool Quit { get; private set; }

	public GameHost(string dir, TextWriter output) {
		this.dir = Path.GetFullPath(dir);
		this.output = output;
		Hearing.Attach(output);
	}

	/// <summary>Points the data folder at the session's folder, registers assets and scenes, loads
	/// scene 0 and runs the first second.</summary>
	public void Boot() {
		Directory.CreateDirectory(dir);
		Engine.DataPath = Path.Combine(dir, "Data");
		// The build's scenes exist before any asset loads: GameSettings' Awake may load "fatalerror",
		// and a scene the assets' load asks for is where the player starts in place of scene 0.
		Scenes.Register();
		Assets.Register();
		if (!Engine.LoadPending) Engine.LoadScene(0);
		Engine.Run(1f);
	}

	public void Execute(string line) {
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0]) {
		case "wait":
			Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "press":
			Rewired.HostInput.Press(arg, Player(words, 2));
			Engine.Step();
			break;
		case "hold":
			if (!HoldKey(arg, true)) Rewired.HostInput.Hold(arg, Player(words, 2));
			Engine.Step();
			break;
		case "release":
			if (!HoldKey(arg, false)) Rewired.HostInput.Release(arg, Player(words, 2));
			Engine.Step();
			break;
		case "axis":
			float value = float.Parse(words[2], CultureInfo.InvariantCulture);
			if (Rewired.HostInput.IsAction(arg)) Rewired.HostInput.SetAxis(arg, value, Player(words, 3));
			else Engine.SetAxis(arg, value);
			Engine.Step();
			break;
		case "key":
			for (int i = 1; i < words.Length; i++) {
				KeyCode key;
				if (Enum.TryParse(words[i], true, out key)) Engine.PressKey(key);
				else output.WriteLine("no script reads key " + words[i]);
			}
			Engine.Step();
			break;
		case "mouse":
			Engine.MoveMouse(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
			Engine.Step();
			break;
		case "click":
			Click(line.Trim().Substring(5).Trim());
			break;
		case "drag":
			string rest = line.Trim().Substring(4).Trim();
			int cut = rest.LastIndexOf(' ');
			Drag(rest.Substring(0, cut), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
			break;
		case "message":
			Message(words);
			break;
		case "screen":
			foreach (string text in Screen()) output.WriteLine(text);
			break;
		case "scene":
			if (arg != null) {
				Application.LoadLevel(arg);
				Engine.Step();
			}
			else output.WriteLine("scene " + Application.loadedLevel + " " + Application.loadedLevelName);
			break;
		case "quit":
			Quit = true;
			break;
		default:
			output.WriteLine("unknown command: " + words[0]);
			break;
		}
		if (Engine.QuitRequested) Quit = true;
	}

	/// <summary>A Unity key that is no Rewired action: down in every frame from hold to release.</summary>
	static bool HoldKey(string name, bool down) {
		KeyCode key;
		if (Rewired.HostInput.IsAction(name) || !Enum.TryParse(name, true, out key)) return false;
		Engine.HoldKey(key, down);
		return true;
	}

	static int Player(string[] words, int index) {
		return words.Length > index ? int.Parse(words[index]) : 0;
	}

	/// <summary>Every active text with its object's path (a control that takes no input is marked
	/// greyed out; an image shows its sprite's name), then the texts the immediate-mode GUI drew.</summary>
	public static List<string> Screen() {
		List<string> lines = new List<string>();
		foreach (GameObject go in Engine.AllGameObjects(false)) {
			string text = TextOf(go);
			Selectable control = go.GetComponent<Selectable>();
			if (control != null && !control.interactable && !string.IsNullOrEmpty(text)) text += " (greyed out)";
			if (!string.IsNullOrEmpty(text)) lines.Add(Engine.PathOf(go.transform) + ": " + text.Replace("\n", " | ") + WidgetState(go));
		}
		foreach (string text in GUI.drawn) lines.Add("gui: " + text);
		return lines;
	}

	/// <summary>What a toggle's check mark or a slider's handle shows, and a font other than the text's own.</summary>
	static string WidgetState(GameObject go) {
		Text text = go.GetComponent<Text>();
		if (text != null && text.font != null) return " (font: " + text.font.name + ")";
		Toggle toggle = go.GetComponent<Toggle>();
		if (toggle != null) return toggle.isOn ? " [x]" : " [ ]";
		Slider slider = go.GetComponent<Slider>();
		if (slider != null) return " [" + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + "]";
		return "";
	}

	static string TextOf(GameObject go) {
		Text text = go.GetComponent<Text>();
		if (text != null && text.enabled) return text.text;
		TMP_Text tmp = go.GetComponent<TMP_Text>();
		if (tmp != null && tmp.enabled) return tmp.text;
		TextMesh mesh = go.GetComponent<TextMesh>();
		if (mesh != null) return mesh.text;
		GUIText guiText = go.GetComponent<GUIText>();
		if (guiText != null && guiText.enabled) return guiText.text;
		Image image = go.GetComponent<Image>();
		if (image != null && image.enabled && image.sprite != null) return "[" + image.sprite.name + "]";
		return null;
	}

	/// <summary>What a scene's UI message (UIButtonMessage) sends: the object with that path gets
	/// METHOD, with the argument if one is given, in the type the method takes.</summary>
	void Message(string[] words) {
		GameObject target = null;
		foreach (GameObject go in Engine.AllGameObjects(false)) {
			if (words.Length > 2 && Engine.PathOf(go.transform) == words[1]) {
				target = go;
				break;
			}
		}
		if (target == null) {
			output.WriteLine("nothing to message: " + string.Join(" ", words, 1, words.Length - 1));
			return;
		}
		if (words.Length > 3) target.SendMessage(words[2], Argument(target, words[2], words[3]));
		else target.SendMessage(words[2]);
		Engine.Step();
	}

	/// <summary>The argument in the type that the target's METHOD takes (a bool, a number or a string).</summary>
	static object Argument(GameObject target, string method, string arg) {
		foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>()) {
			foreach (System.Reflection.MethodInfo m in script.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)) {
				if (m.Name == method && m.GetParameters().Length == 1) return Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture);
			}
		}
		return arg;
	}

	/// <summary>The pointer drags the handle of the slider with that path or label to the value.</summary>
	void Drag(string what, float value) {
		Slider slider = null;
		foreach (GameObject go in Engine.AllGameObjects(false)) {
			if (Engine.PathOf(go.transform) == what || (TextOf(go) ?? "").Trim() == what) {
				slider = go.GetComponentInParent<Slider>();
				break;
			}
		}
		if (slider == null) {
			output.WriteLine("no slider to drag: " + what);
			return;
		}
		Engine.PressMouseButton(0);
		if (slider.interactable) slider.value = value;
		Engine.Step();
	}

	/// <summary>The pointer: clicks the object with that path or label, or an immediate-mode GUI
	/// button with that text.</summary>
	void Click(string what) {
		GameObject target = null;
		foreach (GameObject go in Engine.AllGameObjects(false)) {
			if (Engine.PathOf(go.transform) == what || (TextOf(go) ?? "").Trim() == what) {
				target = go;
				break;
			}
		}
		if (target == null) {
			if (!GUI.drawn.Contains("[" + what + "]")) {
				output.WriteLine("nothing to click: " + what);
				return;
			}
			GUI.Click(what);
			Engine.Step();
			return;
		}
		Engine.PressMouseButton(0);
		for (Transform t = target.transform; t != null; t = t.parent) {
			Button button = t.GetComponent<Button>();
			if (button != null) {
				if (button.interactable) button.onClick.Invoke();
				break;
			}
			Toggle toggle = t.GetComponent<Toggle>();
			if (toggle != null) {
				if (toggle.interactable) toggle.isOn = !toggle.isOn;
				break;
			}
		}
		Engine.Step();
	}
}
