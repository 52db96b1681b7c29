// Debug: messages go to Console.Out ("msg", "[Warning] msg", "[Error] msg", "[Exception] …").
using System;

namespace UnityEngine {
	/// <summary>
	/// Unity's LogType also has Assert = 1, which this stub leaves out.
	/// </summary>
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public class UnityException : Exception {
		public UnityException(string message) : base(message) { }
	}

	public static class Debug {
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		internal static void Write(LogType type, string text) {
			string line;
			switch (type) {
				case LogType.Warning: line = "[Warning] " + text; break;
				case LogType.Error: line = "[Error] " + text; break;
				case LogType.Exception: line = "[Exception] " + text; break;
				default: line = text; break;
			}
			Console.Out.WriteLine(line);
		}

		public static void Log(object message) { Write(LogType.Log, Text(message)); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message)); }
		public static void LogError(object message) { Write(LogType.Error, Text(message)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception == null ? "Null" : exception.ToString()); }

		/// <summary>Pauses the editor in Unity; nothing to do here.</summary>
		public static void Break() { }

		/// <summary>
		/// Draws nothing here, while Unity shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
