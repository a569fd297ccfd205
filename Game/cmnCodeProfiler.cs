// The project's code profiler shown by cmnDebugDisp: Text holds the time of the last frame.
using UnityEngine;

public class cmnCodeProfiler : MonoBehaviour
{
	public string Text { get { return "Frame : " + (Time.deltaTime * 1000f).ToString("0.0") + " ms"; } }
}
