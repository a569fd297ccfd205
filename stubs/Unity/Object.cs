// Stand-in for UnityEngine's object model (Unity is a host and is not rebuilt): Object, Component, Behaviour.
// As in Unity, a destroyed Object compares equal to null and is false as a bool. Instantiate copies a
// GameObject with its children and components (see GameObject.Clone); Destroy takes effect at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		string m_name;
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : m_name; }
			set { Component c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else m_name = value; }
		}

		internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Alive(a) ? ReferenceEquals(a, b) : !Alive(b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject g = original as GameObject;
			Component c = original as Component;
			if (g == null && c == null)
			{
				Object o = (Object)original.MemberwiseClone();
				o.m_name = original.m_name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject.Clone(g ?? c.gameObject, map);
			return (Object)map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) EngineHost.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (Alive(g)) g.transform.root.gameObject.keepOnLoad = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (GameObject g in EngineHost.objects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}
	}

	public partial class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(methodName, value, options); }
	}

	public partial class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && gameObject != null && gameObject.activeInHierarchy) mb.Message(value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
