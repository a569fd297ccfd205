// Stand-in for the Unity player's frame loop (Unity is a host and is not rebuilt): EngineHost, which a start
// program drives one frame at a time, and Time, Screen and Profiler. Settings: Screen.width/height (640x960).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		const float FixedStep = 0.02f;
		static Stopwatch clock;
		static float fixedTime;
		static bool quitSent;

		// The level that Application.LoadLevel/LoadLevelAdditive asked for, null if none: the start program loads it
		// with LoadLevel after the frame.
		public static string pendingLevel { get; internal set; }
		public static bool pendingAdditive { get; internal set; }
		// Application.Quit was called (OnApplicationQuit has been sent at the end of that frame).
		public static bool quitRequested { get; internal set; }
		// Exceptions thrown by scripts in messages and coroutines: logged, counted, the last one kept.
		public static int errorCount { get; private set; }
		public static Exception lastError { get; private set; }

		internal static void Report(Exception e)
		{
			while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
			errorCount++;
			lastError = e;
			Debug.LogException(e);
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.m_enabled && b.gameObject.activeInHierarchy; }

		// One frame that lasts the real time since the previous one (at most 1/3 s).
		public static void Frame()
		{
			float dt = clock == null ? 1f / 60f : Math.Min((float)clock.Elapsed.TotalSeconds, 1f / 3f);
			clock = Stopwatch.StartNew();
			Frame(dt);
		}

		// One frame of deltaTime seconds: Start, FixedUpdate and the physics step (every 0.02 s of game time), Update, coroutines,
		// LateUpdate, OnGUI, then the destruction of what Destroy was asked for.
		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && Live(b))
				{
					b.started = true;
					IEnumerator r = b.Message("Start") as IEnumerator;
					if (r != null) b.StartCoroutine(r);
				}
			MonoBehaviour[] list = behaviours.ToArray();
			float dt = Time.deltaTime;
			fixedTime = Math.Min(fixedTime + dt, 1f / 3f);
			for (Time.deltaTime = FixedStep; fixedTime >= FixedStep; fixedTime -= FixedStep)
			{
				Send(list, "FixedUpdate");
				Physics.Step();
			}
			Time.deltaTime = dt;
			Send(list, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.Ready) c.Step();
			coroutines.RemoveAll(c => c.done);
			Send(list, "LateUpdate");
			GUI.NewPass();
			Send(list, "OnGUI");
			if (quitRequested && !quitSent) { quitSent = true; Send(list, "OnApplicationQuit"); }
			var due = destroyQueue.FindAll(p => p.Value <= Time.time);
			destroyQueue.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(g => g.destroyed);
		}

		static void Send(MonoBehaviour[] list, string message)
		{
			foreach (MonoBehaviour b in list)
				if (b.started && Live(b)) b.Message(message);
		}

		// Loads a level: unless additive, every object not marked DontDestroyOnLoad is destroyed and
		// Application.loadedLevelName becomes name. The start program then builds the level's objects.
		public static void LoadLevel(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parentT == null && !g.keepOnLoad) DestroyNow(g);
				objects.RemoveAll(g => g.destroyed);
				Application.loadedLevelName = name;
			}
			if (name == pendingLevel) { pendingLevel = null; pendingAdditive = false; }
		}

		// Clears the world: every object is dropped (without messages), time starts again, nothing is pending.
		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.comps) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			Physics.Reset();
			Resources.loaded.Clear();
			Time.frameCount = 0;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			clock = null;
			fixedTime = 0f;
			pendingLevel = null;
			pendingAdditive = quitRequested = quitSent = false;
			errorCount = 0;
			lastError = null;
			Application.loadedLevelName = "";
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (g != null)
			{
				Transform p = g.transform.parentT;
				Kill(g, g.activeInHierarchy);
				if (p != null) p.children.Remove(g.transform);
				g.transform.parentT = null;
			}
			else if (c != null)
			{
				Drop(c, c.gameObject.activeInHierarchy);
				c.gameObject.comps.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Kill(GameObject g, bool active)
		{
			foreach (Component c in g.comps.ToArray()) Drop(c, active);
			foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject, active && t.gameObject.selfActive);
			g.destroyed = true;
		}

		static void Drop(Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.destroyed)
			{
				if (active && mb.awoken && mb.m_enabled) mb.Message("OnDisable");
				mb.StopAllCoroutines();
				if (mb.awoken) mb.Message("OnDestroy");
			}
			c.destroyed = true;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
	}

	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); } }
	}
}
