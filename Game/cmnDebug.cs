/*
 * Static debug entry points for logging, line and ray drawing and breaking. Their bodies are all
 * empty, so every call does nothing.
 */
using UnityEngine;

public class cmnDebug {
	public static object m_Message = null;
	public static void Log(object message)
	{
	}
	public static void LogError(object message)
	{
	}
	public static void LogWarning(object message)
	{
	}

	public static void DrawLine(Vector3 start, Vector3 end, Color color_value = default(Color), float duration = 0.0f)
	{
	}

	public static void DrawRay(Vector3 start, Vector3 dir, Color color_value = default(Color), float duration = 0.0f)
	{
	}

	public static void Break()
	{
	}
}
