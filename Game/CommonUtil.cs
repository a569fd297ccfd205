/*
 * Static helpers shared across the game. They clone prefabs and name, parent or place the clone,
 * and search transform hierarchies depth-first by name. They build or reuse dialog windows, and
 * make deep copies through binary serialization. They also keep a clock that advances the last
 * server time with Unity's Time.time, fill numbered placeholders in text, format second counts as
 * dates and durations, and delete directory trees after clearing read-only flags. The parent and
 * path overloads build on the simpler overloads, and the dialog helpers build on them; the
 * day-comparison helpers read the server clock, so SetServerTime must be called before their
 * results follow the server.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;

//-----------------------------------------------------------------------------------------
//! Common
//!
//! @brief	便利クラス
//-----------------------------------------------------------------------------------------
public class CommonUtil : UnityEngine.Object
{
  public static CultureInfo m_ci = new CultureInfo("ja-JP");
  /// <summary>
  /// Epoch for every StrDate helper and for getNowUnixTime: 1970-01-01 09:00 with DateTimeKind.Utc,
  /// so StrDateYMD(0) gives "1970/01/01" and StrDateYMD(86400) gives "1970/01/02".
  /// </summary>
  public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 9, 0, 0, DateTimeKind.Utc);

  /// <summary>
  /// Seconds per day, hour and minute: 86400, 3600 and 60.
  /// </summary>
  public static int SEC_24HOUR = 60 * 60 * 24;
  public static int SEC_60MIN  = 60 * 60;
  public static int SEC_60SEC  = 60;

  //-----------------------------------------------------------------
  // prefab 生成
  //-----------------------------------------------------------------
  //! @brief	prefab 生成し、名前を替える.
  //!
  //! @param[in] usePrefab 使用するprefab.
  //! @param[in] instanceName 生成したプレファブの名前.
  //-----------------------------------------------------------------
  public static GameObject InstantiatePrefub
  (
    UnityEngine.Object usePrefab,
    string instanceName
  )
  {
    GameObject usePrefabObject = null;
    // The result stays null when usePrefab is null or when the clone cannot be cast to GameObject,
    // and the caller gets null back with no log.
    if ( usePrefab != null){
      usePrefabObject = Instantiate(usePrefab) as GameObject;
      if ( usePrefabObject!= null){
        usePrefabObject.name = instanceName;
      }
    }
    
    return usePrefabObject;
  }

  //-----------------------------------------------------------------
  // prefab 生成
  //-----------------------------------------------------------------
  //! @brief	prefab 生成し、名前と親を変更する.
  //!
  //! @param[in] usePrefab 使用するprefab.
  //! @param[in] instanceName 生成したプレファブの名前.
  //! @param[in] parent 親のtransform.
  //-----------------------------------------------------------------
  public static GameObject InstantiatePrefub
  (
    UnityEngine.Object usePrefab,
    string instanceName,
    Transform parent
  )
  {
    // Reuses the name-only overload, so a null result there skips the reparenting and null is
    // returned.
    GameObject usePrefabObject = InstantiatePrefub(usePrefab, instanceName);
    if ( usePrefabObject!= null){
      // Assigning transform.parent keeps the clone's world position, rotation and scale, so the
      // clone does not jump into the parent's local space.
      usePrefabObject.transform.parent = parent;
    }
    
    return usePrefabObject;
  }

  //-----------------------------------------------------------------
  // prefab 生成
  //-----------------------------------------------------------------
  //! @brief	prefab 生成し、名前、ワールド座標、回転度を変更する.
  //!
  //! @param[in] usePrefab 使用するprefab.
  //! @param[in] instanceName 生成したプレファブの名前.
  //! @param[in] worldPosition ワールド座標.
  //! @param[in] rotation 回転度.
  //-----------------------------------------------------------------
  public static GameObject InstantiatePrefub
  (
    UnityEngine.Object usePrefab,
    string instanceName,
    Vector3 worldPosition,
    Quaternion rotation
  )
  {
    GameObject usePrefabObject = null;
    if ( usePrefab != null){
      // Clones directly at the given world pose, and the name is applied afterwards as in the
      // other overloads.
      usePrefabObject = Instantiate(usePrefab, worldPosition, rotation) as GameObject;
      if ( usePrefabObject!= null){
        usePrefabObject.name = instanceName;
      }
    }
    
    return usePrefabObject;
  }

  //-----------------------------------------------------------------
  // prefab 生成
  //-----------------------------------------------------------------
  //! @brief	prefab 生成し、名前、親、ワールド座標、回転度を変更する.
  //!
  //! @param[in] usePrefab 使用するprefab.
  //! @param[in] instanceName 生成したプレファブの名前.
  //! @param[in] parent 親.
  //! @param[in] worldPosition ワールド座標.
  //! @param[in] rotation 回転度.
  //-----------------------------------------------------------------
  public static GameObject InstantiatePrefub
  (
    UnityEngine.Object usePrefab,
    string instanceName,
    Transform parent,
    Vector3 worldPosition,
    Quaternion rotation
  )
  {
    // The pose is applied first and kept when the parent is assigned, so worldPosition and
    // rotation stay world values rather than becoming offsets from parent.
    GameObject usePrefabObject = InstantiatePrefub( usePrefab,
                                                    instanceName,
                                                    worldPosition ,
                                                    rotation );
    if ( usePrefabObject!= null){
      usePrefabObject.transform.parent = parent;
    }
    
    return usePrefabObject;
  }

  //-----------------------------------------------------------------
  // prefab 生成
  //-----------------------------------------------------------------
  //! @brief	prefab 生成し、名前を替える.
  //!
  //! @param[in] usePrefabPath 使用するprefabのパス.
  //! @param[in] instanceName 生成したプレファブの名前.
  //-----------------------------------------------------------------
  public static GameObject InstantiatePrefub( string usePrefabPath, string instanceName )
  {
    GameObject usePrefab = null;

    // CommonResources.Load resolves the path. Unlike the Object overloads, failures are logged
    // here: a null load logs the path and name, and a failed cast logs the name.
    UnityEngine.Object objUsePrefab = CommonResources.Load( usePrefabPath );
    if( objUsePrefab != null ){
      usePrefab = ( Instantiate( objUsePrefab ) as GameObject );

      if ( usePrefab!= null){
        usePrefab.name = instanceName;
      }else{
        Debug.LogError( string.Format( "error Instantiate: {0:S}", instanceName ) );
      }
    }else{
      Debug.LogError( string.Format( "missing resource: {0:S} name={1:S}",usePrefabPath,instanceName ) );
    }
    
    return usePrefab;
  }

  //-----------------------------------------------------------------
  // prefab 生成
  //-----------------------------------------------------------------
  //! @brief	prefab 生成し、名前と親を変更する.
  //!
  //! @param[in] usePrefabPath 使用するprefabのパス.
  //! @param[in] instanceName 生成したプレファブの名前.
  //! @param[in] parent 親のtransform.
  //-----------------------------------------------------------------
  public static GameObject InstantiatePrefub( string usePrefabPath, string instanceName, Transform parent )
  {
    // Built on the path-only overload, so load failures are already logged there; a null result
    // just skips the parenting.
    GameObject usePrefab = InstantiatePrefub( usePrefabPath, instanceName );
    if ( usePrefab!= null ){
      usePrefab.transform.parent = parent;
    }
    return usePrefab;
  }

  //-----------------------------------------------------------------
  // prefab 生成
  //-----------------------------------------------------------------
  //! @brief	prefab 生成し、名前、ワールド座標、回転度を変更する.
  //!
  //! @param[in] usePrefabPath 使用するprefabのパス.
  //! @param[in] instanceName 生成したプレファブの名前.
  //! @param[in] worldPosition ワールド座標.
  //! @param[in] rotation 回転度.
  //-----------------------------------------------------------------
  public static GameObject InstantiatePrefub( string usePrefabPath, string instanceName, Vector3 worldPosition, Quaternion rotation )
  {
    GameObject usePrefab = null;
    
    // This path-and-pose overload returns null on a failed load or cast without logging anything.
    UnityEngine.Object objUsePrefab = CommonResources.Load( usePrefabPath );
    
    if ( objUsePrefab != null){
      usePrefab = Instantiate( objUsePrefab, worldPosition , rotation ) as GameObject;
      
      if ( usePrefab!= null){
        usePrefab.name = instanceName;
      }
    }
    
    return usePrefab;
  }

  //-----------------------------------------------------------------
  // prefab 生成
  //-----------------------------------------------------------------
  //! @brief	prefab 生成し、名前、親、ワールド座標、回転度を変更する.
  //!
  //! @param[in] usePrefabPath 使用するprefabのパス.
  //! @param[in] instanceName 生成したプレファブの名前.
  //! @param[in] parent 親.
  //! @param[in] worldPosition ワールド座標.
  //! @param[in] rotation 回転度.
  //-----------------------------------------------------------------
  public static GameObject InstantiatePrefub( string usePrefabPath, string instanceName, Transform parent, Vector3 worldPosition, Quaternion rotation )
  {
    // World pose is set by the path-and-pose overload and kept when the parent is assigned.
    GameObject usePrefab = InstantiatePrefub( usePrefabPath,
                                              instanceName,
                                              worldPosition ,
                                              rotation );
    if ( usePrefab!= null){
      usePrefab.transform.parent = parent;
    }
    
    return usePrefab;
  }

  //-----------------------------------------------------------------
  // グループ検索
  //-----------------------------------------------------------------
  // グループ名に重複がある場合は、checkNumが０の時は最初に見つけた物が返されます。
  // checkNum に値を設定している場合、設定した値 + 1個目のグループが返されます。
  // つまり、グループの4個目のグループを返したい時は checkNum = 3 と設定する。
  public static GameObject SearchGroup( string groupName, Transform trans, ref int count, int checkNum = 0 )
  {
    // 自分のゲームオブジェクトの名前を調べる
    if ( trans.name.Equals( groupName ) ) {
      // count holds how many earlier matches were skipped and is shared through ref across the
      // whole recursion; once it reaches checkNum, this match is returned without incrementing.
      // Example with checkNum = 1: the first match sees 0, is skipped and count becomes 1; the
      // second match sees 1 and is returned.
      if ( count >= checkNum ){
        return trans.gameObject;
      }
      // A skipped match still has its own children searched, so a nested object with the same name
      // can be the next one counted; the order is a node first, then its children in sibling
      // order.
      count++;
    }
    
    // 子オブジェクト分回ります
    foreach (Transform child in trans) 
    {		
      // 子オブジェクト以下のTransformが無くなるまで再帰する
      GameObject result = SearchGroup( groupName, child, ref count, checkNum );
      
      // nullでなければ、検索に成功したのでreturnする
      if ( result != null) return result;
    }	
    
    // 自身及び、子オブジェクトを含めて、見つけられなかった場合はnullを返す
    return null;
  }

  //-----------------------------------------------------------------
  // 直下の子供グループ検索
  //-----------------------------------------------------------------
  // グループ名に重複がある場合は、checkNumが０の時は最初に見つけた物が返されます。
  // checkNum に値を設定している場合、設定した値 + 1個目のグループが返されます。
  // つまり、グループの4個目のグループを返したい時は checkNum = 3 と設定する。
  public static GameObject SearchGroupChild( string groupName, Transform trans = null, int checkNum = 0 )
  {
    // count starts at 0 for each call and carries across sibling subtrees, so checkNum counts
    // matches over all of trans's descendants; trans itself is never compared.
    int count = 0;

    // Without trans, GameObject.Find searches the scene by name, finds only active objects and
    // ignores checkNum.
    if ( trans == null ){
      return GameObject.Find(groupName);
    }    

    foreach (Transform child in trans) 
    {		
      GameObject result = SearchGroup( groupName, child, ref count, checkNum );
      if ( result != null) return result;
    }	
    
    // 子オブジェクトを含めて、見つけられなかった場合はnullを返す
    return null;
  } 

  //-----------------------------------------------------------------
  // セーブデータクラスコピー
  //-----------------------------------------------------------------
  //! @brief	データのディープコピー
  //!
  //! @param[in] moto コピー対象データ.
  //-----------------------------------------------------------------
  public static T Copy<T>(T moto)
  {
    // A null moto returns default(T) without touching the formatter.
    if (moto == null) return default(T);
    
    // ストリーム
    MemoryStream stream = new MemoryStream();
    // BinaryFormatter writes the whole object graph, so T and everything it references must be
    // marked serializable or Serialize throws; the copy shares no references with moto.
    BinaryFormatter formatter = new BinaryFormatter();
    
    // シリアライズ
    formatter.Serialize(stream, moto);
    
    // デシリアライズ
    stream.Position = 0;
    // The stream is rewound just before this, so Deserialize reads from the start of what was just
    // written.
    T data = (T)formatter.Deserialize(stream);
    
    stream.Close();
    
    return data;
  }

  //-----------------------------------------------------------------
  // リンクオブジェクト
  //-----------------------------------------------------------------
  //! @brief	リンクを探して生成する.
  //!
  //! @param[in] objName オブジェクト名.
  //! @param[in] linkName リンク名.
  //! @param[in] trans ゲームオブジェクト配下のTransform.
  //-----------------------------------------------------------------
  public static GameObject SearchLinkObject( string objName, string linkName, Transform trans )
  {
    // Looks only among trans's descendants, or scene-wide by name when trans is null;
    // CommonPrefabObject.CreateLink is called with linkName and trans only when nothing is found.
    GameObject obj = SearchGroupChild( objName, trans );
    
    if( obj == null ){
      obj = CommonPrefabObject.CreateLink( linkName, trans );
    }
    
    return obj;
  }

  //-----------------------------------------------------------------
  // リンクボタン
  //-----------------------------------------------------------------
  //! @brief	リンクを更新し、ボタンメッセージを返す.
  //!
  //! @param[in] objName オブジェクト名.
  //! @param[in] linkName リンク名.
  //! @param[in] trans ゲームオブジェクト配下のTransform.
  //! @param[in] targetObj ターゲットオブジェクト.
  //! @param[in] funcName ターゲット内の関数名.
  //-----------------------------------------------------------------
  public static UIButtonMessage SearchLinkButton( string objName, string linkName, Transform trans, GameObject targetObj, string funcName )
  {
    GameObject obj = SearchLinkObject( objName, linkName, trans );
    
    if( obj == null ){ return null; }
    
    // GetComponentInChildren checks obj itself first and then its descendants, taking the first
    // UIButtonMessage found; its target and function name are overwritten so clicks go to funcName
    // on targetObj.
    UIButtonMessage msg = obj.GetComponentInChildren<UIButtonMessage>();
    
    msg.target = targetObj;
    msg.functionName = funcName;
    
    return msg;
  }

  //! ポップダイアログ生成
  public static CommonWindow CreateCommonWindow( CommonWindow cmnWindow, Transform parent, string text, 
                                                 CommonWindow.BTN_TYPE btnType, 
                                                 Func<GameObject,int,bool> func=null )
  {
    // Passing an existing window reuses it: it is reactivated instead of instantiating another
    // Panel_cmn_dialogue under parent.
    if( cmnWindow == null ){
      GameObject uiCommonWindowObj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_cmn_dialogue","Panel_cmn_dialogue", parent);
      cmnWindow = uiCommonWindowObj.GetComponent<CommonWindow>();
    }else{
      cmnWindow.gameObject.SetActive(true);
    }

    // SetData runs before Open, so text, size and button group are set when Open plays its
    // animation. Open returns early if the window is already shown or still closing, but the
    // SetData changes still apply.
    cmnWindow.SetData( text, btnType, func );
    cmnWindow.Open();

    return cmnWindow;
  }

  //! システムダイアログ生成
  public static CommonWindow CreateErrorWindow( CommonWindow cmnWindow, Transform parent, string text,
                                                CommonWindow.BTN_TYPE btnType, 
                                                Func<GameObject,int,bool> func=null )
  {
    // Same flow as CreateCommonWindow, except that a new window comes from the Panel_cmn_system
    // prefab.
    if( cmnWindow == null ){
      GameObject uiCommonWindowObj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_cmn_system","Panel_cmn_system", parent);
      cmnWindow = uiCommonWindowObj.GetComponent<CommonWindow>();
    }else{
      cmnWindow.gameObject.SetActive(true);
    }

    cmnWindow.SetData( text, btnType, func );
    cmnWindow.Open();

    return cmnWindow;
  }

  //-----------------------------------------------------------------
  //! サーバータイム設定.
  //-----------------------------------------------------------------
  //! @brief	サーバータイム設定.
  //-----------------------------------------------------------------
  private static float m_LocalTime = 0.0f;
  /// <summary>
  /// Pair written together by SetServerTime: the server's second count and the Time.time at which
  /// it was set.
  /// </summary>
  private static int m_ServerTime  = 0;
  
  public static void SetServerTime( int tm )
  {
    m_ServerTime = tm;
    m_LocalTime = Time.time;
  }

  public static int GetServerTime()
  {
    // Advances by elapsed game seconds, truncated: set to 1000 at Time.time 5.0, then at Time.time
    // 7.9 this returns 1000 + (int)2.9 = 1002. Before any SetServerTime call it returns the whole
    // seconds of Time.time.
    return m_ServerTime + (int)(Time.time - m_LocalTime);
  }

  //! 文字列のフォーマット.
  //! @arg omkは"@MCR=*"のこと
  public static string StrFormat( string fmt, params string[] args )
  {
    string ret = fmt;
    for( int no = 0; no < args.Length; no++ ) {
      // Replaces every @MCR=n@ with args[n-1], case-insensitively, so "@MCR=1@ and @mcr=2@" with
      // args A and B gives "A and B". The closing @ stops @MCR=1@ from matching inside @MCR=10@.
      // Passes run in order on the growing result, so text inserted by args[0] that contains
      // @MCR=2@ is itself replaced in the next pass, and $-sequences in args are read as Regex
      // replacement patterns.
      System.Text.RegularExpressions.Regex r_omk = new System.Text.RegularExpressions.Regex( "@MCR="+(no+1)+"@", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      ret = r_omk.Replace(ret, args[no]);
    }

    return ret;
  }
  public static string StrFormatSpecifyStartNum( string fmt, int startNum, params string[] args )
  {
    string ret = fmt;
    for( int no = 0; no < args.Length; no++ ) {
      // Same substitution, numbered from startNum: with startNum 3, args[0] fills @MCR=3@ and
      // args[1] fills @MCR=4@.
      System.Text.RegularExpressions.Regex r_omk = new System.Text.RegularExpressions.Regex( "@MCR="+(startNum + no)+"@", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      ret = r_omk.Replace(ret, args[no]);
    }

    return ret;
  }

  //! 日付
  public static string StrDateYMD( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    // DateTime.ToString gets no culture here, so the / in the format is the current culture's date
    // separator, and in the time formats below the : is the culture's time separator.
    return dateTime.ToString("yyyy/MM/dd");
  }
  //! 日付
  public static string StrDateYMD_Local( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    // Same fields as StrDateYMD, with literal characters between them instead of slashes.
    return dateTime.ToString("yyyy年MM月dd日");
  }

  public static string StrDateMD( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    // Month and day only, zero-padded: 86400 gives "01/02".
    return dateTime.ToString("MM/dd");
  }
  
  public static string StrDateM( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    return dateTime.ToString("MM");
  }
  
  public static string StrDateD( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    return dateTime.ToString("dd");
  }

  //! 日付
  public static string StrDateYMDTimeHMS( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    // HH is the 24-hour clock: 54000 gives "1970/01/02 00:00:00", since 09:00 plus 15 hours rolls
    // over to the next day.
    return dateTime.ToString("yyyy/MM/dd HH:mm:ss");
  }
  //! 日付
  public static string StrDateMDTimeHMS( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    return dateTime.ToString("MM/dd HH:mm:ss");
  }

  //! 日付
  public static string StrDateYMDTimeHM( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    return dateTime.ToString("yyyy/MM/dd HH:mm");
  }
  //! 日付
  public static string StrDateMDTimeHM( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    return dateTime.ToString("MM/dd HH:mm");
  }
  
  //! 日付
  public static string StrDateTimeHMS( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    // Drops the date, so inputs exactly a day apart format the same.
    return dateTime.ToString("HH:mm:ss");
  }
  
  //! 日付
  public static string StrDateTimeHM( int second )
  {
    DateTime dateTime = UnixEpoch.AddSeconds( second );
    return dateTime.ToString("HH:mm");
  }

  //! 現在の日付を比較して当日なら"HH:mm"　過去の日付なら"MM/dd"
  public static string StrDateTimeHMorMD( int second )
  {
    // The day test compares the formatted yyyy/MM/dd strings of the server clock and of second;
    // any other day, earlier or later, takes the MM/dd branch.
    if( StrDateYMD(GetServerTime() ) == StrDateYMD(second) ){
      return StrDateTimeHM( second );
    }else{
      return StrDateMD( second );
    }
  }
  //! 現在の日付を比較して当日なら"HH:mm"　過去の日付なら"yyyy/MM/dd"
  public static string StrDateTimeHMorHMD
( int second )
  {
    // Same day test, but a different day returns the full yyyy/MM/dd date.
    if( StrDateYMD(GetServerTime() ) == StrDateYMD(second) ){
      return StrDateTimeHM( second );
    }else{
      return StrDateYMD( second );
    }
  }
  
  //! 時間(x:15600s = 4:20:00)
  public static string StrTimeCountHMS( int second )
  {
    // Hours do not wrap at 24: 90000 seconds gives "25:00:00", while GetCmnTime keeps minutes and
    // seconds within 0–59.
    CMN_TIME time = GetCmnTime(second);
    return time.hour.ToString("00") + ":" + time.min.ToString("00") +  ":" + time.second.ToString("00");
  }
  
  //! 時間(x:15600s = 04:20)
  public static string StrTimeCountHM( int second )
  {
    CMN_TIME time = GetCmnTime(second);
    // Leftover seconds are dropped, not rounded: 15659 gives "04:20".
    return time.hour.ToString("00") + ":" + time.min.ToString("00");
  }

  //! 日数(x:172800s = 2)
  public static string StrDay( int second )
  {
    // Integer division truncates: 172799 gives "1".
    return (second / 86400).ToString();
  }

  //! 時間(x:15600s = 4)
  public static string StrHour( int second )
  {
    return (second / 3600).ToString();
  }
  
  //! 分(x:15600s = 260)
  public static string StrMinute( int second )
  {
    return (second / 60).ToString();
  }
  
  //! 日数(x:172800s = 2)
  public static int GetDay( float second )
  {
    // Float division, then a cast that truncates: 129600.5 gives 1.
    return (int)(second / 86400f);
  }
  
  //! 時間(x:15600s = 4)
  public static int GetHour( float second )
  {
    return (int)(second / 3600f);
  }
  
  //! 分(x:15600s = 260)
  public static int GetMinute( float second )
  {
    return (int)(second / 60f);
  }

  //! 時間(x:15600s = 4:20:00)
  public static CMN_TIME GetCmnTime( float second )
  {
    CMN_TIME time;
    time.hour = GetHour(second);
    // Each field comes from the total, not from what the larger field leaves: minutes are total
    // minutes mod 60, and seconds are the float remainder mod 60, truncated. So 3725.9 gives 1, 2
    // and 5.
    time.min = GetMinute(second) % 60;
    time.second = (int)(second % 60.0f);

    return time;
  }

  //! 時間構築体.
  public struct CMN_TIME
  {
    /// <summary>
    /// Filled by GetCmnTime; hour holds total hours and can exceed 23, while min and second stay in
    /// 0–59 for non-negative input.
    /// </summary>
    public int hour;
    public int min;
    public int second;
  }

  //! unixtimeを得る.
  public static long getNowUnixTime()
  {
    //現在時刻取得
    DateTime dt = System.DateTime.Now;
    //UTC時間に変換
    dt = dt.ToUniversalTime();
    // Whole seconds from UnixEpoch to the current UTC time, truncated by the cast; because
    // UnixEpoch is 09:00 UTC, the count starts from that instant.
    return (long)(dt - UnixEpoch).TotalSeconds;
  }

  //! ディレクトリ内の読取専用属性を解除して削除.
  public static void DeleteDirectory(string dir)
  {
    // Any exception, such as a missing directory or a locked file, is caught and ignored, so the
    // caller gets no sign of failure and the tree may be only partly deleted.
    try
    {
      DirectoryInfo dirInfo = new DirectoryInfo(dir);

      if (dirInfo != null)
      {
        // Read-only flags are cleared first because a recursive Delete can fail on read-only
        // entries.
        RemoveReadonlyAttribute(dirInfo);
        dirInfo.Delete(true);
      }
    }
    catch (Exception)
    {
    }
  }

  //! 階層内の読取専用属性を削除.
  public static void RemoveReadonlyAttribute(DirectoryInfo dirInfo)
  {
    //基のディレクトリが読み取り専用ならば、解除する
    try
    {
      // Setting Normal clears every other attribute as well, not only ReadOnly.
      if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
      {
        dirInfo.Attributes = FileAttributes.Normal;
      }

      //基のディレクトリ内のファイルを対象とする
      foreach (FileInfo fileInfo in dirInfo.GetFiles())
      {
        if ((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        {
          fileInfo.Attributes = FileAttributes.Normal;
        }
      }

      //基のディレクトリ内のサブディレクトリを対象とする
      foreach (DirectoryInfo subDirInfo in dirInfo.GetDirectories())
      {
        // Each recursive call has its own catch, so a failure in one subtree does not stop its
        // siblings; a failure at this level stops the rest of this level.
        RemoveReadonlyAttribute(subDirInfo);
      }
    }
    catch (Exception)
    {
    }
  }
}
