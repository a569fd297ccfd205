// Stand-in for UnityEngine.Application (Unity is a host and is not rebuilt).
// persistentDataPath is the setting UNITY_DATA_PATH (an environment variable), else run/data
// under the working folder. OpenURL keeps the URL (no browser here) and logs it. platform is this host's OS.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static partial class Application
	{
		/// <summary>Every URL that OpenURL was asked to open, in order (no browser runs here).</summary>
		public static readonly List<string> openedURLs = new List<string>();

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(Environment.CurrentDirectory, "run", "data") : path;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}

		public static int targetFrameRate { get; set; } = -1;

		// The level that EngineHost.LoadLevel loaded last.
		public static string loadedLevelName { get; internal set; } = "";

		// Asks for a level: the start program loads it after the frame (EngineHost.pendingLevel).
		public static void LoadLevel(string name) { EngineHost.pendingLevel = name; EngineHost.pendingAdditive = false; }
		public static void LoadLevelAdditive(string name) { EngineHost.pendingLevel = name; EngineHost.pendingAdditive = true; }

		// Asks the start program to stop (EngineHost.quitRequested); OnApplicationQuit is sent at the end of the frame.
		public static void Quit() { EngineHost.quitRequested = true; }

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}
	}
}
