// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity is a host and is not rebuilt):
// answers as on a device that is not Android: no Java behind them, every call logs and returns default(T), or for
// a Java object another such blank object.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		void Note(string what, string name) { Debug.Log("AndroidJavaObject " + className + "." + name + " (" + what + "): no Java on this platform"); }
		public void Call(string methodName, params object[] args) { Note("Call", methodName); }
		public T Call<T>(string methodName, params object[] args) { Note("Call", methodName); return Blank<T>(methodName); }
		public T GetStatic<T>(string fieldName) { Note("GetStatic", fieldName); return Blank<T>(fieldName); }
		T Blank<T>(string name) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + name) : default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
