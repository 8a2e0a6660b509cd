// Stand-in for Unity's Debug: logs to standard output.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		// Set false to keep the output quiet (tests); errors are still counted by Engine (ErrorCount).
		public static bool Enabled = true;

		public static bool isDebugBuild { get { return true; } }

		static void Write(string prefix, object message)
		{
			if (!Enabled) return;
			Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Engine.ErrorCount++; Write("Error: ", message); }
		public static void LogError(object message, Object context) { Engine.ErrorCount++; Write("Error: ", message); }
		public static void LogException(Exception exception) { Engine.ErrorCount++; Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		/// <summary>
		/// Does nothing here, unlike Unity, which pauses the editor.
		/// </summary>
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
