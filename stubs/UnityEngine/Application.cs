// Stand-in for UnityEngine.Application: fixed answers of a Linux player; Quit only raises
// EngineHost.QuitRequested; persistentDataPath follows GAME_DATA_PATH and platform GAME_PLATFORM
// (a RuntimePlatform name) when they are set.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, tvOS = 31
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English
	}

	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		internal static LogCallback s_RegisteredLogCallback;

		public static RuntimePlatform platform
		{
			get
			{
				string name = Environment.GetEnvironmentVariable("GAME_PLATFORM");
				return string.IsNullOrEmpty(name) ? RuntimePlatform.LinuxPlayer : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), name);
			}
		}
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string identifier { get { return "com.standin.game"; } }
		public static string version { get { return "1.0"; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "BattleRoyaleStandIn");
				return path;
			}
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}

		[Obsolete("Use SceneManager.GetActiveScene")]
		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

		[Obsolete("Application.RegisterLogCallback is deprecated. Use Application.logMessageReceived instead.")]
		public static void RegisterLogCallback(LogCallback handler) { s_RegisteredLogCallback = handler; }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (s_RegisteredLogCallback != null)
				s_RegisteredLogCallback(condition, stackTrace, type);
			if (logMessageReceived != null)
				logMessageReceived(condition, stackTrace, type);
		}

		internal static void ResetLogCallbacks()
		{
			s_RegisteredLogCallback = null;
			logMessageReceived = null;
		}
	}
}
