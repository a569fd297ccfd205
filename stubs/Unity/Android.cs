// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity is a host and is not rebuilt):
// answers as on a device that is not Android: no Java behind them, every call logs and returns default(T), or for
// a Java object another such blank object. The game's activity answers its storage queries as the device does:
// the free space (KB) of the drive of Application.persistentDataPath, and that folder as the storage folder.
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		void Note(string what, string name) { Debug.Log("AndroidJavaObject " + className + "." + name + " (" + what + "): no Java on this platform"); }
		public void Call(string methodName, params object[] args) { Note("Call", methodName); }
		public T Call<T>(string methodName, params object[] args)
		{
			if (className == "com.unity3d.player.UnityPlayer.currentActivity")
			{
				string data = Application.persistentDataPath;
				if (methodName == "getInternalStorageMem" || methodName == "getExternalUseableMem")
				{
					Directory.CreateDirectory(data);
					return (T)(object)(int)Math.Min(int.MaxValue, new DriveInfo(Path.GetFullPath(data)).AvailableFreeSpace / 1024);
				}
				if (methodName == "getInternalStorageDir" || methodName == "getExternalUseableDir") return (T)(object)data;
			}
			Note("Call", methodName);
			return Blank<T>(methodName);
		}
		public T GetStatic<T>(string fieldName) { Note("GetStatic", fieldName); return Blank<T>(fieldName); }
		T Blank<T>(string name) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + name) : default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
