// Stand-in for Unity's engine: Debug logging to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string line)
		{
			Console.Out.WriteLine(line);
			Console.Out.Flush();
		}

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// The level is only a text prefix here, unlike Unity's separate log types.
		/// </summary>
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }
	}
}
