/*
 * Keeps a registry of resource bundles keyed by bundle name in a static CommonCache of
 * ResourcesData, built from file-list metadata (FILE_LIST records grouped in FILE_LIST_DATA).
 * Entries can be registered empty, with a loaded bundle, or with bytes that are also written to a
 * local cache. The coroutines yieldLoad and yieldAssetBundle fill in a missing bundle on first
 * use, downloading through the URL chosen by SetFilePathNameURL or reading the cached bytes. Asset
 * paths are mapped to bundle names by CheckBundle. Load and yieldLoad fall back to Resources.Load,
 * and yieldLoad leaves its result in the shared m_ObjectData read by GetObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// 共通、リソース管理プロパティー
/// </summary>
[System.Serializable]
public class FILE_LIST_DATA
{
	/// <summary>
	/// アプリケーション名
	/// </summary>
	public string							app;

	/// <summary>
	/// バージョン
	/// </summary>
	public string							ver;

	/// <summary>
	/// プラットフォーム種類
	/// </summary>
	public string							type;

	/// <summary>
	/// フォルダ
	/// </summary>
	public string							folder;

	/// <summary>
	/// データ総容量
	/// </summary>
	public string							diskSize;
	
	/// <summary>
	/// ファイルリスト
	/// </summary>
	public FILE_LIST[]						files;
	
	/// <summary>
	/// constructor
	/// </summary>
	public FILE_LIST_DATA()
	{
		this.app		= string.Empty;
		this.ver		= string.Empty;
		this.type		= string.Empty;
		this.folder		= string.Empty;
		this.diskSize	= string.Empty;
	}
}

/// <summary>
/// 共通、リソース管理プロパティー
/// </summary>
[System.Serializable]
public class FILE_LIST
{
	/// <summary>
	/// パス
	/// </summary>
	public string							path;
	
	/// <summary>
	/// ファイル名
	/// </summary>
	public string							name;
	
	/// <summary>
	/// 種別
	/// </summary>
	public string							type;
	
	/// <summary>
	/// バージョン
	/// </summary>
	public int								ver;
	
	/// <summary>
	/// 日付
	/// </summary>
	public int								date;
	
	/// <summary>
	/// 時刻
	/// </summary>
	public int								time;
	
	/// <summary>
	/// サイズ
	/// </summary>
	public int								size;
	
	/// <summary>
	/// ハッシュ
	/// </summary>
	public string							hash;
	
	/// <summary>
	/// CRC
	/// </summary>
	public string							crc;
	
	/// <summary>
	/// constructor
	/// </summary>
	public FILE_LIST()
	{
		this.path		= string.Empty;
		this.name		= string.Empty;
		this.type		= string.Empty;
		this.ver		= 0;
		this.date		= 0;
		this.time		= 0;
		this.size		= 0;
		this.hash		= string.Empty;
		this.crc		= string.Empty;
	}
}
	
/// <summary>
/// 共通ファイルリソース処理
/// </summary>
public class CommonResources
{
	/// <summary>
	/// リソース（アセット）保存クラス
	/// </summary>
	public class ResourcesData
	{
		/// <summary>
		/// 種類
		/// </summary>
		public enum TYPE
		{
			/// <summary>
			/// ASSET entries are downloaded as an asset bundle from a server, while BINARY entries
			/// are read from the local cache folder and turned into a bundle from memory.
			/// </summary>
			ASSET = 0,
			BINARY,
		};
		
		/// <summary>
		/// constructor
		/// </summary>
		public ResourcesData( AssetBundle bdl, FILE_LIST fd ) 
		{
			bundle	= bdl;
			bytes	= null;
			fileData= fd;
			// Starts false so the first loader does not wait.
			readEnable = false;
			// Defaults to true, so UnloadAllAppoint may release this entry unless SetDeleteEnable
			// turns it off.
			deleteEnable = true;
			type	= TYPE.ASSET;
		}
		public ResourcesData( byte[] bt, FILE_LIST fd )
		{
			bundle	= null;
			bytes	= bt;
			fileData= fd;
			readEnable = false;
			deleteEnable = true;
			type	= TYPE.BINARY;
		}
		public ResourcesData( TYPE tp, FILE_LIST fd )
		{
			bundle	= null;
			bytes	= null;
			fileData= fd;
			readEnable = false;
			deleteEnable = true;
			type	= tp;
		}
		
		public  AssetBundle			bundle;
		public  byte[]				bytes;
		public  FILE_LIST			fileData;
		/// <summary>
		/// While this is true and readOwner is non-null, other yieldLoad or yieldAssetBundle calls
		/// for the same bundle keep waiting.
		/// </summary>
		public	bool				readEnable;		// 読み込み中かどうか
		public	MonoBehaviour		readOwner;		// 読み込みを実行しているオブジェクト
		public	bool				deleteEnable;	// 削除できるかどうか
		public	ResourcesData.TYPE 	type;			// データの種類
	}
	
	/// <summary>
	/// Keyed by bundle name, which is the name CheckBundle produces for lookups by asset path.
	/// </summary>
	protected static CommonCache			m_AssetBundleList	= new CommonCache();
	/// <summary>
	/// Holds only the most recent yieldLoad result and is shared by every caller. Read it through
	/// GetObject as soon as your own yieldLoad finishes, before another load overwrites it.
	/// </summary>
	protected static Object					m_ObjectData = null;	// ロードした情報

	protected static string					m_PlatformURL = string.Empty;	// URL
	protected static string					m_DataURL = string.Empty;		// URL
	
	/// <summary>
	/// URL設定
	/// </summary>
	public static void SetURL( string platformURL, string dataURL )
	{
		m_PlatformURL = platformURL;
		m_DataURL	  = dataURL;
	}
	
	/// <summary>
	/// URL取得（プラットフォームデータ用）
	/// </summary>
	public static string GetPlatformURL()
	{
		return m_PlatformURL;
	}
	
	/// <summary>
	/// URL取得（マスターデータ）
	/// </summary>
	public static string GetDataURL()
	{
		return m_DataURL;
	}
	
	/// <summary>
	/// AssetBundleオブジェクト追加
	/// </summary>
	public static  void Add( string name, FILE_LIST fileData, AssetBundle bundle )
	{
		// A name that is already registered is left unchanged, so the first registration wins.
		if( m_AssetBundleList.Search( name ) == null )
		{
			m_AssetBundleList.Set( name, new ResourcesData( bundle, fileData ) );
		}
	}
	public static  void Add( string name, FILE_LIST fileData, ResourcesData.TYPE type )
	{
		if( m_AssetBundleList.Search( name ) == null )
		{
			m_AssetBundleList.Set( name, new ResourcesData( type, fileData ) );
		}
	}
	public static void Add( string name, FILE_LIST fileData, byte[] bytes )
	{
		if( m_AssetBundleList.Search( name ) == null )
		{
			// Writes to SavePath/Cache/ver/name.type, the same location that IsVersionCached
			// checks and that yieldLoad's BINARY branch reads. Nothing is written when the name is
			// already registered.
			cmnSerializer.SaveFile( CommonSys.GetSavePath() + "/Cache/" + fileData.ver.ToString() + "/", name + "." + fileData.type, bytes );	// キャッシュに書き出し
			m_AssetBundleList.Set( name, new ResourcesData( bytes, fileData ) );
		}
	}

	/// <summary>
	/// バージョンキャッシュチェック
	/// </summary>
	public static bool IsVersionCached( string filename, int version )
	{
		return cmnSerializer.IsFileExists( CommonSys.GetSavePath() + "/Cache/" + version.ToString() + "/", filename );
	}

	/// <summary>
	/// リソース削除OKフラグ
	/// (OKの場合、Unload()で削除される、現状は挙動確認ができないのでfalseにしている)
	/// </summary>
	public static  void SetDeleteEnable( string name, bool enable )
	{
		ResourcesData data = m_AssetBundleList.Search( name ) as ResourcesData;
		if( data != null )
		{
			data.deleteEnable = enable;
		}
	}
	
	/// <summary>
	/// リソース削除
	/// <summary>
	public static  void Delete( string name )
	{
		ResourcesData data = m_AssetBundleList.Search( name ) as ResourcesData;
		if( data != null )
		{
			if (data.bundle != null)
			{
				// Unload(true) also destroys objects already loaded from the bundle. Unlike
				// Unload, which keeps the entry, this removes the registry entry itself.
				data.bundle.Unload( true );
			}
			m_AssetBundleList.Remove( name );
		}
	}
	
	/// <summary>
	/// サーバーURLとファイル名作成
	/// </summary>
	public static string SetFilePathNameURL( cmnSerializer server, string path, string filename )
	{
		string pathName;
		string[] pathSplit = null;
		if( path != null )
		{
			// Regex.Split breaks on every slash, so a trailing slash produces an empty last
			// element that the loop below skips.
			pathSplit = Regex.Split( path, "/" );
		}
		
		// URLを切り替え
		if( path == null || pathSplit.Length == 0 || pathSplit[ 0 ] == "Android" || pathSplit[ 0 ] == "iPhone" || pathSplit[ 0 ] == "Web" || pathSplit[ 0 ] == string.Empty )
		{	// プラットフォームのファイル
			// A null path, an empty first segment, or a first segment naming a platform folder
			// selects the platform URL.
			server.SetServerName( GetPlatformURL() );
			pathName = string.Empty;
			// Starting at 1 drops the platform folder, and empty segments are skipped. For
			// example, "iPhone/sound/" with "bgm01" gives "sound/bgm01", and a null path gives
			// just the file name.
			for( int loopIdx = 1; pathSplit != null && loopIdx < pathSplit.Length; ++loopIdx )
			{
				if( pathSplit[ loopIdx ] != string.Empty )
				{
					pathName = pathName + pathSplit[ loopIdx ] + "/";
				}
			}
			pathName = pathName + filename;
		}
		else
		{	// それ以外のファイル
			server.SetServerName( GetDataURL() );
			// The path is joined as given, so it needs its own trailing slash, as in "master/"
			// plus the file name.
			pathName = path + filename;
		}
		
		return pathName;
	}
	
	/// <summary>
	/// アセットバンドル名 変換
	/// </summary>
	private static string CheckBundle(string[] splitName)
	{
		// Maps an asset path's segments to the bundle key. For example, Prefabs/Character/hero/x
		// gives "hero", Prefabs/Effects/... gives "Battle", Textures/icon/a gives "tx_icon",
		// Sounds/voice/ch01/v gives "v_ch01", and ADV/common/... gives "ADVCommon". Paths under
		// Prefabs, Textures, Animations and Sounds must have the segments indexed below, or the
		// indexing throws. Any other first segment, including Text, is returned unchanged.
		string firstName = splitName[0];
		if (firstName == "Prefabs")
		{
			if (splitName[1] == "Character")
			{
				firstName = splitName[2];
			}
			else if (splitName[1] == "AreaMap")
			{
				firstName = splitName[2];
			}
			else if (splitName[1] == "map")
			{
				firstName = splitName[2];
			}
			else if (splitName[1] == "Effects")
			{
				firstName = "Battle";
			}
			else if (splitName[1] == "Composition")
			{
				firstName = "Automaton";
			}
			else if (splitName[1] == "accessories")
			{
				firstName = splitName[2];
			}
			else
			{
				firstName = splitName[1];
			}
		}
		else if (firstName == "Textures")
		{
			firstName = "tx_" + splitName[1];
		}
		else if (firstName == "Animations")
		{
			if (splitName[1] == "Controllers")
			{
				firstName = splitName[2];
			}
		}
		else if (firstName == "Text")
		{
			
		}
		else if (firstName == "ADV")
		{
			if ((splitName.Length >= 2) && (splitName[1] == "common"))
				firstName = "ADVCommon";
			else if (splitName.Length >= 2)
				firstName = "ADVScript";
		}
		else if (firstName == "Sounds")
		{
			if (splitName[1] == "voice")
			{
				firstName = "v_" + splitName[2];
			}
			else
			{
				firstName = splitName[1];
			}
		}
		else if (firstName == "Event")
		{
			if (splitName.Length > 1)
				firstName = splitName[1];
		}
		else if(firstName == "EventRanking")
		{
			if(splitName.Length > 1)
				firstName = splitName[1];
			else
				firstName = "Event";
		}
		return firstName;
	}
	
	/// <summary>
	/// ロード
	/// </summary>
	public static Object Load(string name, System.Type tp = null)
	{
		if (tp == null)
			tp = typeof(GameObject);
		
		string[] splitName = Regex.Split(name, "/");
		string firstName = splitName[0];
		
		firstName = CheckBundle(splitName);
		
		// Load never downloads: it only uses a bundle that is already present in the entry.
		ResourcesData resData = m_AssetBundleList.Search(firstName) as ResourcesData;
		if (resData != null)
		{
			if (resData.bundle != null)
			{
				// The asset is looked up by its last segment only, so
				// "Prefabs/Character/hero/hero_body" loads "hero_body" from bundle "hero".
				Object loadObject = resData.bundle.Load(splitName[splitName.Length - 1], tp);
				if (loadObject != null)
				{
					return loadObject;
				}
			}
		}
		// Reached when there is no entry, no loaded bundle, or no such asset in the bundle, and
		// uses the full path with the requested type.
		return Resources.Load(name, tp);		
	}
	
	/// <summary>
	/// ロード
	/// </summary>
	public static IEnumerator yieldLoad(MonoBehaviour beh, string name, System.Type tp = null)
	{
		string[] splitName = Regex.Split(name, "/");
		string firstName = splitName[0];
		
		firstName = CheckBundle(splitName);
		
		if (tp == null)
			tp = typeof(GameObject);
		
		ResourcesData resData = m_AssetBundleList.Search(firstName) as ResourcesData;
		if (resData != null)
		{
			// 読み込み許可が解除されるまで待つ
			while (resData.readEnable == true && resData.readOwner != null) { yield return 1; }
			
			if (resData.bundle == null && resData.fileData != null)
			{
				// Marking the entry as busy makes concurrent callers for the same bundle wait here
				// instead of starting a second download.
				resData.readEnable = true;
				resData.readOwner = beh;
				if (resData.type == ResourcesData.TYPE.ASSET)
				{
					msgpackSerializer server = new msgpackSerializer();
					
					// サーバーとパスを作成
					string pathName = CommonResources.SetFilePathNameURL(server, resData.fileData.path, resData.fileData.name);
					// The requested file is path plus name plus "." plus type, and the version
					// number is passed along with it.
					yield return beh.StartCoroutine(server.GetWWWFileAssetBundle(pathName + "." + resData.fileData.type,resData.fileData.ver));
					resData.bundle = server.GetAssetBundle();
				}
				else
				{
					// キャッシュからパスを作成
					string pathBynary = CommonSys.GetSavePath() + "/Cache/" + resData.fileData.ver.ToString() + "/" + resData.fileData.name + "." + resData.fileData.type;
					msgpackSerializer server = new msgpackSerializer();
					yield return beh.StartCoroutine(server.ReadFile( pathBynary ) );
					
					// バイナリデータ読み込み
					byte[] imageBytes = server.GetByteData();
					// An empty read leaves any bytes still held from Add, so CreateFromMemory can
					// still use them.
					if( imageBytes != null && imageBytes.Length > 0 )
					{
						resData.bytes = imageBytes;
					}
					
					AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(resData.bytes);
					yield return acr;
					resData.bundle = acr.assetBundle;
					
					// Bytes are dropped once the bundle exists, so only the bundle stays in
					// memory.
					resData.bytes = null;
				}
				// If no bundle resulted, the check below fails and control falls through to
				// Resources.Load.
				resData.readEnable = false;
			}
			if (resData.bundle != null)
			{
				// The main asset is used when its name matches the last path segment, which avoids
				// a lookup by name.
				if (resData.bundle.mainAsset != null && resData.bundle.mainAsset.name == splitName[splitName.Length - 1])
				{
					m_ObjectData = resData.bundle.mainAsset;
				}
				else
				{
					m_ObjectData = resData.bundle.Load(splitName[splitName.Length - 1],tp);
				}
				// Ends without the Resources fallback, so m_ObjectData is null if the bundle lacks
				// the asset.
				yield break;
			}
		}
		// Unlike Load, this fallback passes no type.
		m_ObjectData = Resources.Load(name);
	}
	/// <summary>
	/// Downloads a missing bundle the same way as yieldLoad's ASSET branch, for any entry type, but
	/// loads no asset and has no fallback.
	/// </summary>
	public static IEnumerator yieldAssetBundle(MonoBehaviour beh, string name)
	{
		string[] splitName = Regex.Split(name, "/");
		string firstName = splitName[0];
		
		firstName = CheckBundle(splitName);

		ResourcesData resData = m_AssetBundleList.Search(firstName) as ResourcesData;
		if (resData != null)
		{
			// 読み込み許可が解除されるまで待つ
			while (resData.readEnable == true && resData.readOwner != null) { yield return 1; }
			
			if (resData.bundle == null && resData.fileData != null)
			{
				resData.readEnable = true;
				resData.readOwner = beh;
					
				msgpackSerializer server = new msgpackSerializer();
					
				// サーバーとパスを作成
				string pathName = CommonResources.SetFilePathNameURL(server, resData.fileData.path, resData.fileData.name);
				
				yield return beh.StartCoroutine(server.GetWWWFileAssetBundle(pathName + "." + resData.fileData.type,resData.fileData.ver));
				resData.bundle = server.GetAssetBundle();
				resData.readEnable = false;
			}
		}
	}
	/// <summary>
	/// Returns true only when the mapped bundle is registered and already loaded.
	/// </summary>
	public static bool CheckAssetBundle(string name)
	{
		string[] splitName = Regex.Split(name, "/");
		string firstName = splitName[0];
		
		firstName = CheckBundle(splitName);

		ResourcesData resData = m_AssetBundleList.Search(firstName) as ResourcesData;
		if (resData != null)
		{
			if (resData.bundle == null)
			{
				return false;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// ロード結果取得
	/// </summary>
	public static Object GetObject()
	{
		return m_ObjectData;
	}
	
	/// <summary>
	/// アンロード
	/// </summary>
	public static void Unload( string name )
	{
		// Takes the bundle key directly, whereas UnloadPath maps an asset path through CheckBundle
		// first. Both keep the entry, so yieldLoad can reload it from fileData.
		ResourcesData resData = m_AssetBundleList.Search(name) as ResourcesData;
		if (resData != null)
		{
			if (resData.bundle != null)
			{
				resData.bundle.Unload(true);
				resData.bundle = null;
			}
			if (resData.bytes != null)
			{
				resData.bytes = null;
			}
		}
	}
	
	public static void UnloadPath( string name )
	{
		string[] splitName = Regex.Split(name, "/");
		string firstName = splitName[0];
		
		firstName = CheckBundle(splitName);
		
		ResourcesData resData = m_AssetBundleList.Search(firstName) as ResourcesData;
		if (resData != null)
		{
			if (resData.bundle != null)
			{
				resData.bundle.Unload(true);
				resData.bundle = null;
			}
			if (resData.bytes != null)
			{
				resData.bytes = null;
			}
		}
	}
	
	/// <summary>
	/// 全アンロード
	/// </summary>
	public static void UnloadAll( bool enable )
	{
		foreach( ResourcesData data in m_AssetBundleList.Hash().Values )
		{
			if (data.bundle != null)
			{
				// The enable flag decides whether objects already loaded from the bundle are
				// destroyed too. The clear below then drops every entry, so bundles must be added
				// again.
				data.bundle.Unload( enable );
				data.bundle = null;
			}
			if (data.bytes != null)
			{
				data.bytes = null;
			}
		}
		m_AssetBundleList.Clear();
	}
	
	public static void UnloadAllAppoint( bool enable , string[] nameList )
	{
		// Releases each loaded bundle whose deleteEnable is true and whose key is not in nameList.
		// The entries themselves remain registered.
		foreach( System.Collections.DictionaryEntry data in m_AssetBundleList.Hash() )
		{
			ResourcesData res = (ResourcesData)data.Value;
			if (res.bundle != null)
			{
				if (res.deleteEnable == true)
				{
					if (CheckNames(nameList , (string)data.Key) == false)
					{
						cmnDebug.Log("asset Unload : " + (string)data.Key);
						res.bundle.Unload( enable );
						res.bundle = null;
						res.bytes = null;
					} 
				}
			}
		}
	}
	/// <summary>
	/// Uses an exact, case-sensitive match over the whole list.
	/// </summary>
	private static bool CheckNames(string[] nameList, string targetName)
	{
		foreach( string str in nameList)
		{
			if (targetName == str)
				return true;
		}
		return false;
	}
}
