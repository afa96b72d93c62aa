// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase. Nothing is read from devices:
// the host or a test sets keys, buttons, axes, the mouse and touches (SetKey, SetMouseButton, SetAxis,
// mousePosition, SetTouches). A press shows in GetKeyDown in the first frame after it. As in Unity,
// a touch also holds mouse button 0.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> s_PressFrame = new Dictionary<KeyCode, int>();
		static readonly Dictionary<KeyCode, int> s_ReleaseFrame = new Dictionary<KeyCode, int>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Touch[] s_Touches = new Touch[0];
		static int s_ResetFrame = -1;

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static bool touchPressureSupported { get { return false; } }

		// ---- driven by the host / tests

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && s_Down.Add(key))
				s_PressFrame[key] = Time.frameCount + 1;
			else if (!down && s_Down.Remove(key))
				s_ReleaseFrame[key] = Time.frameCount + 1;
		}

		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }

		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

		public static void SetTouches(params Touch[] touches) { s_Touches = touches; }

		internal static void Reset()
		{
			s_Down.Clear();
			s_PressFrame.Clear();
			s_ReleaseFrame.Clear();
			s_Axes.Clear();
			s_Touches = new Touch[0];
			s_ResetFrame = -1;
			mousePosition = Vector3.zero;
			mouseScrollDelta = Vector2.zero;
		}

		// ---- Unity's API

		static bool Live { get { return s_ResetFrame != Time.frameCount; } }

		public static bool GetKey(KeyCode key) { return Live && s_Down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { int f; return Live && s_PressFrame.TryGetValue(key, out f) && f == Time.frameCount; }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button) || (button == 0 && Live && s_Touches.Length > 0); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		/// <summary>
		/// An axis name that was never set, and is not Horizontal or Vertical, gives 0 here; Unity
		/// throws an ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxisRaw(string axisName)
		{
			if (!Live)
				return 0f;
			float v;
			if (s_Axes.TryGetValue(axisName, out v) && v != 0f)
				return v;
			if (axisName == "Horizontal")
				return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
			if (axisName == "Vertical")
				return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
			return 0f;
		}

		// Unity zeroes all input for the rest of the frame.
		public static void ResetInputAxes() { s_ResetFrame = Time.frameCount; }

		/// <summary>
		/// Always empty here; Unity names each connected joystick.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
	}

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
	}

	public enum KeyCode
	{
		Tab = 9, Escape = 27, Space = 32,
		/// <summary>
		/// Each letter after A counts on from 98 here, so C is 98 and W is 112, whereas Unity gives
		/// each letter its ASCII code (C 99, W 119).
		/// </summary>
		A = 97, C, D, E, F, G, H, I, K, N, Q, R, S, T, U, W,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4,
		LeftShift = 304,
		Mouse0 = 323, Mouse1
	}
}
