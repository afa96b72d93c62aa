// Stand-in for UnityEngine.Debug: writes to the console and raises Application's log callbacks.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static bool s_InCallback;

		static void Write(LogType type, string message, string stackTrace)
		{
			string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Error ? "Error: " : type == LogType.Exception ? "Exception: " : "";
			Console.WriteLine(prefix + message + (type == LogType.Exception ? "\n" + stackTrace : ""));
			if (s_InCallback)
				return;
			s_InCallback = true;
			try
			{
				Application.RaiseLog(message, stackTrace, type);
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception in log callback: " + e);
			}
			finally
			{
				s_InCallback = false;
			}
		}

		static string Text(object message) { return message != null ? message.ToString() : "Null"; }

		public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, Text(message), ""); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString()); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		internal static void ResetCallbacks() { Application.ResetLogCallbacks(); }
	}
}
