// Stand-in for Unity's Debug: Log to standard output, LogError to standard error; DrawLine and Break do nothing.
using System;

namespace UnityEngine {
	public sealed class Debug {
		internal static int s_ErrorCount;         // errors logged since the last Host.Reset (for tests)
		internal static Exception s_LastException; // last exception thrown by a script message or coroutine

		public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) {
			s_ErrorCount++;
			Console.Error.WriteLine(message == null ? "Null" : message.ToString());
		}
		public static void LogError(object message, Object context) { LogError(message); }
		internal static void LogException(Exception e) {
			s_LastException = e;
			LogError(e.ToString());
		}
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void Break() { }
	}
}
