// Stand-in for UnityEngine.Application (Unity is a host and is not rebuilt).
// persistentDataPath is the setting UNITY_DATA_PATH (an environment variable), else run/data
// under the working folder. OpenURL keeps the URL (no browser here) and logs it.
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

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}
	}
}
