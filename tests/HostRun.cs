using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

/// <summary>Runs the host in-process on typed commands, in a fresh load context so that each run
/// starts with the game's and the engine's static state new, in its own data folder.</summary>
static class HostRun {
	sealed class Fresh : AssemblyLoadContext {
		public Fresh() : base(true) { }

		protected override Assembly Load(AssemblyName name) {
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return File.Exists(path) && !name.Name.StartsWith("System") ? LoadFromAssemblyPath(path) : null;
		}
	}

	public static string NewFolder() {
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>The lines of the commands, each command taken when the host reads its first line.</summary>
	sealed class Lines : TextReader {
		readonly IEnumerator<string> commands;
		StringReader current = new StringReader("");
		public Lines(IEnumerator<string> commands) { this.commands = commands; }

		public override string ReadLine() {
			string line;
			while ((line = current.ReadLine()) == null && commands.MoveNext()) current = new StringReader(commands.Current);
			return line;
		}
	}

	/// <summary>Starts the host in <paramref name="dir"/>, runs the commands and returns what it printed.</summary>
	public static string Run(string dir, params string[] commands) {
		return Run(dir, null, commands);
	}

	/// <summary>As Run, then hands <paramref name="then"/> the game's assembly as the commands left it.</summary>
	public static string Run(string dir, Action<Assembly> then, params string[] commands) {
		return Run(dir, then, 0, commands);
	}

	/// <summary>As Run, with <paramref name="gamepads"/> gamepads plugged in from the start.</summary>
	public static string Run(string dir, Action<Assembly> then, int gamepads, params string[] commands) {
		return Run(dir, then, gamepads, (IEnumerable<string>)commands);
	}

	/// <summary>As Run, with each command taken as the host reads it, so that what the sequence does
	/// between two commands (e.g. writing a file) happens at that point of the run.</summary>
	public static string Run(string dir, Action<Assembly> then, int gamepads, IEnumerable<string> commands) {
		Fresh context = new Fresh();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		try {
			Assembly host = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
			MethodInfo run = host.GetType("Program").GetMethod("Run");
			run.Invoke(null, new object[] { dir, new Lines(commands.GetEnumerator()), output, gamepads });
			if (then != null) then(context.LoadFromAssemblyName(new AssemblyName("Game")));
		} finally {
			Console.SetOut(console);
			context.Unload();
		}
		return output.ToString();
	}
}
