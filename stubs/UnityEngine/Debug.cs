// Stand-in for Unity: Debug logging (printed through Engine.Output) and no-op debug drawing.
namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always false here; in Unity it is true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => false;

		static string Text(object message) => message == null ? "Null" : message.ToString();

		public static void Log(object message) => Engine.Output(Text(message));
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Engine.Output("Warning: " + Text(message));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Engine.Output("Error: " + Text(message));
		public static void LogError(object message, Object context) => LogError(message);

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}
}
