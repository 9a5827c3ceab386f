// Stand-in for UnityEngine.Debug (the Unity engine can't be had here): writes to the console's error stream.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		// Off for quiet runs; exceptions thrown by the game are still kept in Engine.Errors.
		public static bool Enabled = true;

		// Where the messages go: the console's error stream, or a log file that the Player sets.
		public static System.IO.TextWriter Output = Console.Error;

		private static void Write(string level, object message)
		{
			if (!Enabled) return;
			lock (typeof(Debug)) Output.WriteLine(level + message);
		}

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
	}
}
