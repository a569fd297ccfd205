// Stand-in for UnityEngine.RuntimePlatform (Unity is a host and is not rebuilt): the platforms the game tests for,
// and the desktop players a host may report.
namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
}
