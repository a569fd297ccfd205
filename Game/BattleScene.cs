/*
 * Runs one battle scene as a per-frame state machine. Update takes the current BATTLE_MODE as an
 * index into a multicast delegate, whose handlers Awake chains in the same order as the enum, and
 * each handler does its work and then moves m_BattleMode on. Create loads the data, map,
 * characters, camera and UI once; the modes then cycle through intro, fight and judgment, followed
 * either by SetBattle for the next enemy or by the result flow. ResultSaveServer posts the results
 * gathered in m_ResultList, and the server reply drives the result window or the continue prompt.
 * The continue path restores pending store purchases, asks the server for a continue and can start
 * a purchase whose outcome arrives through static PurchaseManager events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// バトルシーン処理
/// </summary>
public class BattleScene : PainSys
{
    // キャラクター名
    public const string PLAYER_NAME = "Player";
    public const string ENEMY_NAME = "Enemy";

    // バトル全体の数値
    public const int BATTLE_NUM = 3;
    /// <summary>
    /// Pause between the start telop and unfreezing the fighters. StartEventBattleMode also adds it
    /// to the deadline, so this pause does not shorten the fight.
    /// </summary>
    public const float BATTLE_WAIT = 0.5f;
    /// <summary>
    /// Seeds m_BattleTime, which Create then raises by g_AddBattleTime. Poison ticks in
    /// RunBattleMode also use it as the interval: damage lands when the remaining duration is a
    /// multiple of this value.
    /// </summary>
    public const float BATTLE_TIME = 60.0f;
    public const float BATTLE_TIME_MAX = 99.99f;    //99秒まで
    /// <summary>
    /// Delay in WAIT before fading out after a non-final win. A final win uses TELOP_WIN_WAIT_TIME
    /// and a loss uses LOSE_WAIT_TIME for the telop; ResultBattleMode then waits WIN_WAIT_TIME or
    /// LOSE_WAIT_TIME again while the result camera plays.
    /// </summary>
    public const float NEXT_WAIT_TIME = 3.0f;
    public const float WIN_WAIT_TIME = 4.0f;
    public const float LOSE_WAIT_TIME = 3.0f;
    public const float TELOP_WIN_WAIT_TIME = 3.0f;
    public const float TELOP_LOSE_WAIT_TIME = 3.0f;
    public const float CONTINUE_WAIT_TIME = 0.5f;

    public float endDelay = 3.0f;

    /// <summary>
    /// One request object is shared by the result post, the continue post and receipt verification.
    /// Each use sets the server name, posts, reads the reply and then calls Clear.
    /// </summary>
    private PainMsgpackSerializer m_Requester;

    /// <summary>
    /// Entry order must match the handlers chained in Awake, because Update runs the handler at
    /// index (int)mode and most handlers advance with m_BattleMode++. RESULT_WAIT therefore runs
    /// ResultBattleMode2, which shows the window, and RESULT_WAIT2 runs the idle
    /// ResultWaitBattleMode.
    /// </summary>
    public enum BATTLE_MODE
    {
        INIT,                               // 初期化
        STARTEVENT,                         // 演出（カメラが狙う）
        START,                              // 開始
        RUN,                                // 実行
        CHECK,                              // チェック
        WAIT,                               // 待機
        NEXT,                               // 次の戦闘へ
        NEXT_WAIT,                          // 次の戦闘へ待機

        RESULT,                             // 結果
        RESULT_WAIT_BEFORE_WINDOW_DISPLAY,  // ウィンドウ表示待機
        RESULT_WAIT,                        // 結果待機(後述)
        RESULT_WAIT2,                       // 結果待機(win/lose対応)
        EXIT,                               // 終了

        CONTINUE,                           // コンテニュー
        CONTINUE_WAIT,                      // コンテニュー待機
    };
    /// <summary>
    /// ResultSaveServer sends these values as ints: WIN is 1, LOSE 2 and TIMEOUT 3. The same
    /// numbers are passed to BattleEvaluation.SetResult in RunBattleMode and Retire.
    /// </summary>
    public enum RESULT
    {
        NONE = 0,
        WIN,
        LOSE,
        TIMEOUT,
    }

    /// <summary>
    /// The fighters start 10 units apart on the z axis. SetCamera and ResultBattleMode reuse these
    /// points to place the camera root.
    /// </summary>
    private static readonly Vector3 PLAYER_START_POSITION = new Vector3(0f, 0.061f, -5.0f);
    private static readonly Vector3 ENEMY_START_POSITION = new Vector3(0f, 0.061f, 5.0f);

    /// <summary>
    /// Used only when isDebugMode is set; ReadServer then overwrites the player's maxLife with it.
    /// </summary>
    public int initPlayerLife = 1;

    // ユーザデータ・敵データ
    private BattleCharacterParameter m_PlayerData;
    /// <summary>
    /// Enemy list exactly as received in g_EnemyData, before it is sorted by battleNum.
    /// </summary>
    private BattleEnemyParameter[] m_EnemyData;
    /// <summary>
    /// Designated enemies indexed by battleNum - 1, so battle N reads slot N-1. Whenever this array
    /// is non-null, every per-battle lookup uses it; otherwise the lookups use m_EnemyDataTemp.
    /// </summary>
    private BattleEnemyParameter[] m_EnemyDatas;
    /// <summary>
    /// Fallback enemies that ReadServer builds when no designated data exists; it always holds
    /// three entries.
    /// </summary>
    private BattleEnemyParameter[] m_EnemyDataTemp;
    /// <summary>
    /// Server reply to battle/Result. It is set to null when the post starts, so that
    /// ResultBattleMode2 can wait for the reply by polling this field.
    /// </summary>
    private painBattleResult_GetData m_BattleResultData;

    // バトルキャラクター
    private BattleCharacterCore m_Player;
    /// <summary>
    /// Each of these arrays holds one entry. CreateEnemy rebuilds them for every battle, and most
    /// code reads only index 0.
    /// </summary>
    private BattleCharacterCore[] m_Enemys;
    private BattleCharacterControllerPlayer m_PlayerController;
    private BattleCharacterControllerComputer[] m_EnemysController;
    private Renderer m_PlayerRenderer;
    private Renderer[] m_EnemysRenderer;

    // バトル進行
    public float battleTimer
    {
        get
        {
            return m_BattleTimer;
        }
        set
        {
            // Caps the deadline at BATTLE_TIME_MAX seconds from now. For example, at Time.time 10
            // a value of 200 is stored as 109.99.
            float maxTimer = Time.time + BATTLE_TIME_MAX;
            m_BattleTimer = value < maxTimer ? value : maxTimer;
        }
    }

    public bool IsInfiniteTime
    {
        get
        {
            return m_IsInfiniteTime;
        }
        // Setting the value to false restarts the deadline at now plus m_BattleTime. Setting it to
        // true hides the UI timer and leaves the old deadline unchanged.
        set
        {
            m_IsInfiniteTime = value;
            if (m_uiBattle)
            {
                m_uiBattle.timerEnable = !value;
            }
            if(!m_IsInfiniteTime)
            {
                m_BattleTimer = Time.time + m_BattleTime;
            }
        }
    }

    /// <summary>
    /// Index into the handler chain. Handlers either advance it with ++ to the next enum entry or
    /// assign a specific mode.
    /// </summary>
    private BATTLE_MODE m_BattleMode = BATTLE_MODE.INIT;
    /// <summary>
    /// Zero-based index of the current battle. CheckBattleMode increments it after each win; losses
    /// and continues leave it unchanged, so a continue replays the same enemy.
    /// </summary>
    private int m_BattleCount = 0;
    private float m_BattleTime = BATTLE_TIME;
    /// <summary>
    /// Number of battles in the run; the run ends in a win once m_BattleCount reaches this value.
    /// </summary>
    private int m_BattleNum = 1;
    /// <summary>
    /// Holds one entry per battle finished since the last send. ResultSaveServer posts the list and
    /// then clears it.
    /// </summary>
    private List<RESULT> m_ResultList = new List<RESULT>();
    private RESULT m_Result = RESULT.NONE;
    /// <summary>
    /// Set only by Retire. When it is set, CreateResultWindow leaves the scene instead of offering
    /// a continue.
    /// </summary>
    private bool isRetire;
    /// <summary>
    /// Multicast delegate built in Awake. Update invokes a single entry from its invocation list,
    /// never the whole chain.
    /// </summary>
    private ModeFunc m_BattleModeFunc = null;

    /// <summary>
    /// Absolute Time.time at which the fight times out, not a remaining duration.
    /// </summary>
    private float m_BattleTimer = 0.0f;
    private bool m_IsInfiniteTime = false;
    private bool m_IsPaused = false;
    /// <summary>
    /// Time.timeScale saved on pause and restored on resume. Pausing during a cut-in, when the
    /// scale is 0, therefore resumes at 0.
    /// </summary>
    private float m_TimeScaleBeforePause = 1f;
    /// <summary>
    /// Set when a battle ends while the game is paused; TogglePause shows the deferred telop on
    /// resume.
    /// </summary>
    private bool m_IsResultCutinWaiting = false;

    /// <summary>
    /// Absolute Time.time that the waiting handlers compare against before they advance.
    /// </summary>
    private float m_WaitTimer;
    /// <summary>
    /// Set by battleType 3, or for the last battle when there is no designated data. It selects the
    /// fallback map, the start telops, the intro camera and the music stop in SetBattle.
    /// </summary>
    private bool m_BossEnable;
    private GameObject m_Map;
    /// <summary>
    /// Map currently loaded; CreateMap reloads only when the next battle names a different map.
    /// </summary>
    private string prevMapName;
    /// <summary>
    /// Music name last loaded from designated data; SetBGM compares against it to decide whether to
    /// load a new clip.
    /// </summary>
    private string prevBGM;

    // 組み込み済
    private int m_MaxComboCount;
    /// <summary>
    /// Local pose of the camera parent, captured the first time SetCamera runs. Every later
    /// SetCamera call restores this pose, which undoes the lose camera animation before a continue.
    /// </summary>
    private Vector3 m_ParentCameraInitPosition = new Vector3(0, 0, 0);
    private Quaternion m_ParentCameraInitRotation = new Quaternion(0, 0, 0, 0);


    // メーター演出用
    private bool m_JustMaterialPlayerEnable = false;
    /// <summary>
    /// JustEvade sets these flags for whichever side evaded.
    /// </summary>
    private bool m_JustMaterialEnemyEnable = false;
	private bool m_rareEnebale;

    // ウィンドウ
    private PainBattleResult m_BattleResult;
    private UIBattle m_uiBattle;
    private PainBattleTutorial m_tutorialSystem;
    private GameObject m_BattleFade;
    /// <summary>
    /// Gate for the mode handlers in Update. It stays false until Create has finished every setup
    /// step.
    /// </summary>
    private bool m_InitCheck;
    /// <summary>
    /// True from SuperSkillStaging until SuperSkillStagingEnd. While it is set, RunBattleMode
    /// neither updates the timer display nor checks for a timeout.
    /// </summary>
    private bool isSuperSkillStaging;
    /// <summary>
    /// Time.time when super-skill staging began; SuperSkillStagingEnd adds the elapsed staging time
    /// to the deadline.
    /// </summary>
    private float superSkillInvokeTime;
    private CommonWindow m_ContinueWindow;
    private CommonWindow m_ConfirmationWindow;
    private CommonWindow m_BuyResultWindow;
    private CommonWindow m_NonBuyWindow;
    private PainTipsWindow m_TutorialWindow;
    /// <summary>
    /// Continue item taken from the battle result reply. Its num is the count shown in the continue
    /// prompt, and a verified purchase overwrites it.
    /// </summary>
    private painItemData m_ContinueItem;
    /// <summary>
    /// Busy guard shared by the continue prompt, the continue replay and purchase verification. It
    /// keeps a second tap or a store event from starting the same flow twice.
    /// </summary>
    private bool isAction;
    /// <summary>
    /// isProductCheck is set once the store answers the availability query; isProductEnabled holds
    /// that answer, which decides whether a failed continue offers a purchase.
    /// </summary>
    private bool isProductCheck;
    private bool isProductEnabled;
    private GameObject battleStartTelop;
    /// <summary>
    /// The first OpeningSkip call only sets this flag; the next call performs the skip.
    /// </summary>
    private bool battleStartSkipReady;
    public Transform cameraRoot;
    public PlayerToEnemyCamera playerCamera;
    public bool isDebugMode;
    /// <summary>
    /// Animation on the camera's parent, cached by SetCamera. It plays the lose camera, and
    /// SetCamera stops it and restores its initial pose.
    /// </summary>
    private Animation m_LoseCameraAnimation;
    private GameObject mRageEffect;
    /// <summary>
    /// Backing object for attackEntityContainer. It is destroyed at each intro and at each super
    /// skill, so the property then builds a fresh, empty container.
    /// </summary>
    private GameObject _attackEntityContainer;

    public static Vector3 GetPlayerStartPos()
    {
        return PLAYER_START_POSITION;
    }
    public static Vector3 GetEnemyStartPos()
    {
        return ENEMY_START_POSITION;
    }
    public Transform attackEntityContainer
    {
        get
        {
            // Unity's bool conversion also treats a destroyed object as missing, so the container
            // is rebuilt under this scene object at the local origin after those Destroy calls.
            if (!_attackEntityContainer)
            {
                _attackEntityContainer = new GameObject("AttackEntityContainer");
                _attackEntityContainer.transform.parent = gameObject.transform;
                _attackEntityContainer.transform.localPosition = Vector3.zero;
            }
            return _attackEntityContainer.transform;
        }
    }

#region OverrideMethods
    public override Transform GetCameraTransform()
    {
        return playerCamera.transform;
    }

	/// <summary>
	/// Stays null until Create instantiates UIBattle, so GetCamera also returns null before then.
	/// </summary>
	public Camera uiCamera
	{
		get
		{
			return m_uiBattle ? m_uiBattle.uiCamera : null;
		}
	}

    public override Camera GetCamera()
    {
		return uiCamera;
    }

#endregion

#region Internal
    /// <summary>
    /// Unconsumed purchases the store reports during CheckContinue. ConsumeSuccessful replaces this
    /// list and ConsumeFailed empties it.
    /// </summary>
    private List<GooglePurchase> m_GooglePurchase = new List<GooglePurchase>();
    /// <summary>
    /// Product IDs whose receipts the server accepted in Restore. CheckContinue consumes them in
    /// the store and removes them from the saved restore table.
    /// </summary>
    private List<string> removeList = new List<string>();
#endregion

    // 生成
    // オーバーライドしているメソッドなのでpublicのままにしておく
    public override void Awake()
    {
        // Adds a PurchaseManager when none exists and subscribes to its three static events.
        // OnDestroy removes the same handlers, so the static events stop calling into this scene
        // once it is destroyed.
        base.Awake();

        if (m_Requester == null)
        {
            m_Requester = new PainMsgpackSerializer();
        }

        // プロダクト登録
        PurchaseManager m_PurchaseManager = gameObject.GetComponent<PurchaseManager>();
        if (m_PurchaseManager == null)
        {
            gameObject.AddComponent<PurchaseManager>();
        }
        PurchaseManager.ItemAdded                   += PurchaseItemAdded;
        PurchaseManager.ItemRemoved                 += StorePurchaseCancelled;
        PurchaseManager.StoreFailed                 += StorePurchaseFailed;
        PurchaseManager.Initialize();

        // バトルフェードの生成
        m_BattleFade = CommonUtil.InstantiatePrefub("Prefabs/common/Fade", "BattleFade", this.transform);

        // モードファンクション生成
        m_BattleModeFunc = new ModeFunc(InitBattleMode);
        // The order of these += calls defines which handler each BATTLE_MODE index runs. A new
        // mode needs the same position in both the enum and this chain.
        m_BattleModeFunc += new ModeFunc(StartEventBattleMode);
        m_BattleModeFunc += new ModeFunc(StartBattleMode);
        m_BattleModeFunc += new ModeFunc(RunBattleMode);
        m_BattleModeFunc += new ModeFunc(CheckBattleMode);
        m_BattleModeFunc += new ModeFunc(WaitBattleMode);
        m_BattleModeFunc += new ModeFunc(NextBattleMode);
        m_BattleModeFunc += new ModeFunc(NextWaitBattleMode);
        m_BattleModeFunc += new ModeFunc(ResultBattleMode);
        m_BattleModeFunc += new ModeFunc(ResultBattleModeBeforeWindowDisplay);
        m_BattleModeFunc += new ModeFunc(ResultBattleMode2);
        m_BattleModeFunc += new ModeFunc(ResultWaitBattleMode);
        m_BattleModeFunc += new ModeFunc(ExitBattleMode);
        m_BattleModeFunc += new ModeFunc(ContinueBattleMode);
        m_BattleModeFunc += new ModeFunc(ContinueWaitBattleMode);

        SetActiveMenu(false,false);

        // パーティクル類
        mRageEffect = null;
    }

    protected override void LoadGlobalMenu()
    {
    }

    public virtual void Start()
    {
        // Create runs as a coroutine, so Start returns before loading finishes, and Update's
        // handlers stay idle until m_InitCheck is set. Recording starts here when mRecFlag is 1
        // and stops in ResultBattleMode.
        BeforeStart();

        // 生成
        StartCoroutine(Create());

        // レコーディング開始
        Debug.Log(mRecFlag);
        if (mRecFlag == 1)
        {
            Debug.Log("@@@ StartRecoding");
            RecWrapper.StartRecoding();
        }
    }

    public void OnDestroy()
    {
        // These removals must mirror the subscriptions made in Awake.
        PurchaseManager.ItemAdded -= PurchaseItemAdded;
        PurchaseManager.ItemRemoved -= StorePurchaseCancelled;
        PurchaseManager.StoreFailed -= StorePurchaseFailed;
        PurchaseManager.Stop();
    }

    /// <summary>
    /// バトルモードの取得
    /// </summary>
    public BATTLE_MODE GetBattleMode()
    {
        return m_BattleMode;
    }

    /// <summary>
    /// サーバーからのデータ読み込み
    /// </summary>
    public IEnumerator ReadServer()
    {
        // Yields one frame, then copies the global data. The battle index is g_BattleCount minus
        // one, clamped at zero: g_BattleCount 2 gives index 1, and 0 gives 0.
        yield return 0;

        m_PlayerData = g_PlayerData;
        m_EnemyData = g_EnemyData;
        m_BattleCount = g_BattleCount - 1;
        if (m_BattleCount < 0) { m_BattleCount = 0; }

        // チュートリアル戦闘なら無限タイムフラグ有効
        if (g_BattleTutorialEnable)
        {
            IsInfiniteTime = true;
        }
        else
        {
            IsInfiniteTime = false;
        }


        // 読み込み
        ReadServer readServer = ScriptableObject.CreateInstance<ReadServer>();
        // Falls back to locally read player data only when no global player data was provided.
        if (m_PlayerData == null)
        {
            m_PlayerData = readServer.readServer();
        }

        if (isDebugMode)
        {
            m_PlayerData.maxLife = initPlayerLife;
            Debug.Log("Player Max Life: " + m_PlayerData.maxLife);
        }

        // データが指定されていればそれを使用する
        // レベルは敵データのものが設定されている
        if (m_EnemyData != null)
        {
            // Sorts the designated enemies by battleNum: an entry with battleNum 2 goes to slot 1.
            // Every battleNum must lie between 1 and the array length; a repeated value overwrites
            // the earlier entry and leaves another slot null.
            m_BattleNum = g_EnemyData.Length;
            m_EnemyDatas = new BattleEnemyParameter[m_BattleNum];

            for (int i = 0; i < m_EnemyData.Length; i++)
            {
                m_EnemyDatas[(m_EnemyData[i].battleNum - 1)] = m_EnemyData[i];
            }
        }
        else
        {
            // Without designated data, three enemies are read locally, and Create decides the boss
            // from the battle count.
            m_BattleNum = 3;
            m_EnemyDataTemp = new BattleEnemyParameter[m_BattleNum];

            // 敵キャラデータ読み込み
            for (int i = 0; i < m_BattleNum; i++)
            {
                m_EnemyDataTemp[i] = readServer.readServerEnemy();
            }
        }

    }

    // バトル結果を送信
    public IEnumerator ResultSaveServer(bool isNext)
    {
        // Converts the result list to int codes, so [WIN, WIN, LOSE] is sent as [1,1,2], together
        // with max combo, battle ID/key and evaluation data. It then clears the list and the
        // evaluation data, so a continued fight starts fresh. Every shown caller passes false;
        // with true the method would set a NEXT_WAIT_TIME wait and advance one mode itself.
        Debug.Log("ResultSaveServer");
        m_BattleResultData = null;

        OpenConnecting();
        

        int max = m_ResultList.Count;
        painBattleResult_SendData sendData = new painBattleResult_SendData();
        sendData.result = new int[max];
        for (int i = 0; i < max; i++)
        {
            RESULT r = m_ResultList[i];
            sendData.result[i] = (int)r;
            Debug.Log("Send Result: " + r);
        }
        sendData.maxComboCount = m_MaxComboCount;
        sendData.battleID = g_BattleID;
        sendData.battleKey = g_BattleKey;
        sendData.evaluationData = BattleEvaluation.CreateEvaluationSendData();

        // post送信
        m_Requester.SetServerName(GetRequestURL());
        yield return StartCoroutine(m_Requester.PostRequest("battle/Result", sendData, false));

        // データ取得
        m_BattleResultData = m_Requester.GetData<painBattleResult_GetData>();

        if (m_BattleResultData != null)
        {
            Debug.Log("Data.expTo:" + m_BattleResultData.expTo);
            Debug.Log("Data.exp:" + m_BattleResultData.experience);
            Debug.Log("Data.etherTo:" + m_BattleResultData.etherTo);
            Debug.Log("Data.ether:" + m_BattleResultData.ether);
        }

        m_ResultList.Clear();
        BattleEvaluation.Initialize();


        // The continue item is taken only from a reply that arrived. Without one, m_ContinueItem
        // keeps its previous value.
        if (m_BattleResultData != null)
        {
            m_ContinueItem = m_BattleResultData.continueItem;
        }

        m_Requester.Clear();
        CloseConnecting();

        if (isNext)
        {
            m_WaitTimer = Time.time + NEXT_WAIT_TIME;
            m_BattleMode++;
        }
    }

    /// <summary>
    /// バトルのカメラアニメーションを生成
    /// </summary>
    public IEnumerator CreateCameraAnim()
    {
        yield return StartCoroutine(
            CommonResources.yieldLoad(
                this,
                "Animations/cameraSuperSkill/Animations",
                null
            )
        );
    }

    /// <summary>
    /// マップの生成
    /// </summary>
    public IEnumerator CreateMap(int battleNo)
    {

        // Designated data names the map for each battle; otherwise the boss flag picks one of two
        // fixed maps.
        string mapName;
        if (m_EnemyDatas != null)
        {
            mapName = m_EnemyDatas[battleNo].battleMapName;
        }
        else
        {
            mapName = m_BossEnable ? "m_locker" : "m_forest";
        }


        // Destroys the old map and loads the prefab. It then loads the scene of the same name
        // additively and polls every 0.3 s until an object with that name exists, then parents the
        // map under this scene object. A battle with an unchanged map skips all of this.
        if (mapName != prevMapName)
        {
			Destroy(m_Map);
			yield return StartCoroutine(CommonResources.yieldLoad(
			this,
			MAP_PREFAB_PATH + mapName,
			null
			));

			Application.LoadLevelAdditive(mapName);
			m_Map = GameObject.Find("/" + mapName);
			while (m_Map == null)
			{
				yield return new WaitForSeconds(0.3f);
				m_Map = GameObject.Find(mapName);
			}
            m_Map.transform.parent = transform;
			prevMapName = mapName;
        }
    }

    /// <summary>
    /// プレイヤーキャラクターの生成
    /// </summary>
    public IEnumerator CreatePlayer()
    {

        // Five empty visual slots are the default; a non-empty useObjectPath replaces the whole
        // array.
        string[] visualParts = new string[5];

        if (m_PlayerData.useObjectPath != null
        && m_PlayerData.useObjectPath.Length > 0)
        {
            visualParts = m_PlayerData.useObjectPath;
        }

        yield return StartCoroutine(
			BattleCharacterCore.CreateBattleCharacter(
			PLAYER_NAME, 
			typeof(BattleCharacterControllerPlayer), 
			m_PlayerData,
			true,
			transform,
			13,
			15,
			16,
			visualParts,
			m_PlayerData.useVoicePath
			)
		);

        // Reads the new character back through GetGameObject right after the creation coroutine.
        // The player stays frozen until StartBattleMode releases it.
        GameObject player = BattleCharacterCore.GetGameObject();
        m_Player = player.GetComponent<BattleCharacterCore>();
        m_PlayerController = player.GetComponent<BattleCharacterControllerPlayer>();
        m_PlayerRenderer = player.GetComponentInChildren<Renderer>();
        m_PlayerController.freeze = true;
    }

    /// <summary>
    /// 敵キャラクターの生成
    /// </summary>
    /// <param name="no"></param>
    public IEnumerator CreateEnemy(int no)
    {
        // Both branches replace these empty arrays, so SetRageAgent always receives two time
        // triggers, two life-rate triggers and two agents.
        float[]     aRageTimes = new float[]{};
        float[]     aRageLifeRates = new float[]{};
        AgentParameterData[] aRageAgents = new AgentParameterData[]{};
        GameObject enemy;
        AgentParameterData agent;

        if (m_EnemyDatas != null)
        {
			string[] visualParts = new string[5];
			if (m_EnemyDatas[no].useObjectPath != null
				&& m_EnemyDatas[no].useObjectPath.Length > 0)
			{
				visualParts = m_EnemyDatas[no].useObjectPath;
			}

			yield return StartCoroutine(
				BattleCharacterCore.CreateBattleCharacter(
					ENEMY_NAME, 
					typeof(BattleCharacterControllerComputer), 
					m_EnemyDatas[no],
					false,
					transform,
					14,
					16,
					15,
					visualParts,
					m_EnemyDatas[no].useVoicePath
				)
			);
            enemy = BattleCharacterCore.GetGameObject();

			// エージェント
			agent = m_EnemyDatas[no].enemyAgent;

			// Life rates are percentages divided by 100, so 30 becomes 0.3, the scale of the
			// hpRate that AttackHit checks. RunBattleMode compares the rage times against elapsed
			// battle seconds.
			aRageTimes = new float[]{m_EnemyDatas[no].rageTime1, m_EnemyDatas[no].rageTime2};
			aRageLifeRates = new float[]{m_EnemyDatas[no].rageLifeRate1/100f, m_EnemyDatas[no].rageLifeRate2/100f};
			aRageAgents = new AgentParameterData[]{
				m_EnemyDatas[no].rageAgent1,
				m_EnemyDatas[no].rageAgent2,
			};
        }
        else
        {
			string[] visualParts = new string[5];
			if (m_EnemyDataTemp[no].useObjectPath != null
				&& m_EnemyDataTemp[no].useObjectPath.Length > 0)
			{
				visualParts = m_EnemyDataTemp[no].useObjectPath;
			}

			yield return StartCoroutine(
				BattleCharacterCore.CreateBattleCharacter(
					ENEMY_NAME, 
					typeof(BattleCharacterControllerComputer), 
					m_EnemyDataTemp[no],
					false,
					transform,
					14,
					16,
					15,
					visualParts,
					m_EnemyDataTemp[no].useVoicePath
				)
			);
            enemy = BattleCharacterCore.GetGameObject();

			// エージェント
			agent = m_EnemyDataTemp[no].enemyAgent;

			aRageTimes = new float[]{m_EnemyDataTemp[no].rageTime1, m_EnemyDataTemp[no].rageTime2};
			aRageLifeRates = new float[]{m_EnemyDataTemp[no].rageLifeRate1/100f, m_EnemyDataTemp[no].rageLifeRate2/100f};
			aRageAgents = new AgentParameterData[]{
				m_EnemyDataTemp[no].rageAgent1,
				m_EnemyDataTemp[no].rageAgent2,
			};
		}

		// Rebuilt on every call. The last step writes m_uiBattle.enemy, which is why Create builds
		// the UI before calling this.
		m_Enemys = new BattleCharacterCore[1];
		m_Enemys[0] = enemy.GetComponent<BattleCharacterCore>();
		m_EnemysController = new BattleCharacterControllerComputer[1];
		m_EnemysController[0] = enemy.GetComponent<BattleCharacterControllerComputer>();
		m_EnemysRenderer = new Renderer[1];
		m_EnemysRenderer[0] = enemy.GetComponentInChildren<Renderer>();
		m_EnemysController[0].InitializeAgent(agent);
		m_EnemysController[0].freeze = true;
		m_EnemysController[0].SetRageAgent (aRageTimes, aRageLifeRates, aRageAgents);
        m_uiBattle.enemy = m_Enemys[0];
    }
    /// <summary>
    /// 敵の情報を削除
    /// </summary>
    public void DeleteEnemy()
    {
        // Runs after CheckBattleMode has incremented m_BattleCount, so the finished battle's data
        // sits at count minus one: after winning battle 0 the count is 1, and slot 0 is examined.
        // That model is unloaded only with designated data and only when the player does not share
        // it.
        int lastBattleCount = m_BattleCount - 1;
        if ((m_EnemyDatas != null) && (lastBattleCount >= 0) && (lastBattleCount < m_EnemyDatas.Length) &&
            (m_EnemyDatas[lastBattleCount].useModelPath != m_PlayerData.useModelPath))  {
            CommonResources.Unload(m_EnemyDatas[lastBattleCount].useModelPath);
        }

        for (int i = 0; i < m_Enemys.Length; i++)
        {
            Destroy(m_Enemys[i].gameObject);
            m_Enemys[i] = null;
        }

        m_Enemys = null;
    }

    /// <summary>
    /// プレイヤーのセット
    /// </summary>
    private void SetPlayer()
    {
        // アニメーション
        m_Player.gameObject.SetActive(false);
        // Deactivating and then reactivating the object makes Unity run OnDisable and OnEnable on
        // its components, which restarts its animation state. The player is then returned to the
        // start point and kept frozen.
        m_Player.gameObject.SetActive(true);

        // ステータス
        m_Player.targetEnemy = m_Enemys[0];
        m_Player.battleScene = this;
        m_Player.transform.position = PLAYER_START_POSITION;
        m_Player.transform.rotation = Quaternion.identity;
        m_PlayerController.freeze = true;

        // 色も戻しておく
        if (m_PlayerRenderer.materials != null)
        {
            foreach (Material mat in m_PlayerRenderer.materials)
            {
                mat.color = Color.white;
            }
        }
    }
    /// <summary>
    /// 敵のセット
    /// </summary>
    private void SetEnemy()
    {
        // Each enemy gets the same activation toggle and targets the player. Only the first enemy
        // is repositioned; it is turned 180° about Y to face the player's start point.
        for (int i = 0; i < m_Enemys.Length; i++) {
            // アニメーション
            BattleCharacterCore enemy = m_Enemys[i];
            enemy.gameObject.SetActive(false);
            enemy.gameObject.SetActive(true);

            // ステータス
            enemy.targetEnemy = m_Player;
            enemy.battleScene = this;
        }
        m_Enemys[0].transform.position = ENEMY_START_POSITION;
        m_Enemys[0].transform.rotation = Quaternion.Euler(new Vector3(0f,180f,0f));
        m_EnemysController[0].freeze = true;
        ChangeEnemyRenderColor (0, Color.white);
    }
    /// <summary>
    /// On the first call, caches the camera parent's Animation and its local pose; every later call
    /// stops that animation and restores the pose. It then picks an intro clip, places the camera
    /// root and sets the framing rates from both characters, so both characters must already exist.
    /// </summary>
    public void SetCamera()
    {
        // カメラ
        Transform cameraTrans = null;
        if (m_LoseCameraAnimation == null)
        {
            m_LoseCameraAnimation = playerCamera.transform.parent.animation;
            cameraTrans = m_LoseCameraAnimation.transform;
            m_ParentCameraInitPosition = cameraTrans.localPosition;
            m_ParentCameraInitRotation = cameraTrans.localRotation;
        }
        if (m_LoseCameraAnimation != null)
        {
            if (m_LoseCameraAnimation.isPlaying)
            {
                m_LoseCameraAnimation.Stop();
            }
            cameraTrans = m_LoseCameraAnimation.transform;
            cameraTrans.localPosition = m_ParentCameraInitPosition;
            cameraTrans.localRotation = m_ParentCameraInitRotation;
        }
        // Boss and rare battles build the clip prefix from the enemy's model path, cut at the
        // first underscore found at index 3 or later: "abc_def_01" gives "cameraBoss_abc". All
        // camera clips with that prefix are candidates. If there are none, a clip with exactly
        // that name is loaded; if that also fails, "cameraBoss" plays.
        if (m_BossEnable || m_rareEnebale)
        {
            BattleEnemyParameter param;
            if (m_EnemyDatas != null)
            { 
                param = m_EnemyDatas[m_BattleCount]; 
            }
			else
			{
				param = m_EnemyDataTemp[m_BattleCount]; 
			}
            int offset = param.useModelPath.IndexOf("_", 3);

            string cameraBossAnimationClipName = "cameraBoss_" + param.useModelPath.Substring(0, offset);
            // 同系統のアニメを列挙
            var matchingCameraBossAnimations = new List<string>();
            foreach(AnimationState state in playerCamera.animation)
            {
                if (state.clip.name.StartsWith(cameraBossAnimationClipName))
                {
                    matchingCameraBossAnimations.Add(state.clip.name);
                }
            }

			// 該当するアニメがなければ共通アニメをコピー
			if (matchingCameraBossAnimations.Count == 0)
			{
				string name = SetAnimationClip(cameraBossAnimationClipName);
				if (name != string.Empty)
				{
					matchingCameraBossAnimations.Add(name);
				}
			}

			// 該当するアニメからランダムで一つを選択
            int randomIndex = UnityEngine.Random.Range(0, matchingCameraBossAnimations.Count);

            if ((matchingCameraBossAnimations.Count > 0) && (playerCamera.animation[matchingCameraBossAnimations[randomIndex]] != null))
            {
                Debug.Log("ボスカメラ : " + matchingCameraBossAnimations[randomIndex]);
                playerCamera.animation.Play(matchingCameraBossAnimations[randomIndex]);
            }
            else
            {
                Debug.Log("ボスカメラ : " + "cameraBoss");
                playerCamera.animation.Play("cameraBoss");
            }

            // For boss and rare intros, the camera root moves to the enemy's start point and faces
            // back toward the player.
            cameraTrans.localPosition = ENEMY_START_POSITION;
            cameraTrans.localRotation = Quaternion.Euler(new Vector3(0, 180f, 0));
        }
        else
        {

            // Normal battles apply the same prefix rule to the player's model path with
            // "cameraStart_", fall back to "cameraStart" and place the camera root at the player's
            // start point.
            int offset = m_PlayerData.useModelPath.IndexOf("_", 3);

            string cameraStartAnimationClipName = "cameraStart_" + m_PlayerData.useModelPath.Substring(0, offset);
            // 一致した文字で始まるアニメーションクリップを全てリストアップ
            List<string> matchingCameraStartAnimations = new List<string>();
            foreach (AnimationState state in playerCamera.animation)
            {
                if (state.clip.name.StartsWith(cameraStartAnimationClipName))
                {
                    matchingCameraStartAnimations.Add(state.clip.name);
                }
            }
            // 該当するアニメがなければ共通アニメをコピー
            if (matchingCameraStartAnimations.Count == 0)
            {
                string name = SetAnimationClip(cameraStartAnimationClipName);
                if (name != string.Empty)
                {
                    matchingCameraStartAnimations.Add(name);
                }
            }
            // 見つかったアニメーションの中からランダムで一個選択
            int randomIndex = UnityEngine.Random.Range(0, matchingCameraStartAnimations.Count);

            // アニメーション再生
            if ((matchingCameraStartAnimations.Count > 0) && (playerCamera.animation[matchingCameraStartAnimations[randomIndex]] != null))
            {
                Debug.Log("スタートカメラ : " + matchingCameraStartAnimations[randomIndex]);
                playerCamera.animation.Play(matchingCameraStartAnimations[randomIndex]);
            }
            else
            {
                Debug.Log("スタートカメラ : " + "cameraBoss");
                playerCamera.animation.Play("cameraStart");
            }
            cameraTrans.localPosition = PLAYER_START_POSITION;
        }

        // Rates stay at 1 when either character lacks a CharacterTransform. Otherwise each side
        // uses its override scale, and cameraRate is their mean: scales 1.2 and 0.8 give 1.0.
        playerCamera.player = m_Player.transform;
        playerCamera.enemy = m_Enemys[0].transform;
        playerCamera.cameraPlayerRate = 1.0f;
        playerCamera.cameraEnemyRate = 1.0f;
		playerCamera.cameraRate = 1.0f;

		CharacterTransform playerTransform = m_Player.GetComponentInChildren<CharacterTransform>();
		CharacterTransform enemyTransform = m_Enemys[0].GetComponentInChildren<CharacterTransform>();
		if (playerTransform && enemyTransform)
		{
			float playerScale = playerTransform.cameraSettingOverride ? playerTransform.CameraScale : 1f;
			float enemyScale = enemyTransform.cameraSettingOverride ? enemyTransform.CameraScale : 1f;
			playerCamera.cameraPlayerRate = playerScale;
			playerCamera.cameraEnemyRate = enemyScale;
			playerCamera.cameraRate = (playerScale + enemyScale) * 0.5f;
		}
    }

    /// <summary>
    /// Loads the clip with exactly this name from the camera animation folder and registers it on
    /// the camera under the same name, so later prefix scans find it. It returns an empty string
    /// when loading fails.
    /// </summary>
    private string SetAnimationClip(string iFileName)
    {
        AnimationClip ac = GetAnimationClip(iFileName);
        if (ac != null)
        {
            playerCamera.animation.AddClip(ac, iFileName);
            return iFileName;
        }
        else
        {
            Debug.Log("SetAnimationClip Error. 1");
            return string.Empty;
        }
    }

    private AnimationClip GetAnimationClip(string iFileName)
    {
		string fileName = CAMERA_BATTLE_ANIM_PATH + iFileName;
		Debug.Log ("aPath : " + fileName);
        UnityEngine.Object obj = CommonResources.Load(CAMERA_BATTLE_ANIM_PATH + iFileName, typeof(AnimationClip));
        if (obj != null)
        {
            AnimationClip ac = obj as AnimationClip;
            if (ac != null)
            {
                return ac;
            }
            Debug.Log("Load Error. 2");
        }
        else
        {
            Debug.Log("Load Error. 1");
        }

        return null;
    }
    /// <summary>
    /// 使用するBGMの切り替え
    /// </summary>
    private void SetBGM()
    {
        // With designated data, a new music name is loaded and remembered; a repeated name replays
        // the remembered clip. That restarts the music after a boss StopBGM in SetBattle or after
        // the result music before a continue. Fallback data always loads its entry, and with no
        // enemy data at all a default track plays.
        if (m_EnemyDatas != null)
        {
            if (prevBGM != m_EnemyDatas[m_BattleCount].battleMusicName)
            {
                CommonSys.PlayBGM(
                    CommonResources.Load(COMMON_SOUND_PATH + m_EnemyDatas[m_BattleCount].battleMusicName, typeof(AudioClip)) as AudioClip,
                    1f, 0.0f, true);
                prevBGM = m_EnemyDatas[m_BattleCount].battleMusicName;
            }
            else if (prevBGM != null)
            {
                CommonSys.PlayBGM(
                    CommonResources.Load(COMMON_SOUND_PATH + prevBGM, typeof(AudioClip)) as AudioClip,
                    1f, 0.0f, true);
            }
        }
        else if (m_EnemyDataTemp != null)
        {
            // サーバーからの敵固定データを使用するとき、ローカルからBGMの取得
            CommonSys.PlayBGM(
                CommonResources.Load(COMMON_SOUND_PATH + m_EnemyDataTemp[m_BattleCount].battleMusicName, typeof(AudioClip)) as AudioClip,
               1f, 0.0f, true);
        }
        else
        {
            CommonSys.PlayBGM(
                    CommonResources.Load("Sounds/BGM/bgm03", typeof(AudioClip)) as AudioClip,
                    1f, 0.0f, true);
        }
    }

    /// <summary>
    /// 一番最初に行う生成処理
    /// </summary>
    public IEnumerator Create()
    {
        // ローディング開始
        OpenNowLoading();

        // Order matters here. ReadServer fills the data everything else reads, the UI must exist
        // before CreateEnemy, and both characters must exist before SetPlayer, SetEnemy and
        // SetCamera link them. The extra battle time is added before InitBattleMode reads
        // m_BattleTime.
        Debug.Log("Create");

        // BGMの停止
        CommonSys.StopBGM();

        // サーバー読み込み開始
        yield return StartCoroutine(ReadServer());

        // エレメントデータが空だったら取ってくる
        if (g_ElementMatrix == null)
        {
            StartCoroutine(ReceiveElementMatrixData());
        }


        // 使用するBGM変更
        SetBGM();


        // 下部ＵＩ発行
        Transform trans = GetUIActorTransform();
        GameObject gmo = CommonUtil.InstantiatePrefub("Prefabs/Battle/UIBattle", "UIBattle", trans.parent);
        m_uiBattle = gmo.GetComponent<UIBattle>();
        m_uiBattle.uiCamera = trans.parent.camera;

        m_uiBattle.pauseButtonEnable = false;

        // ボス、レアエネミーカメラの設定
        yield return StartCoroutine(CreateCameraAnim());

        m_rareEnebale = false;

        // データが指定されていればボス判定をここで行う
        if (m_EnemyDatas != null)
        {
            // 属性をvarに格納
            int enemyBattleType = m_EnemyDatas[m_BattleCount].battleType;

            // ポス戦の同定
            // BattleTypeでレアエネミーかボスを区別する
            if (enemyBattleType  == 3) // 現在ボス戦だった時
            {
                // battleType 3 marks a boss and 2 a rare enemy. Any other type leaves both flags
                // as they were; on the first battle both start out false.
                m_BossEnable = true;
                m_rareEnebale = false;
            }
			else if (enemyBattleType == 2) // 現在おまけバトル(レアエネミー戦)だったとき
			{
				m_BossEnable = false;
				m_rareEnebale = true;
			}
        }
        else if (m_BattleCount >= (m_BattleNum - 1))
        {
            // Without designated data, the last battle is the boss: with m_BattleNum 3, that is
            // index 2.
            m_BossEnable = true;
        }

        // マップの生成
        yield return StartCoroutine(CreateMap(m_BattleCount));

        // プレイヤーの生成
        yield return StartCoroutine(CreatePlayer());

        // 敵の生成
        yield return StartCoroutine(CreateEnemy(m_BattleCount));

        // プレイヤーの配置
        SetPlayer();

        // 敵の配置
        SetEnemy();

        // カメラの設定
        SetCamera();

        // 下部ＵＩにプレイヤーの情報とシーンのクラスを格納
        m_uiBattle.player = m_Player;
        m_uiBattle.scene = this;

        // 戦闘結果格納関連
        m_ResultList.Clear();
        BattleEvaluation.Initialize();
        isRetire = false;

        // オプションの設定を適用
        ApplyOptionSetting();

		// チュートリアル戦闘ならば有効、チュートリアル戦闘処理で各種操作を行う
		if ( g_BattleTutorialEnable )
		{
			// The tutorial component receives direct references to both fighters.
			// ResultBattleMode2 and CreateTutorialWindow rely on it existing whenever
			// g_BattleTutorialEnable is set.
			m_tutorialSystem = gameObject.AddComponent<PainBattleTutorial>();
			m_tutorialSystem.parentScene = this;
			m_tutorialSystem.battleUI = m_uiBattle;
			m_tutorialSystem.player = m_Player;
			m_tutorialSystem.playerController = m_PlayerController;
			m_tutorialSystem.enemy = m_Enemys[0];
			m_tutorialSystem.enemyController = m_EnemysController[0];
		}

        // バトルタイム加算
        m_BattleTime += g_AddBattleTime;

        // 基礎クラスの[Create表示]処理を呼び出す
        yield return StartCoroutine (AfterStart());

        // ここまで来たらInitCheckをtrueにしてアップデート開始
        m_InitCheck = true;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update()
    {
        // base.Update runs every frame, even while loading. After that, only the handler at index
        // (int)m_BattleMode is invoked.
        base.Update();
        if (!m_InitCheck)
            return;
        Delegate[] invocationList = m_BattleModeFunc.GetInvocationList();
        invocationList[(int)GetBattleMode()].DynamicInvoke();
    }

    /// <summary>
    /// 戦闘中の初期化
    /// </summary>
    public void InitBattleMode()
    {
        // Clears attack entities left from the previous fight. It then resets the timer display,
        // disarms the opening skip, resets the player, opens a new evaluation entry, fades in and
        // plays the boss, rare or player start voice. The mode advances to STARTEVENT in the same
        // frame.
        if (_attackEntityContainer) {
            GameObject.Destroy(_attackEntityContainer);
            _attackEntityContainer = null;
        }

        //  下部ＵＩにやるタイマーの時間を設定
        m_uiBattle.SetTimer(m_BattleTime);
        m_uiBattle.timerEnable = !m_IsInfiniteTime;

        // カメラashowのウェイトをとばす
        battleStartSkipReady = false;

        // プレイヤーの通常状態
        m_Player.ResetState();

        // 戦闘評価のデータ追加
        BattleEvaluation.AddEvaluationData();

        // 建てバトルフェードイン
        m_BattleFade.animation.Play("FadeIn");

        // ボスとってレアで表示するものを変える

        // 戦闘開始テロップ
        if (m_BossEnable)
        {
            battleStartTelop = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_bossbattle_start", "Panel_bossbattle_start", this.transform);
            m_Enemys[0].VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_START);
        }
        //レアエネミー演出
		else if(m_rareEnebale)
		{
			battleStartTelop = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_battle_rare", "Panel_battle_rare", this.transform);
			m_Enemys[0].VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_START);
		}
        else
        {
            m_Player.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_START);
        }

        // プレイヤー開幕演説
        CharacterAnimator anim = m_Player.GetComponent<CharacterAnimator>();
        anim.ActionBattleStart();

        // プレイヤー登場演出
        if (m_uiBattle != null)
        {
            m_uiBattle.Hide(false);
        }

        // シーン変更
        m_BattleMode++;
    }

    /// <summary>
    /// 戦闘開始中のフェードイン
    /// </summary>
    public void StartEventBattleMode()
    {
        // Waits until the intro camera clip ends; OpeningSkip can stop it early. Example: at
        // Time.time 20 with m_BattleTime 60, START unfreezes at 20.5 and the deadline is 80.5,
        // which leaves the full 60 s of fighting.
        if (!playerCamera.animation.isPlaying)
        {
            if (m_BossEnable)
            {
                battleStartTelop = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_battle_start", "Panel_battle_start", this.transform);
            }
            else if (m_rareEnebale)
            {
                battleStartTelop = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_battle_start_rare", "Panel_battle_start_rare", this.transform);
            }
            else
            {
                battleStartTelop = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_battle_start", "Panel_battle_start", this.transform);
            }

            // WAIT設定
            // この後、バトル開始
            m_WaitTimer = Time.time + BATTLE_WAIT;
            m_BattleTimer = Time.time + m_BattleTime + BATTLE_WAIT;
            m_BattleMode++;
        }
    }

    /// <summary>
    /// 戦闘開始
    /// </summary>
    public void StartBattleMode()
    {
        // After the wait, unfreezes the player and resets both sides' penalties. In a tutorial,
        // the enemies stay frozen and the pause button stays disabled. Enemy energy restarts at 0
        // for every battle.
        if (m_WaitTimer > Time.time)
        {
            return;
        }

        // ここの順番を変えないようにしてください。
        if (!g_BattleTutorialEnable)
        {
            m_uiBattle.pauseButtonEnable = true;
        }
        m_PlayerController.freeze = false;
        m_Player.immortal = false;
        m_Player.ignoreTakeHitPenalty = false;
        foreach (BattleCharacterControllerComputer x in m_EnemysController)
        {
            x.freeze = g_BattleTutorialEnable;
        }
        foreach (BattleCharacterCore x in m_Enemys)
        {
            x.immortal = false;               // 通常状態
            x.ignoreTakeHitPenalty = false;   // 通常状態
            x.currentEnergy = 0f;
        }

        // シーン変更
        m_BattleMode++;
    }

    /// <summary>
    /// 戦闘実行
    /// </summary>
    public void RunBattleMode()
    {
        // 戦闘時間は満タン
        if (!m_IsInfiniteTime && !isSuperSkillStaging)
        {
            // Shows seconds remaining until the absolute deadline. This is skipped for infinite
            // time and while a super skill freezes the clock.
            m_uiBattle.SetTimer(m_BattleTimer - Time.time);
        }

        // The fight continues while any enemy has life left.
        bool enemyAlive = false;
        foreach (BattleCharacterCore enemy in m_Enemys)
        {
            if (enemy.currentLife > 0f)
            {
                enemyAlive = true;
                break;
            }
        }

        // プレイヤーが体力０
        if (m_Player.currentLife <= 0)
        {
            // The player's defeat is checked first, so a double knockout counts as a loss. Enemies
            // are frozen and made invulnerable, so nothing changes before CheckBattleMode reads
            // the result.
            foreach (BattleCharacterControllerComputer x in m_EnemysController)
            {
                x.freeze = true;
            }
            foreach (BattleCharacterCore x in m_Enemys)
            {
                x.immortal = true;                  // 無敵状態
                x.ignoreTakeHitPenalty = true;      // 攻撃を受けたときのノックバック・ダウンを無視
            }

            // くそざこーとかのロジック
            m_Result = RESULT.LOSE;
            m_ResultList.Add(RESULT.LOSE);
            BattleEvaluation.SetRemainTime(m_BattleTimer - Time.time);
            BattleEvaluation.SetResult(2);

            m_uiBattle.pauseButtonEnable = false;
            m_BattleMode++;
        }
        // 敵が体力０
        else if (!enemyAlive)
        {
            // On a win, only the player is locked. The remaining seconds go to the evaluation.
            m_PlayerController.freeze = true;
            m_Player.immortal = true;               // 無敵状態
            m_Player.ignoreTakeHitPenalty = true;   // 攻撃を受けたときのノックバック・ダウンを無視

            m_Result = RESULT.WIN;
            m_ResultList.Add(RESULT.WIN);
            BattleEvaluation.SetRemainTime(m_BattleTimer - Time.time);
            BattleEvaluation.SetResult(1);

            // ここの順番を変えないようにしてください。
			m_uiBattle.pauseButtonEnable = false;

            m_BattleMode++;
        }
        // 制限時間関連
        else if (!m_IsInfiniteTime && !isSuperSkillStaging && m_BattleTimer < Time.time)
        {
            // A timeout is possible only with finite time and outside super-skill staging. Both
            // sides are locked, and the remaining time is recorded as 0.
            m_PlayerController.freeze = true;
            m_Player.immortal = true;               // 無敵状態
            m_Player.ignoreTakeHitPenalty = true;   // 攻撃を受けたときのノックバック・ダウンを無視
            foreach (BattleCharacterControllerComputer x in m_EnemysController)
            {
                x.freeze = true;
            }
            foreach (BattleCharacterCore x in m_Enemys)
            {
                x.immortal = true;                  // 無敵状態
                x.ignoreTakeHitPenalty = true;      // 攻撃を受けたときのノックバック・ダウンを無視
            }

            // なんたらーというロジック
            m_Result = RESULT.TIMEOUT;
            m_ResultList.Add(RESULT.TIMEOUT);
            BattleEvaluation.SetRemainTime(0);
            BattleEvaluation.SetResult(3);

            // ここの順番を変えないようにしてください。
			m_uiBattle.pauseButtonEnable = false;

            m_BattleMode++;
        }
        // バトル継続中
        else
        {
            // バフ・デバフ関連
            List<bool> hasBuffs = new List<bool> { false, false, false, false, false, false, false, false };
            // Both lists use the same slots: 0 attack, 1 defense, 2 magic attack, 3 magic defense,
            // 4 hit, 5 evade, 6 knockback tolerance, 7 critical rate. A slot lights only for an
            // active effect with positive duration and a positive value for that stat. The
            // player's effects drive playerBuffIcons and the first enemy's drive enemyBuffIcons.
            List<bool> hasDebuffs = new List<bool> { false, false, false, false, false, false, false, false };

            if (0 < m_Player.passiveEffects.Length)
            {
                foreach (BasePassiveEffect e in m_Player.passiveEffects)
                {
                    if (0f < e.duration && e.isActive)
                    {
                        if (0f < e.attack)  { hasBuffs[0] = true; }
                        if (0f < e.defense) { hasBuffs[1] = true; }
                        if (0f < e.magicAttack) { hasBuffs[2] = true; }
                        if (0f < e.magicDefense){ hasBuffs[3] = true; }
                        if (0 < e.hit)          { hasBuffs[4] = true; }
                        if (0 < e.evade)        { hasBuffs[5] = true; }
                        if (0 < e.knockbackTolerance)   { hasBuffs[6] = true; }
                        if (0 < e.criticalRate) { hasBuffs[7] = true; }
                    }
                }
            }
            if (0 < m_Enemys[0].passiveEffects.Length)
            {
                foreach (BasePassiveEffect e in m_Enemys[0].passiveEffects)
                {
                    if (0f < e.duration && e.isActive)
                    {
                        if (0f < e.attack)  { hasDebuffs[0] = true; }
                        if (0f < e.defense) { hasDebuffs[1] = true; }
                        if (0f < e.magicAttack) { hasDebuffs[2] = true; }
                        if (0f < e.magicDefense){ hasDebuffs[3] = true; }
                        if (0 < e.hit)          { hasDebuffs[4] = true; }
                        if (0 < e.evade)        { hasDebuffs[5] = true; }
                        if (0 < e.knockbackTolerance)   { hasDebuffs[6] = true; }
                        if (0 < e.criticalRate) { hasDebuffs[7] = true; }
                    }
                }
            }
            // Rewrites all eight icons every frame, so an icon turns off as soon as its effect
            // expires; both icon arrays need at least eight entries.
            for (int i = 0; i < 8; i++)
            {
                if (hasBuffs[i])    { m_uiBattle.playerBuffIcons[i].SetActive(true); }
                else                { m_uiBattle.playerBuffIcons[i].SetActive(false); }
                    
                if (hasDebuffs[i])  { m_uiBattle.enemyBuffIcons[i].SetActive(true); }
                else                { m_uiBattle.enemyBuffIcons[i].SetActive(false); }
            }

            // m_BattleTimer - m_BattleTime is the fight's start time, shifted by any super-skill
            // extension, so dm is the elapsed seconds. Example: deadline 80.5, battle time 60, now
            // 30.5 gives 10.
            float dm = -1.0f * (m_BattleTimer - m_BattleTime - Time.time);
            // ラスボスの鬼モード演出
            if (m_EnemysController[0].RageCheckTime(dm) && m_Enemys[0] != null)
            {
                RageModeStaging(m_Enemys[0]);
            }
            
			// 毒・麻痺・沈黙
			if (0 < m_Player.passiveEffects.Length)
            {
                foreach (BasePassiveEffect e in m_Player.passiveEffects)
                {
                    // 毒
                    if (e.badStatusType == (int)BadStatusType.POISON
                    && 0f < e.duration)
                    {
                        // Each status tick runs once per RunBattleMode call, that is once per
                        // frame, and does not check isActive. Poison deals 5% of maxLife each time
                        // the duration lands on a multiple of BATTLE_TIME. Example: a duration of
                        // 130 hits at 120, 60 and 0, for 15% in total.
                        e.duration -= 1.0f;
                        if (e.duration % BATTLE_TIME == 0.0f)
                        {
                            m_Player.currentLife -= m_Player.maxLife * 0.05f;
                        }
                    }

                    // 麻痺
                    if (e.badStatusType == (int)BadStatusType.PARALYSIS
                    && 0f < e.duration)
                    {
                        // Paralysis re-freezes the player every frame and releases the player on
                        // the frame the duration reaches zero.
                        e.duration -= 1.0f;
                        m_PlayerController.freeze = true;

                        if (e.duration <= 0f)
                        {
                            m_PlayerController.freeze = false;
                        }
                    }

                    // 沈黙
                    if (e.badStatusType == (int)BadStatusType.NOTSKILL 
                    && 0f < e.duration)
                    {
                        // Silence hides all four skill buttons each frame and shows them again
                        // when the duration reaches zero.
                        e.duration -= 1.0f;
                        m_uiBattle.skillButton1.gameObject.SetActive(false);
                        m_uiBattle.skillButton2.gameObject.SetActive(false);
                        m_uiBattle.skillButton3.gameObject.SetActive(false);
                        m_uiBattle.skillButton4.gameObject.SetActive(false);

                        if (e.duration <= 0f)
                        {
                            m_uiBattle.skillButton1.gameObject.SetActive(true);
                            m_uiBattle.skillButton2.gameObject.SetActive(true);
                            m_uiBattle.skillButton3.gameObject.SetActive(true);
                            m_uiBattle.skillButton4.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 戦闘判定
    /// </summary>
    public void CheckBattleMode()
    {
        // Runs for exactly one frame per finished fight. It removes a start telop that is still
        // showing.
        Debug.Log(string.Format("バトル終了: count {0:D} {1:S}", m_BattleCount, m_Result.ToString()));

        if (battleStartTelop)
        {
            Destroy(battleStartTelop);
        }

        // 最終戦闘に負ける
        if (m_Result == RESULT.LOSE || m_Result == RESULT.TIMEOUT)
        {
            // ポーズ中だったらリザルト表示を遅らせる
            if (!m_IsPaused)
            {
                // The telop is shown only when not paused; otherwise TogglePause shows it on
                // resume. A loss skips WAIT and NEXT and goes straight to RESULT, while the result
                // post runs in parallel; ResultBattleMode2 later waits for its reply.
                if (m_Result == RESULT.LOSE)
                {
                    CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_lose", "Panel_lose", this.transform);
                }
                else
                {
                    CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_timeup", "Panel_timeup", this.transform);
                }
            }
            else
            {
                m_IsResultCutinWaiting = true;
            }

            // タイムを稼ぐ
            m_WaitTimer = Time.time + LOSE_WAIT_TIME;

            // シーン遷移
            m_BattleMode = BATTLE_MODE.RESULT;
            StartCoroutine(ResultSaveServer(false));

        }
        // 最終戦闘に勝つ
        else
        {
            // With three battles: winning index 1 makes the count 2, which is below 3, so the mode
            // becomes WAIT; winning index 2 makes it 3, so the run goes to RESULT.
            m_BattleCount++;

            // ポーズ中だったらリザルト表示を遅らせる
            if (!m_IsPaused)
            {
                CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_win", "Panel_win", this.transform);
            }
            else
            {
                m_IsResultCutinWaiting = true;
            }

            // 勝利時　次戦闘があるかどうかで分ける
            if (m_BattleCount >= m_BattleNum)
            {
                // タイムを稼ぐ
                m_WaitTimer = Time.time + TELOP_WIN_WAIT_TIME;

                // シーン遷移
                m_BattleMode = BATTLE_MODE.RESULT;
                StartCoroutine(ResultSaveServer(false));
            }
            else
            {
                // タイムを稼ぐ
                m_WaitTimer = Time.time + NEXT_WAIT_TIME;

                // シーン遷移
                m_BattleMode++;
            }
        }
    }

    /// <summary>
    /// 戦闘判定待機
    /// </summary>
    public void WaitBattleMode()
    {
        // After the wait, life carries into the next battle with the charm bonus added, and the
        // fade-out starts. NEXT then waits for the fade-out to finish.
        if (m_WaitTimer > Time.time)
        {
            return;
        }

        // 余っていたら、次のバトルに持ち込むため、暫定どおり加算
        m_Player.currentLife += m_Player.charm;

        // バトルフェードアウト
        m_BattleFade.animation.Play("FadeOut");

        // シーン遷移
        m_BattleMode++;
    }

    /// <summary>
    /// 次の戦闘へ
    /// </summary>
    public void NextBattleMode()
    {
        // バトルフェードアウトまち
        if (m_BattleFade.animation.isPlaying)
        {
            return;
        }

        // 次のバトルセット
        StartCoroutine(SetBattle());
        // SetBattle deletes the old enemy and recomputes the boss and rare flags. It rebuilds only
        // the map and the enemy, so the player keeps its current life, then resets placement,
        // camera and music and sets INIT. NEXT_WAIT idles until then.
        m_BattleMode = BATTLE_MODE.NEXT_WAIT;
    }

    /// <summary>
    /// 次の戦闘セット完了まで
    /// </summary>
    public void NextWaitBattleMode()
    {
        // ローディングの処理だけ
    }

    /// <summary>
    /// 次の戦闘の設定
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetBattle()
    {
        // ローディング開始
        OpenNowLoading();

        // 戦闘終了
        DeleteEnemy();

        // ボス戦の設定を再度行う
        m_rareEnebale = false;
        // データが指定されていればボス判定をここで行う
        if (m_EnemyDatas != null)
        {
            // 属性をvarに格納
            int enemyBattleType = m_EnemyDatas[m_BattleCount].battleType;

            // ポス戦の同定
            // BattleTypeでレアエネミーかボスを区別する
            if (enemyBattleType == 3) // 現在ボス戦だった時
            {
                // Stopping the music here clears any track playing before the boss fight; SetBGM
                // below then decides what plays.
                m_BossEnable = true;
                m_rareEnebale = false;
                CommonSys.StopBGM();
            }
            else if (enemyBattleType == 2) // 現在おまけバトル(レアエネミー戦)だったとき
            {
                m_BossEnable = false;
                m_rareEnebale = true;
            }
        }
        else if (m_BattleCount >= (m_BattleNum - 1))
        {
            // Same rule as in Create: without designated data, the last battle index is the boss.
            m_BossEnable = true;
            CommonSys.StopBGM();
        }


        // 余計なアセットのアンロード
        Resources.UnloadUnusedAssets();

        // マップの生成
        yield return StartCoroutine(CreateMap(m_BattleCount));

        // 敵の生成
        yield return StartCoroutine(CreateEnemy(m_BattleCount));

        // プレイヤーの配置
        SetPlayer();

        // 敵の配置
        SetEnemy();

        // カメラの設定
        SetCamera();

        // BGMの設定
        SetBGM();

        // ローディング終了
        CloseNowLoading();

        // 戦闘導入へ
        m_BattleMode = BATTLE_MODE.INIT;
    }

    /// <summary>
    /// 終了時のカメラ演出
    /// </summary>
    public void ResultBattleMode()
    {
        // After the telop wait, returns both fighters to their start points and plays the result
        // music once, without looping, along with a result camera. It sets the next wait and hides
        // the battle UI.
        if (m_WaitTimer > Time.time)
        {
            return;
        }

        // レコーディング終了
        if (mRecFlag == 1)
        {
            Debug.Log("@@@ StopRecoding");
            RecWrapper.StopRecoding();
        }

        m_Player.transform.position = PLAYER_START_POSITION;
        m_Player.transform.rotation = Quaternion.identity;
        m_Enemys[0].transform.position = ENEMY_START_POSITION;

        // 負けた
        if (m_Result == RESULT.LOSE || m_Result == RESULT.TIMEOUT)
        {
            // The lose camera plays on the camera parent's Animation. If the player continues,
            // SetCamera stops it and restores the parent's pose.
            CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm11", typeof(AudioClip)) as AudioClip, 1.0f, 0f, false);
            m_LoseCameraAnimation.Play("cameraLose");
            m_WaitTimer = Time.time + LOSE_WAIT_TIME;

        }
        else if (m_Result == RESULT.WIN)
        {
            CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm10", typeof(AudioClip)) as AudioClip, 1.0f, 0f, false);
            // Win clips use the "cameraWin_" prefix from the player's model path. No clip is
            // loaded on demand here; without a match, "cameraWin" plays.
            int offset = m_PlayerData.useModelPath.IndexOf("_", 3);

            string cameraWinAnimationClipName = "cameraWin_" + m_PlayerData.useModelPath.Substring(0, offset);
            // 一致した文字で始まるアニメーションクリップを全てリストアップ
            List<string> matchingCameraWinAnimations = new List<string>();
            foreach (AnimationState state in playerCamera.animation)
            {
                if (state.clip.name.StartsWith(cameraWinAnimationClipName))
                {
                    matchingCameraWinAnimations.Add(state.clip.name);
                }
            }
            // 見つかったアニメーションの中からランダムで一個選択
            int randomIndex = UnityEngine.Random.Range(0, matchingCameraWinAnimations.Count);

            // アニメーション再生
            if ((matchingCameraWinAnimations.Count > 0) && (playerCamera.animation[matchingCameraWinAnimations[randomIndex]] != null))
            {
                Debug.Log("勝ちカメラ : " + matchingCameraWinAnimations[randomIndex]);
                playerCamera.animation.Play(matchingCameraWinAnimations[randomIndex]);
            }
            else
            {
                Debug.Log("勝ちカメラ : " + "cameraBoss");
                playerCamera.animation.Play("cameraWin");
            }

            m_WaitTimer = Time.time + WIN_WAIT_TIME;

            // キャラクターをキャラクター固有のカメラアニメーションさせます
            CharacterAnimator animator = m_Player.GetComponent<CharacterAnimator>();
            animator.ActionWin();

            // キャラクターをボイスを鳴らさせます
            m_Player.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_WIN);

            // キャラクターの勝利後のillustrationを描画するカメラを設定 BGMカメラに干渉しないように
            cameraRoot.transform.localPosition = PLAYER_START_POSITION;
            // Moves the camera root to the player's start point with zero rotation for the win
            // pose.
            cameraRoot.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,0f));
        }
        else
        {
            CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm11", typeof(AudioClip)) as AudioClip, 1.0f, 0f, false);
            m_LoseCameraAnimation.Play("cameraLose");
            m_WaitTimer = Time.time + LOSE_WAIT_TIME;
        }

        // プレイヤー登場演出
        if (m_uiBattle != null)
        {
            m_uiBattle.Hide(true);
        }

        // シーン変更
        m_BattleMode++;
    }

    /// <summary>
    /// リザルトウィンドウが出現する前の待機状態
    /// </summary>
    public void ResultBattleModeBeforeWindowDisplay()
    {
        // Holds until the result camera's wait ends, then moves to RESULT_WAIT, which runs
        // ResultBattleMode2.
        if (m_WaitTimer > Time.time)
        {
            return;
        }

        // シーン変更
        m_BattleMode++;
    }

    /// <summary>
    /// 終了時のウインドウ表示
    /// </summary>
    public void ResultBattleMode2()
    {
        // 今チュートリアルしているのならちゃんと終了するまでまつ
        if (g_BattleTutorialEnable && !m_tutorialSystem.tutorialFinished)
        {
            // Polls each frame until the tutorial has finished and the server reply exists. After
            // CreateResultWindow the mode is RESULT_WAIT2, which idles; leaving the scene or
            // continuing comes from window callbacks.
            return;
        }

        // 戦闘の結果がまだ来てない
        if (m_BattleResultData == null)
        {
            return;
        }

        // リザルトウィンドウの展開
        CreateResultWindow();

        // シーン変更
        m_BattleMode++;
    }

    /// <summary>
    /// リザルト終了待ち
    /// </summary>
    public void ResultWaitBattleMode()
    {
        // リザルトで戻るのでカット
    }

    /// <summary>
    /// 終了
    /// </summary>
    public void ExitBattleMode()
    {
    }


    /// <summary>
    /// コンティニュー
    /// </summary>
    public void ContinueBattleMode()
    {
        // Waits for the fade-out that CheckContinue started on a successful continue.
        if (m_BattleFade.animation.isPlaying)
        {
            return;
        }
        m_BattleMode = BATTLE_MODE.CONTINUE_WAIT;
    }
    /// <summary>
    /// isAction is false here because PreContinue cleared it; BattleContinue clears it again when
    /// it finishes, so the replay starts only once.
    /// </summary>
    public void ContinueWaitBattleMode()
    {
        if (!isAction)
        {
            isAction = true;
            StartCoroutine(BattleContinue());
        }
    }

#region チュートリアル関連
    
    // チュートリアルウィンドウを生成
    public void CreateTutorialWindow(string text, string iTexture)
    {
        // Wraps a single text and texture into one-element arrays for the array overload.
        string[] texts = new string[1];
        string[] textures = new string[1];
        texts[0] = text;
        textures[0] = iTexture;
        CreateTutorialWindow(texts, textures);
    }
    /// <summary>
    /// Reuses the window after its first creation. The click callback comes from m_tutorialSystem,
    /// which exists only in tutorial battles.
    /// </summary>
    public void CreateTutorialWindow(string[] texts, string[] iTextures)
    {
        // タッチもゲーム再開も共通
        Transform trans = GetUIActorTransform();
        if (m_TutorialWindow == null)
        {
            GameObject gmo = CommonUtil.InstantiatePrefub(
                            "Prefabs/common/Panel_tutorial",
                            "Panel_tutorial",
                            trans);
            m_TutorialWindow = gmo.GetComponent<PainTipsWindow>();
        }
        else
        {
            m_TutorialWindow.gameObject.SetActive(true);
        }

        // Setによってはポーズも再開する
        m_TutorialWindow.SetData(
                    texts,
                    iTextures,
                    true,
                    m_tutorialSystem.OnTipsWindowClick
        );

        m_TutorialWindow.Open();
    }
    
#endregion

#region 勝利・敗北 ダイアログ・ウィンドウ
    /// <summary>
    /// リザルトウィンドウの展開
    /// </summary>
    public void CreateResultWindow()
    {
        // A win opens the result panel with the server reply. A retire leaves the scene directly.
        // Any other outcome opens the continue prompt, guarded by isAction.
        Transform trans = GetUIActorTransform();

        // 勝った場合
        if (m_Result == RESULT.WIN)
        {
            if (m_BattleResult == null)
            {
                GameObject gmo = CommonUtil.InstantiatePrefub(
                                "Prefabs/Battle/Panel_btl_result",
                                "Panel_btl_result",
                                trans);
                if (gmo != null)
                {
                    m_BattleResult = gmo.GetComponent<PainBattleResult>();
                }
            }
            else
            {
                m_BattleResult.gameObject.SetActive(true);
            }

                m_BattleResult.SetData(
                m_BattleResultData,
                OnClickResultWindow
            );

            m_BattleResult.Open();
        }
        // リタイア
        else if (isRetire)
        {
            // After this increment, ResultBattleMode2 adds its own, so the mode ends at EXIT.
            if (g_EventID != 0)
            {
                CommonSys.GetSystem().ChangeScene(g_EventScene);
            }
            else
            {
                CommonSys.GetSystem().ChangeScene(SCENE_STAGE_SELECT);
            }
            m_BattleMode++;
        }
        // コンテニュー可能な時はコンテニュー分岐
        else if (!isAction)
        {
            isAction = true;
            PreContinue();
        }
    }

    // ウィンドウタップ時
    public bool OnClickResultWindow()
    {
        // チュートリアルの場合
        if (g_BattleTutorialEnable)
        {
            // A tutorial clears tutorial progress up to MYPAGE and then opens that scene. A result
            // that names an ADV file plays it before returning to the event or stage-select scene.
            BattleAreaMode = 0;
            StartCoroutine(NextScene());
            return true;
        }
        else if (m_BattleResultData != null && m_BattleResultData.advfile != null && m_BattleResultData.advfile != string.Empty)
        {
            if (g_EventID != 0)
            {
                ChangeSceneAdv(COMMON_ADV_PATH + m_BattleResultData.advfile, GetUserName(), g_EventScene);
            }
            else
            {
                ChangeSceneAdv(COMMON_ADV_PATH + m_BattleResultData.advfile, GetUserName(), SCENE_STAGE_SELECT);
            }

            BattleAreaMode = 0;
        }
        else
        {
            if (m_BattleResultData.clearType == 2)  //特殊クエストクリアなら取り出し画面へ
            {
                BattleAreaMode = 0;
            }
            if (g_EventID != 0)
            {
                CommonSys.GetSystem().ChangeScene(g_EventScene);
            }
            else
            {
                CommonSys.GetSystem().ChangeScene(SCENE_STAGE_SELECT);
            }
        }
        // Moves on from RESULT_WAIT2 to EXIT.
        m_BattleMode++;

        return true;
    }

    // チュートリアル完了後、次のシーンへ
    private IEnumerator NextScene()
    {
        // チュートリアルの進行削除
        yield return StartCoroutine(SetTutorialForward(TUTORIAL_NO.MYPAGE));

        // マイページにジャンプ
        ChangeScene(SCENE_MYPAGE);
    }

    // コンテニュー時の実行項目
    private void PreContinue()
    {
        // The prompt text is message 140120 with the item's name, price and count; a price of zero
        // or less is shown as "1". With no continue item, the text stays empty. isAction is
        // cleared at the end so that the prompt's buttons work.
        Transform trans = GetUIActorTransform();
        string strWindow = string.Empty;
        if (m_ContinueItem != null)
        {
            strWindow = CommonUtil.StrFormat(GetText(SCENE_BATTLE_MAIN, 140120),
                                            new string[] {
                                                m_ContinueItem.name,
                                                (m_ContinueItem.price > 0) ? m_ContinueItem.price.ToString() : "1",
                                                m_ContinueItem.num.ToString()
                                            }
                                        );
        }
        m_ContinueWindow = CommonUtil.CreateCommonWindow(
            m_ContinueWindow,
            trans.parent,
            strWindow,
            CommonWindow.BTN_TYPE.TWO,
            OnClickContinue
        );
        m_ContinueWindow.ScalingBackGround(new Vector3(1000, 2000));
        isAction = false;
    }

    // 戻る or コンテニュー
    private bool OnClickContinue(GameObject gmo, int no)
    {
        // Button 1 checks and spends a continue; button 2 leaves for the event or stage-select
        // scene and advances the mode.
        m_ContinueWindow.Close(false);

        // コンテニューする
        // 所持数をチェックする
        if (no == 1)
        {
			int enoughNum = 0;
			StartCoroutine(CheckContinue(enoughNum));
        }
        else if (no == 2)
        {
            if (g_EventID != 0)
            {
                CommonSys.GetSystem().ChangeScene(g_EventScene);
            }
            else
            {
                CommonSys.GetSystem().ChangeScene(SCENE_STAGE_SELECT);
            }
            m_BattleMode++;
        }

        return true;
    }
#endregion
#region サーバ通信
    // 属性マトリクスを受け取る
    public IEnumerator ReceiveElementMatrixData()
    {
        // Yields once and finishes without reading anything.
        yield return 1;
    }
    /// <summary>
    /// Runs four stages, each polling a flag once per frame until its callback arrives: restore
    /// pending purchases, consume them, check whether the item can be bought, then post the
    /// continue. The num argument is overwritten with the item count before use.
    /// </summary>
    private IEnumerator CheckContinue(int num)
    {
        bool result = false;
        UInt64 old_battleId = g_BattleID;

        // ローディング開始
        LockButton();
        OpenConnecting();

        // ブティックにあるコンテニュー用アイテムを取得
        m_isPurchaseLoadCheck = false;
        // Keys of the saved restore table are product IDs that OnClickBuyConfirmation recorded
        // before buying.
        List<string> listCheck = new List<string>();
        foreach (KeyValuePair<string, string> pair in SaveDataAccessor<SDPurchase>.Data.restore)
        {
            listCheck.Add(pair.Key);
        }
        PurchaseManager.LoadProductListAndroid(ConsumeSuccessful, ConsumeFailed, listCheck.ToArray());
        while (!m_isPurchaseLoadCheck)
        {
            yield return null;
        }
        // Verifies each pending purchase with the server one at a time; Restore adds the accepted
        // ones to removeList.
        foreach (GooglePurchase gp in m_GooglePurchase)
        {
            yield return StartCoroutine(Restore(gp.productId, PurchaseUtil.GetOrderId(gp), gp.originalJson, gp.signature));
        }

        // コンシュームの実行
        // コンシュームをOFFにしていると未消化の所持アイテム数を取得できない
        m_isCallConsumeProductCheck = false;
        // Consumes the verified products in the store; PurchaseCallConsumeProduct sets the flag
        // this loop waits for.
        if (removeList != null)
        {
            PurchaseManager.CallConsumeProduct(PurchaseCallConsumeProduct, removeList.ToArray());
            while (!m_isCallConsumeProductCheck)
            {
                yield return null;
            }
        }

        // リトライデータに格納されている本目消費持アイテムについての処理
        foreach (string key in removeList)
        {
            if (SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(key))
            {
                SaveDataAccessor<SDPurchase>.Data.restore.Remove(key);
            }
        }

        // num is the continue count from the result reply, or from a later verified purchase. The
        // store is asked about availability only until it answers that the item can be bought;
        // with no continue item, the wait is skipped.
        num = 0;
        if (m_ContinueItem != null)
        {
			num = m_ContinueItem.num;
			if (!isProductEnabled)
			{
				// コンテニュー用アイテムをチェックする
				isProductCheck = false;
				string[] products = new string[1];
				products[0] = m_ContinueItem.productID;
				PurchaseManager.LoadProductList(PurchaseLoadProductListResponse, products);
			}
        }
        else
        {
            isProductCheck = true;
        }
        while (!isProductCheck)
        {
            yield return null;
        }

        // アイテム残っていたらコンテニューを送る
        if (num > 0)
        {
            // Asks the server to continue. On success, the new battle ID and key replace the
            // globals that the next result post sends.
            m_Requester.SetServerName(GetRequestURL());
            painBattleContinue_SendData sendData = new painBattleContinue_SendData();
            sendData.battleID = g_BattleID;
            sendData.battleKey = g_BattleKey;
            yield return StartCoroutine(m_Requester.PostRequest("battle/Continue", sendData, false));
            painBattleContinue_GetData getData = m_Requester.GetData<painBattleContinue_GetData>();
            // When the server refuses, the coroutine changes scene and then yields forever; it
            // ends when the scene change destroys this object.
            if (getData == null || getData.rslt != 1)
            {
                bool loop = true;
                yield return 1;

                if (g_EventID != 0)
                {
                    CommonSys.GetSystem().ChangeScene(g_EventScene, null, false);
                }
                else
                {
                    CommonSys.GetSystem().ChangeScene(SCENE_STAGE_SELECT, null, false);
                }

                while ( loop == true ) {
                    yield return 0;
                }
            }
            else
            {
                result = true;
                g_BattleID = getData.battleID;
                g_BattleKey = getData.battleKey;
            }
            m_Requester.Clear();
        }

        // ローディング終了
        CloseConnecting();
        UnlockButton();
        Transform trans = GetUIActorTransform();
        // A successful continue fades out, and CONTINUE waits for that fade before the replay.
        if (result)
        {
            Debug.Log(string.Format("BattleID: {0:D}→{1:D}", old_battleId, g_BattleID));
            Debug.Log("BattleKey updated");

            m_BattleFade.animation.Play("FadeOut");
            m_BattleMode = BATTLE_MODE.CONTINUE;
        }
        else
        {
            string message = string.Empty;
            // コンテニュー用アイテムが課金項目の時
            if (isProductEnabled)
            {
                // Without a continue, a buyable item opens a purchase confirmation. Otherwise a
                // non-buy window with relabeled buttons opens.
                message = CommonUtil.StrFormat(GetText(SCENE_BATTLE_MAIN, 140130),
                                                new string[] { m_ContinueItem.name });
                m_ConfirmationWindow = CommonUtil.CreateCommonWindow(
                    m_ConfirmationWindow,
                    trans.parent,
                    message,
                    CommonWindow.BTN_TYPE.TWO,
                    OnClickBuyConfirmation
                );
            }
            else
            {
                message = CommonUtil.StrFormat(GetText(SCENE_BATTLE_MAIN, 140140),
                                                new string[] { m_ContinueItem.name });
                m_NonBuyWindow = CommonUtil.CreateCommonWindow(
                    m_NonBuyWindow,
                    trans.parent,
                    message,
                    CommonWindow.BTN_TYPE.TWO,
                    OnClickProductNG
                );
                m_NonBuyWindow.ChangeButtonLabel(GetText(SCENE_BATTLE_MAIN, 140650), GetText(SCENE_BATTLE_MAIN, 140660));
            }
                        
            (isProductEnabled ? m_ConfirmationWindow : m_NonBuyWindow).ScalingBackGround(new Vector3(1000, 2000));
        }

        yield return null;
    }

    // 購入確認
    private bool OnClickBuyConfirmation(GameObject gmo, int no)
    {
        // Records the product ID in the restore table and saves it before Buy, so a purchase
        // interrupted before verification is restored by the next CheckContinue. The store reports
        // back through PurchaseItemAdded, StorePurchaseCancelled or StorePurchaseFailed.
        m_ConfirmationWindow.Close(false);
        // 購入処理を呼び出す
        if (no == 1)
        {
            LockButton();
            OpenConnecting();

            // 購入直前にリストアの情報を埋める
            if (!SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(m_ContinueItem.productID))
            {
                SaveDataAccessor<SDPurchase>.Data.restore.Add(m_ContinueItem.productID, "1");
            }
            SaveDataAccessor<SDPurchase>.Save();

            string productId = m_ContinueItem.productID;
            PurchaseManager.Buy(productId);
        }
        // キャンセルしたら戻る
        else if (no == 2)
        {
            // Cancelling the purchase reopens the continue prompt.
            m_ContinueWindow.Open();
        }
        
        return true;
    }

    /// <summary>
    /// 購入不可アイテム
    /// </summary>
    private bool OnClickProductNG(GameObject gmo, int no)
    {

        // コンティニュー
        if (no == 1 && !isAction)
        {
            // Button 1, when nothing is busy, shows the continue prompt again. Any other press,
            // including button 1 while busy, leaves the scene and advances the mode.
            m_NonBuyWindow.Close(false);
            isAction = true;
            PreContinue();
            return true;
        }
        // 戻る
        else
        {
            if (g_EventID != 0)
            {
                CommonSys.GetSystem().ChangeScene(g_EventScene);
            }
            else
            {
                CommonSys.GetSystem().ChangeScene(SCENE_STAGE_SELECT);
            }
            m_BattleMode++;
        }

        return true;
    }

    // ストアに登録された商品のロード成功時
    void PurchaseLoadProductListResponse(bool flag)
    {
        // Both flags are set together, which releases the availability wait in CheckContinue.
        Debug.Log("PurchaseLoadProductListResponse: " + flag);
        isProductCheck = true;
        isProductEnabled = flag;
    }

    // リストア成功時
    private bool m_isPurchaseLoadCheck = false;
    void ConsumeSuccessful(List<GooglePurchase> googlePurchase)
    {
        Debug.Log("ConsumeSuccessful: ");
        m_GooglePurchase = googlePurchase;
        m_isPurchaseLoadCheck = true;
    }

    // リストア失敗時
    void ConsumeFailed(bool ret)
    {
        Debug.Log("ConsumeFailed: ");
        // 失敗したら情報はないよー
        m_GooglePurchase = new List<GooglePurchase>();
        m_isPurchaseLoadCheck = true;
    }

    // コンシュームチェック時
    private bool m_isCallConsumeProductCheck = false;
    /// <summary>
    /// CheckContinue clears this flag before consuming and polls it until this callback runs,
    /// whatever flag the store reports.
    /// </summary>
    void PurchaseCallConsumeProduct(bool flag)
    {
        Debug.Log("PurchaseCallConsumeProduct: " + flag);
        m_isCallConsumeProductCheck = true;
    }

    // 未消費商品をリストアする
    protected IEnumerator Restore(string productId, string orderId, string receipt, string signature)
    {
        // The server answers OK or already-done both count as verified: the product is queued for
        // consumption and its store transaction is finished. The signature is sent only when
        // non-null.
        m_Requester.SetServerName(GetRequestURL());
        shopBuyStoneRequest sendData = new shopBuyStoneRequest();
        sendData.productId = productId;
        sendData.orderId = orderId;
        sendData.receipt = receipt;
        if (signature != null)
        {
            sendData.signature = signature;
        }
        yield return StartCoroutine(m_Requester.PostRequest("payment/VerifyReceipt", sendData, false));
        shopBuyStoneResponse rcvData = m_Requester.GetData<shopBuyStoneResponse>();
        if (rcvData != null)
        {
            // Item Already Owedの場合も
            if (rcvData.rslt == (int)PAIN_ERR.RESULT.OK
            || rcvData.rslt == (int)PAIN_ERR.RESULT.ERRCODE_PAYMENT_RECEIPT_STATUS_ALREADY_DONE)
            {
                // 購入時に取ってきたIDはのちのリストアで使うので消費する対象アイテム
                removeList.Add(productId);
                PurchaseManager.FinishPendingTransaction(orderId);
            }
        }
        m_Requester.Clear();
    }

    // 商品を購入した際それが追加されていることをここに？通知します
    private void PurchaseItemAdded(string productId, string orderId, string receipt, string signature)
    {
        // Saves the purchase data and starts verification, unless another continue or purchase
        // flow holds isAction.
        Debug.Log("PurchaseItemAdded");

        SaveDataAccessor<SDPurchase>.Save();

        if (!isAction)
        {
            isAction = true;
            StartCoroutine(BuyContinueItem(productId, orderId, receipt, signature));
        }
    }

    // キャンセルされた時
    private void StorePurchaseCancelled(string productId)
    {
        // Only closes the connecting overlay and unlocks the buttons.
        Debug.Log("StorePurchaseCancelled");
        CloseConnecting();
        UnlockButton();
    }

    // 失敗した時
    private void StorePurchaseFailed(string productId, string error)
    {
        Debug.Log("StorePurchaseFailed");
        CloseConnecting();
        UnlockButton();

        // メッセージボックス表示
        Transform trans = GetUIActorTransform();
        string windowText = GetText(SCENE_BATTLE_MAIN, 140640);
        // The failure dialog's button leads to OnClickDialogueButton, which reopens the continue
        // prompt.
        m_BuyResultWindow = CommonUtil.CreateCommonWindow(
                        m_BuyResultWindow,
                        trans.parent,
                        windowText,
                        CommonWindow.BTN_TYPE.ONE,
                        OnClickDialogueButton
                    );
    }
    
    // コンテニューアイテム購入実施
    private IEnumerator BuyContinueItem(string productId, string orderId, string receipt, string signature)
    {
        // Verifies the receipt with the server and, on OK, shows the before and after counts and
        // sets the continue count to manastonesAfter. The restore entry is removed and saved only
        // on success; isAction is cleared either way.
        Transform trans = GetUIActorTransform();

        m_Requester.SetServerName(GetRequestURL());
        shopBuyStoneRequest sendData = new shopBuyStoneRequest();
        sendData.productId = productId;
        sendData.orderId = orderId;
        sendData.receipt = receipt;
        sendData.signature = signature;
        yield return StartCoroutine(m_Requester.PostRequest("payment/VerifyReceipt", sendData, false));
        shopBuyStoneResponse rcvData = m_Requester.GetData<shopBuyStoneResponse>();

        bool result = false;
        if (rcvData != null && rcvData.rslt == (int)PAIN_ERR.RESULT.OK)
        {
            result = true;

            string windowText = CommonUtil.StrFormat(GetText(SCENE_BATTLE_MAIN, 140150),
                                                     new string[] {
                                                            rcvData.buyProduct.name.ToString(),
                                                            rcvData.manastonesBefore.ToString(),
                                                            rcvData.manastonesAfter.ToString()
                                                        }
                                                    );
            m_BuyResultWindow = CommonUtil.CreateCommonWindow(
                            m_BuyResultWindow,
                            trans.parent,
                            windowText,
                            CommonWindow.BTN_TYPE.ONE,
                            OnClickDialogueButton
                         );

            // 書き換え
            if (m_ContinueItem != null)
            {
                m_ContinueItem.num = rcvData.manastonesAfter;
            }
        }
        m_Requester.Clear();
        CloseConnecting();
        UnlockButton();

        if (result)
        {
            // リストアの情報を消しておく
            if (SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(productId))
            {
                SaveDataAccessor<SDPurchase>.Data.restore.Remove(productId);
            }
            SaveDataAccessor<SDPurchase>.Save();
        }

        isAction = false;

        yield return null;
    }


    /// <summary>
    /// Rebuilds the continue prompt text with the current count and reopens the prompt. It relies
    /// on PreContinue having created m_ContinueWindow.
    /// </summary>
    private bool OnClickDialogueButton(GameObject obj, int no)
    {
        m_BuyResultWindow.Close(false);

        if (m_ContinueItem != null)
        {
            // コンテニュー文言生成
            string strWindow = CommonUtil.StrFormat(GetText(SCENE_BATTLE_MAIN, 140120),
                                                    new string[] {
                                                            m_ContinueItem.name,
                                                            (m_ContinueItem.price > 0) ? m_ContinueItem.price.ToString() : "1",
                                                            m_ContinueItem.num.ToString()
                                                            }
                                                    );
            m_ContinueWindow.ChangeText(strWindow);
        }

        // ウィンドウ表示
        m_ContinueWindow.Open();

        return true;
    }
    #endregion


    /// <summary>
    /// コンテニューされて再挑戦する演出
    /// </summary>
    private IEnumerator BattleContinue()
    {
        // Plays the continue animation and waits 0.5 s. It then restores full life, resets the
        // player and replays the same battle index from INIT.
        CharacterAnimator anim = m_Player.GetComponent<CharacterAnimator>();
        anim.ActionContinue();


        yield return new WaitForSeconds(0.5f);

        // プレイヤー
        m_Player.currentLife = m_Player.maxLife;

        // 除外モーションにしていたら戻す
        m_Player.ResetState();

        // 戦闘準備
        SetPlayer();
        SetEnemy();
        SetCamera();

        // BGMの設定
        SetBGM();

        // 戦闘導入へ
        m_BattleMode = BATTLE_MODE.INIT;
        isAction = false;
        yield return null;
    }

    // *
    // *カットイン表示API
    // *

    public override void DisplayCutin(Texture useTexture, BattleCharacterCore skillUser)
    {
		// Stops game time completely until FinishCutin sets the scale back to 1.
		Time.timeScale = 0.0f;
    }

	public override void FinishCutin()
	{
		Time.timeScale = 1.0f;
	}

    /// <summary>
    /// Both sides use the same prefab; only the model path differs, taken from the player data or
    /// from the current enemy entry. The cut-in is destroyed after 2 s of scaled time.
    /// </summary>
    private IEnumerator CutinPhase(BattleCharacterCore skillUser)
    {
        GameObject battleCutinObj;
        if (skillUser.isPlayerCharacter)
        {
            battleCutinObj = CommonUtil.InstantiatePrefub("Prefabs/Battle/Player_Cutin", "Player_Cutin", this.transform);
            GameObject gmo = CommonUtil.SearchGroupChild("cutinObj", battleCutinObj.transform, 0);
            Cutin cutin = gmo.GetComponent<Cutin>();
            cutin.charaName = m_PlayerData.useModelPath;
            cutin.ChangeTexture(false);
            Debug.Log(cutin.charaName);
        }
        else
        {
            battleCutinObj = CommonUtil.InstantiatePrefub("Prefabs/Battle/Player_Cutin", "Player_Cutin", this.transform);
            GameObject gmo = CommonUtil.SearchGroupChild("cutinObj", battleCutinObj.transform, 0);
            Cutin cutin = gmo.GetComponent<Cutin>();
            cutin.charaName = (m_EnemyDatas != null ? m_EnemyDatas : m_EnemyDataTemp)[m_BattleCount].useModelPath;
            cutin.ChangeTexture(false);
            Debug.Log(cutin.charaName);
        }

        yield return new WaitForSeconds(2f);
        Destroy(battleCutinObj);
    }
    /// <summary>
    /// Only a player skill shows a sub cut-in; enemy skills show nothing here.
    /// </summary>
    private void SkillCutinPhase(BattleCharacterCore skillUser, Weapon useSkill)
    {
        GameObject battleCutinObj;
        string charaIcon = useSkill.characterIconPath;
        if (skillUser.isPlayerCharacter)
        {
            battleCutinObj = CommonUtil.InstantiatePrefub("Prefabs/Battle/Sub_Cutin", "Sub_Cutin", this.transform);
            GameObject gmo = CommonUtil.SearchGroupChild("cutinObj", battleCutinObj.transform, 0);
            Cutin cutin = gmo.GetComponent<Cutin>();
            cutin.charaName = charaIcon;
            cutin.ChangeSubTexture(false);
            Debug.Log(cutin.charaName);
        }
    }

    // *
    // *その他API 戦闘に関わる系
    // *

    public override void TogglePause(bool paused)
    {
        // ポーズ開始
        if (paused)
        {
            // Saves the current scale so that resuming restores it, including a 0 left by a
            // cut-in.
            m_TimeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0f;
        }
        // ポーズ解除
        else
        {
            Time.timeScale = m_TimeScaleBeforePause;

            // 待機したままになっているリザルト呼び出し(コールバックを渡せないので)
            if (m_IsResultCutinWaiting)
            {
                // Shows the telop that CheckBattleMode deferred: LOSE and TIMEOUT get their own
                // panels, and any other result shows the win panel.
                if (m_Result == RESULT.LOSE)
                {
                    CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_lose", "Panel_lose", this.transform);
                }
                else if (m_Result == RESULT.TIMEOUT)
                {
                    CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_timeup", "Panel_timeup", this.transform);
                }
                else
                {
                    CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_win", "Panel_win", this.transform);
                }
                m_IsResultCutinWaiting = false;
            }
        }
        m_IsPaused = paused;

        // ポーズ中画面を揺らす機能をOFF
        m_uiBattle.shakeEnable = !paused;
    }

    /// <summary>
    /// オプションの設定を適用
    /// </summary>
    public override void ApplyOptionSetting()
    {
        // The player controller and the UI are each skipped when they do not exist yet, so this
        // can run before Create has built them.
        OPTION option = GetOption();

        // 自動攻撃判定
        if (m_PlayerController)
        {
            m_PlayerController.automatedFire = option.IsAuto();
            m_PlayerController.flickSensitivity = option.flickSensitivity;
        }

        // オート処理
        if (m_uiBattle)
        {
            m_uiBattle.isAutoPlayMode = option.IsAuto();
        }
    }

    /// <summary>
    /// スキル演出
    /// </summary>
    public override void SkillStaging(BattleCharacterCore skillUser, Weapon useSkill)
    {
        // A null user skips the cut-in; SkillCutinPhase itself shows one only for the player.
        if (skillUser)
        {
            // プレイヤーならカットイン
            SkillCutinPhase(skillUser, useSkill);
        }
	}

    /// <summary>
    /// Marks the user as INVOKER and the other side as OTHER and plays the cut-in voice. It then
    /// freezes the battle clock by recording the start time and shows the cut-in.
    /// </summary>
    public override void SuperSkillStaging(AnimationClip useClip, BattleCharacterCore skillUser)
    {
        if (useClip && skillUser)
        {
            if (skillUser == m_Player)
            {
                m_PlayerController.superSkillStagingState = SUPERSKILL_STAGING_STATE.INVOKER;
                m_EnemysController[0].superSkillStagingState = SUPERSKILL_STAGING_STATE.OTHER;
                m_Player.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_SPSKILL_CUTIN);
            }
            else
            {
                m_PlayerController.superSkillStagingState = SUPERSKILL_STAGING_STATE.OTHER;
                m_EnemysController[0].superSkillStagingState = SUPERSKILL_STAGING_STATE.INVOKER;
                m_Enemys[0].VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_SPSKILL_CUTIN);
            }
            isSuperSkillStaging = true;
            superSkillInvokeTime = Time.time;
            StartCoroutine(CutinPhase(skillUser));

            // エフェクトインスタンスが毎回生成されてるっぽいのでReset時にクリアします。
            if (_attackEntityContainer) {
                // Removes the attack entities created so far; the next access rebuilds an empty
                // container.
                GameObject.Destroy(_attackEntityContainer);
                _attackEntityContainer = null;
            }

            // アニメーションの追加
            playerCamera.animation.AddClip(useClip, "cameraSuperSkill");
            // Adding the clip under the fixed name "cameraSuperSkill" replaces the previous
            // super-skill clip. The camera follows the user while the clip plays.
            playerCamera.transform.parent = skillUser.transform;
            playerCamera.animation.Play("cameraSuperSkill");
        }
    }

    /// <summary>
    /// スーパースキル演出終了
    /// </summary>
    public override void SuperSkillStagingEnd()
    {
        if (isSuperSkillStaging)
        {
            // Extends the deadline by the staging time: staging from 40 to 43 moves a deadline of
            // 80 to 83.
            m_BattleTimer += Time.time - superSkillInvokeTime;
            if (m_PlayerController.superSkillStagingState == SUPERSKILL_STAGING_STATE.INVOKER)
            {
                m_Player.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_SPSKILL1);
            }
            else if (m_EnemysController[0].superSkillStagingState == SUPERSKILL_STAGING_STATE.INVOKER)
            {
                m_Enemys[0].VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_SPSKILL1);
            }
            m_PlayerController.superSkillStagingState = SUPERSKILL_STAGING_STATE.NONE;
            m_EnemysController[0].superSkillStagingState = SUPERSKILL_STAGING_STATE.NONE;

            isSuperSkillStaging = false;

        }
        // The camera is returned and stopped even when no staging was active.
        playerCamera.transform.parent = cameraRoot;
        playerCamera.animation.Stop();
    }

    // 闘争心演出
    public override void RageModeStaging(BattleCharacterCore skillUser)
    {
        // Sets both sides to OTHER, attaches the camera to the raging character and schedules
        // RageModeStagingEnd after 1.5 s.
        if (skillUser)
        {
            m_PlayerController.superSkillStagingState = SUPERSKILL_STAGING_STATE.OTHER;
            m_EnemysController[0].superSkillStagingState = SUPERSKILL_STAGING_STATE.OTHER;

            playerCamera.transform.parent = skillUser.transform;
            playerCamera.animation.Play("cameraRage");

            // 闘争心終了まっち
            StartCoroutine(FinishRageStaging(1.5f));

            // エフェクト
            SetRageEffect(skillUser.transform);

            // 闘争心演出音
            CommonSys.PlaySE(8, 1f, 1f);
        }
    }

    IEnumerator FinishRageStaging(float iTime)
    {
        yield return new WaitForSeconds(iTime);

        RageModeStagingEnd();
    }

    private void SetRageEffect(Transform iParent)
    {
        // The effect is created only once and stays parented to the first character that raged.
        if (mRageEffect == null)
        {
            mRageEffect = CommonUtil.InstantiatePrefub("Prefabs/Effects/RageEffect_001", "RageEffect_001");

            // 座標
            mRageEffect.transform.parent = iParent;
            mRageEffect.transform.localPosition = Vector3.zero;
        }
    }

    public override void RageModeStagingEnd()
    {
        m_PlayerController.superSkillStagingState = SUPERSKILL_STAGING_STATE.NONE;
        m_EnemysController[0].superSkillStagingState = SUPERSKILL_STAGING_STATE.NONE;

        playerCamera.transform.parent = cameraRoot;
        playerCamera.animation.Stop();
    }

    /// <summary>
    /// 攻撃がどちらかに当たった
    /// </summary>
    public override void AttackHit(BattleCharacterCore aggressor, BattleCharacterCore victim)
    {
        // コンボカウンタ
        m_uiBattle.AttackHit(aggressor, victim);

        // 最大コンボ数の保存
        int conboCount = m_uiBattle.GetComboCount();
        // Tracks the highest combo seen in the run; ResultSaveServer sends it.
        if (conboCount > m_MaxComboCount)
        {
            m_MaxComboCount = conboCount;
        }

        // 敵が全ての敵に攻撃された時
        if (!victim.isPlayerCharacter)
        {
            // 体力くっか
            float hpRate = Mathf.Clamp(victim.currentLife / Mathf.Max(victim.maxLife, 1.0f), 0f, 1f);
            // Life as a 0–1 rate: 300 of 1000 gives 0.3. Max(maxLife, 1) keeps the divisor at
            // least 1, and the result is clamped.
            if (m_EnemysController[0].RageCheckLifeRate(hpRate))
            {
                RageModeStaging(victim);
            }
            Debug.Log("RageCheckLifeRate : " + hpRate);
            
        }
    }

    /// <summary>
    /// どちらかが避けられた
    /// </summary>
    public override void JustEvade(BattleCharacterCore sender)
    {
        // プレイヤーも避けた
        if (sender == m_Player)
        {
            // ゲージ
            m_uiBattle.JustEvade();

            // The player's evade also feeds the UI gauge; a take-back evade plays its own voice.
            m_JustMaterialPlayerEnable = true;

            // TackBackの場合は専用ボイスを再生
            if (m_Player.CheckJustEvadeTakeBack())
            {
                m_Player.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_AVOID_TAKEBACK);
            }
            else
            {
                m_Player.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_AVOID);
            }
        }
        // 敵だけ避けた
        else
        {
            // Any sender other than the player is treated as the first enemy.
            m_JustMaterialEnemyEnable = true;

            // TackBackの場合は専用ボイスを再生
            if (m_Enemys[0].CheckJustEvadeTakeBack())
            {
                m_Enemys[0].VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_AVOID_TAKEBACK);
            }
            else
            {
                m_Enemys[0].VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_AVOID);
            }

        }
    }

    /// <summary>
    /// 揺らす
    /// </summary>
    public override void Shake(BattleCharacterCore sender)
    {
        // 下部ＵＩを揺らす
        if (sender == m_Player)
        {
            // Only hits that involve the player shake the UI.
            m_uiBattle.Shake();
        }
    }

    /// <summary>
    /// 演説のスキップ
    /// </summary>
    public override void OpeningSkip()
    {
        // The first call only arms the skip. A later call during STARTEVENT removes the telop,
        // skips the opening animation and stops the camera clip, so StartEventBattleMode advances
        // on the next frame.
        if (battleStartSkipReady)
        {
            // 戦闘開始テロップの表示中だけ
            if (m_BattleMode == BATTLE_MODE.STARTEVENT)
            {
                if (battleStartTelop)
                {
                    Destroy(battleStartTelop);
                }
                m_Player.characterAnimator.OpeningSkip();
                // BGMカメラは強制終了
                playerCamera.animation.Stop();
            }
        }
        else
        {
            battleStartSkipReady = true;
        }
    }

    /// <summary>
    /// 逃走
    /// </summary>
    public override bool Retire()
    {
        // Works only during RUN and locks both sides like a loss. It records LOSE and moves to
        // CHECK, where isRetire later makes CreateResultWindow leave the scene. It returns true in
        // every case.
        if (m_BattleMode == BATTLE_MODE.RUN)
        {
            if (battleStartTelop)
            {
                Destroy(battleStartTelop);
            }
            m_PlayerController.freeze = true;
            m_Player.immortal = true;               // 無敵状態
            m_Player.ignoreTakeHitPenalty = true;   // 攻撃を受けたときのノックバック・ダウンを無視

            foreach (BattleCharacterControllerComputer x in m_EnemysController)
            {
                x.freeze = true;
            }
            foreach (BattleCharacterCore x in m_Enemys)
            {
                x.immortal = true;                  // 無敵状態
                x.ignoreTakeHitPenalty = true;      // 攻撃を受けたときのノックバック・ダウンを無視
            }

            // くそざこーとかのロジック
            m_Result = RESULT.LOSE;
            m_ResultList.Add(RESULT.LOSE);
            BattleEvaluation.SetRemainTime(m_BattleTimer - Time.time);
            BattleEvaluation.SetResult(2);
            isRetire = true;
            m_BattleMode++;
        }
        return true;
    }

    /// <summary>
    /// 色の変更
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <param name="color">カラー</param>
    private void ChangeEnemyRenderColor(int index, Color color)
    {
        // Sets every material's color; a missing array, renderer or material list makes it do
        // nothing.
        if ((m_EnemysRenderer != null) && (m_EnemysRenderer[index] != null) && (m_EnemysRenderer[index].materials != null))
        {
            foreach (Material mat in m_EnemysRenderer[index].materials)
            {
                mat.color = color;
            }
        }
    }

    /// <summary>
    /// Forwards the step direction to the battle UI.
    /// </summary>
    public override void SetStep(StepDirection iDirection)
    {
        m_uiBattle.SetStep(iDirection);
    }
}
