// Stand-ins for Unity's plain settings and services: SystemInfo, Screen, Cursor, QualitySettings,
// RenderSettings, Resources (nothing to load), WWW (no network), AsyncOperation.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
	}

	public enum BatteryStatus { Unknown }

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return "standin"; } }
		public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return "Linux"; } }
		public static BatteryStatus batteryStatus { get { return BatteryStatus.Unknown; } }
		public static float batteryLevel { get { return -1f; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int maxCubemapSize { get { return 16384; } }
		public static int maxTextureSize { get { return 16384; } }
		public static int processorFrequency { get { return 3000; } }
		public static int systemMemorySize { get { return 8192; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, whereas Unity gives the current screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	public static class QualitySettings
	{
		public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
		static int s_Level;
		public static void SetQualityLevel(int index) { s_Level = index; }
		public static int GetQualityLevel() { return s_Level; }
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	public static class Resources
	{
		/// <summary>
		/// Always null here; Unity loads the asset at path from a Resources folder.
		/// </summary>
		public static Object Load(string path) { return null; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		// All live objects of the type, inactive ones too.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			System.Collections.Generic.List<T> result = new System.Collections.Generic.List<T>();
			foreach (GameObject go in Engine.GameObjects)
			{
				if (go.m_Destroyed)
					continue;
				if (go is T)
					result.Add(go as T);
				foreach (Component c in go.m_Components)
					if (c is T)
						result.Add(c as T);
			}
			return result.ToArray();
		}
	}

	/// <summary>
	/// The url is ignored and nothing is fetched: it is done at once with no bytes and empty text,
	/// whereas Unity downloads from the url.
	/// </summary>
	public class WWW : System.IDisposable
	{
		public WWW(string url) { }
		public bool isDone { get { return true; } }
		public byte[] bytes { get { return new byte[0]; } }
		public string text { get { return ""; } }
		public void Dispose() { }
	}
}
