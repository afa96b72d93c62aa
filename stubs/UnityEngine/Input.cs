// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase. Nothing is read from devices:
// the host or a test sets keys, buttons, axes, the mouse and touches (SetKey, SetMouseButton,
// SetAxis, mousePosition, SetTouches). A press shows in GetKeyDown in the first frame after it.
using System;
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

		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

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
		public static bool GetKeyUp(KeyCode key) { int f; return Live && s_ReleaseFrame.TryGetValue(key, out f) && f == Time.frameCount; }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static bool anyKey { get { return Live && s_Down.Count > 0; } }
		public static bool anyKeyDown { get { foreach (KeyCode k in s_Down) if (GetKeyDown(k)) return true; return false; } }

		// Unity's default input buttons.
		static KeyCode[] ButtonKeys(string name)
		{
			switch (name)
			{
				case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
				case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
				case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
				case "Jump": return new[] { KeyCode.Space };
				case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
				case "Cancel": return new[] { KeyCode.Escape };
				default: throw new ArgumentException("Input Button " + name + " is not setup.");
			}
		}

		public static bool GetButton(string buttonName) { return Array.Exists(ButtonKeys(buttonName), GetKey); }
		public static bool GetButtonDown(string buttonName) { return Array.Exists(ButtonKeys(buttonName), GetKeyDown); }
		public static bool GetButtonUp(string buttonName) { return Array.Exists(ButtonKeys(buttonName), GetKeyUp); }

		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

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

		public static string[] GetJoystickNames() { return new string[0]; }

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		static KeyCode KeyFromName(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			KeyCode key;
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
				return KeyCode.Alpha0 + (n[0] - '0');
			if (n == "up" || n == "down" || n == "left" || n == "right")
				n += "arrow";
			else if (n.StartsWith("mouse "))
				n = "mouse" + n.Substring(6);
			else if (n == "enter")
				n = "keypadenter";
			n = n.Replace(" ctrl", " control").Replace("[", "keypad").Replace("]", "").Replace(" ", "");
			if (Enum.TryParse(n, true, out key))
				return key;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
		LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270,
		KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304,
		RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
		AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
