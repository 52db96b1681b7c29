// The start of the program: plays the Unity player's part for the game's scripts.
// Usage: dotnet run --project host -- [--dir FOLDER] [--script FILE] [--gamepads N]
using System;
using System.IO;

public static class Program {
	public static int Main(string[] args) {
		string dir = Directory.GetCurrentDirectory();
		string script = null;
		int gamepads = 0;
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--dir") dir = args[++i];
			else if (args[i] == "--script") script = args[++i];
			else if (args[i] == "--gamepads") gamepads = int.Parse(args[++i]);
		}
		TextReader input = script != null ? new StringReader(File.ReadAllText(script)) : Console.In;
		return Run(dir, input, Console.Out, gamepads);
	}

	/// <summary>Boots the game in <paramref name="dir"/> and runs the typed commands; what the
	/// player would see and the log go to <paramref name="output"/>. <paramref name="gamepads"/>
	/// gamepads are plugged in before the start.</summary>
	public static int Run(string dir, TextReader input, TextWriter output, int gamepads) {
		Console.SetOut(output);
		for (int i = 0; i < gamepads; i++) Rewired.HostInput.PlugGamepad();
		GameHost host = new GameHost(dir, output);
		host.Boot();
		string line;
		while (!host.Quit && (line = input.ReadLine()) != null) {
			host.Execute(line);
		}
		return 0;
	}
}
