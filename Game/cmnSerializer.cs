using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using Ionic.Zlib;
using MsgPack;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// シリアライザ基底クラス
/// </summary>
public abstract class cmnSerializer
{
	#region 定数
    /// <summary>
    /// Error state of the last operation: every fetch resets it to ERR_NON before waiting and sets
    /// ERR_WWW on a network error; the codec methods set ERR_DECODE or ERR_ENCODE.
    /// </summary>
    public enum ERR_CODE
    {
        ERR_NON = 0,
        ERR_NULL,
        ERR_WWW,
        ERR_DECODE,
		ERR_ENCODE,
		ERR_JSON,
    }
    #endregion

    #region メンバ変数
	//WWWより送られてきたテキストを入れておく。
	public string m_ServerName;//ゲームサーバーのアドレス
    /// <summary>
    /// Query parameters appended by createURL. They persist across requests until Clear, so every
    /// later request still carries each key added earlier.
    /// </summary>
    protected Hashtable m_getParams;
    protected string m_TextData;
    protected string m_rawData;
    protected byte[] m_ByteData;
	protected Texture2D m_Texture;
	protected AssetBundle m_AssetBundle;
    protected ERR_CODE m_error_no = ERR_CODE.ERR_NON;

    protected WWW m_Www;
    /// <summary>
    /// Headers sent by request(); created lazily by AddHeader and not reset by Clear, so values
    /// stay and are overwritten on each request.
    /// </summary>
    protected Hashtable m_RequestHeaders;
    /// <summary>
    /// One-byte body {1} that GetRequest passes to request, so a body is always sent even when the
    /// caller supplies no data.
    /// </summary>
    byte[] m_DummyData;
    #endregion

    #region アクセサ
    public string GetServerName( ) { return m_ServerName; }
	public void SetServerName( string serverName ){
        Debug.Log("SetServerName : " + serverName);
        m_ServerName = serverName;
	}
	public string GetTextData(){
		return m_TextData;
	}
	public byte[] GetByteData(){
		return m_ByteData;
	}
	public Texture2D GetTexture(){
		return m_Texture;
	}
	public AssetBundle GetAssetBundle(){
		return m_AssetBundle;
	}
    #endregion
    private static string LOG_TYPE = "cmnSerializer_LOG : ";


    #region public関数
    /// <summary>
    /// Resets results and the error code and drops any pending m_Www without waiting for it; the
    /// server name and request headers are kept.
    /// </summary>
    public virtual void Clear()
    {
        if(m_getParams != null)
        {
            m_getParams.Clear();
        }
        m_Texture = null;
        m_rawData = null;
        m_ByteData = null;
        m_TextData = null;
        m_AssetBundle = null;
        m_error_no = ERR_CODE.ERR_NON;
        m_Www = null;
    }
	
    /// <summary>
    /// A repeated key replaces the earlier value; values are turned into text with ToString only
    /// when the URL is built.
    /// </summary>
    public void AddRequestParam(string key, object param)
    {
        if(m_getParams == null)
        {
            m_getParams = new Hashtable();
        }
        m_getParams[key] = param;
    }
    public abstract T GetData<T>() ;
    #endregion 

    #region private & protected 関数
    /// <summary>
    /// Example: m_ServerName "S", apiName "user", params {AppVer:110}, iJson true gives
    /// "S/?controller=user&amp;AppVer=110&amp;JSON=1"; parameter order follows Hashtable
    /// enumeration.
    /// </summary>
    protected string createURL(string apiName, bool iJson = false)
    {
        string apiNameParam = string.IsNullOrEmpty(apiName) ? string.Empty : "?controller=" + apiName;
        if(m_getParams != null)
        {
            foreach(string key in m_getParams.Keys)
            {
                // The first parameter opens the query with "?" only when no controller part was
                // written; otherwise it is joined with "&".
                apiNameParam += apiNameParam == string.Empty ? "?" : "&";
                apiNameParam += key + "=" + Uri.EscapeUriString(m_getParams[key].ToString());
            }
        }
        string jsonType = string.Empty;
        if (iJson)
        {
            jsonType = "&JSON=1";
        }
        return m_ServerName + "/" + apiNameParam + jsonType;
    }
    /// <summary>
    /// Sends "0" when no user ID is available, so the User-Id header always has a value.
    /// </summary>
    protected string GetUserIdForHeader()
    {
        string userId = PainSys.GetUserID();
        if(string.IsNullOrEmpty(userId))
        {
            userId = "0";
        }
        return userId;
    }
    /// <summary>
    /// Every platform other than iPhone, including the editor, reports "Android".
    /// </summary>
    protected string GetPlatform()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "iOS";
        }
        else
        {
            return "Android";
        }
    }


    /// <summary>
    /// Implemented by subclasses to turn the object given to PostRequest or AsyncPostWWW into the
    /// request body.
    /// </summary>
    protected abstract Byte[] SerializePostData(object sendData);
	#endregion

	#region Serializer : データ取得関数
	/// <summary>
	/// データ取得処理
	/// </summary>
	/// <param name="data">ファイル名</param>
	public virtual IEnumerator GetWWWFile(string data)
    {
        // The path is appended to the server name with a separator. On failure only the error code
        // changes, and earlier m_ByteData and m_TextData stay as they were.
        WWW www = new WWW(m_ServerName + "/" + data);
        m_error_no = ERR_CODE.ERR_NON;
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            cmnDebug.Log(www.error);
            m_error_no = ERR_CODE.ERR_WWW;
        }
        else
        {
            m_ByteData = www.bytes;
            m_TextData = www.text;
            cmnDebug.Log(m_TextData);
		}
        yield break;
	}
	
	/// <summary>
	/// Like GetWWWFile, but a ".ccb" file whose bytes begin with "xt" is run through TextDecode
	/// before being stored as text.
	/// </summary>
	public virtual IEnumerator GetWWWFileText(string data)
    {
        WWW www = new WWW(m_ServerName + "/" + data);
        m_error_no = ERR_CODE.ERR_NON;
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            cmnDebug.Log(www.error);
            m_error_no = ERR_CODE.ERR_WWW;
        }
        else
        {
            m_ByteData = www.bytes;
            if (CheckCodeComp(data, m_ByteData))
            {
                // TextDecode inverts bytes in place for encoding type 1, so after this call
                // m_ByteData holds the altered bytes rather than the downloaded ones.
                m_TextData = this.TextDecode(www.text, m_ByteData);
            }
            else
            {
                m_TextData = www.text;
            }
            cmnDebug.Log(m_TextData);
		}
	}
	/// <summary>
	/// Texture variant; after the first yield it also polls each frame until the request finishes
	/// or reports an error.
	/// </summary>
	public virtual IEnumerator GetWWWFileTexture(string data){
		WWW www = new WWW(m_ServerName + "/" + data);
        m_error_no = ERR_CODE.ERR_NON;
        yield return www;
        while (!www.isDone) 
        {
            if( www.error != null )
            {
                break;
            }
			yield return 1;
		}
		if (!String.IsNullOrEmpty(www.error)){
            cmnDebug.Log(www.error);
            m_error_no = ERR_CODE.ERR_WWW;
		}
		else
        {
			m_Texture = www.texture;
            cmnDebug.Log("load ok. texture");
		}
		yield break;
	}

	/// <summary>
	/// Loads through Unity's cache keyed by URL and version, downloading only on a cache miss, and
	/// polls each frame instead of yielding the WWW object.
	/// </summary>
	public virtual IEnumerator GetWWWFileAssetBundle(string data, int version)
    {
        WWW www = WWW.LoadFromCacheOrDownload(m_ServerName + "/" + data, version);
        m_error_no = ERR_CODE.ERR_NON;
        while (!www.isDone) 
        {
            if( www.error != null )
            {
                break;
            }
			yield return 1;
		}
		if (!String.IsNullOrEmpty(www.error))
        {
            cmnDebug.Log(www.error);
            m_error_no = ERR_CODE.ERR_WWW;
        }
        else
        {
            m_AssetBundle = www.assetBundle;
        }
        yield break;

    }
	#endregion

    /// <summary>
    /// Starts a non-blocking download into m_Www; poll WaitWWWFile each frame for the result.
    /// </summary>
    public virtual void AsyncWWWFile(string data, int version)
    {
        if(m_Www != null)
        {
            Debug.LogError("AsyncWWWFile");
            return;
        }
        m_Www = new WWW(m_ServerName + "/" + data);
        m_error_no = ERR_CODE.ERR_NON;
    }
    /// <summary>
    /// Returns false while the request is pending. It returns true once the request has finished,
    /// or when nothing is pending; at that point it stores the bytes and text or sets the error
    /// code, then frees m_Www for the next Async* call.
    /// </summary>
    public virtual bool WaitWWWFile()
    {
        if(m_Www == null) return true;
        // An error reported before isDone counts as finished, so a failed request does not keep
        // the poller waiting.
        if (m_Www.isDone == false && m_Www.error == null)
        {
            return false;
        }
        if (!String.IsNullOrEmpty(m_Www.error))
        {
            m_error_no = ERR_CODE.ERR_WWW;
        }
        else
        {
            m_ByteData = m_Www.bytes;
            m_TextData = m_Www.text;
        }
        m_Www = null;
        return true;
    }



    /// <summary>
    /// Same single-slot pattern as AsyncWWWFile, but cached by version and checked against the
    /// given CRC; poll WaitWWWFileAssetBundle.
    /// </summary>
    public virtual void AsyncWWWFileAssetBundle(string data, int version, uint crc)
    {
        if(m_Www != null)
        {
            Debug.LogError("AsyncWWWFileAssetBundle");
            return;
        }
        m_Www = WWW.LoadFromCacheOrDownload(m_ServerName + "/" + data, version, crc);
        m_error_no = ERR_CODE.ERR_NON;
    }
    public virtual bool WaitWWWFileAssetBundle()
    {
        if(m_Www == null) return true;
        if (m_Www.isDone == false&& m_Www.error == null)
        {
            return false;
        }
        if (!String.IsNullOrEmpty(m_Www.error))
        {
            cmnDebug.Log(m_Www.error);
            m_error_no = ERR_CODE.ERR_WWW;
        }
        else
        {
            m_AssetBundle = m_Www.assetBundle;
        }
        m_Www = null;
        return true;
    }

	#region サーバーデータ送信処理
    /// <summary>
    /// Routes through request with the shared one-byte body, so it gets the same URL parameters and
    /// headers as a post.
    /// </summary>
    public virtual IEnumerator GetRequest(string apiName, bool iJson = false)
    {
        if(m_DummyData == null)
        {
            m_DummyData = new byte[1];
            m_DummyData[0] = 1;
        }
        return this.request(apiName, m_DummyData, iJson);
    }
    /// <summary>
    /// The body encoding comes entirely from the subclass's SerializePostData.
    /// </summary>
    public virtual IEnumerator PostRequest(string apiName, object sendData, bool iJson = false)
    {
        Byte[] packed = this.SerializePostData(sendData);
        return this.request(apiName, packed, iJson);
    }
    /// <summary>
    /// Adding an existing name replaces its value, so repeated requests do not accumulate duplicate
    /// headers.
    /// </summary>
    protected void AddHeader(string name, string value)
    {
        if (this.m_RequestHeaders == null)
        {
            this.m_RequestHeaders = new Hashtable();
        }
        if (m_RequestHeaders != null)
        {
            if (m_RequestHeaders.ContainsKey(name))
            {
                m_RequestHeaders[name] = value;
            }
            else
            {
                m_RequestHeaders.Add(name, value);
            }
        }
    }


    /// <summary>
    /// Each call first sets AppVer=110 in m_getParams, which persists, and sets the User-Id,
    /// platform and verFolder headers before building the WWW; any parameters added for earlier
    /// calls are sent again unless Clear ran.
    /// </summary>
    public virtual IEnumerator request(string apiName, Byte[] postData = null, bool iJson = false)
    {
		AddRequestParam( "AppVer" , 110 );
        string requestURL = createURL(apiName,iJson);

        AddHeader("User-Id", GetUserIdForHeader());
        AddHeader("platform", GetPlatform());
        AddHeader("verFolder", PainSys.GetVersionFolder());

        WWW www = null;
        if (m_RequestHeaders != null)
        {
            www = new WWW(requestURL, postData, m_RequestHeaders);
        }
        else
        {
            www = new WWW(requestURL, postData);
        }
        m_error_no = ERR_CODE.ERR_NON;
		Debug.Log( "cmnSerializer::request " + requestURL );
        yield return www;
        // These branches only log whether the yielded request reports completion.
        if ( www.isDone ) {
			Debug.Log ( "isDone" );
		} else {
			Debug.Log ( "yet done" );
		}
        if (!String.IsNullOrEmpty(www.error))
        {
            cmnDebug.Log(www.error);
            m_error_no = ERR_CODE.ERR_WWW;
        }
        else
        {
            m_TextData = www.text;
            m_ByteData = www.bytes;
        }
    }
    /// <summary>
    /// Unlike request, this sends only the User-Id header, without AppVer or the JSON flag; poll
    /// WaitPostWWW for the response.
    /// </summary>
    public virtual void AsyncPostWWW(string apiName, object sendData)
    {
        if(m_Www != null)
        {
            Debug.LogError("AsyncPostWWW");
            return;
        }
        Byte[] packed = this.SerializePostData(sendData);
        string requestURL = createURL(apiName);
        Hashtable addHeaders = new Hashtable();
        addHeaders["User-Id"] = GetUserIdForHeader();

        m_Www = new WWW(requestURL, packed, addHeaders);
        m_error_no = ERR_CODE.ERR_NON;

    }
    /// <summary>
    /// Same polling contract as WaitWWWFile, and it also logs the response text on success.
    /// </summary>
    public virtual bool WaitPostWWW()
    {
        if(m_Www == null) return true;
        if (m_Www.isDone == false && m_Www.error == null)
        {
            return false;
        }
        if (!String.IsNullOrEmpty(m_Www.error))
        {
            cmnDebug.Log(m_Www.error);
            m_error_no = ERR_CODE.ERR_WWW;
        }
        else
        {
            m_TextData = m_Www.text;
            m_ByteData = m_Www.bytes;
            cmnDebug.Log(m_TextData);
        }
        m_Www = null;
        return true;
    }
	/// <summary>
	/// Reads m_Www directly, which is null before an Async* call and after its Wait* method returns
	/// true, so call it only while a request is pending.
	/// </summary>
	public float GetProgressRate(){
		return m_Www.progress;
	}
    #endregion


	#region バイナリデータ　エンコード・ディコード処理
    /// <summary>
    /// Checks the name first; because &amp;&amp; short-circuits, other files are never indexed, but
    /// a ".ccb" file needs at least two bytes.
    /// </summary>
    public bool CheckCodeComp(string name, Byte[] byteData)
    {
        if(name.EndsWith(".ccb") && byteData[0]=='x' && byteData[1] == 't')
        {
            return true; 
        }
        return false;
    }
    // ---------------------------------------------------------------------------
    //  バイト変換
    // 
    //   形式：オリジナル的なフォーマットです。 
    //   形式(4Bye)：xt0001
    //   形式(2Bye)：エンコード種別
    // ---------------------------------------------------------------------------
    public string DataDecode( string rawData )
    {
        // Base64-decodes the text and hands the bytes to TextDecode; input that is not valid
        // base64 sets ERR_DECODE and is returned unchanged.
        Byte[] inputBytes;
        try
        {
            inputBytes = Convert.FromBase64String(rawData);
        }
        catch (System.FormatException)
        {
            cmnDebug.Log("warning! : Non Decode!!! : " + rawData);
            m_error_no = ERR_CODE.ERR_DECODE;
            return rawData;
        }

        return this.TextDecode(rawData, inputBytes);
    }

    /// <summary>
    /// Layout: bytes 0–1 are "xt", bytes 4–5 are the encoding type as ASCII decimal, and bytes from
    /// 6 on are a zlib stream. Null or empty input returns null, and input without "xt" returns
    /// rawData untouched.
    /// </summary>
    public string TextDecode(string rawData, byte[] inputBytes)
    {
        if (inputBytes == null || inputBytes.Length <= 0 )
        {
            return null;
        }
        System.Text.Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
        if (inputBytes[0] != 'x' || inputBytes[1] != 't')
        {
            return rawData;
        }
        int encode_type = 0;
        // For the "xt0001" header written by DataEncode, bytes 4–5 are "01", which parses to 1, so
        // the decoder inverts the data.
        encode_type = int.Parse(enc.GetString(inputBytes, 4, 2));

        switch (encode_type)
        {
            // Type 1 inverts every byte of the caller's array in place. The header is included,
            // but it has already been parsed and is skipped by the offset-6 copy below.
            case 1: for (int loop = 0; loop < inputBytes.Length; loop++ ) { inputBytes[loop] = (Byte)~inputBytes[loop]; } break;
        }

        MemoryStream outMemoryStream = new MemoryStream();
        outMemoryStream.Write(inputBytes, 6, inputBytes.Length - 6);
        outMemoryStream.Seek(0, SeekOrigin.Begin);
        Stream inputStream = new ZlibStream(outMemoryStream, CompressionMode.Decompress);

        // Grows by 65536 after every non-empty read, so each Read always has free space; index
        // counts the decompressed bytes written so far.
        Byte[] decodeByte = new Byte[65536];
        int index = 0;
        string decodeText = string.Empty;
        int len;
        while(true)
        {
            len = inputStream.Read(decodeByte, index, decodeByte.Length - index);
            if (len == 0)
            {
                break;
            }
            index += len;

            Array.Resize<byte>(ref decodeByte, decodeByte.Length + 65536);
        }

        decodeText = enc.GetString(decodeByte, 0, index);
        outMemoryStream.Close();
        inputStream.Close();
        return decodeText;


    }
    /// <summary>
    /// Mirror of DataDecode: it compresses the UTF-8 text with zlib, prefixes "xt0001", inverts the
    /// compressed bytes when encode_type is 1 and returns base64, so the output decodes through
    /// DataDecode.
    /// </summary>
    public string DataEncode(string rawData, int encode_type = 1)
    {
        MemoryStream tmpData = new MemoryStream();
        System.Text.Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
        Stream inputStream = new MemoryStream(enc.GetBytes(rawData));
        Stream outputStream =  new ZlibStream(inputStream, CompressionMode.Compress);

        Byte[] encodeByte = new Byte[65536];
        int index = 0;

        // The header is always "xt0001", whatever encode_type is passed.
        Byte[] headPB = enc.GetBytes("xt0001");
        for (index = 0; index < headPB.Length; index++)
        {
            encodeByte[index] = headPB[index];
        }

        while (true)
        {
            int len = outputStream.Read(encodeByte, index, encodeByte.Length-index);
            if(len==0)
            {
                break;
            }
            index += len;

            // The buffer grows only when it is full, and the resize after the loop trims it to
            // exactly index bytes.
            if (encodeByte.Length - index <= 0)
            {
                Array.Resize<byte>(ref encodeByte, encodeByte.Length + 65536);
            }
        }
        Array.Resize<byte>(ref encodeByte, index);

        switch (encode_type)
        {
            // Starts after the header so "xt0001" stays readable, which lets the decoder parse the
            // type before inverting.
            case 1: for (int loop = headPB.Length; loop < encodeByte.Length; loop++) { encodeByte[loop] = (Byte)~encodeByte[loop]; } break;
        }
        string encodeText = string.Empty;

        try
        {
            encodeText += Convert.ToBase64String(encodeByte);
        }
        catch (System.FormatException)
        {
            cmnDebug.Log("warning! : Non Encode!!! : " );
            m_error_no = ERR_CODE.ERR_ENCODE;
            return encodeText;
        }
       

        tmpData.Close();
        outputStream.Close();
        return encodeText;

    }
	#endregion


    #region ファイル操作
    /// <summary>
    /// The path and file name are joined without a separator, so path must end with one.
    /// </summary>
    public static bool IsFileExists(string path, string filename)
    {
        bool rc = false;
        try
        {
            rc = File.Exists(path + filename);
        }
        catch( System.IO.DirectoryNotFoundException )
        {
            return false;
        }
        catch( System.IO.FileNotFoundException )
        {
            return false;
        }
        catch( System.IO.IOException )
        {
            return false;
        }
        return rc;
    }
    /// <summary>
    /// Writes XML for the declared type T, replacing any existing file.
    /// </summary>
    public static void Save<T>(string fileName, T data)
    {
        Stream file = File.Open(fileName, FileMode.Create);
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        cmnDebug.Log(LOG_TYPE + "Writing Information");
        serializer.Serialize(file, data);
        file.Close();
    }
    /// <summary>
    /// Serializes with the runtime type of data, so data must not be null.
    /// </summary>
    public static void Save(string fileName, object data)
    {
        Stream file = File.Open(fileName, FileMode.Create);
        XmlSerializer serializer = new XmlSerializer(data.GetType());
        cmnDebug.Log(LOG_TYPE + "Writing Information");
        serializer.Serialize(file, data);
        file.Close();
    }
    /// <summary>
    /// Creates the directory if needed; fileName is appended directly, so path must end with a
    /// separator.
    /// </summary>
    public static void SaveFile(string path, string fileName, Byte[] bytes)
    {
        Directory.CreateDirectory(path);
        File.WriteAllBytes(path + fileName, bytes);
    }
    public static Byte[] LoadFile(string filePath)
    {
        return File.ReadAllBytes(filePath); 
    }
    public IEnumerator ReadFile(string filePath)
    {
        string readFile = "file://"+filePath;
        WWW www = new WWW(readFile);
        while (!www.isDone) 
        {
            if( www.error != null )
            {
                break;
            }
			yield return 1;
		}

        m_ByteData = www.bytes;
        m_TextData = www.text;
        yield break;
    }
    /// <summary>
    /// Prunes the "/Cache/" folder under the save path: every .unity3d file in it or its subfolders
    /// that no fileList entry matches is deleted.
    /// </summary>
    public static void DeleteFile(FILE_LIST[] fileList)
    {
        string deleteDirectory = CommonSys.GetSavePath() +"/Cache/";
        DirectoryInfo dir = null;
        try {
             dir = new DirectoryInfo(deleteDirectory);
        }
        catch( System.IO.DirectoryNotFoundException ){
        }
        catch( System.IO.IOException ){
    	}
        catch( System.NullReferenceException ){
            return;
		}
        if( dir != null ) {
            DeleteFile(dir,fileList);
        }
    }

    /// <summary>
    /// Each lookup and delete swallows its own IO errors, so one failure skips only that item and
    /// the walk continues.
    /// </summary>
    private static void DeleteFile(DirectoryInfo dir, FILE_LIST[] fileList)
    {
        FileSystemInfo[] files = null;
        try{
            files = dir.GetFileSystemInfos("*.unity3d");
        }
        catch( System.IO.DirectoryNotFoundException ){
        }
        catch( System.IO.IOException ){
    	}
        catch( System.NullReferenceException ){
		}
		if( files != null ) {
	        foreach (FileSystemInfo info in files)
	        {
	            if (SearchFileData(info, fileList) == false)
	            {
	                Debug.Log("old File = " + info.Name);
                    
                    try {
                    info.Delete();
                    }
	                catch( System.IO.DirectoryNotFoundException ){
                    }
	                catch( System.IO.IOException ){
                	}
                    catch( System.NullReferenceException ){
					}
	            }
	        }
		}
        DirectoryInfo[] dis = null;
        try{
            dis = dir.GetDirectories();
        }
        catch( System.IO.DirectoryNotFoundException ){
        }
        catch( System.IO.IOException ){
    	}
        catch( System.NullReferenceException ){
		}
		if( dis != null ) {
	        foreach (DirectoryInfo di in dis)
	        {
	            DeleteFile(di, fileList);
	        }
		}
    }
    /// <summary>
    /// A file matches when its parent folder name equals ver and its file name equals name.type.
    /// For example, ".../Cache/3/map.unity3d" matches ver 3, name "map", type "unity3d".
    /// </summary>
    static bool SearchFileData(FileSystemInfo fileInfoData, FILE_LIST[] fileList)
    {
        string keyString1;
        foreach (FILE_LIST fileData in fileList)
        {
            // Path separators are normalized to single "/" before splitting, so Windows-style
            // paths compare the same way.
            keyString1 = fileInfoData.FullName.Replace("\\","/");
            keyString1 = keyString1.Replace("//","/");
            string[] names = Regex.Split(keyString1, "/");
            if (names.Length > 1)
            {
                if (names[names.Length - 2] == fileData.ver.ToString() && names[names.Length - 1] == (fileData.name + "." + fileData.type))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Total size in bytes of all .unity3d files under the cache folder, including subfolders;
    /// returns 0 when the folder cannot be read.
    /// </summary>
    public static long GetUseCacheSize()
    {
        string deleteDirectory = CommonSys.GetSavePath() +"/Cache/";
        DirectoryInfo dir = null;
        try {
             dir = new DirectoryInfo(deleteDirectory);
        }
        catch( System.IO.DirectoryNotFoundException ){
            return 0;
        }
        catch( System.IO.IOException ){
            return 0;
    	}
        catch( System.NullReferenceException ){
            return 0;
		}
        if( dir != null ) {
            return GetUseCacheSize(dir);
        }
        return 0;
    }
    private static long GetUseCacheSize(DirectoryInfo dir)
    {
        FileInfo[] files = null;
        try {
            files = dir.GetFiles("*.unity3d");
        }
        catch( System.IO.DirectoryNotFoundException ){
        }
        catch( System.IO.IOException ){
    	}
        catch( System.NullReferenceException ){
		}
        long fileSizeSum = 0;
        if( files != null ) {
	        foreach (FileInfo info in files)
	        {
                fileSizeSum += info.Length;
	        }
        }
        DirectoryInfo[] dis = null;
        try {
            dis = dir.GetDirectories();
        }
        catch( System.IO.DirectoryNotFoundException ){
        }
        catch( System.IO.IOException ){
    	}
        catch( System.NullReferenceException ){
		}
		if( dis != null ) {
	        foreach (DirectoryInfo di in dis)
	        {
                fileSizeSum += GetUseCacheSize(di);
	        }
		}
        return fileSizeSum;
    }
    /// <summary>
    /// Returns default(T) when the file cannot be opened. Setting XmlResolver to null stops
    /// external resources from being resolved while reading.
    /// </summary>
    public static T Load<T>(string fileName)
    {
        Stream file;
        try
        {
            file = File.Open(fileName, FileMode.Open);
        }
        catch (System.Exception)
        {
            return default(T);
        }
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        cmnDebug.Log(LOG_TYPE + "Reading Data");
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.XmlResolver = null;
        T data = (T)serializer.Deserialize(XmlReader.Create(file, settings));
        file.Close();

        return data;
    }

    //オブジェクトをロード(シリアライズされたファイル名, オブジェクトのタイプ)
    public static object Load(string fileName, Type type)
    {
        Stream file;
        try
        {
            file = File.Open(fileName, FileMode.Open);
        }
        catch (System.Exception)
        {
            return null;
        }
        XmlSerializer serializer = new XmlSerializer(type);
        cmnDebug.Log(LOG_TYPE + "Reading Data");
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.XmlResolver = null;
        object data = serializer.Deserialize(XmlReader.Create(file, settings));
        file.Close();

        return data;
    }
    //Deep Copy moto:コピー元
    public static T Copy<T>(T moto)
    {
        // Deep copy by a BinaryFormatter round trip through memory, so every object in the graph
        // must be serializable.
        MemoryStream mem = new MemoryStream();
        BinaryFormatter bf = new BinaryFormatter();

        bf.Serialize(mem, moto);
        //先頭にシーク
        mem.Position = 0;
        //デシリアライズ
        T obj = (T)bf.Deserialize(mem);

        mem.Close();
        return obj;
    }
    #endregion 

    /// <summary>
    /// Meaningful once a coroutine has finished or a Wait* method has returned true.
    /// </summary>
    public ERR_CODE GetErrorNo()
    {
        return m_error_no;
    }
}
