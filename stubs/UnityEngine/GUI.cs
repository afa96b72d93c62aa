// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin): nothing is drawn; a slider
// hands back the value it was given.
namespace UnityEngine
{
	public class GUIStyle
	{
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle();
		public GUIStyle horizontalSliderThumb = new GUIStyle();
	}

	public class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return value; }
	}
}
