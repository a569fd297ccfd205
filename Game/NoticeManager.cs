using System.Collections.Generic;
using System;
using UnityEngine;

public class NoticeManager : MonoBehaviour
{
	private string registerId;
	private Action<string> onRegisterDevice;

	private int localId = 0;
	private Dictionary<int, object> localData = new Dictionary<int, object>();

	private static NoticeManager me = null;

	private void Awake()
	{
		me = this;

		Clear();
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause == false)
		{
			Clear();
		}
	}

	public static string RegisterId
	{
		get
		{
			if (me != null && me.registerId == null && PlayerPrefs.HasKey("NoticeRegisterId"))
			{
				me.registerId = PlayerPrefs.GetString("NoticeRegisterId");
			}

			if (me != null)
			{
				return me.registerId;
			}
			else
			{
				return string.Empty;
			}
		}
	}
	public static bool IsRegister
	{
		get
		{
			return RegisterId != null;
		}
	}

	public static int SendLocal(string title, string text, string ticker, float seconds)
	{
		int id = me.localId;
		me.localId = (me.localId + 1) % 100;

		Cancel(id);

		object obj = null;
		#if UNITY_ANDROID && !UNITY_EDITOR
		using (AndroidJavaClass jc = new AndroidJavaClass("fu2.android.plugin.NotificationRegister"))
		{
			jc.CallStatic("ScheduleLocalNotification", id, title, text, ticker, seconds);
		}
		#endif

		me.localData.Add(id, obj);

		return id;
	}
	public static void Cancel(int id)
	{
		if (!me.localData.ContainsKey(id))
		{
			return;
		}

		#if UNITY_ANDROID && !UNITY_EDITOR
		using (AndroidJavaClass jc = new AndroidJavaClass("fu2.android.plugin.NotificationRegister"))
		{
			jc.CallStatic("CancelNotification", id);
		}
		#endif

		me.localData.Remove(id);
	}
	public static void Clear()
	{
		#if UNITY_ANDROID && !UNITY_EDITOR
		using (AndroidJavaClass jc = new AndroidJavaClass("fu2.android.plugin.NotificationRegister"))
		{
			foreach (int id in me.localData.Keys)
			{
				jc.CallStatic("CancelNotification", id);
			}
			jc.CallStatic("ClearAllNotifications");
		}
		#endif

		me.localData.Clear();
	}

	public static void RegisterDevice(string senderId, Action<string> callback)
	{
		if (IsRegister == true)
		{
			return;
		}

		me.onRegisterDevice = callback;

		#if UNITY_ANDROID && !UNITY_EDITOR
		using (AndroidJavaClass jc = new AndroidJavaClass("fu2.android.plugin.NotificationRegister"))
		{
			jc.CallStatic("Initialize", senderId, me.gameObject.name);
			jc.CallStatic("RegisterDevice");
		}
		#endif
	}
	private void OnRegisterDevice(string registerId)
	{
		this.registerId = registerId;

		PlayerPrefs.SetString("NoticeRegisterId", this.registerId);
		PlayerPrefs.Save();
		

		if (onRegisterDevice != null)
		{
			onRegisterDevice(this.registerId);
		}
	}
}
