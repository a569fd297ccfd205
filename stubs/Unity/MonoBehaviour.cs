// Stand-in for UnityEngine.MonoBehaviour and its coroutines (Unity is a host and is not rebuilt): the messages
// (Awake, Start, Update...) are found by reflection, private ones too, and called by EngineHost's frame loop.
// A coroutine runs at once to its first yield, then steps once a frame after Update while what it yielded is
// done: null or a number (the next frame), WaitForSeconds, WWW, AsyncOperation, a Coroutine, or an IEnumerator
// (run nested, in place).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal void DoAwake()
		{
			awoken = true;
			EngineHost.behaviours.Add(this);
			Message("Awake");
		}

		// Calls a message of no argument if this script has it; an exception is logged, as Unity does.
		internal object Message(string name)
		{
			MethodInfo m = MethodOf(GetType(), name, null);
			if (m == null || m.GetParameters().Length > 0) return null;
			try { return m.Invoke(this, null); }
			catch (Exception e) { EngineHost.Report(e); return null; }
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		// The instance method of that name (the most derived first) taking no argument or one that value fits.
		internal static MethodInfo MethodOf(Type type, string name, object value)
		{
			MethodInfo[] found;
			var key = (type, name);
			if (!methods.TryGetValue(key, out found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
				methods[key] = found = list.ToArray();
			}
			foreach (MethodInfo m in found)
			{
				ParameterInfo[] p = m.GetParameters();
				if (value == null ? p.Length == 0 : p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value)) return m;
			}
			foreach (MethodInfo m in found)
				if (value == null || m.GetParameters().Length == 0) return m;
			return null;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (gameObject == null || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			EngineHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = MethodOf(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.coroutines)
				if (c.owner == this) c.done = c.stopped = true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Done at once unless the host completes it later (a level load).
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal Coroutine waiter;
		internal float until;
		internal int frame;
		internal bool done;
		// Stopped before its end (its owner stopped or left): as in Unity, a coroutine that waits for it never goes on.
		internal bool stopped;

		internal bool Ready
		{
			get
			{
				if (Time.frameCount <= frame) return false;
				if (wait is WaitForSeconds) return Time.time >= until;
				if (wait is Coroutine) return ((Coroutine)wait).done && !((Coroutine)wait).stopped;
				if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
				return !(wait is WWW) || ((WWW)wait).isDone;
			}
		}

		internal void Step()
		{
			while (!done && stack.Count > 0)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { EngineHost.Report(x); break; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				wait = e.Current;
				if (wait is IEnumerator) { stack.Push((IEnumerator)wait); continue; }
				frame = Time.frameCount;
				if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
				Coroutine c = wait as Coroutine;
				if (c != null && !c.done) c.waiter = this;
				return;
			}
			done = true;
			// The coroutine that waits for this one goes on at once.
			Coroutine w = waiter;
			waiter = null;
			if (w != null && !w.done && w.wait == this) w.Step();
		}
	}
}
