// The project's save layer: one saved object per type T, kept as JSON (LitJson) in PlayerPrefs under
// "SaveData.<type name>", so that Load in a later start reads back what Save wrote.
using UnityEngine;
using LitJson;

public abstract class SaveDataBase
{
}

public static class SaveDataAccessor<T> where T : SaveDataBase, new()
{
	static string Key { get { return "SaveData." + typeof(T).Name; } }

	public static T Data { get; private set; }
	public static bool IsLoaded { get; private set; }

	public static void Load()
	{
		T data = null;
		string json = PlayerPrefs.GetString(Key, "");
		if (json != "")
		{
			try { data = JsonMapper.ToObject<T>(json); }
			catch (JsonException e) { Debug.LogError("SaveData " + Key + ": " + e.Message); }
		}
		Data = data ?? new T();
		IsLoaded = true;
	}

	public static void Save()
	{
		if (Data == null)
		{
			return;
		}
		PlayerPrefs.SetString(Key, JsonMapper.ToJson(Data));
		PlayerPrefs.Save();
	}
}
