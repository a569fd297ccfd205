// Stand-in for UnityEngine.Camera (Unity is a host and is not rebuilt): draws nothing; keeps its settings and
// does the projection maths of a camera covering the whole screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;

		// Objects have no tags here: the first enabled camera on an active object.
		public static Camera main
		{
			get { return Array.Find(FindObjectsOfType<Camera>(), c => c.enabled); }
		}

		// The ray from the near plane through a screen point (in pixels, origin at the bottom left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			float w = Screen.width, h = Screen.height, aspect = h > 0 ? w / h : 1f;
			float nx = w > 0 ? position.x / w * 2f - 1f : 0f, ny = h > 0 ? position.y / h * 2f - 1f : 0f;
			Transform t = transform;
			if (orthographic)
				return new Ray(t.position + t.rotation * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane), t.rotation * Vector3.forward);
			float th = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 d = t.rotation * new Vector3(nx * th * aspect, ny * th, 1f);
			return new Ray(t.position + d * nearClipPlane, d);
		}
	}
}
