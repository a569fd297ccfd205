using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>A run of the game from its start against the server stand-in, as the README's runs do.</summary>
static class GameRun
{
	public static readonly GameServerOptions Options = new GameServerOptions();
	public static GameServer.GameServer Server;

	// The game's hosts are reached through the server stand-in as HTTP proxy; .NET reads the
	// setting once, so it is set before any test runs.
	[ModuleInitializer]
	internal static void StartServer()
	{
		Server = new GameServer.GameServer(0, Options);
		Environment.SetEnvironmentVariable("HTTP_PROXY", Server.Url);
		Environment.SetEnvironmentVariable("NO_PROXY", "127.0.0.1");
		// the game's statics as a new process has them, before any test sets one
		FreshStatics();
	}

	/// <summary>The folder of a run beside the start (Start/runs/NAME), found above the test's folder.</summary>
	public static string RunFolder(string name)
	{
		for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
		{
			string p = Path.Combine(d.FullName, "Start", "runs", name);
			if (Directory.Exists(p)) return p;
		}
		throw new DirectoryNotFoundException("Start/runs/" + name);
	}

	/// <summary>A fresh data folder holding a copy of the run's saved data (Start/runs/NAME/data).</summary>
	public static string DataOf(string run)
	{
		string path = TestEnv.NewDataPath();
		Directory.CreateDirectory(path);
		foreach (string f in Directory.GetFiles(Path.Combine(RunFolder(run), "data"))) File.Copy(f, Path.Combine(path, Path.GetFileName(f)));
		return path;
	}

	/// <summary>A new start: fresh save data (or the given folder's), the server answering the run's input.</summary>
	public static void Boot(string input = null, string filelistVer = null, int rslt = 1, string dataPath = null)
	{
		Options.FilelistVer = filelistVer;
		Options.Rslt = rslt;
		Options.Input = input == null ? null : Path.IsPathRooted(input) ? input : Path.Combine(RunFolder(input), "server");
		if (dataPath == null) TestEnv.NewDataPath(); else Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
		Server.Requests.Clear();
		Server.LastBody.Clear();
		Server.LastUserId.Clear();
		FreshStatics();
		EngineHost.Reset();
		GameStart.Boot();
	}

	/// <summary>A copy of the run's server input in which fields of some apis' replies are set anew (a test's own input), for Boot.</summary>
	public static string InputOf(string run, params (string api, string fields)[] replies)
	{
		string from = Path.Combine(RunFolder(run), "server");
		string path = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		foreach (string f in Directory.GetFiles(from, "*.json", SearchOption.AllDirectories))
		{
			string to = Path.Combine(path, Path.GetRelativePath(from, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		foreach ((string api, string fields) in replies)
		{
			string file = Path.Combine(path, api + ".json");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			JsonObject reply = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
			foreach (KeyValuePair<string, JsonNode> f in JsonNode.Parse(fields).AsObject().ToList()) reply[f.Key] = f.Value?.DeepClone();
			File.WriteAllText(file, reply.ToJsonString());
		}
		return path;
	}

	static Dictionary<FieldInfo, object> fresh;

	// A new start is a new process: the game's static fields go back to the values they had before the first start.
	static void FreshStatics()
	{
		if (fresh == null)
		{
			fresh = new Dictionary<FieldInfo, object>();
			// the game's types, the one closed generic type that holds statics (the purchase save data), and the
			// billing plugin's events (the game's scenes subscribe to them)
			foreach (Type t in typeof(PainSys).Assembly.GetTypes().Append(typeof(SaveDataAccessor<SDPurchase>)).Append(typeof(PurchaseManager)))
			{
				if (t.ContainsGenericParameters) continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) fresh[f] = f.GetValue(null);
			}
		}
		foreach (KeyValuePair<FieldInfo, object> f in fresh) f.Key.SetValue(null, f.Value);
	}

	/// <summary>Runs frames until done (60 s at most, for a loaded machine); fails on an exception that the engine logged on the way.</summary>
	public static bool RunUntil(Func<bool> done, double seconds = 60)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < seconds && EngineHost.errorCount == 0)
		{
			GameStart.Frame(1f / 30f);
		}
		Assert.True(EngineHost.errorCount == 0, "logged: " + EngineHost.lastError);
		return done();
	}

	/// <summary>A new start of the run whose player is carried over to Mypage by the run's transfer code at the start.</summary>
	public static void CarriedOver(string run)
	{
		Boot(run);
		Assert.True(GameStart.Tap(Until("Panel_startbutton_box02").name, "OnClickStart"));
		Assert.True(GameStart.TypeText(Until("objInput_data").name, "CODE20001"));
		Assert.True(GameStart.Click("objButton_yes"));
		// Mypage is set up once its character is made
		Assert.True(RunUntil(() => GameObject.Find("Mypage") != null && GameObject.Find("Mypage").GetComponentsInChildren<PainCharacterCore>().Any(c => c.IsCharacter())));
	}

	/// <summary>Runs frames until an object of that name is active, and returns it.</summary>
	public static GameObject Until(string name)
	{
		Assert.True(RunUntil(() => GameObject.Find(name) != null), "no " + name);
		return GameObject.Find(name);
	}

	/// <summary>The body (JSON) of the api's last request since the start, null if none.</summary>
	public static string Body(string api)
	{
		return Server.LastBody.TryGetValue(api, out string body) ? body : null;
	}

	/// <summary>Whether the server has taken a request for the api.</summary>
	public static bool Sent(string api)
	{
		return Server.Requests.Contains(api);
	}
}
