// Stand-in for UnityEngine.GameObject (Unity is a host and is not rebuilt): components, activation, Find,
// SendMessage by reflection, Instantiate's copy. A "blank" GameObject (a placeholder prefab from Resources, its
// children and its copies) gets a component that GetComponent asks of it and lacks (see Resources.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool selfActive = true, asset, blank, keepOnLoad;
		// A view's binds of this object's fields (Resources): applied to each component added to it.
		internal List<string[]> binds;

		public Transform transform { get; internal set; }
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		// An asset (a prefab) is outside the world: never active, never found, never updated.
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			transform = new Transform();
			transform.gameObject = this;
			comps.Add(transform);
			if (!asset) EngineHost.objects.Add(this);
		}

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return !asset && !destroyed && LocalActive; } }
		internal bool LocalActive { get { return selfActive && (transform.parentT == null || transform.parentT.gameObject.LocalActive); } }

		public void SetActive(bool value)
		{
			if (value == selfActive) return;
			bool was = activeInHierarchy;
			selfActive = value;
			if (was != activeInHierarchy) ActiveChanged(!was);
		}

		// The activity of this object in the hierarchy has just turned to now: Awake/OnEnable or OnDisable below it.
		internal void ActiveChanged(bool now)
		{
			foreach (Component c in comps.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (now)
				{
					if (!mb.awoken) mb.DoAwake();
					if (mb.m_enabled && !mb.destroyed && activeInHierarchy) mb.Message("OnEnable");
				}
				else
				{
					if (mb.awoken && mb.m_enabled) mb.Message("OnDisable");
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform t in transform.children.ToArray())
				if (t.gameObject.selfActive && !t.destroyed) t.gameObject.ActiveChanged(now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Add(componentType, false); }

		internal Component Add(Type type, bool fill)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.type != null && Find(r.type) == null) Add(r.type, fill);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			comps.Add(c);
			if (fill) Resources.Fill(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy)
			{
				mb.DoAwake();
				if (mb.m_enabled && !mb.destroyed && activeInHierarchy) mb.Message("OnEnable");
			}
			return c;
		}

		internal Component Find(Type type)
		{
			foreach (Component c in comps)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			// A link point (the project's CommonPrefabObject, which makes another prefab in its place) is not assumed.
			if (c == null && blank && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type.Name != "CommonPrefabObject") c = Add(type, true);
			return c;
		}
		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(string type) { Type t = TypeNamed(type); return t == null ? null : GetComponent(t); }

		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		internal static Type TypeNamed(string name)
		{
			Type t;
			if (typesByName.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					foreach (Type x in a.GetTypes())
						if ((x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x)) t = x;
				}
				catch (ReflectionTypeLoadException) { }
				if (t != null) break;
			}
			return typesByName[name] = t;
		}

		// Depth first over this object and its active children; on a blank object that has none, one is added here.
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : (blank && LocalActive ? GetComponent<T>() : null);
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var list = new List<T>();
			if (includeInactive || LocalActive) Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive) where T : Component
		{
			foreach (Component c in comps)
				if (!c.destroyed && c is T) list.Add((T)c);
			foreach (Transform t in transform.children)
				if (!t.destroyed && (includeInactive || t.gameObject.selfActive)) t.gameObject.Collect(list, includeInactive);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name[0] == '/';
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject g in EngineHost.objects)
			{
				if (g.destroyed || g.name != first || !g.activeInHierarchy || (rooted && g.transform.parentT != null)) continue;
				if (slash < 0) return g;
				Transform t = g.transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		// Calls methodName on every MonoBehaviour of this (active) object, by reflection, private methods too.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (Transform t = transform; t != null; t = t.parentT) any |= t.gameObject.Send(methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		bool Send(string methodName, object value)
		{
			if (!activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in comps.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = MonoBehaviour.MethodOf(c.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
				catch (TargetInvocationException e) { EngineHost.Report(e.InnerException); }
			}
			return any;
		}

		// Instantiate's copy: the hierarchy, then the fields of the copied components (references to objects of the
		// copied hierarchy are turned to their copies), then Awake/OnEnable of the copy.
		internal static GameObject Clone(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = CloneTree(src, null, map);
			g.name = src.name + "(Clone)";
			g.transform.localPosition = src.transform.position;
			g.transform.localRotation = src.transform.rotation;
			foreach (KeyValuePair<object, object> p in map.ToArray())
				if (p.Key is Component && !(p.Key is Transform)) CopyFields((Object)p.Key, (Object)p.Value, map);
			foreach (KeyValuePair<object, object> p in map)
				if (p.Value is GameObject) { ((GameObject)p.Value).asset = false; EngineHost.objects.Add((GameObject)p.Value); }
			if (g.activeInHierarchy) g.ActiveChanged(true);
			return g;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name, true) { layer = src.layer, selfActive = src.selfActive, blank = src.blank, binds = src.binds };
			Transform t = g.transform, s = src.transform;
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			map[src] = g;
			map[s] = t;
			foreach (Component c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				g.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in s.children)
				if (!ch.destroyed) CloneTree(ch.gameObject, t, map);
			return g;
		}

		// Fields are copied as Unity serializes them for the project's scripts: public or [SerializeField] fields of
		// serializable types, arrays and lists copied, the objects they refer to shared. The stand-ins of this assembly
		// get every field copied, with their own collections and helper objects (their engine state) copied deeply.
		static void CopyFields(Object src, Object dst, Dictionary<object, object> map)
		{
			if (src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || Serialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map, engine));
			}
		}

		internal static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType);
		}

		internal static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface) return false;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly
				|| (t.IsSerializable && t.Assembly != typeof(object).Assembly);
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// A value as the copy holds it: objects of the copied hierarchy turned to their copies.
		static object Copy(object v, Dictionary<object, object> map, bool deep)
		{
			object r;
			if (v == null || v is Object) return v != null && map.TryGetValue(v, out r) ? r : v;
			if (map.TryGetValue(v, out r)) return r;
			Type t = v.GetType();
			Array a = v as Array;
			if (a != null)
			{
				map[v] = a = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), map, deep), i);
				return a;
			}
			if (t.IsGenericType && t.Namespace == "System.Collections.Generic" && (v is IList || deep && v is IDictionary))
			{
				object n = map[v] = Activator.CreateInstance(t);
				if (v is IList) foreach (object x in (IList)v) ((IList)n).Add(Copy(x, map, deep));
				else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)n)[e.Key] = Copy(e.Value, map, deep);
				return n;
			}
			if (!deep || !t.IsClass || t.Assembly != typeof(Object).Assembly || v is Delegate) return v;
			object c = map[v] = memberwiseClone.Invoke(v, null);
			for (; t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(c, Copy(f.GetValue(v), map, true));
			return c;
		}
	}
}
