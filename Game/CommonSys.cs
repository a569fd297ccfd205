/*
 * Abstract base for the game's system object, reached statically through m_System, which each
 * Awake sets to the latest instance. It also holds static state shared across scenes: the save
 * path, an exit flag polled in Update, and the BGM player and SE list that SetSound creates. The
 * static sound methods do nothing until SetSound has run. Per instance, it keeps a texture cache
 * keyed by short name. Subclasses supply scene changes and the scene and UI-actor transforms.
 */
using UnityEngine;

/// <summary>
/// 共通、UIコンポーネント処理
/// </summary>
public abstract class CommonSys : MonoBehaviour
{
	/// <summary>
	/// Reference layout size, read by CommonUICamera and CommonNGUIFitScreen through GetSystem.
	/// </summary>
	public float			m_ScreenSizeX = 640.0f;
	public float			m_ScreenSizeY = 960.0f;

	/// <summary>
	/// プレートフォームの情報
	/// </summary>
	public enum FILE_MODE
	{
		NORMAL,
		SD,
	};
	
	private static	CoreSystem				m_MasterSystem;		// システム

	public static	CommonSys				m_System = null;
	protected		CommonCache				m_TextureCache	= new CommonCache();
	public static	bool					m_ExitEnable = false;
	/// <summary>
	/// Evaluates to 86,400. The long cast applies before multiplying.
	/// </summary>
	public static long						CHECK_TIME_MIN = (long)24 * 60 * 60;
	protected static long					g_CheckTime;
	public static	FILE_MODE				g_FileMode = FILE_MODE.NORMAL;
	protected static string					m_SavePath;
	
	// サウンド
	private static CommonAudioClip 			m_BGM;
	private static CommonSEList				m_SE;
	private static CommonBGMList			m_BGMList;

	/// <summary>
	/// マスターシステム設定
	/// </summary>
	protected static void SetMasterSystem( CoreSystem sys )
	{
		m_MasterSystem = sys;
	}
	protected static CoreSystem GetMasterSystem()
	{
		return m_MasterSystem;
	}

	public static void goExit()
	{
		m_ExitEnable = true;
	}
	
	public static CommonSys GetSystem()
	{
		return m_System;
	}
	
	protected static void SetSystem( CommonSys sys )
	{
		m_System = sys;
	}

	public virtual void Awake()
	{
		// Runs before registering, on every system Awake.
		Application.targetFrameRate = 60;
		// Whichever system wakes last replaces any earlier one as the global system.
		SetSystem( this );
	}
	
	/// <summary>
	/// チェック時間取得
	/// </summary>
	public static long GetCheckTime()
	{
		return g_CheckTime;
	}

	/// <summary>
	/// テクスチャ名からテクスチャ取得
	/// </summary>
	public Texture2D GetTexture( string name )
	{
		return m_TextureCache.Search( name ) as Texture2D;
	}
	
	/// <summary>
	/// テクスチャ設定
	/// </summary>
	public void SetTexture( GameObject objTexture, Texture2D tex )
	{
		if( objTexture == null )
		{
			return;
		}

		// テクスチャ変更
		UITexture texObj = objTexture.GetComponent<UITexture>();
		if( texObj != null )
		{
			texObj.mainTexture = tex;
			// Both the widget and its material receive the texture.
			texObj.material.mainTexture = tex;
		}
		
		// キャッシュに登録
		if (tex != null)
		{
			// Cached under tex.name, replacing any texture already stored under that name. A null
			// texture is still applied but is not cached.
			m_TextureCache.Set( tex.name, tex );
		}
	}
	
	/// <summary>
	/// テクスチャ変更
	/// </summary>
	public bool ChangeTexture( GameObject objTexture, string texName )
	{
		bool	ret = true;
		Texture2D	tex = null;

		string texShortName;
		int dirOffset = texName.LastIndexOf( "/" );

		// ディレクトリ名抜き取り	
		if( dirOffset >= 0 )
		{
			// Keeps only the text after the last slash, so "Textures/icon/btn_ok" becomes the
			// cache key "btn_ok".
			texShortName = texName.Substring( dirOffset + 1, texName.Length - ( dirOffset + 1 ) );
		}
		else
		{
			texShortName = texName;
		}

		// キャッシュから取得
		tex = m_TextureCache.Search( texShortName ) as Texture2D;
		if( tex == null )
		{
			try
			{
				// テクスチャ読み込み
				Object loadData = CommonResources.Load(texName, typeof(Texture2D));
				if( loadData != null )
				{
					tex = Instantiate ( loadData ) as Texture2D;
						// Renaming the copy to the short name makes SetTexture cache it under the
						// same key searched above.
						tex.name = texShortName;
				}
			}
			catch( System.ArgumentException )
			{
				Debug.Log("no texture!!! : " + texName);
				// Only an ArgumentException yields false. A load that returns null keeps true and
				// applies a null texture.
				ret = false;
			}
		}
		else	// デバッグ用メッセージ
		{
			Debug.Log("Texture:" + tex.name);
		}

		// テクスチャを設定
		SetTexture( objTexture, tex );
		return ret;
	}

	/// <summary>
	/// テクスチャキャッシュクリア
	/// </summary>
	public void ClearCacheTexture()
	{
		m_TextureCache.Clear();
	}

	public static string GetSavePath()
	{
		return m_SavePath;
	}

	/// <summary>
	/// 初期データパス設定
	/// </summary>
	public static void SetDefaultDataPath()
	{
		if( m_SavePath == null )
		{	// 初期セーブパス設定
			// Set only once, and later calls keep the first value. The cache paths in
			// CommonResources are built from this value.
			m_SavePath = string.Copy( Application.persistentDataPath );
		
			Debug.Log( "save path = " + m_SavePath );
		}
	}
	
	/// <summary>
	/// SE,BGMをセットする
	/// </summary>
	public static void SetSound( string bgmPath, string bgmName, string sePath, string seName )
	{
		// サウンドオブジェクトを追加
		if( m_BGM == null )
		{
			// If the prefab is missing, a bare "BGM" object with a new CommonAudioClip is made,
			// and m_BGMList stays null.
			GameObject obj = CommonUtil.InstantiatePrefub( bgmPath, bgmName );
			if( obj == null )
			{
				obj = new GameObject();
				obj.name = "BGM";
				m_BGM = obj.AddComponent<CommonAudioClip>();
				Debug.Log( "error non Prefab !!!" );
			}
			else
			{
				m_BGM = obj.GetComponent<CommonAudioClip>();
				m_BGMList = obj.GetComponent<CommonBGMList>();
			}
			
			if( m_BGM == null )
			{
				Debug.Log( "error non BGM Object!!!" );
				return;
			}
			m_BGM.m_DontDestroyEnable = true;		// シーンを移動しても削除されない
			m_BGM.m_SameEnable = true;				// 同一名ならば追加しないように（BGMが２重存在しないように）
		}

		// SEList追加
		if( m_SE == null )
		{
			// Only reached with m_BGM set, because the block above returns when it cannot provide
			// one. The SE object is created under the BGM object's transform.
			GameObject obj = CommonUtil.InstantiatePrefub( sePath, seName, m_BGM.transform );
			if( obj != null )
			{
				m_SE = obj.GetComponent< CommonSEList >();
			}
		}
	}
	
	/// <summary>
	/// BGM再生
	/// <param name="AudioClip clipData>再生クリップ</param>
	/// <param name="float volume>ボリューム</param>
	/// <param name="float outTime>フェードアウト時間(デフォルト：0.0f)</param>
	/// <param name="float inTime>フェードイン時間(デフォルト：0.0f)</param>
	/// </summary>
	public static void PlayBGM( AudioClip clipData, float outTime = 1f, float inTime = 0f, bool loopEnable = true )
	{
		if( clipData == null )
		{
			Debug.LogWarning( "clipData is null" );
			return;
		}

		if( m_BGM != null )
		{
			// リストが存在していたら、ボリューム値を取得
			if( m_BGMList != null )
			{
				// The per-clip volume, looked up by clip name, goes into m_Volume2.
				m_BGM.m_Volume2 = m_BGMList.GetBGMVolume( clipData.name );
			}
			
			// サブクリップが存在していたら、サブクリップとしてBGM再生
			AudioClip	subClip = ( m_BGMList != null ) ? m_BGMList.GetSubClip( clipData.name ) : null;
			if( subClip != null )
			{
				// With a sub clip, the main and sub clips are passed to PlayFadeSelectLoop, and
				// outTime, inTime and loopEnable are not used.
				m_BGM.PlayFadeSelectLoop( clipData, m_BGMList.GetSubClip( clipData.name ) );
 				return;
			}
			
			
			// ループ回数がなくなっていたら、リセットを実行
			if( 0 < m_BGM.m_LoopCount )
			{
				m_BGM.Reset();
			}
			
			// BGM再生
			m_BGM.PlayFade( clipData, outTime, inTime, loopEnable );
		}
	}
	
	/// <summary>
	/// ボリューム設定
	/// <params name="volume">ボリューム値</param>
	/// </summary>
	public static void VolumeBGM( float volume )
	{
		if( m_BGM != null )
		{
			m_BGM.m_Volume = volume;
		}
	}
	
	/// <summary>
	/// ボリューム直接設定
	/// </summary>
	public static void DirectVolumeChange( float volume )
	{
		if( m_BGM != null )
		{
			// Applies the volume to the player at once, then also stores it through VolumeBGM.
			m_BGM.DirectVolumeChange( volume );
		}
		VolumeBGM( volume );
	}
	
	/// <summary>
	/// 停止
	/// </summary>
	public static void StopBGM()
	{
		if( m_BGM != null )
		{
			m_BGM.Stop( 1.0f );
		}
	}
	
	/// <summary>
	/// ポーズ
	/// </summary>
	public static void PauseBGM()
	{
		if( m_BGM != null )
		{
			m_BGM.Pause();
		}
	}

	/// <summary>
	/// SE再生
	/// </summary>
	public static void PlaySE( int no, float vol = 1.0f, float pitch = 1.0f )
	{
		if( m_SE != null )
		{
			m_SE.Play( no, vol, pitch );
		}
	}

	/// <summary>
	/// SEデータ取得
	/// </summary>
	public static CommonSEList.SEData GetSEData( int no )
	{
		if (m_SE != null)
		{
			return ( m_SE.GetSEData(no) );
		}
		return ( null );
	}
	
	/// <summary>
	/// SEボリューム設定
	/// <params name="volume">ボリューム値</param>
	/// </summary>
	public static void VolumeSE( float volume )
	{
		if( m_SE != null )
		{
			m_SE.SetVolume( volume );
		}
	}
	
	/// <summary>
	/// SE再生中取得
	/// <returns>再生しているかどうか</returns>
	/// </summary>
	public static bool IsPlayingSE()
	{
		if( m_SE != null )
		{
			return ( m_SE.IsPlaying() );
		}
		return ( false );
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	public virtual void Update()
	{
		// Quits on the next system Update after goExit has set the flag.
		if (m_ExitEnable)
			Application.Quit();
	}
	
	/// <summary>
	/// 終了時
	/// </summary>
	private void OnApplicationQuit()
	{
		PurchaseManager.Stop();
	}
	
	public static void ClearBGM()
	{
		// Destroys only the CommonAudioClip component, not its GameObject.
		if (m_BGM != null)
			Destroy(m_BGM);
	}
	
	/// <summary>
	/// シーンチェンジします
	/// </summary>
	/// <param name="sceneName"></param>
	/// <param name="sceneParam"></param>
	/// <param name="fadeEnable"></param>
	public abstract void ChangeScene(string sceneName, object sceneParam = null, bool fadeEnable = true, bool iIsForce = false);

	/// <summary>
	/// Sceneに設定されているTransformを返します
	/// しばらくはCommonSysと並存して、最終的にはCoreSystemに統合を予定
	/// </summary>
	/// <returns></returns>
	public abstract Transform GetSceneTransform();

	/// <summary>
	/// UIActorに設定されているTransformを返します
	/// しばらくはCommonSysと並存して、最終的にはCoreSystemに統合を予定
	/// </summary>
	/// <returns></returns>
	public abstract Transform GetUIActorTransform();
}
