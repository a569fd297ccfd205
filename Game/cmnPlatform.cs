/*
 * Persistent singleton that bridges to the Android activity through UnityPlayer's currentActivity.
 * Install must run first: it creates the object, sets the instance and caches the Java class.
 * Before that, the sleep setters do nothing and the storage queries return 0 or an empty string.
 * Sleep requests are only flagged and are applied on the next Update, so the last request made
 * before a frame is sent once; OnDisable turns auto sleep back on.
 */
using UnityEngine;

public class cmnPlatform : MonoBehaviour
{
    /// <summary>
    /// Set by the setters, then consumed and cleared in Update so the Java call happens once per
    /// request.
    /// </summary>
    private	bool	m_SleepEnable;
    /// <summary>
    /// Desired state; true means the screen may sleep automatically.
    /// </summary>
    private	bool	m_SleepMode = true;

    private static	cmnPlatform	instance = null;

    public static void Install()
    {
	// Later calls do nothing, so only one object and one cached class exist.
	if(instance == null){
	    GameObject	work = new GameObject("cmnPlatform");

	    DontDestroyOnLoad(work);

	    instance = work.AddComponent<cmnPlatform>();

	    InstallPlatform();
	}
    }

    // スリープ許可
    public static void SetAutoSleepOn()
    {
	if(instance != null){
	    instance.m_SleepMode = true;
	    // Deferred: the Java call is made from Update, not here.
	    instance.m_SleepEnable = true;
	}
    }

    // スリープ中止
    public static void SetAutoSleepOff()
    {
	if(instance != null){
	    instance.m_SleepMode = false;
	    instance.m_SleepEnable = true;
	}
    }

    // 本体記憶領域の総容量
    public static int GetInternalStorageSize()
    {
	return	GetInternalStorageMem();
    }

    // 外部記憶領域の利用可能領域
    public static int GetExternalUseableSize()
    {
	return	GetExternalUseableMem();
    }

    // 本体記憶領域のパス
    public static string GetInternalStoragePath()
    {
	return	GetInternalStorageDir();
    }

    // 外部記憶領域のパス
    public static string GetExternalUseablePath()
    {
	return	GetExternalUseableDir();
    }


    /// <summary>
    /// After SetAutoSleepOff, for example, the next frame calls setKeepScreenMode(true) once, and
    /// later frames call nothing until a setter runs again.
    /// </summary>
    public void Update()
    {
	if(instance.m_SleepEnable){
	    SetAutoSleepMode(instance.m_SleepMode);
	}

	instance.m_SleepEnable = false;
    }

    public void OnDisable()
    {
	// Restores auto sleep when the component is disabled, so the screen is not left held awake.
	instance.m_SleepMode = true;

	SetAutoSleepMode(true);
    }


    // 基本クラスを得る(使用する場合は何時でもどうぞ)
    public static AndroidJavaClass GetTopClass()
    {
	// Null until Install has run.
	return	unityPlayerClass;
    }
 

    /* Static */
    private static AndroidJavaClass	unityPlayerClass = null;


    private static void InstallPlatform()
    {
	unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    }

    private static void SetAutoSleepMode(bool enabled)
    {
	if(unityPlayerClass != null){

	    AndroidJavaObject currentActivity =
		unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

	    // 自動スリープを有効/無効にする
	    currentActivity.Call("setKeepScreenMode", !enabled);

	}
    }

    private static int GetInternalStorageMem()
    {
	// Stays 0 when Install has not run.
	int	ret = 0;
	
	if(unityPlayerClass != null){

	    AndroidJavaObject currentActivity =
		unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

	    ret = currentActivity.Call<int>("getInternalStorageMem");
	}

	return	ret;
    }

    private static int GetExternalUseableMem()
    {
	int	ret = 0;
	
	if(unityPlayerClass != null){

	    AndroidJavaObject currentActivity =
		unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

	    ret = currentActivity.Call<int>("getExternalUseableMem");
	}
	
	return	ret;
    }

    private static string GetInternalStorageDir()
    {
	// Stays empty when Install has not run.
	string	ret = string.Empty;
	
	if(unityPlayerClass != null){

	    AndroidJavaObject currentActivity =
		unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

	    ret = currentActivity.Call<string>("getInternalStorageDir");
	    
	}

	return	ret;
    }

    private static string GetExternalUseableDir()
    {
	string	ret = string.Empty;

	if(unityPlayerClass != null){

	    AndroidJavaObject currentActivity =
		unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

	    ret = currentActivity.Call<string>("getExternalUseableDir");

	}

	return	ret;
    }


}
