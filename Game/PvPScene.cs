/*
 * Runs a best-of-five one-on-one battle scene as a state machine: each frame Update picks the
 * handler for m_BattleMode from a delegate list and calls it, and the handlers move the mode
 * forward. Create loads the player and enemy data, map, characters, camera and UI, then lets
 * Update start. After each fight CheckBattleMode either ends the series, once wins or non-wins
 * reach three, or SetBattle rebuilds only the defeated side and loops back to INIT. A lost battle
 * can lead to a continue flow that restores pending purchases, checks or buys the continue item
 * through PurchaseManager and the server, then revives the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

//extension
using Debug = cmnDebug;

/// <summary>
/// バトルシーン
/// </summary>
public class PvPScene : PainSys
{
	//
	public const string PLAYER_NAME						= "Player";
	public const string ENEMY_NAME                      = "Enemy";
	//
	public const int BATTLE_NUM							= 5;		// バトル回数
	/// <summary>
	/// Also added to the first deadline in StartEventBattleMode, so the start wait does not shorten
	/// the 60 seconds of play.
	/// </summary>
	public const float BATTLE_WAIT						= 0.5f;		// バトル開始するまで待つ秒数
    public const float BATTLE_TIME = 60f;		// バトル制限時間
	/// <summary>
	/// Upper bound on how far past Time.time the battleTimer setter lets the deadline be set, e.g.
	/// at Time.time 10 the deadline is capped at 109.99.
	/// </summary>
	public const float BATTLE_TIME_MAX					= 99.99f;	// バトル制限時間の最大
    //
    public const float NEXT_WAIT_TIME = 3f;		// 次に行く前に待つ秒数
    public const float WIN_WAIT_TIME = 4f;		// 勝ち演出まで待つ秒数
    public const float LOSE_WAIT_TIME = 3f;		// 負け演出まで待つ秒数
	public const float TELOP_WIN_WAIT_TIME				= 3.0f; // 勝利テロップの表示中間フレーム時間
    public const float TELOP_LOSE_WAIT_TIME = 3.0f; // 敗北テロップの表示中間フレーム時間
    //
    public const float CONTINUE_WAIT_TIME = 0.5f;       // コンティニュー

    //通信用
    private PainMsgpackSerializer m_Requester;
    //プレイヤーのデータ
    private BattleCharacterParameter m_PlayerData;
    // 敵１
    private BattleEnemyParameter[] m_EnemyData;
    /// <summary>
    /// Server enemies reordered so that index battleNum - 1 holds each entry; stays null when the
    /// server sent none, and later methods test that null to use m_EnemyDataTemp instead.
    /// </summary>
    private BattleEnemyParameter[] m_EnemyDatas;
    // 敵２
    private BattleEnemyParameter[] m_EnemyDataTemp;
    //サーバーからのデータ（レスポンス）
    private painBattleResult_GetData m_BattleResultData;

    //プレイヤーのゲームオブジェクト
    private BattleCharacterCore m_Player;
    // 敵（使ってるのは[0]だけ）
    private BattleCharacterCore[] m_Enemys;
    //プレイヤーのゲームオブジェクトのコントローラー
    private BattleCharacterControllerPlayer m_PlayerController;
    //敵の思考ルーチン
    private BattleCharacterControllerComputer[] m_EnemysController;
    //プレイヤーのゲームオブジェクトのレンダラー（色替えようか）
    private Renderer m_PlayerRenderer;
    //敵１のゲームオブジェクトのレンダラー（色チェンジ）
    private Renderer[] m_EnemysRenderer;

    // バトルの状態
    private BATTLE_MODE m_BattleMode = BATTLE_MODE.INIT;
    //
    public Transform cameraRoot;
    /// <summary>
    /// Its parent must carry the Animation that SetCamera caches as the lose camera; its own
    /// Animation holds the start, boss, win and super skill clips.
    /// </summary>
    public PlayerToEnemyCamera playerCamera;
    //バトル進んだ回数
    private int m_BattleCount;
    //バトル数
    private int m_BattleNum = 1;
    //勝敗
	private RESULT m_Result;
    //勝敗の履歴
    private List<RESULT> m_ResultList = new List<RESULT>();
    //リタイアしたかどうか
	private bool isRetire;

    //モードを知るための宣言
	private ModeFunc m_BattleModeFunc;

    //残り時間
	private float m_BattleTimer;
    //残り時間無限にしたいモードの宣言
	private bool m_IsInfiniteTime;

    //一時停止しているかどうか
	private bool m_IsPaused;
    //一時停止タイムスケールの保存に
	private float m_TimeScaleBeforePause = 1.0f;
    // 演出中にポーズがかされた時で、タイムアウトした時のため
	private bool m_IsResultCutinWaiting;

    //ストップモーション演出とかのための時間
	private float m_WaitTimer;
    //ボス戦かどうか
	private bool m_BossEnable;

    //マップのデータを引っ張ってくるようのゲームオブジェクト
	private GameObject m_Map;

    // 最大のコンボ数
    private int m_MaxComboCount;

    /// <summary>
    /// Set by JustEvade for the side that evaded.
    /// </summary>
    private bool									m_JustMaterialPlayerEnable;   // 
    private bool									m_JustMaterialEnemyEnable;    // 
    /// <summary>
    /// True for a rare fight (battleType 2); it selects the rare telops and the enemy-based camera
    /// branch in SetCamera.
    /// </summary>
    private bool									m_rareEnebale;

    //結果画面のデータ
    private PainBattleResult m_BattleResult;
    //バトルのUI乗せてるゲームオブジェクト系の実体
    private UIBattle m_uiBattle;
    //チュートリアル
	private PainBattleTutorial				m_tutorialSystem;
  //フェードさせるゲームオブジェクトの実体
  private GameObject m_BattleFade;
    //初期化終わったかどうか
  private bool m_InitCheck;

    //スーパースキル演出中かどうか
  private bool					isSuperSkillStaging;
	/// <summary>
	/// Time.time at which the current super skill staging began; SuperSkillStagingEnd adds the
	/// elapsed span to the battle deadline.
	/// </summary>
	private float					superSkillInvokeTime;

    //コンティニュー確認ダイアログの実体
    private CommonWindow m_ContinueWindow;
    //購入確認ダイアログの実体
    private CommonWindow m_ConfirmationWindow;
    //購入結果ダイアログの実体
    private CommonWindow m_BuyResultWindow;
    //購入不可ダイアログの実体
    private CommonWindow m_NonBuyWindow;
    //コンティニュー時にかかるアイテム
    private painItemData m_ContinueItem;
    //アクションしたかどうか？
    private bool isAction;

    // アイテムの値段調査通信が終わったか
    private bool isProductCheck;
    //アイテムが購入可能か
    private bool isProductEnabled;
	//チュートリアルのダイアログ
    private PainTipsWindow m_TutorialWindow;
    //バトル開始テロップ
	private GameObject battleStartTelop;
	/// <summary>
	/// OpeningSkip needs two calls: the first only sets this flag, the second skips; InitBattleMode
	/// clears it every round.
	/// </summary>
	private bool battleStartSkipReady;

	//カメラアニメーション
	private Animation m_LoseCameraAnimation;
	/// <summary>
	/// Local pose of the lose-camera transform, captured on the first SetCamera call and restored
	/// on every later call before a new opening plays.
	/// </summary>
	private Vector3 m_ParentCameraInitPosition 		= new Vector3( 0, 0, 0 );
	private Quaternion m_ParentCameraInitRotation 	= new Quaternion( 0, 0, 0, 0 );

    //0:剣 / 1:弓 / 2:槍 / 3:斧 
    private string[] mCharaPath = new string[ 4 ];
    /// <summary>
    /// Indexed by mWinNum % 4 in CreateEnemy when no server enemy data exists, e.g. two wins picks
    /// slot 2.
    /// </summary>
    private string[] mEnemyPath = new string[ 4 ];

    //勝ち負けを管理する用
    private int mBattleNum = 0;
    /// <summary>
    /// Wins in this scene: incremented in RunBattleMode, it also picks the next enemy for
    /// CreateEnemy and the battleType lookup in SetBattle; together with mBattleNum (fights
    /// finished here) it decides when the series ends.
    /// </summary>
    private int mWinNum = 0;
	//一個前の勝敗
    private int mLastResult = 0;
    //前のマップ名
    private string prevMapName = null;
    // アプリ一度終了時の処理
    private List<GooglePurchase> m_GooglePurchase = new List<GooglePurchase>();
    //
    private List<string> removeList = new List<string>();
    //BGM
    private string prevBGM;
    //負けた時に移るまで
    public float endDelay = 3;
    // エディット中にプレイヤーの体力ゼロで始める用
    public int initPlayerLife = 1;
    // エディット中のデバッグ用
    public bool isDebugMode = false;

    //コンティニュー結果のチェック用
    private bool m_isPurchaseLoadCheck = false;
    /// <summary>
    /// Both flags are polled by CheckContinue; each is cleared before its store request and set by
    /// the matching callback whether the request succeeded or not.
    /// </summary>
    private bool m_isCallConsumeProductCheck = false;

    //残り時間
	public float battleTimer
	{
		// m_BattleTimer is an absolute deadline in Time.time seconds, not a remaining time;
		// RunBattleMode subtracts Time.time to get what is left.
		get { return m_BattleTimer; }
		set
		{
			// Caps the deadline at 99.99 seconds from now, e.g. at Time.time 10 a value of 200 is
			// stored as 109.99.
			float maxBattleTimer = Time.time + BATTLE_TIME_MAX;
			m_BattleTimer = value < maxBattleTimer ? value : maxBattleTimer;
		}
	}

    //timerの有効無効
    public bool IsInfiniteTime
	{
		get { return m_IsInfiniteTime; }
		set
		{
			m_IsInfiniteTime = value;
			if ( m_uiBattle )
			{
				// The UI countdown is hidden whenever time is infinite.
				m_uiBattle.timerEnable = !value;
			}
			if ( !m_IsInfiniteTime )
			{
				// Setting false, even when it was already false, restarts a full 60-second
				// deadline from now, e.g. at Time.time 12 the deadline becomes 72.
				m_BattleTimer = Time.time + BATTLE_TIME;
			}
		}
	}

    //このトランスフォームの配下にコンテナいるかどうかを追加するやつ
    private GameObject _attackEntityContainer;
    public Transform attackEntityContainer
	{
		get
		{
			// Created lazily; InitBattleMode and SuperSkillStaging destroy it to drop every
			// pending attack, and the next read here builds a fresh empty one.
			if ( !_attackEntityContainer )
			{
				_attackEntityContainer = new GameObject( "AttackEntityContainer" );
                // Parented under the scene object at its origin, so it goes away with the scene.
                _attackEntityContainer.transform.parent = gameObject.transform;
                _attackEntityContainer.transform.localPosition = Vector3.zero;
			}
			return _attackEntityContainer.transform;
		}
	}
    //UI系の描画
    public Camera uiCamera
    {
        // Null until Create has instantiated the UIBattle prefab.
        get { return m_uiBattle ? m_uiBattle.uiCamera : null; }
    }
    //UI系の描画
    public override Camera GetCamera() { return this.uiCamera; }

    //Awake
    public override void Awake()
    {
        base.Awake();
        // The serializer is made once and reused for every request in this scene; each request
        // ends with Clear.
        if( m_Requester == null )
        {
            m_Requester = new PainMsgpackSerializer();
        }
        // 一度アプリを終了したときに未処理の成果物の処理
        PurchaseManager storeMaster = this.gameObject.GetComponent<PurchaseManager>();
        // Ensures a PurchaseManager component exists on this object before its static events are
        // hooked and Initialize is called.
        if(storeMaster == null)
        {
            this.gameObject.AddComponent<PurchaseManager>();
        }
        // OnDestroy removes these same three handlers; adding a handler here needs a matching
        // removal there.
        PurchaseManager.ItemAdded  += PurchaseItemAdded;
        PurchaseManager.ItemRemoved += StorePurchaseCancelled;
        PurchaseManager.StoreFailed += StorePurchaseFailed;
        PurchaseManager.Initialize();

        // バトルのフェード演出
        m_BattleFade = CommonUtil.InstantiatePrefub( "Prefabs/common/Fade", "BattleFade", this.transform );

        // 
        m_BattleModeFunc += InitBattleMode;
		// Registration order is the dispatch table: Update calls the entry at index
		// (int)m_BattleMode, so InitBattleMode above is INIT (0), this is STARTEVENT (1), and so
		// on through ContinueWaitBattleMode at CONTINUE_WAIT (14); reordering these lines or the
		// BATTLE_MODE enum breaks the mapping.
		m_BattleModeFunc += StartEventBattleMode;
		m_BattleModeFunc += StartBattleMode;
        m_BattleModeFunc += RunBattleMode;
        m_BattleModeFunc += CheckBattleMode;
        m_BattleModeFunc += WaitBattleMode;
        m_BattleModeFunc += NextBattleMode;
        m_BattleModeFunc += NextWaitBattleMode;
        m_BattleModeFunc += ResultBattleMode;
        m_BattleModeFunc += ResultBattleModeBeforeWindowDisplay;
        m_BattleModeFunc += ResultBattleMode2;
        m_BattleModeFunc += ResultWaitBattleMode;
        m_BattleModeFunc += ExitBattleMode;
        m_BattleModeFunc += ContinueBattleMode;
        m_BattleModeFunc += ContinueWaitBattleMode;

        // メニューを非アクティブにしとく。
        SetActiveMenu( false, false );
    }

    // メニュー独自に用意
    protected override void LoadGlobalMenu()
    {
    }

    // Startは画面遷移の完了を示すだけの物。
    public virtual void Start()
    {   
        // BeforeStart runs synchronously; Create then loads everything over several frames while
        // Update stays idle until m_InitCheck is set.
        BeforeStart();
        StartCoroutine( Create() );
    }
    public void OnDestroy()
    {
        PurchaseManager.ItemAdded  -= PurchaseItemAdded;
        PurchaseManager.ItemRemoved -= StorePurchaseCancelled;
        PurchaseManager.StoreFailed -= StorePurchaseFailed;
        PurchaseManager.Stop();
    }

    // 現在の状態のゲット
    public BATTLE_MODE GetBattleMode() { return m_BattleMode; }

    //プレイヤーと敵のロード
    public IEnumerator ReadServer()
    {
        yield return 0;

        // プレイヤーのロード処理
        //ロードのレスポンスからプレイヤーのパラメータ引っ張ってくる
        m_PlayerData = PainSys.g_PlayerData;


        //敵のロード処理
        //敵データ読込
        m_EnemyData = PainSys.g_EnemyData;
        //バトル数を読込
        m_BattleCount = PainSys.g_BattleCount - 1;
        // g_BattleCount is treated as 1-based, e.g. 3 gives m_BattleCount 2, and 0 or less clamps
        // to 0.
        if( m_BattleCount < 0 ) { m_BattleCount = 0; }

        // チュートリアルのシーンの場合
        if( PainSys.g_BattleTutorialEnable )
        {
            // Tutorial battles have no time limit; the setter also hides the UI timer, and setting
            // false restarts a 60-second deadline.
            IsInfiniteTime = true;
        }
        else
        {
            IsInfiniteTime = false;
        }

        //データ読込クラス
        ReadServer rs  =  ScriptableObject.CreateInstance<ReadServer>();
        //受け取ったプレイヤーデータがないなら
        if( m_PlayerData == null )
        {
            //ロードする
            m_PlayerData = rs.readServer();
        }
        //キャラのパス設置
        mCharaPath[ 0 ] = m_PlayerData.useModelPath;
        // Slot 0 is the player's own model; slots 1 to 3 are fixed model names that
        // ChangeSKillIndex uses as skill icon paths.
        mCharaPath[ 1 ] = "ch_woman_b02";
        mCharaPath[ 2 ] = "ch_girl_b02";
        mCharaPath[ 3 ] = "ch_dog_b03";
    	Debug.Log( mCharaPath[ 0 ] );
        Debug.Log( mCharaPath[ 1 ] );
        Debug.Log( mCharaPath[ 2 ] );
        Debug.Log( mCharaPath[ 3 ] );

        //デバッグの時はエディットからデータ渡してね
        if( isDebugMode )
        {
            // プレイヤーの体力を設定
            m_PlayerData.maxLife = initPlayerLife;

            Debug.Log( "Player Max Life: " + m_PlayerData.maxLife );
        }
        // 敵のステータスを登録する
        if( m_EnemyData != null )
        {
            // The battle count comes from the array length, and each entry is placed by its
            // 1-based battleNum, e.g. battleNum 3 lands at index 2; battleNum must lie in
            // 1..Length, and a repeated value overwrites the earlier entry and leaves another slot
            // null.
            m_BattleNum = PainSys.g_EnemyData.Length;

            m_EnemyDatas = new BattleEnemyParameter[ m_BattleNum ];
            for( int i = 0; i < m_EnemyData.Length; i++ )
            {
                m_EnemyDatas[m_EnemyData[i].battleNum - 1] = m_EnemyData[i];
            }
        }
        else
        {
            // Without server data a fixed series of BATTLE_NUM (5) enemies is read through
            // ReadServer, and m_EnemyDatas stays null.
            m_BattleNum = BATTLE_NUM;
            m_EnemyDataTemp = new BattleEnemyParameter[ m_BattleNum ];
            for( int i = 0; i < m_BattleNum; ++i )
            {
                m_EnemyDataTemp[ i ] = rs.readServerEnemy();
            }
        }
    }

    // バトル結果をサーバーに送る
    public IEnumerator ResultSaveServer( bool isNext )
    {
    	Debug.Log("ResultSaveServer");
        // 受け取り用のデータの初期化
        m_BattleResultData = null;
        //勝ち負け数の取得
        int max = m_ResultList.Count;
        //勝ち負けを処理する用（プレイヤー用）
        painBattleResult_SendData sendData = new painBattleResult_SendData();
        sendData.result = new int[max];
        // The connecting indicator stays open until CloseConnecting below, after the response has
        // been read.
        OpenConnecting();

        for( int i=0; i<max; ++i )
        {
            RESULT data = m_ResultList[i];
            // Enum to int: WIN 1, LOSE 2, TIMEOUT 3, the same codes RunBattleMode passes to
            // BattleEvaluation.SetResult.
            sendData.result[i] = (int)data;
            Debug.Log( "Send Result: " + data );
        }
        // 最大コンボ数を入れる(サーバーに送る)
		sendData.maxComboCount = m_MaxComboCount;
        // バトル結果表示
        sendData.battleID = PainSys.g_BattleID;
        sendData.battleKey = PainSys.g_BattleKey;

        //スコア計算の処理を呼んで実体を送る
		sendData.evaluationData = BattleEvaluation.CreateEvaluationSendData();

        m_Requester.SetServerName( PainSys.GetRequestURL() );
        // Waits for the POST to finish; a null decoded response is handled just below.
        yield return StartCoroutine( m_Requester.PostRequest( "battle/Result", sendData, false ) );
        m_BattleResultData = m_Requester.GetData<painBattleResult_GetData>();

        //サーバーから値が取れない場合はダミーデータ
        if( m_BattleResultData == null )
        {
            // A missing response is replaced with a default object whose result is 1, so
            // ResultBattleMode2, which waits for non-null data, can still proceed.
            m_BattleResultData = new painBattleResult_GetData();
            m_BattleResultData.result = 1;

            Debug.Log("Dummy Data");
        }
        // 勝敗の情報を忘れる
        m_ResultList.Clear();
        //評価項目をリセット
		BattleEvaluation.Initialize();

        // コンティニュー用のアイテムをセット
        if( m_BattleResultData != null )
        {
            // The continue item later offered by PreContinue comes from this reply.
            m_ContinueItem = m_BattleResultData.continueItem;
        }
        m_Requester.Clear();
        CloseConnecting();

        //次へ進む場合はタイマーをスタート
        if( isNext )
        {
            // isNext starts the NEXT_WAIT_TIME pause and advances one mode from wherever the
            // caller left it.
            m_WaitTimer = Time.time + NEXT_WAIT_TIME;

            //バトルシーンのフェーズを次へ進める
            m_BattleMode++;
        }
        yield return null;
    }

    // カメラアニメーション作成
    public IEnumerator CreateCameraAnim()
    {
        //カメラのアニメーション取ってきて
        yield return StartCoroutine( CommonResources.yieldLoad( this, "Animations/cameraSuperSkill/Animations", null ) );
    }

    // マップ作成
    public IEnumerator CreateMap( int battleNo )
    {
        string mapName;   //マップの名前

        //マップの設定
        //戦闘のレスポンスから持ってくるバージョン
        if( m_EnemyDatas != null )
        {
            // battleNo is m_BattleCount at both call sites, so the map follows the server's battle
            // order.
            mapName = m_EnemyDatas[ battleNo ].battleMapName;
        }
        //サーバーから何も返ってこなかったバージョン
        else
        {
            // Without server data only two fixed maps exist, chosen by whether this fight is a
            // boss fight.
            mapName = ( m_BossEnable ) ? "m_locker" : "m_plain_02";
        }

        //前のマップとマップ名違うなら
        if( mapName != prevMapName )
        {
            //前のマップ情報削除
            Destroy( m_Map );

            //マップ引っ張ってくる
            yield return StartCoroutine( CommonResources.yieldLoad( this, MAP_PREFAB_PATH + mapName, null ) );
            //当該マップを追加で読み込む
            Application.LoadLevelAdditive( mapName );

            //マップのゲームオブジェクトのアドレスを取ってきて
            m_Map = GameObject.Find( "/" + mapName );
            // The additive load completes later, so the root object is polled every 0.3 seconds
            // until it appears; the first try searches root objects through the leading '/', later
            // tries search by plain name.
            while( m_Map == null )
            {
                yield return new WaitForSeconds( 0.3f );
                m_Map = GameObject.Find( mapName );
            }
            // バトルシーンに親つなげて
            m_Map.transform.parent = transform;

            // Remembered so the next fight on the same map reuses it instead of loading again.
            prevMapName = mapName;
        }
    }

    // プレイヤーの素材を変える
	public void ChangeSKillIndex( int iIndex )
	{
		// Icons are first reset to the three fixed models; the chosen slot then gets the player's
		// model, e.g. iIndex 2 leaves first and third with their fixed models and gives the second
		// the player's own. iIndex 0 only resets, and 4 changes the super skill icon without
		// resetting it.
		m_PlayerData.firstSkill.characterIconPath = mCharaPath[1];
        m_PlayerData.secondSkill.characterIconPath = mCharaPath[2];
        m_PlayerData.thirdSkill.characterIconPath = mCharaPath[3];
        String Path;
		Path = mCharaPath[0];

		switch ( iIndex )
		{
		case 0:
			break;
		case 1:
            m_PlayerData.firstSkill.characterIconPath = Path;
			break;
        case 2:
            m_PlayerData.secondSkill.characterIconPath = Path;
			break;
        case 3:
            m_PlayerData.thirdSkill.characterIconPath = Path;
			break;
		case 4:
            m_PlayerData.superSkill.characterIconPath = Path;
			break;
		}
	}

    // プレイヤー作成
    public IEnumerator CreatePlayer()
    {
        //とりあえずパスがあったら取ってくる
        String visualPart = null;
        if (m_PlayerData.useObjectPath != null && m_PlayerData.useObjectPath.Length > 0)
        { visualPart = m_PlayerData.useObjectPath[0]; }

        //プレイヤーのゲームオブジェクトの実体の作成
        yield return StartCoroutine(BattleCharacterCore.CreateBattleCharacter(
			PLAYER_NAME,
			typeof( BattleCharacterControllerPlayer ),
			m_PlayerData,
			true,
			transform,
			LayerDefine.INDEX_PLAYER,
			LayerDefine.INDEX_PLAYER_PROJECTILE,
            LayerDefine.INDEX_ENEMY_PROJECTILE,
            null,
            m_PlayerData.useVoicePath));

        // バトルキャラクターのスクリプトを取ってくる
        GameObject player = BattleCharacterCore.GetGameObject();
        // The created player is fetched from BattleCharacterCore right after the creation
        // coroutine, before any other character is made.
        m_Player = player.GetComponent<BattleCharacterCore>();
        // バトルキャラクターのコントローラーを取ってくる
        m_PlayerController = player.GetComponent<BattleCharacterControllerPlayer>();

        // プレイヤーのマテリアルを取ってくる
        m_PlayerRenderer = player.GetComponentInChildren<Renderer>();

        // Kept frozen until StartBattleMode, after the opening camera and start wait.
        m_PlayerController.freeze = true;
    }

    // 敵作成
    public IEnumerator CreateEnemy( int no )
    {
        //怒りモードで使う配列
        float[] aRageTimes = new float[ 0 ];
        // Rage data is built as two parallel entries per array: time thresholds, life fractions
        // and the agent to switch to, all handed to SetRageAgent together.
        float[] aRageLifeRates = new float[0];
        //怒りモードの行動パターン
        AgentParameterData[] aRageAgents = new AgentParameterData[ 0 ];
        String visualPart = null;

        GameObject enemy;
        AgentParameterData agent;

        //怒りモードでの配列とか設定
        if( m_EnemyDatas != null )
        {
            Debug.Log( "敵の数:" + m_EnemyDatas.Length);

            //レスポンスからパスを取れるバージョン
            if( m_EnemyDatas[ no ].useObjectPath != null && m_EnemyDatas[ no ].useObjectPath.Length > 0 )
            { visualPart = m_EnemyDatas[ no ].useObjectPath[ 0 ]; }

            //敵の実体を作る
            yield return StartCoroutine( BattleCharacterCore.CreateBattleCharacter
            (
                ENEMY_NAME,
                typeof( BattleCharacterControllerComputer ),
                m_EnemyDatas[ no ],
                false,
                transform,
                LayerDefine.INDEX_ENEMY,
                LayerDefine.INDEX_ENEMY_PROJECTILE,
                LayerDefine.INDEX_PLAYER_PROJECTILE,
                null,
                m_EnemyDatas[ no ].useVoicePath
            ) );
            
            //ゲームオブジェクトの実体を取ってきて
            enemy   = BattleCharacterCore.GetGameObject();

            //敵のAIデータの取ってくる
            agent   = m_EnemyDatas[ no ].enemyAgent;

            //怒りモードの配列にデータ(時刻)を設定しておく
            aRageTimes = new float[]
            {
                m_EnemyDatas[ no ].rageTime1,
                m_EnemyDatas[ no ].rageTime2,
            };

            //怒りモードの体力ゲージの配列にデータを設定しておく
            aRageLifeRates = new float[]
            {
                m_EnemyDatas[ no ].rageLifeRate1 / 100.0f,
                m_EnemyDatas[ no ].rageLifeRate2 / 100.0f,
            };

            //怒りモードの行動パータンの配列にデータを設定しておく
            aRageAgents    = new AgentParameterData[]
            {
                m_EnemyDatas[ no ].rageAgent1,
                m_EnemyDatas[ no ].rageAgent2,
            };
        }
        else
        {
            //敵のモデルを勝ち数から取る
            m_EnemyDataTemp[ no ].useModelPath = mEnemyPath[mWinNum % 4];

            Debug.Log("EnemyModel = " + m_EnemyDataTemp[ no ].useModelPath);
            Debug.Log("EnemyChassis = " + m_EnemyDataTemp[no].useChassisPath);
            //レスポンスからパスを取れるバージョン
            if( m_EnemyDataTemp[ no ].useObjectPath != null && m_EnemyDataTemp[ no ].useObjectPath.Length > 0 )
            { visualPart = m_EnemyDataTemp[ no ].useObjectPath[ 0 ]; }

            yield return StartCoroutine( BattleCharacterCore.CreateBattleCharacter
            (
                ENEMY_NAME,
                typeof( BattleCharacterControllerComputer ),
                m_EnemyDataTemp[no],
                false,
                transform,
                LayerDefine.INDEX_ENEMY,
                LayerDefine.INDEX_ENEMY_PROJECTILE,
                LayerDefine.INDEX_PLAYER_PROJECTILE,
                null,
                m_EnemyDataTemp[ no ].useVoicePath
            ) );
            
            enemy   = BattleCharacterCore.GetGameObject();
            agent   = m_EnemyDataTemp[ no ].enemyAgent;

            aRageTimes = new float[]
            {
                m_EnemyDataTemp[ no ].rageTime1,
                m_EnemyDataTemp[ no ].rageTime2,
            };

            // Percentages become fractions, e.g. a rageLifeRate1 of 40 gives 0.4, the same 0..1
            // scale AttackHit passes to RageCheckLifeRate.
            aRageLifeRates = new float[]
            {
                m_EnemyDataTemp[ no ].rageLifeRate1 / 100.0f,
                m_EnemyDataTemp[ no ].rageLifeRate2 / 100.0f,
            };
            
            aRageAgents    = new AgentParameterData[]
            {
                m_EnemyDataTemp[ no ].rageAgent1,
                m_EnemyDataTemp[no].rageAgent2,
            };
		}
        
        // ゲームオブジェクトから振る舞い取ってきて、データに入れる
        m_Enemys                = new BattleCharacterCore[1];
        // Each call replaces these arrays with new one-element arrays, so index 0 is always the
        // newest enemy; the previous enemy object is destroyed by DeleteEnemy, not here.
        m_Enemys[ 0 ]           = enemy.GetComponent<BattleCharacterCore>();
        m_EnemysController      = new BattleCharacterControllerComputer[ 1 ];
        m_EnemysController[ 0 ] = enemy.GetComponent<BattleCharacterControllerComputer>();
        m_EnemysRenderer        = new Renderer[1];
        m_EnemysRenderer[0]     = enemy.GetComponentInChildren<Renderer>();

        // 敵のAIをセットしてフリーズさせる
        m_EnemysController[ 0 ].InitializeAgent( agent );
        // Enemy AI is set up frozen; StartBattleMode unfreezes it except in the tutorial.
        m_EnemysController[ 0 ].freeze = true;
        m_EnemysController[ 0 ].SetRageAgent( aRageTimes, aRageLifeRates, aRageAgents );
        
        // uiの敵情報に送る
        m_uiBattle.enemy = m_Enemys[ 0 ];
    }

    // 敵削除
    public void DeleteEnemy()
    {
        // Destroys every enemy object and drops the array, so m_Enemys is null until CreateEnemy
        // runs again.
        for( int i=0; i<m_Enemys.Length; ++i )
        {
            Destroy( m_Enemys[ i ].gameObject );
            m_Enemys[ i ] = null;
        }
        m_Enemys = null;
    }
    // プレイヤー削除
    public void DeletePlayer()
    {
        // Called by SetBattle after a loss, right before CreatePlayer builds a new player.
        Destroy( m_Player.gameObject );
        m_Player = null;
    }
	
    // プレイヤーセット
    private void SetPlayer()
    {
        // ゲームオブジェクトをオフオンしてStartとかしなおす
        m_Player.gameObject.SetActive( false );
        // Toggling the object off and on fires its disable and enable callbacks; the target set
        // next needs m_Enemys[0] to exist already.
        m_Player.gameObject.SetActive( true );
        // ターゲットの情報に敵（一つしかない）を入れる
        m_Player.targetEnemy = m_Enemys[ 0 ];
        // プレイヤーのバトルシーンに自分をいれる
        m_Player.battleScene = this;
        // 位置と向きを初期化
        m_Player.transform.position = BattleScene.GetPlayerStartPos();
        m_Player.transform.rotation = Quaternion.identity;

        // フリーズさせる
        m_PlayerController.freeze = true;

        // Clears any tint on the player's materials back to white.
        if( m_PlayerRenderer.materials != null  )
        {
            foreach( var material in m_PlayerRenderer.materials )
            {
                material.color = Color.white;
            }
        }
    }

    // 敵セット
    private void SetEnemy()
    {
        // Needs m_Player already assigned, since every enemy targets it.
        foreach( BattleCharacterCore core in m_Enemys )
        {
            // ゲームオブジェクトをオフオンしてStartとかしなおす
            core.gameObject.SetActive( false );
            core.gameObject.SetActive( true );
            // ターゲットの情報にプレイヤーを入れる
            core.targetEnemy = m_Player;
            // 敵のバトルシーンに自分をいれる
            core.battleScene = this;
        }
        // 位置と向きを初期化
        m_Enemys[ 0 ].transform.position = BattleScene.GetEnemyStartPos();
        // The enemy faces the player by a 180-degree turn about Y.
        m_Enemys[ 0 ].transform.rotation = Quaternion.Euler( new Vector3( 0.0f, 180.0f, 0.0f ) );

        // フリーズさせる
        m_EnemysController[ 0 ].freeze = true;
        ChangeEnemyRenderColor( 0, Color.white );
    }

    // カメラセット
    public void SetCamera()
    {
        Transform loseCameraTransform = null;
        // First call only: caches the Animation on the camera's parent and its starting local
        // pose.
        if ( m_LoseCameraAnimation == null )
		{
            m_LoseCameraAnimation = playerCamera.transform.parent.animation;
			loseCameraTransform = m_LoseCameraAnimation.transform;
			m_ParentCameraInitPosition = loseCameraTransform.localPosition;
			m_ParentCameraInitRotation = loseCameraTransform.localRotation;
		}

		// Every call stops any lose animation and restores that pose, so the previous lose camera
		// motion does not carry into the next opening.
		if(m_LoseCameraAnimation != null){
			if(m_LoseCameraAnimation.isPlaying){
				m_LoseCameraAnimation.Stop();
			}
			loseCameraTransform = m_LoseCameraAnimation.transform;
			loseCameraTransform.localPosition = m_ParentCameraInitPosition;
			loseCameraTransform.localRotation = m_ParentCameraInitRotation;
		}
        // ボスか
        if (m_BossEnable || m_rareEnebale)
        {
            // Boss and rare fights pick the opening from the enemy's model, other fights from the
            // player's model.
            BattleEnemyParameter aBossParam;
            if( m_EnemyDatas != null )
            {
				aBossParam = m_EnemyDatas[ m_BattleCount ];
            }
            else
            {
                aBossParam = m_EnemyDataTemp[ m_BattleCount ];
            }
         
            // モデルのパスからカメラ名を作る
            int index = 0;
            // The clip prefix is the model path up to the first '_' at index 3 or later, e.g.
            // 'ch_woman_b02' gives index 8 and prefix 'cameraBoss_ch_woman'; a path without such
            // an '_' makes Substring throw.
            index = aBossParam.useModelPath.IndexOf("_", 3);

            string cameraAnim = "cameraBoss_" + aBossParam.useModelPath.Substring(0, index);
            List<string> animations = new List<string>();
            foreach (AnimationState state in playerCamera.animation)
            {
                if (state.clip.name.StartsWith(cameraAnim))
                {
                    animations.Add(state.clip.name);
                }
            }

            // 候補からランダムに選ぶ
            int randomIndex = UnityEngine.Random.Range(0, animations.Count);
            // Random.Range with int bounds excludes the upper bound, so it returns 0 for an empty
            // list; the Count test comes first so animations[0] is not read then, and the generic
            // clip plays instead.
            if (animations.Count > 0 && playerCamera.animation[animations[randomIndex]] != null)
            {
                Debug.Log("ボスカメラ : " + animations[randomIndex]);

                // カメラをセットするもとの場所に規定のカメラモーションをセットする。
                playerCamera.animation.Play(animations[randomIndex]);
            }
            else
            {
                Debug.Log("ボスカメラ : cameraBoss");

                // カメラをセットするもとの場所に規定のカメラモーションをセットする。
                playerCamera.animation.Play("cameraBoss");
            }
            //負けカメラの位置を敵の側にセット
            loseCameraTransform.localPosition = BattleScene.GetEnemyStartPos();
            // The lose camera is placed at the enemy's start and turned 180 degrees, so cameraLose
            // later plays from that side.
            loseCameraTransform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
        }
        else
        {
            int index = 0;
            // Same prefix rule with the player's model, e.g. 'ch_dog_b03' gives
            // 'cameraStart_ch_dog'.
            index = m_PlayerData.useModelPath.IndexOf("_", 3);

            string cameraAnim = "cameraStart_" + m_PlayerData.useModelPath.Substring(0, index);
            List<string> animations = new List<string>();
            foreach (AnimationState state in playerCamera.animation)
            {
                if (state.clip.name.StartsWith(cameraAnim))
                {
                    animations.Add(state.clip.name);
                }
            }

            int randomIndex = UnityEngine.Random.Range(0, animations.Count);
            if (animations.Count > 0 && playerCamera.animation[animations[randomIndex]] != null)
            {
                Debug.Log("スタートカメラ : " + animations[randomIndex]);

                // カメラをセットするもとの場所に規定のカメラモーションをセットする。
                playerCamera.animation.Play(animations[randomIndex]);
            }
            else
            {
                Debug.Log("スタートカメラ : cameraBoss");

                // カメラをセットするもとの場所に規定のカメラモーションをセットする。
                playerCamera.animation.Play("cameraStart");
            }
            //負けカメラの位置をプレイヤーの側にセット
            loseCameraTransform.localPosition = BattleScene.GetPlayerStartPos();
        }
        // カメラにターゲットを渡す
        playerCamera.player     = m_Player.transform;
        // Targets are handed over last; both m_Player and m_Enemys[0] must exist by now.
        playerCamera.enemy      = m_Enemys[ 0 ].transform;
	}

    // 音楽セット
    private void SetBGM()
    {
        //戦闘データの取っている場合の音楽
        if (m_EnemyDatas != null)
        {
            // With server data the track changes only when the name differs from the last one;
            // otherwise the last track is loaded and started again.
            if (prevBGM != m_EnemyDatas[m_BattleCount].battleMusicName)
            {
                CommonSys.PlayBGM
                (
                    CommonResources.Load(COMMON_SOUND_PATH + m_EnemyDatas[m_BattleCount].battleMusicName, typeof(AudioClip)) as AudioClip,
                    1.0f, 0.0f, true
                );

                prevBGM = m_EnemyDatas[m_BattleCount].battleMusicName;
            }
            else if ( prevBGM != null )
            {
                CommonSys.PlayBGM
                (
                    CommonResources.Load(COMMON_SOUND_PATH + prevBGM, typeof(AudioClip)) as AudioClip,
                    1.0f, 0.0f, true
                );
            }

        }
        //サーバから敵データが来なかった場合の音楽
        else if( m_EnemyDataTemp != null )
        {
            CommonSys.PlayBGM
            (
                CommonResources.Load(COMMON_SOUND_PATH + m_EnemyDataTemp[m_BattleCount].battleMusicName, typeof(AudioClip)) as AudioClip,
                1.0f, 0.0f, true
            );
        }
        else
        {
            // Default track when neither server nor fallback enemy data exists.
            CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm03", typeof(AudioClip)) as AudioClip, 1.0f, 0.0f, true);
        }
    }

    // 作成シーケンス全体
    public IEnumerator Create()
    {
        //ロード中画面を表示する
        OpenNowLoading( null );
        Debug.Log("Create");
        //BGMを止める
        CommonSys.StopBGM();
		// Per-scene counters restart here; m_BattleCount instead continues from
		// PainSys.g_BattleCount, set in ReadServer.
		mBattleNum = 0;
		mWinNum = 0;
		//プレイヤーと敵のデータの取ってくる
        yield return StartCoroutine( ReadServer() );
        //音楽を変える
        SetBGM();

        // ゲージやラベルの作成
        Transform trans = GetUIActorTransform();
        // The UI is placed under the UI actor's parent and renders with that parent's camera.
        GameObject gmo = CommonUtil.InstantiatePrefub( "Prefabs/Battle/UIBattle", "UIBattle", trans.parent );
        m_uiBattle = gmo.GetComponent<UIBattle>();
        m_uiBattle.uiCamera = trans.parent.camera;

        //ポーズボタンは最初は使えないように設定
        m_uiBattle.pauseButtonEnable = false;

        // カメラ演出を取ってくる
        yield return StartCoroutine( CreateCameraAnim() );

        //レア演出オフ
        m_rareEnebale = false;

        // battleType 3 marks a boss and 2 a rare fight; any other value leaves m_BossEnable
        // unchanged, false on first entry.
        if (m_EnemyDatas != null)
        {
            //ボスモード・レアモードのオンオフ
            if (m_EnemyDatas[m_BattleCount].battleType == 3)
            {
                m_BossEnable = true;
                m_rareEnebale = false;
            }
            else if (m_EnemyDatas[m_BattleCount].battleType == 2)
            {
                m_BossEnable = false;
                m_rareEnebale = true;
            }

        }
        // サーバーが敵を返していない場合は最後のバトルをボスにする
        else if (m_BattleCount >= m_BattleNum - 1)
        {
            // Fallback: the last fight of the series is the boss, e.g. with 5 battles once
            // m_BattleCount reaches 4.
            m_BossEnable = true;
        }

        // マップを作ってあげる
		yield return StartCoroutine( CreateMap( m_BattleCount ) );

        // プレイヤー作ってあげる
        yield return StartCoroutine( CreatePlayer() );
        // 敵作ってあげる
        yield return StartCoroutine( CreateEnemy( mWinNum ) );

        // The player, then the enemy, then the camera are set up; each needs the objects created
        // by the steps above.
        SetPlayer();
        // 敵にセットする
        SetEnemy();
        //カメラの設定
        SetCamera();

        // ゲージやラベルに渡す
        m_uiBattle.player = m_Player;
        m_uiBattle.scene = this;

        // 勝敗履歴をリセット
        m_ResultList.Clear();
        BattleEvaluation.Initialize();
        // リタイアフラッグ
        isRetire = false;

        // 各コントローラへオプションを反映
        ApplyOptionSetting();

        // キャラクターの大きさによってカメラの初期位置調整		
        CharacterTransform aPlayerTransform = m_Player.GetComponentInChildren<CharacterTransform>();
        CharacterTransform aEnemyTransform = m_Enemys[0].GetComponentInChildren<CharacterTransform>();
        if ( aPlayerTransform && aEnemyTransform )
        {
            // Each side uses its own camera scale only when it overrides the setting, else 1; the
            // average scales all camera distances, e.g. 1.5 and 1.0 give 1.25.
            float aPlayerRate = aPlayerTransform.cameraSettingOverride ? aPlayerTransform.CameraScale : 1.0f;
            float aEnemyRate = aEnemyTransform.cameraSettingOverride ? aEnemyTransform.CameraScale : 1.0f;
            float aRate = ( aPlayerRate + aEnemyRate ) * 0.5f;// 平均値をとる

            // These multiply the current values, and this code runs only in Create, once per scene
            // load, not per fight.
            playerCamera.nearOffset *= aRate;
            playerCamera.nearDistance *= aRate;
            playerCamera.farOffset *= aRate;
            playerCamera.farDistance *= aRate;
            playerCamera.nearTargetOffset *= aRate;
            playerCamera.farTargetOffset *= aRate;
        }

        // バトルチュートリアル専用の処理
        if( PainSys.g_BattleTutorialEnable )
        {
        	// The tutorial component gets direct references to both characters and their
        	// controllers.
        	m_tutorialSystem 				= gameObject.AddComponent<PainBattleTutorial>();
            m_tutorialSystem.battleUI       = m_uiBattle;
            m_tutorialSystem.player         = m_Player;
            m_tutorialSystem.playerController = m_PlayerController;
            m_tutorialSystem.enemy          = m_Enemys[0];
            m_tutorialSystem.enemyController  = m_EnemysController[0];
        }

        yield return StartCoroutine( AfterStart() );

        // Update stays inert until this flag, so no mode handler runs on half-built objects.
        m_InitCheck = true;
	}

    // 更新
    public override void Update()
    {
        base.Update();

        // Nothing runs before Create has finished building the scene.
        if( m_InitCheck == false ){ return; }

        // バトルを更新する
        Delegate[] funcs = m_BattleModeFunc.GetInvocationList();
        // Dispatch by index: the invocation list keeps the order of the += lines in Awake, so enum
        // value n calls the nth registered handler; DynamicInvoke goes through reflection once per
        // frame.
        funcs[ (int)GetBattleMode() ].DynamicInvoke ();
    }

    // フィールド初期化
    public void InitBattleMode()
    {
        // 登録された攻撃をすべて破壊する
        if(_attackEntityContainer) {
            // Clears attacks left from the previous round; the getter builds a new container on
            // demand.
            Destroy(_attackEntityContainer);
            _attackEntityContainer = null;
        }
        // timerの初期化
        m_uiBattle.SetTimer( BATTLE_TIME );
        m_uiBattle.timerEnable = !m_IsInfiniteTime;
        // Re-arms the two-step opening skip for this round.
        battleStartSkipReady = false;
        // プレイヤーの状態をリセット
        m_Player.ResetState();

        // 評価項目を加える
		BattleEvaluation.AddEvaluationData();

        // バトルフェードインのアニメーションを呼び出した
        m_BattleFade.animation.Play("FadeIn");

		// Boss and rare fights show their own telop and let the enemy speak; normal fights have
		// the player speak.
		if ( m_BossEnable )
		{
			battleStartTelop = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_bossbattle_start", "Panel_bossbattle_start", transform );
            m_Enemys[0].VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_START);
		}
		else if ( m_rareEnebale )
		{
			battleStartTelop = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_battle_rare", "Panel_battle_rare", transform );
            m_Enemys[0].VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_START);
		}
        else
		{
            m_Player.VoicePlay( PainVoiceList.VOICE_TYPE.BATTLE_START ); 
		}

        // プレイヤーの動き開始を呼び出した
        CharacterAnimator animator = m_Player.GetComponent<CharacterAnimator>();
        animator.ActionBattleStart();

        // UIを表示する
        if( m_uiBattle != null )
        {
            m_uiBattle.Hide( false );
        }

        // 次に進む
        m_BattleMode++;
    }

	/// <summary>
	/// Waits for the opening camera clip from SetCamera to end, or for OpeningSkip to stop it, then
	/// shows the start telop.
	/// </summary>
	public void StartEventBattleMode(){
		if(playerCamera.animation.isPlaying == false) {

            if (m_BossEnable)
            {
                battleStartTelop = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_battle_start", "Panel_battle_start", transform);
            }
            else if (m_rareEnebale)
            {
                battleStartTelop = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_battle_start_rare", "Panel_battle_start_rare", transform);
            }
            else
            {
                battleStartTelop = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_battle_start", "Panel_battle_start", transform);
            }
			// Both are absolute times, and the battle deadline includes the start wait, e.g. at
			// Time.time 100 fighting starts at 100.5 and times out at 160.5.
			m_WaitTimer = Time.time + BATTLE_WAIT;
            m_BattleTimer = Time.time + BATTLE_TIME+BATTLE_WAIT;
            m_BattleMode++;
		}
	}

    // バトル開始
    public void StartBattleMode()
    {
        // バトル開始までのウエイト
        if( m_WaitTimer > Time.time ) { return; }

        if( !PainSys.g_BattleTutorialEnable )
        {
            // ポーズボタンも使えるようにする
            m_uiBattle.pauseButtonEnable = true;
        }
        
        // Playerの行動開始
        m_PlayerController.freeze = false;

        // Both sides lose the invulnerability they get when a round ends.
        m_Player.immortal = false;
        m_Player.ignoreTakeHitPenalty = false;

        // Enemies act only outside the tutorial.
        foreach( BattleCharacterControllerComputer c in m_EnemysController )
        {
            // チュートリアルだけ動かない。
            c.freeze = PainSys.g_BattleTutorialEnable;
        }

        foreach( BattleCharacterCore core in m_Enemys )
        {
            core.immortal = false;
            core.ignoreTakeHitPenalty = false;
            // Each enemy starts the round with zero energy.
            core.currentEnergy = 0.0f;
        }

        // 次に進む
        m_BattleMode++;
    }

    // バトル更新
    public void RunBattleMode()
    {
        //スーパースキル演出中はタイマーを止める
        if( m_IsInfiniteTime==false && isSuperSkillStaging==false )
        {
            //残り時間の更新
            m_uiBattle.SetTimer( m_BattleTimer - Time.time );
        }

        // プレイヤーが死んだ場合
        if( m_Player.currentLife <= 0.0f )
        {
            // On player death the enemies freeze and turn immortal; this check comes before the
            // enemy check, so a round where both reach zero is a loss.
            foreach( BattleCharacterControllerComputer c in m_EnemysController )
            {
                c.freeze = true;
            }
            foreach( BattleCharacterCore core in m_Enemys )
            {
                core.immortal = true;
                core.ignoreTakeHitPenalty = true;
            }

            // m_Result drives CheckBattleMode and ResultBattleMode; m_ResultList keeps the history
            // that ResultSaveServer sends.
            m_Result = RESULT.LOSE;
            m_ResultList.Add( RESULT.LOSE );

            // Remaining seconds at the moment of the loss, from the absolute deadline.
            BattleEvaluation.SetRemainTime( m_BattleTimer - Time.time );
            BattleEvaluation.SetResult( 2 );

            //ポーズボタンつかえなくする
            m_uiBattle.pauseButtonEnable = false;
            //リザルトのステップに移る
            m_BattleMode++;
            // Each outcome advances exactly one mode, to CHECK, and returns, so one result is
            // recorded per round.
            return;
        }

        // 敵が全員やられたかどうか
        bool isEnemyAlive = false;
        // A round is won only when every enemy is at zero life or below.
        foreach( BattleCharacterCore core in m_Enemys )
        {
            if( core.currentLife > 0.0f )
            {
                isEnemyAlive = true;
                break;
            }
        }

        // 敵がやられた場合
        if( !isEnemyAlive )
        {
            //勝ち数を加算
            mWinNum++;
            Debug.Log(mWinNum);

            //プレイヤーの行動停止
            m_PlayerController.freeze = true;
            //
            m_Player.immortal = true;
            m_Player.ignoreTakeHitPenalty = true;
            //
            m_Result = RESULT.WIN;
            m_ResultList.Add( RESULT.WIN );

            BattleEvaluation.SetRemainTime( m_BattleTimer - Time.time );
            BattleEvaluation.SetResult( 1 );

            //ポーズボタンつかえなくする
            m_uiBattle.pauseButtonEnable = false;
            //リザルトのステップに移る
            m_BattleMode++;
            return;
        }

        // 時間切れの場合
        if( m_IsInfiniteTime==false && isSuperSkillStaging==false && m_BattleTimer<Time.time )
        {
            // Timeout freezes both sides; it cannot fire while time is infinite or a super skill
            // is staged, and SuperSkillStagingEnd pushes the deadline back by the staging time.
            m_PlayerController.freeze = true;
            m_Player.immortal = true;
            m_Player.ignoreTakeHitPenalty = true;
            foreach( BattleCharacterControllerComputer c in m_EnemysController )
            {
                c.freeze = true;
            }
            foreach( BattleCharacterCore core in m_Enemys )
            {
                core.immortal = true;
                core.ignoreTakeHitPenalty = true;
            }

            m_Result = RESULT.TIMEOUT;
            m_ResultList.Add( RESULT.TIMEOUT );
            // Nothing remains on timeout, so zero is recorded.
            BattleEvaluation.SetRemainTime( 0.0f );
            BattleEvaluation.SetResult( 3 );

            //ポーズボタンつかえなくする
            m_uiBattle.pauseButtonEnable = false;
            //リザルトのステップに移る
            m_BattleMode++;
            return;
        }

        // バトルの経過時間を取る
        float _BossBattleTime = -1.0f * ( m_BattleTimer - BATTLE_TIME - Time.time );

        // 経過時間で怒りモードに入るかを判定している。
        if( m_EnemysController[ 0 ].RageCheckTime( _BossBattleTime ) && m_Enemys[ 0 ] != null )
        { 
            //怒りモード
            RageModeStaging( m_Enemys[ 0 ] );
        }
    }

    // バトルチェック
    public void CheckBattleMode()
    {
        // Runs for a single frame: it records the round, shows the result panel and always leaves
        // CHECK.
        Debug.Log( "バトル終了: count "+m_BattleCount+" "+m_Result);

        //テロップが残っていたら消去
        if ( battleStartTelop ) 
		{
			Destroy(battleStartTelop);
		}

		// バトル一回終了したので+1
        m_BattleCount++;
		// m_BattleCount indexes map, BGM and camera data and continues from the server count;
		// mBattleNum counts only the fights of this scene.
		mBattleNum++;
        // Timeout counts as a loss both in mLastResult and in the end test below: the series ends
        // when non-wins (mBattleNum - mWinNum) or wins reach 3, e.g. 4 fights with 1 win gives 3
        // non-wins and ends it, while 4 fights with 2 wins goes on.
        Debug.Log(mBattleNum);
        //今回の勝敗を覚えておく（0:勝ち 1:負け）
        mLastResult = ( m_Result == RESULT.LOSE || m_Result == RESULT.TIMEOUT ) ? 1 : 0;
        //リザルトを出すかどうか
		bool aLastBattle = ( ( ( mBattleNum - mWinNum ) >= 3 ) || ( mWinNum >= 3 ) )?true:false;
		
        // ポーズ中ではない場合
        if( !m_IsPaused )
        {
            //負けた時の演出
            if( m_Result == RESULT.LOSE )
            {
                CommonUtil.InstantiatePrefub( "Prefabs/Battle/Panel_lose", "Panel_lose", transform );
            }
            //タイムアップの場合
            else if( m_Result == RESULT.TIMEOUT )
            {
                CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_timeup", "Panel_timeup", transform );
	  		}
	  		// 勝ちの演出
            else if( m_Result == RESULT.WIN )
            {
                CommonUtil.InstantiatePrefub( "Prefabs/Battle/Panel_win", "Panel_win", transform );
            }
            else
            {
                // Reached only when the result is none of WIN, LOSE or TIMEOUT; TogglePause then
                // shows a panel on the next unpause.
                m_IsResultCutinWaiting = true;
            }
		}
		
		// 勝ち又は負け数が３に達したら決着として次に進む。
		if( aLastBattle )
		{
            //バトルの結果のステップに進む
            m_BattleMode = BATTLE_MODE.RESULT;
            // The final round skips WAIT and NEXT; this coroutine moves to the my page scene 5
            // seconds later while the RESULT modes run.
            StartCoroutine( SendPvPResult() );
		}
		else
        {
            // 延長時間を作る
            m_WaitTimer = Time.time + NEXT_WAIT_TIME;
            // 次に進む
            m_BattleMode++;
        }
    }

    //PVPの結果後にマイページへ移る
    public IEnumerator SendPvPResult()
    {
        // Scaled time: while Time.timeScale is 0, as during a pause or cut-in, this wait does not
        // progress.
        yield return new WaitForSeconds( 5.0f );
        //マイページ行ってもらう
        CommonSys.GetSystem().ChangeScene( SCENE_MYPAGE );
    }

    // 戦闘まち
    public void WaitBattleMode()
    {
        // ウエイトタイム中は何もしない
        if( m_WaitTimer > Time.time ) { return; }

        // 延長タイム終わったので、体力の加算
        m_Player.currentLife += m_Player.charm;

        // 終わりのフェードの演出開始
        m_BattleFade.animation.Play( "FadeOut" );
        // 次に進む
        m_BattleMode++;
    }
   
    // 次へ進む
    public void NextBattleMode()
    {
        // フェードが終わらないと行けない
        if( m_BattleFade.animation.isPlaying ) { return; }

        // プレイヤー、エネミーの生成コルーチン呼び出してる
        StartCoroutine( SetBattle() );

        // Next Wait へ進む
        m_BattleMode = BATTLE_MODE.NEXT_WAIT;
    }

    // ネクストのとき
    public void NextWaitBattleMode()
    {
        // 生成はSetBattleで行う
    }

    // 次のバトルの設定
    public IEnumerator SetBattle()
    {
        // ロード中画面を表示する
        OpenNowLoading( null );

        // 負けた側を削除する
        if( mLastResult == 0 )
        {
            // The loser is removed: the enemy after a win (mLastResult 0), the player after a loss
            // or timeout (1); the winner's object is kept for the next fight.
            DeleteEnemy();
        }
        else if( mLastResult == 1 )
        {
            DeletePlayer();
        }

        // Rare is cleared each fight, while m_BossEnable changes only through battleType 3 or 2 or
        // the fallback rule, and otherwise keeps its previous value.
        m_rareEnebale = false;
        if( m_EnemyDatas != null )
        {
            // The next enemy's data is indexed by the win count, matching CreateEnemy(mWinNum)
            // below, e.g. after one win entry 1 is used.
            int aIndex = mWinNum;
            //ボスモード・レアモードのオンオフ
            if( m_EnemyDatas[ aIndex ].battleType == 3 )
            {
                m_BossEnable = true;
                m_rareEnebale = false;
                // Music stops for a boss here; SetBGM later starts the track named in the data.
                CommonSys.StopBGM();
            }
            else if( m_EnemyDatas[ aIndex ].battleType == 2 )
            {
                m_BossEnable = false;
                m_rareEnebale = true;
            }
        }
        else if( m_BattleCount >= m_BattleNum - 1 )
        {
            m_BossEnable = true;
            CommonSys.StopBGM();
        }

        // Frees assets no longer referenced after the loser was destroyed.
        Resources.UnloadUnusedAssets();

        // マップを作る
        yield return StartCoroutine( CreateMap( m_BattleCount ) );

        //勝った場合
        if( mLastResult == 0 )
        {
            yield return StartCoroutine( CreateEnemy( mWinNum ) );
        }
        //負けた場合
        else if( mLastResult == 1 )
        {
            yield return StartCoroutine( CreatePlayer() );
            // A new player controller needs the option settings applied again.
            ApplyOptionSetting();
        }

		// Both sides are reset and re-targeted, the kept winner included, so each points at the
		// other's current object; the mode then returns to INIT for the next round.
		SetEnemy();
        SetPlayer();

        //カメラの設定
        SetCamera();

        //音楽を変える
		SetBGM();

        //HUDにプレイヤーを渡す
        m_uiBattle.player = m_Player;

        // ロード中画面を閉じる
        CloseNowLoading();
        // バトルの初期化モードに戻る。
        m_BattleMode = BATTLE_MODE.INIT;
    }
    //結果
    public void ResultBattleMode()
    {
        //ウエイト中は何もしない
		if( m_WaitTimer > Time.time ) { return; }

        //定位置にプレイヤーとエネミーをセット
        m_Player.transform.position = BattleScene.GetPlayerStartPos();
        m_Player.transform.rotation = Quaternion.identity;
        m_Enemys[ 0 ].transform.position = BattleScene.GetEnemyStartPos();
        
        //負けや時間切れの場合
        if( m_Result == RESULT.LOSE || m_Result == RESULT.TIMEOUT )
        {
            //BGMゲット
            CommonSys.PlayBGM( CommonResources.Load( "Sounds/BGM/bgm11", typeof(AudioClip) ) as AudioClip, 1.0f, 0.0f, false );
			// cameraLose plays on the parent Animation cached in SetCamera, from the side chosen
			// there.
			m_LoseCameraAnimation.Play( "cameraLose" );
            //ウエイトタイム
            m_WaitTimer = Time.time + LOSE_WAIT_TIME;
        }
        //クリア時の場合
        else if( m_Result == RESULT.WIN )
        {
            //BGMゲット
            CommonSys.PlayBGM( CommonResources.Load( "Sounds/BGM/bgm10", typeof(AudioClip) ) as AudioClip, 1.0f, 0.0f, false );
            
			int index = 0;
			// The win camera uses the same prefix rule as SetCamera, e.g. 'ch_girl_b02' gives
			// 'cameraWin_ch_girl'.
			index = m_PlayerData.useModelPath.IndexOf("_", 3);

			// 勝った時に流れるカメラの動き
			string cameraAnim = "cameraWin_" + m_PlayerData.useModelPath.Substring(0, index);
			List<string> animations = new List<string>();
			foreach (AnimationState state in playerCamera.animation)
			{
				if (state.clip.name.StartsWith(cameraAnim))
				{
					animations.Add(state.clip.name);
				}
			}
            
			// Same empty-list guard as in SetCamera: with no match, cameraWin is played.
			int randomIndex = UnityEngine.Random.Range(0, animations.Count);
			if (animations.Count > 0 && playerCamera.animation[animations[randomIndex]] != null)
			{
				Debug.Log("勝ちカメラ : " + animations[randomIndex]);

				// カメラをセットするもとの場所に規定のカメラモーションをセットする。
				playerCamera.animation.Play(animations[randomIndex]);
			}
			else
			{
				Debug.Log("勝ちカメラ : cameraBoss");

				// カメラをセットするもとの場所に規定のカメラモーションをセットする。
				playerCamera.animation.Play("cameraWin");
			}

            // Wait before the result window: 4 seconds after a win, 3 after a loss.
            m_WaitTimer = Time.time + WIN_WAIT_TIME;

            //アニメーション取ってきて
            CharacterAnimator animator = m_Player.GetComponent<CharacterAnimator>();
            //アニメーションを再生
            animator.ActionWin();
            //声も出して
            m_Player.VoicePlay( PainVoiceList.VOICE_TYPE.BATTLE_WIN );

            //クリア時のカメラの位置を与えてる
            cameraRoot.localPosition = BattleScene.GetPlayerStartPos();
            cameraRoot.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f ));
        }
        else
        {
			// Any other result is handled like a loss.
			CommonSys.PlayBGM( CommonResources.Load( "Sounds/BGM/bgm11", typeof(AudioClip) ) as AudioClip, 1.0f, 0.0f, false );
			m_LoseCameraAnimation.Play( "cameraLose" );
            m_WaitTimer = Time.time + LOSE_WAIT_TIME;
        }

        if ( m_uiBattle != null )
        {
            // The battle UI is hidden during the result camera; InitBattleMode shows it again when
            // a round restarts.
            m_uiBattle.Hide( true );
        }

        //結果モードに進む
        m_BattleMode++;
    }

    // 戦闘の結果モードへ進んで良いかの判断
    public void ResultBattleModeBeforeWindowDisplay()
    {
        // 勝敗が決まる演出がまだ進み中の間は次に進まない判定
        if( m_WaitTimer > Time.time ) { return; }

        //結果モードに進む
        m_BattleMode++;
    }

    // 結果画面を出す
    public void ResultBattleMode2()
    {
        // Polled each frame: in the tutorial it waits for the tutorial to finish, and in every
        // case it waits for the server result, which only ResultSaveServer sets.
        if( PainSys.g_BattleTutorialEnable && m_tutorialSystem.tutorialFinished == false ) { return; }
        if( m_BattleResultData == null ) { return; }

        // 結果表示新規
        CreateResultWindow();

        //結果を出す場合は次に進む
        m_BattleMode++;
    }

    // リザルトの待機
    public void ResultWaitBattleMode()
    {
    }

    //リザルト後
    public void ExitBattleMode() { }

    // ゲームオーバの処理
    public void ContinueBattleMode()
    {
        // フェードが終わらないと進まない
        if( m_BattleFade.animation.isPlaying ) { return; }

        // 次に進む
        m_BattleMode = BATTLE_MODE.CONTINUE_WAIT;
    }

    // コンティニューの実行
    public void ContinueWaitBattleMode()
    {
        // isAction keeps BattleContinue from starting again on the following frames;
        // BattleContinue clears it when done.
        if( !isAction )
        {
            isAction = true;
            StartCoroutine( BattleContinue() );
        }

        return;
    }


    public void CreateTutorialWindow( string text )
    {
        Transform trans = GetUIActorTransform();
        // The tips window is created once and reused; its click goes to the tutorial system, which
        // must exist.
        if ( m_TutorialWindow == null )
        {
            GameObject gmo = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_tutorial", "Panel_tutorial", trans);
            m_TutorialWindow = gmo.GetComponent<PainTipsWindow>();
        }
        else
        {
            m_TutorialWindow.gameObject.SetActive(true);
        }

        m_TutorialWindow.SetData( text, null, true, m_tutorialSystem.OnTipsWindowClick );
        m_TutorialWindow.Open();
    }

    // 勝ち表示
    public void CreateResultWindow()
    {
        Transform trans = GetUIActorTransform();

        // Three outcomes: a win opens the reusable result panel, a retire leaves for my page, and
        // any other end offers a continue once, guarded by isAction.
        if( m_Result == RESULT.WIN )
        {
            if( m_BattleResult == null )
            {
                GameObject gmo = CommonUtil.InstantiatePrefub( "Prefabs/Battle/Panel_btl_result", "Panel_btl_result", trans );
                if( gmo != null )
                {
                    m_BattleResult = gmo.GetComponent<PainBattleResult>();
                }
            }
            else
            {
                m_BattleResult.gameObject.SetActive( true );
            }

            m_BattleResult.SetData( m_BattleResultData, OnClickResultWindow );
            m_BattleResult.Open();
        }
        // リタイアの場合
        else if( isRetire )
        {
            CommonSys.GetSystem().ChangeScene( PainSys.SCENE_MYPAGE, null, true );
            // Together with the increment in ResultBattleMode2 this moves two steps, from
            // RESULT_WAIT to EXIT.
            m_BattleMode++;
        }
        // コンティニューメッセージを表示
        else if( !isAction )
        {
            isAction = true;
            // PreContinue clears isAction once its window is built, so the flag only blocks
            // re-entry while building.
            PreContinue();
        }
    }

    // 結果画面を閉じる時
    public bool OnClickResultWindow()
    {
        // A non-empty advfile sends the player to an adventure scene first, returning to the event
        // scene or stage select, and resets BattleAreaMode.
        if( m_BattleResultData!=null && m_BattleResultData.advfile != null && m_BattleResultData.advfile != string.Empty )
        {
            // AdvMyPageから来た場合
            if( PainSys.g_EventID != 0 )
            {
                ChangeSceneAdv( COMMON_ADV_PATH + m_BattleResultData.advfile, PainSys.GetUserName(), PainSys.g_EventScene, true );
            }
            else
            {
                ChangeSceneAdv( COMMON_ADV_PATH + m_BattleResultData.advfile, PainSys.GetUserName(), SCENE_STAGE_SELECT, true );
            }
            BattleAreaMode = 0;
        }
        else
        {
            // クリアの時
            if( m_BattleResultData.clearType == 2 ) 
            {
                // Clear type 2 also resets BattleAreaMode.
                BattleAreaMode = 0;
            }

            // AdvMyPageから来た場合
            if( PainSys.g_EventID != 0 )
            {
                CommonSys.GetSystem().ChangeScene( PainSys.g_EventScene, null, true );
            }
            else
            {
                CommonSys.GetSystem().ChangeScene( SCENE_STAGE_SELECT, null, true );
            }
        }

        // Moves from RESULT_WAIT2 to EXIT once the scene change is requested; true is returned to
        // the window's click handler.
        m_BattleMode++;
        return true;
    }

    /* Continue 新規 */
    void PreContinue()
    {
        Transform trans = GetUIActorTransform();

        // Without a continue item the message stays empty.
        string message = string.Empty;
        if( m_ContinueItem != null )
        {
            // Message fields: item name, price (shown as 1 when zero or below) and owned count.
            message = CommonUtil.StrFormat( PainSys.GetText( SCENE_BATTLE_MAIN, 140120 ), new string []{ m_ContinueItem.name, m_ContinueItem.price > 0 ? m_ContinueItem.price.ToString() : "1", m_ContinueItem.num.ToString() } );
        }

        m_ContinueWindow = CommonUtil.CreateCommonWindow( m_ContinueWindow, trans.parent, message, CommonWindow.BTN_TYPE.TWO, OnClickContinue );
        m_ContinueWindow.ScalingBackGround(new Vector3(1000f, 2000f));

        isAction = false;
    }

    bool OnClickContinue( GameObject gmo, int no )
    {
        m_ContinueWindow.Close( false );

        // Button 1 tries to continue, button 2 leaves the battle; any other value only closes the
        // window.
        if( no == 1 )
        {
            int tmp = 0;

            // マナストーンが足りるかの確認
            if( m_ContinueItem != null )
            {
                // This count is passed on, though CheckContinue replaces it with the item's count
                // after restoring purchases.
                tmp = m_ContinueItem.num;
            }

            StartCoroutine( CheckContinue( tmp ) );
        }
        // Go Back
        else if( no == 2 )
        {
            // AdvMyPageから来た場合
            if( PainSys.g_EventID != 0 )
            {
                CommonSys.GetSystem().ChangeScene( PainSys.g_EventScene, null, true );
            }
            else
            {
                CommonSys.GetSystem().ChangeScene( SCENE_STAGE_SELECT, null, true );
            }

            m_BattleMode++;
        }

        return true;
    }

    IEnumerator CheckContinue( int num )
    {
        bool result = false;
        // Kept only for the log that shows the ID change.
        ulong old_battleId = PainSys.g_BattleID;

        // Input is locked and the connecting indicator shown until the checks below end; on a
        // failed continue request the scene changes instead.
        LockButton();
        OpenConnecting();

        // リストア
        m_isPurchaseLoadCheck = false;
        // Product IDs saved as pending in the restore table are the ones queried from the store.
        List<string> listCheck = new List<string>();
        foreach( KeyValuePair<string, string> pair in SaveDataAccessor<SDPurchase>.Data.restore )
        {
            listCheck.Add(pair.Key);
        }
        PurchaseManager.LoadProductListAndroid( ConsumeSuccessful, ConsumeFailed, listCheck.ToArray() );
        // Either ConsumeSuccessful or ConsumeFailed sets the flag; on failure the pending list is
        // empty and no restore runs.
        while( !this.m_isPurchaseLoadCheck )
        {
            yield return null;
        }

        foreach( GooglePurchase gp in m_GooglePurchase )
        {
            // Each pending purchase is verified by the server one at a time; Restore adds accepted
            // ones to removeList.
            yield return StartCoroutine( Restore(gp.productId, PurchaseUtil.GetOrderId(gp), gp.originalJson, gp.signature) );
        }

        // 反映済みのものを消費する
        this.m_isCallConsumeProductCheck = false;
        if( removeList != null)
        {
            // Consumes every accepted product in one call and waits for its callback.
            PurchaseManager.CallConsumeProduct( PurchaseCallConsumeProduct, removeList.ToArray() );
            while( !this.m_isCallConsumeProductCheck )
            {
                yield return null;
            }
        }

        // Accepted IDs are dropped from the saved restore table.
        if(m_isPurchaseLoadCheck && m_isCallConsumeProductCheck)
        {
            foreach(string key in removeList)
            {   
                if(SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(key)) 
                {
                    SaveDataAccessor<SDPurchase>.Data.restore.Remove(key);
                }
            }
        }

        // The parameter is replaced with the current owned count of the continue item, 0 when
        // there is none.
        num = 0;
        if( m_ContinueItem != null )
        {
            num = m_ContinueItem.num;

            // The product list is loaded until an answer reports the product as purchasable;
            // PurchaseLoadProductListResponse sets both flags.
            if( !isProductEnabled )
            {
                isProductCheck = false;
                string [] tmp = new string [] { m_ContinueItem.productID };
                PurchaseManager.LoadProductList( PurchaseLoadProductListResponse, tmp );
            }
        }
        else
        {
            isProductCheck = true;
        }
        while( !isProductCheck )
        {
            yield return null;
        }

        // With at least one item the server is asked to continue; a success returns a new battle
        // ID and key that replace the globals.
        if( num > 0 )
        {
            m_Requester.SetServerName( GetRequestURL() );
            painBattleContinue_SendData sendData = new painBattleContinue_SendData();
            sendData.battleID = PainSys.g_BattleID;
            sendData.battleKey = PainSys.g_BattleKey;

            yield return StartCoroutine( m_Requester.PostRequest( "battle/Continue", sendData ) );
            painBattleContinue_GetData data = m_Requester.GetData<painBattleContinue_GetData>();
            // A failed continue changes scene and then keeps yielding forever, so nothing after
            // this runs and the button lock and connecting indicator stay as they are.
            if( data == null || data.rslt != 1 )
            {
                bool  loop = true;
				yield return 1;
                
                // AdvMyPageから来た場合
                if(PainSys.g_EventID != 0) {
                    CommonSys.GetSystem().ChangeScene(PainSys.g_EventScene);
                }
                else {
                    CommonSys.GetSystem().ChangeScene(SCENE_STAGE_SELECT);
                }
                // タイミングによって表示されないことがまだあるので、無限ループに入れておく
				while ( loop )
				{
					yield return 0;
				}
            }
            else
            {
                result = true;
                PainSys.g_BattleID = data.battleID;
                PainSys.g_BattleKey = data.battleKey;
            }

            m_Requester.Clear();
        }

        CloseConnecting();
        UnlockButton();

        Transform trans = GetUIActorTransform();

        // On success the fade out starts and CONTINUE waits for it; otherwise the player is
        // offered a purchase, or told the item cannot be bought.
        if( result )
        {
            Debug.Log( string.Format( "BattleID: {0:D}→{1:D}", old_battleId, PainSys.g_BattleID ) );
            Debug.Log( "BattleKey updated" );

            // 終わりのフェードの演出開始
            m_BattleFade.animation.Play( "FadeOut" );
            // contiunue
            m_BattleMode = BATTLE_MODE.CONTINUE;
        }
        else
        {
            string message = string.Empty;
            if( isProductEnabled )
            {
                message = CommonUtil.StrFormat( PainSys.GetText( SCENE_BATTLE_MAIN, 140130 ), new string[] { m_ContinueItem.name } );
                m_ConfirmationWindow = CommonUtil.CreateCommonWindow( m_ConfirmationWindow, trans.parent, message, CommonWindow.BTN_TYPE.TWO, OnClickBuyConfirmation );
            }
            else
            {
                message = CommonUtil.StrFormat( PainSys.GetText( SCENE_BATTLE_MAIN, 140140 ), new string[] { m_ContinueItem.name } );
                m_NonBuyWindow = CommonUtil.CreateCommonWindow( m_NonBuyWindow, trans.parent, message, CommonWindow.BTN_TYPE.TWO, OnClickProductNG );
                // Relabels the two buttons of the cannot-buy window.
                m_NonBuyWindow.ChangeButtonLabel( PainSys.GetText( SCENE_BATTLE_MAIN, 140650 ), PainSys.GetText( SCENE_BATTLE_MAIN, 140660 ) );
            }

            // Only the confirmation window gets the enlarged background, and only once it exists.
            if( m_ConfirmationWindow != null )
            {
                m_ConfirmationWindow.ScalingBackGround( new Vector3( 1000, 2000 ) );
            }
        }

        yield return null;
    }

    bool OnClickBuyConfirmation( GameObject gmo, int no )
    {
        m_ConfirmationWindow.Close( false );

        if( no == 1 )
        {
            LockButton();
            OpenConnecting();

            // The product ID is written to the restore table and saved before Buy, so
            // CheckContinue can verify and consume it later if it stays unprocessed.
            if( !SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey( m_ContinueItem.productID ) )
            {
                SaveDataAccessor<SDPurchase>.Data.restore.Add( m_ContinueItem.productID, "1" );
            }
            SaveDataAccessor<SDPurchase>.Save();

            string productId = m_ContinueItem.productID;
            // The outcome arrives through the static PurchaseManager events hooked in Awake:
            // PurchaseItemAdded, StorePurchaseCancelled or StorePurchaseFailed.
            PurchaseManager.Buy( productId );
        }
        else if( no == 2 )
        {
            // Declining reopens the continue prompt.
            m_ContinueWindow.Open();
        }

        return true;
    }

    // コンティニューのプロダクトが購入できない時
    bool OnClickProductNG( GameObject gmo, int no )
    {
        // Button 1 returns to the continue prompt only when no action is running; every other case
        // leaves the battle.
        if( no == 1 && !isAction )
        {
            m_NonBuyWindow.Close( false );

            isAction = true;
            PreContinue();
        }
        else
        {
            // AdvMyPageから来た場合
            if( PainSys.g_EventID != 0 )
            {
                CommonSys.GetSystem().ChangeScene( PainSys.g_EventScene, null, true );
            }
            else
            {
                CommonSys.GetSystem().ChangeScene( SCENE_STAGE_SELECT, null, true );
            }
            m_BattleMode ++;
        }

        return true;
    }
    /// <summary>
    /// Answer to the LoadProductList request in CheckContinue; flag tells whether the product can
    /// be bought.
    /// </summary>
    private void PurchaseLoadProductListResponse(bool flag)
    {
        Debug.Log("PurchaseLoadProductListResponse: " + flag);
        this.isProductCheck = true;
        this.isProductEnabled = flag;
    }

    //ConsumeSuccessful delegate method
    private void ConsumeSuccessful(List<GooglePurchase> googlePurchase)
    {
        Debug.Log("ConsumeSuccessful: ");
        // Pending purchases reported by the store; CheckContinue passes each to Restore.
        this.m_GooglePurchase = googlePurchase;
        this.m_isPurchaseLoadCheck = true;
    }

    //ConsumeFailed delegate method
    private void ConsumeFailed(bool ret)
    {
        Debug.Log("ConsumeFailed: ");
        // Failure is treated as nothing pending, and the wait in CheckContinue still ends.
        this.m_GooglePurchase = new List<GooglePurchase>();
        this.m_isPurchaseLoadCheck = true;
    }

    private void PurchaseCallConsumeProduct(bool flag)
    {
        Debug.Log("PurchaseCallConsumeProduct: " + flag);
        // Ends the consume wait whether or not it succeeded.
        this.m_isCallConsumeProductCheck = true;
    }

    /* 未処理の購入をサーバーで検証する */
    protected IEnumerator Restore( string productId, string orderId, string receipt, string signature )
    {
        m_Requester.SetServerName( GetRequestURL() );
        shopBuyStoneRequest sendData = new shopBuyStoneRequest();

        sendData.productId = productId;
        sendData.orderId = orderId;
        sendData.receipt = receipt;
        // The signature is sent only when present.
        if( signature != null )
        {
            sendData.signature = signature;
        }

        yield return StartCoroutine( m_Requester.PostRequest( "payment/VerifyReceipt", sendData ) );
        shopBuyStoneResponse rcvData = m_Requester.GetData<shopBuyStoneResponse>();
        if( rcvData != null )
        {
            // Either of these two result codes counts as accepted: the product is queued for
            // consume and its pending transaction finished.
            if( rcvData.rslt == 1 || rcvData.rslt == 112006 )
            {
                removeList.Add( productId );
                PurchaseManager.FinishPendingTransaction( orderId );
            }
        }

        m_Requester.Clear();
    }


    //ItemAdded delegate method
    private void PurchaseItemAdded(string productId, string orderId, string receipt, string signature)
    {
        Debug.Log("PurchaseItemAdded");

        SaveDataAccessor<SDPurchase>.Save();

        // A notice arriving while another action is running does not start verification.
        if( !isAction )
        {
            isAction = true;
            StartCoroutine( BuyContinueItem(productId, orderId, receipt, signature) );
        }
    }

    //ItemRemoved delegate method
    private void StorePurchaseCancelled(string productId)
    {
        Debug.Log("StorePurchaseCancelled");

        // Cancellation only releases the lock and indicator set in OnClickBuyConfirmation.
        CloseConnecting();
        UnlockButton();
    }

    //StoreFailed delegate method
    private void StorePurchaseFailed(string productId, string error)
    {
        Debug.Log("StorePurchaseFailed");

        CloseConnecting();
        UnlockButton();

        Transform trans = GetUIActorTransform();

        // アイテムの購入に失敗しました。
        string message = PainSys.GetText( SCENE_BATTLE_MAIN, 140640 );
        // The error dialog's button leads back to the continue prompt through
        // OnClickDialogueButton.
        m_BuyResultWindow = CommonUtil.CreateCommonWindow( m_BuyResultWindow, trans.parent, message, CommonWindow.BTN_TYPE.ONE, OnClickDialogueButton );
    }

    IEnumerator BuyContinueItem( string productId, string orderId, string receipt, string signature )
    {
        Transform trans = GetUIActorTransform();

        m_Requester.SetServerName( GetRequestURL() );
        shopBuyStoneRequest sendData = new shopBuyStoneRequest();

        sendData.productId = productId;
        sendData.orderId = orderId;
        sendData.receipt = receipt;
        sendData.signature = signature;
        yield return StartCoroutine( m_Requester.PostRequest( "payment/VerifyReceipt", sendData ) );
        shopBuyStoneResponse rcvData = m_Requester.GetData<shopBuyStoneResponse>();

        bool result = false;

        // Only result code 1 counts here, while Restore also accepts a second code.
        if( rcvData != null && rcvData.rslt == 1 )
        {
            result = true;

            // ●●が購入されました。/前回消費量：●●/現在の消費量：●●
            string windowText = CommonUtil.StrFormat( PainSys.GetText( SCENE_BATTLE_MAIN, 140150 ), new string[] { rcvData.buyProduct.name.ToString(), rcvData.manastonesBefore.ToString(), rcvData.manastonesAfter.ToString() } );
            m_BuyResultWindow = CommonUtil.CreateCommonWindow( m_BuyResultWindow, trans.parent, windowText, CommonWindow.BTN_TYPE.ONE, OnClickDialogueButton );

            // 所持数を更新
            if( m_ContinueItem != null )
            {
                // The owned count becomes the server's after-purchase value, so the refreshed
                // prompt shows it.
                m_ContinueItem.num = rcvData.manastonesAfter;
            }
        }

        m_Requester.Clear();

        CloseConnecting();
        UnlockButton();

        // A verified purchase is removed from the restore table and saved; if verification fails
        // the entry stays for CheckContinue to retry.
        if( result )
        {
            // すでに反映済みの場合、キー削除
            if( SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey( productId ) )
            {
                SaveDataAccessor<SDPurchase>.Data.restore.Remove( productId );
            }
            SaveDataAccessor<SDPurchase>.Save();
        }

        // Allows the next store notice or continue action.
        isAction = false;
        yield return null;
    }


    bool OnClickDialogueButton( GameObject obj, int no )
    {
        m_BuyResultWindow.Close( false );

        // コンティニューウィンドウの文言を更新して開き直す
        if (m_ContinueItem != null)
        {
            // The text is rebuilt with the updated owned count before the continue prompt reopens.
            string message = CommonUtil.StrFormat(PainSys.GetText(SCENE_BATTLE_MAIN, 140120), new string[] { m_ContinueItem.name, m_ContinueItem.price > 0 ? m_ContinueItem.price.ToString() : "1", m_ContinueItem.num.ToString() });
            m_ContinueWindow.ChangeText(message);
        }
        m_ContinueWindow.Open();

        return true;
    }

    IEnumerator BattleContinue()
    {
        // 
        CharacterAnimator animator = m_Player.GetComponent<CharacterAnimator>();
        animator.ActionContinue();

        // Scaled wait, so it stops while Time.timeScale is 0.
        yield return new WaitForSeconds( CONTINUE_WAIT_TIME );

        // Revives the player at full life, then resets both sides, the camera and the music as at
        // a round start.
        m_Player.currentLife = m_Player.maxLife;
        m_Player.ResetState();
        SetPlayer();
        SetEnemy();
        SetCamera();
		SetBGM();

        // Back to INIT for a new round; the round count and series score are left unchanged.
        m_BattleMode = BATTLE_MODE.INIT;
        isAction = false;

        yield return null;
    }
    // カットインが始まるタイミングで呼ばれます。
    public override void DisplayCutin( Texture useTexture, BattleCharacterCore skillUser )
    {
        // Freezes scaled time, which also freezes Time.time, so every deadline based on it stops
        // during the cut-in.
        Time.timeScale = 0.0f;
    }

    // カットインが終わるタイミングで呼ばれます。
    public override void FinishCutin()
    {
        // Restores normal speed whatever the scale was before the cut-in.
        Time.timeScale = 1.0f;
    }

    // ポーズ切り替えのハンドラ
    public override void TogglePause( bool paused )
    {
        if( paused )
        {
            // The current scale is saved so unpausing restores it, e.g. 0 if the pause came during
            // a cut-in.
            m_TimeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0.0f;
        }
        else
        {
            Time.timeScale = m_TimeScaleBeforePause;

            // 演出中にポーズがかされた時で、タイムアウトした時の対処
            if( m_IsResultCutinWaiting )
            {
                if( m_Result == RESULT.LOSE )
                {
                    CommonUtil.InstantiatePrefub( "Prefabs/Battle/Panel_lose", "Panel_lose", transform );
                }
                else if( m_Result == RESULT.TIMEOUT )
                {
                    CommonUtil.InstantiatePrefub( "Prefabs/Battle/Panel_timeup", "Panel_timeup", transform );
                }
                else
                {
                    CommonUtil.InstantiatePrefub( "Prefabs/Battle/Panel_win", "Panel_win", transform );
                }

                m_IsResultCutinWaiting = false;
            }
        }

        m_IsPaused = paused;
        // UI screen shake is off while paused.
        m_uiBattle.shakeEnable = !paused;
    }

    // UIからの操作に反映
    public override void ApplyOptionSetting()
    {
        PainSys.OPTION aOption = PainSys.GetOption();
        if( m_PlayerController )
        {
            // The auto option sets both the player's automatedFire and the UI's isAutoPlayMode.
            m_PlayerController.automatedFire = aOption.IsAuto();
            m_PlayerController.flickSensitivity = aOption.flickSensitivity;
        }
        if( m_uiBattle )
        {
            m_uiBattle.isAutoPlayMode = aOption.IsAuto();
        }
    }


    // #######  バトルの流れの制御  ############
    public override void SuperSkillStaging( AnimationClip useClip, BattleCharacterCore skillUser )
    {
        if( useClip == null || skillUser == null ) { return; }    // アニメーションクリップが無かったら演出できない

        if( skillUser == m_Player )
        {//プレイヤーの場合
            // Marks which side invoked the skill and which side waits; SuperSkillStagingEnd resets
            // both to NONE.
            m_PlayerController.superSkillStagingState = SUPERSKILL_STAGING_STATE.INVOKER;
            m_EnemysController[ 0 ].superSkillStagingState = SUPERSKILL_STAGING_STATE.OTHER;
        }
        else
        {//敵の場合
            m_PlayerController.superSkillStagingState = SUPERSKILL_STAGING_STATE.OTHER;
            m_EnemysController[ 0 ].superSkillStagingState = SUPERSKILL_STAGING_STATE.INVOKER;
        }

        // スーパースキルの演出中にする
        isSuperSkillStaging = true;
        // The start time is kept so the battle deadline can be extended by the staging length.
        superSkillInvokeTime = Time.time;

        {
            // The skill's clip is added under a fixed name and played on the camera, now a child
            // of the user, so the motion is relative to that character.
            playerCamera.animation.AddClip( useClip, "cameraSuperSkill" );               // プレイヤーのカメラのアニメーション追加
            playerCamera.transform.parent = skillUser.transform;   // 発動者にカメラを付ける
            playerCamera.animation.Play( "cameraSuperSkill" );           // カメラのアニメーションを再生
            if (_attackEntityContainer)
            {
                // Attacks in flight are destroyed when the skill starts.
                Destroy(_attackEntityContainer);
                _attackEntityContainer = null;
            }
		}
    }

    public override void SuperSkillStagingEnd()
	{
        if (isSuperSkillStaging)
        {
            // The deadline moves by the staging time, e.g. a staging from 30 to 34 adds 4 seconds,
            // so the countdown resumes where it stopped.
            m_BattleTimer += Time.time - superSkillInvokeTime;
		    m_PlayerController.superSkillStagingState = SUPERSKILL_STAGING_STATE.NONE;
		    m_EnemysController[ 0 ].superSkillStagingState = SUPERSKILL_STAGING_STATE.NONE;
		    isSuperSkillStaging = false;

        }
        // The camera returns under cameraRoot and stops even when no staging was active.
        playerCamera.transform.parent = cameraRoot;
        playerCamera.animation.Stop();
    }
    // 攻撃が当たった
    public override void AttackHit( BattleCharacterCore aggressor, BattleCharacterCore victim )
    {
        m_uiBattle.AttackHit( aggressor, victim );

        int aComboCount = m_uiBattle.GetComboCount();
        // Highest combo seen in this scene; ResultSaveServer sends it.
        if( aComboCount > m_MaxComboCount ) { m_MaxComboCount = aComboCount; }

        if ( !victim.isPlayerCharacter )
		{
			// Life fraction of the hit enemy, clamped to 0..1; the max with 1 keeps a zero maxLife
			// from dividing by zero, e.g. 300 of 1200 gives 0.25.
			float aTargetRate = Mathf.Clamp( victim.currentLife / Mathf.Max( victim.maxLife, 1.0f ), 0.0f, 1.0f );
			if ( m_EnemysController[ 0 ].RageCheckLifeRate( aTargetRate ) )
			{
				RageModeStaging( victim );
			}
            Debug.Log("RageCheckLifeRate : " + aTargetRate);
		}
    }

    // 見切った
    public override void JustEvade( BattleCharacterCore sender )
    {
        // プレイヤー
        if( sender == m_Player )
        {
            /* 表示開始 */
            m_uiBattle.JustEvade();

            m_JustMaterialPlayerEnable = true;
        
            // Voice
            m_Player.VoicePlay( PainVoiceList.VOICE_TYPE.BATTLE_AVOID );
        }
        // 敵
        else
        {
            m_JustMaterialEnemyEnable = true;

            m_Enemys[0].VoicePlay( PainVoiceList.VOICE_TYPE.BATTLE_AVOID );
        }
    }

    // Shake :: キャラクターが揺れたのをUIカメラに伝達
    public override void Shake( BattleCharacterCore sender )
    {
        // プレイヤー
        if( sender == m_Player )
        {
            /* 表示開始 */
            m_uiBattle.Shake();
        }
    }

    // カメラの開幕を飛ばす
    public override void OpeningSkip()
    {
    	// The first call only arms the skip; a later call during STARTEVENT removes the telop and
    	// stops the opening, so StartEventBattleMode proceeds on its next run.
    	if ( battleStartSkipReady )
        {
        	if ( m_BattleMode == BATTLE_MODE.STARTEVENT )
        	{
				if ( battleStartTelop )
				{
					Destroy( battleStartTelop );
				}
				m_Player.characterAnimator.OpeningSkip();
				playerCamera.animation.Stop ();
        	}
        }
        else
        {
        	battleStartSkipReady = true;
        }
    }

    // リタイア
    public override bool Retire()
    {
        // Works only while fighting: records a loss as a knockout does, freezes both sides, and
        // sets isRetire, which CreateResultWindow checks.
        if( m_BattleMode == BATTLE_MODE.RUN )
        {
			if ( battleStartTelop )
			{
				Destroy( battleStartTelop );
			}

            // プレイヤーと敵の挙動を停止する
            m_PlayerController.freeze = true;
            m_Player.immortal = true;
            m_Player.ignoreTakeHitPenalty = true;
            foreach( BattleCharacterControllerComputer c in m_EnemysController )
            {
                c.freeze = true;
            }
            foreach( BattleCharacterCore core in m_Enemys )
            {
                core.immortal = true;
                core.ignoreTakeHitPenalty = true;
            }

            // 評価項目をセット
            m_Result = RESULT.LOSE;
            m_ResultList.Add( RESULT.LOSE );
            BattleEvaluation.SetRemainTime( m_BattleTimer - Time.time );
            BattleEvaluation.SetResult( 2 );

            // リタイアのフラッグを立てて
            isRetire = true;

            // 結果のステップへ進ませる
            m_BattleMode++;
        }
        // Returns true in every case, even outside RUN.
        return true;
    }

    private void ChangeEnemyRenderColor( int index, Color color )
    {
        // Does nothing when the renderer array, the entry or its materials are missing.
        if( m_EnemysRenderer != null && m_EnemysRenderer[ index ] != null && m_EnemysRenderer[ index ].materials != null )
        {
            foreach( var aMaterial in m_EnemysRenderer[ index ].materials )
            {
                aMaterial.color = color;
            }
        }
    }

    // バトルモード
    public enum BATTLE_MODE
    {
        /// <summary>
        /// Values must stay in the same order as the handler registration in Awake, since Update
        /// uses the value as the index into that list.
        /// </summary>
        INIT = 0,
        STARTEVENT,
        START,          // バトル開始
        RUN,            // バトル進行中
        CHECK,          // バトル終了
        WAIT,           // バトル終了から遷移を待つ
        NEXT,           // 次のバトルへ進行
        NEXT_WAIT,      // 次のバトルの準備を待機
        RESULT,         // 最終結果を持って次のシーンへ進行
        RESULT_WAIT_BEFORE_WINDOW_DISPLAY,   // 結果表示まで待機
        RESULT_WAIT,    // 結果ログを登録するまで待機
        RESULT_WAIT2,   // 結果ログを登録するまで待機
        EXIT,           // シーン終了
        CONTINUE,       // コンティニューへ進む
        CONTINUE_WAIT   // コンティニューへ進む
    };

    // 
	public enum RESULT
	{
        /// <summary>
        /// The int values WIN 1, LOSE 2 and TIMEOUT 3 are what ResultSaveServer sends, and they
        /// match the SetResult codes.
        /// </summary>
        NONE = 0,
        WIN,
        LOSE,
        TIMEOUT
    };
}
