// The project's wrapper of the in-game web view. The view is a device part and is not rebuilt: the
// wrapper keeps and logs what is asked of it (the page loaded, margins, size, shown or not). No page sends
// messages, so PollMessage has none.
using System.Collections;
using UnityEngine;

public static class cmnWebMediator
{
	public enum TYPE { URL, DATA }

	public class Message
	{
		public string path;
		public Hashtable args = new Hashtable();
	}

	public static bool installed;
	public static TYPE type;
	public static string url, data;
	public static int marginLeft, marginTop, marginRight, marginBottom;
	public static Rect rect;
	static bool visible;

	public static void Install() { installed = true; }
	public static void LoadUrl(string u) { type = TYPE.URL; url = u; data = null; Debug.Log("cmnWebMediator: load url " + u); }
	public static void LoadData(string d) { type = TYPE.DATA; data = d; url = null; Debug.Log("cmnWebMediator: load data " + d); }
	public static void SetMargin(int left, int top, int right, int bottom)
	{
		marginLeft = left; marginTop = top; marginRight = right; marginBottom = bottom;
	}
	public static void SetSize(Rect r) { rect = r; }
	public static void Show() { visible = true; Debug.Log("cmnWebMediator: show " + (url ?? data)); }
	public static bool IsVisible() { return visible; }
	public static Message PollMessage() { return null; }
	public static void CloseUrl() { visible = false; url = null; data = null; Debug.Log("cmnWebMediator: close"); }
}
