// Stand-in for UnityEngine.Time: advanced by EngineHost.RunFrame, never by the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		static float s_DeltaTime, s_Time, s_UnscaledTime;
		static int s_FrameCount;
		internal static float s_FixedAccumulator;
		internal static bool s_InFixedStep;

		public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
		public static float time { get { return s_Time; } }
		/// <summary>
		/// Sum of the unscaled steps, where Unity returns real time.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float step)
		{
			s_DeltaTime = step * timeScale;
			s_Time += s_DeltaTime;
			s_UnscaledTime += step;
			s_FrameCount++;
		}

		internal static void Reset()
		{
			s_DeltaTime = s_Time = s_UnscaledTime = s_FixedAccumulator = 0f;
			s_FrameCount = 0;
			s_InFixedStep = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
