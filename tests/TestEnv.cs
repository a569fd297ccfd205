using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The stand-ins keep process-wide state (PlayerPrefs, the engine's world): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestEnv
{
	/// <summary>A fresh persistentDataPath (so fresh PlayerPrefs) for one test.</summary>
	public static string NewDataPath()
	{
		string path = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", path);
		return path;
	}

	public static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}
