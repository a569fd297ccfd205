// Stand-in for UnityEngine's immediate-mode GUI: GUI, GUILayout, GUIContent, GUIStyle, GUIStyleState, GUISkin, Font
// (Unity is a host and is not rebuilt): keeps the settings and draws nothing but keeps the texts of the
// last OnGUI pass (drawn), which the start logs; no button is ever pressed.
using System.Collections.Generic;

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
		public static readonly List<string> drawn = new List<string>();
		internal static void NewPass() { drawn.Clear(); }
		internal static void Draw(string text) { if (!string.IsNullOrEmpty(text)) drawn.Add(text); }
		public static GUISkin skin = new GUISkin();
		public static Matrix4x4 matrix;
		public static int depth;
		public static void Box(Rect position, string text) { Draw(text); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Draw(content.text); }
		public static void Label(Rect position, string text) { Draw(text); }
		public static bool Button(Rect position, string text) { Draw(text); return false; }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void Label(string text, GUIStyle style) { GUI.Draw(text); }
		public static string TextField(string text, int maxLength) { return text; }
		public static void FlexibleSpace() { }
		public static bool Button(string text) { GUI.Draw(text); return false; }
	}
}
