// Stand-in for UnityEngine's immediate-mode GUI: GUI, GUILayout, GUIContent, GUIStyle, GUIStyleState, GUISkin, Font
// (Unity is a host and is not rebuilt): keeps the settings and draws nothing; no button is ever pressed.
namespace UnityEngine
{
	public class Font : Object { }

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle(), textField = new GUIStyle(), button = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Matrix4x4 matrix;
		public static int depth;
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { }
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void Label(string text, GUIStyle style) { }
		public static string TextField(string text, int maxLength) { return text; }
		public static void FlexibleSpace() { }
		public static bool Button(string text) { return false; }
	}
}
