// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity is a host and is not rebuilt):
// a device with no touches or keys down; the mouse (a desktop player's touch) goes down and up where the host
// puts it (Press, Release), its Down and Up seen in the next frame only.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
		public float deltaTime { get; }
		public TouchPhase phase { get; }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		static bool held;
		static int downFrame = -1, upFrame = -1;
		public static void Press(Vector3 position) { mousePosition = position; held = true; downFrame = Time.frameCount + 1; }
		public static void Release() { held = false; upFrame = Time.frameCount + 1; }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && Time.frameCount == downFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && Time.frameCount == upFrame; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
	}
}
