/*
 * Runs the my-page screen. Start plays the BGM, creates the request serializer and starts Create.
 * Create finds UI parts by name, posts "mypage/Init", fills labels, bars and badges from the
 * reply, builds event banners and picks a tutorial or bonus flow. Each Update advances the
 * battle-point recovery countdown against real time. The displayed character alternates between
 * two slots in m_Characters: a new model loads into the idle slot, then both slots are tweened so
 * it stands at the front position. Panel buttons slide the top and bottom panels with iTween
 * callbacks that are named by string.
 */
using System.Collections;

using UnityEngine;

/// <summary>
/// マイページSys
/// </summary>
public class PainMypage : PainSys
{
	/// <summary>
	/// 経験値最小値
	/// </summary>
	private const float EXP_BAR_MIN = 0.0f;

	/// <summary>
	/// 経験値最大長さ
	/// </summary>
	private const float EXP_BAR_LENGTH = 375.0f;

	/// <summary>
	/// ＢＰ最小値
	/// </summary>
	private const float BP_BAR_MIN = 0.0f;

	/// <summary>
	/// ＢＰ最大長さ
	/// </summary>
	private const float BP_BAR_LENGTH = 375.0f;

	/// <summary>
	/// 開いているポジション
	/// </summary>
	private const float OPEN_POS = 0.0f;

	/// <summary>
	/// 閉じているポジション
	/// </summary>
	private const float CLOSE_POS_DOWN = -700.0f;

	/// <summary>
	/// 閉じているポジション
	/// </summary>
	private const float CLOSE_POS_UP = 300.0f;

	/// <summary>
	/// 拡大縮小最小値
	/// </summary>
	private const float SCALE_LIMIT_MIN = 380f;

	/// <summary>
	/// 拡大縮小最大値
	/// </summary>
	private const float SCALE_LIMIT_MAX = 600f;

	////////////////////////////////////////////
	/// 公開メンバ変数
	/// 
	
	public PainCharacterCore[] m_Characters = null;

	/// <summary>
	/// ユーザ名
	/// </summary>
	public UILabel m_uiUserName = null;

	/// <summary>
	/// 称号
	/// </summary>
	public UILabel m_uiUserTitle = null;

	/// <summary>
	/// レベル
	/// </summary>
	public UILabel m_uiUserLevel = null;

	/// <summary>
	/// ゲーム内通貨
	/// </summary>
	public UILabel m_uiGameMoney = null;

	/// <summary>
	/// 実際の通貨
	/// </summary>
	public UILabel m_uiRealMoney = null;

	/// <summary>
	/// カリキュラム名
	/// </summary>
	public UILabel m_uiCurriculumName = null;
	
	/// <summary>
	/// カリキュラム時間
	/// </summary>
	public UILabel m_uiCurriculumTime = null;

	/// <summary>
	/// 経験値カウント
	/// </summary>
	public UILabel m_uiExpCount = null;
	
	/// <summary>
	/// 経験値バー
	/// </summary>
	public GameObject m_uiExpBar = null;

	/// <summary>
	/// ＢＰ1の位
	/// </summary>
	public UILabel m_uiBP1 = null;
	
	/// <summary>
	/// ＢＰ10の位
	/// </summary>
	public UILabel m_uiBP10 = null;
	
	/// <summary>
	/// ＢＰ100の位
	/// </summary>
	public UILabel m_uiBP100 = null;
	
	/// <summary>
	/// 最大ＢＰ1の位
	/// </summary>
	public UILabel m_uiBPMax1 = null;
	
	/// <summary>
	/// 最大ＢＰ10の位
	/// </summary>
	public UILabel m_uiBPMax10 = null;
	
	/// <summary>
	/// 最大ＢＰ100の位
	/// </summary>
	public UILabel m_uiBPMax100 = null;
	
	/// <summary>
	/// ＢＰ回復時間
	/// </summary>
	public UILabel m_uiBPRecoverTime = null;

	/// <summary>
	/// カリキュラムUI
	/// </summary>
	public GameObject m_uiCurriculum = null;
	
	/// <summary>
	/// ＢＰバー
	/// </summary>
	public GameObject m_uiBPBar = null;

	/// <summary>
	/// ボトムのパネルオブジェクト
	/// </summary>
	public GameObject m_uiPanel = null;

	/// <summary>
	///  Top部分パネルオブジェクト
	/// </summary>
	public GameObject m_uiPanelTop = null;

	/// <summary>
	/// ボトムパネルオープンのボタン
	/// </summary>
	public GameObject m_uiPanelOpen = null;

	/// <summary>
	/// ボトムパネルクローズのボタン
	/// </summary>
	public GameObject m_uiPanelClose = null;

	/// <summary>
	/// 入れ替えボタン
	/// </summary>
	public GameObject m_uiChangeButton = null;

	/// <summary>
	/// ボトムパネルのオープン、クローズの時間
	/// </summary>
	public float m_OpenCloseTime = 0.5f;

	/// <summary>
	/// Found by link name in CreateMypageWindow; SetData shows it only while messageNum is above
	/// zero.
	/// </summary>
	private PainNumberWindow m_uiBadgeWindow = null;

	private PainNumberWindow m_uiCurriculumBadgeWindow = null;

	// login報酬
	private LoginBonus m_LoginWindow = null;

	/// <summary>
	/// Sized to the banner count in Create before CreateEventBanner fills it by index.
	/// </summary>
	private PainEventBannerWindow[] m_BannerWindows = null;

	// マイページ取得データ
	private painMyPage_GetData m_MyPageData = null;

	// データ受信
	private PainMsgpackSerializer m_Requester = null;

	/// <summary>
	/// チュートリアルウィンドウ
	/// </summary>
	private PainTipsWindow m_TutorialWindow = null;

	/// <summary>
	/// プレイヤー操作ビュー
	/// </summary>
	private PainPlayerControlView m_PlayerControlView = new PainPlayerControlView();
	
	/// <summary>
	/// Seconds left until the next battle point; it drops by one each time the whole-second value
	/// of elapsed real time changes.
	/// </summary>
	private int recoverTime = 0;
	/// <summary>
	/// Countdown value that recoverTime is reset to after a point is gained.
	/// </summary>
	private int recoverInterval = 0;
	private int nowBp = 0;
	private int maxBp = 0;
	/// <summary>
	/// Real time at the end of SetData; elapsedTime is measured from it.
	/// </summary>
	private float m_BPTime;
	private float elapsedTime;
	private float resetTime;
	private int nowSecond;
	/// <summary>
	/// Logical character index: 0 is the unit model, and 1 and up are the non-empty splitModelIDs
	/// entries in order.
	/// </summary>
	private int mCurrentCharacterIndex = 0;

	/// <summary>
	/// Slot positions taken in Awake: [0] is the front spot for the shown model and [1] is the spot
	/// for the idle slot.
	/// </summary>
	private Vector3[] mCoreCharactersOrigins;
	/// <summary>
	/// Which of the two m_Characters slots holds the shown model; it flips on every load.
	/// </summary>
	private int mCurrentCoreCharacterIndex = 0;

	/// <summary>
	/// 初回処理.
	/// </summary>
	public override void Awake()
	{
		// Positions are captured before any tween moves the slots, and m_Characters must have at
		// least two entries.
		base.Awake();
		mCoreCharactersOrigins = new Vector3[]
		{
			m_Characters[0].transform.position ,
			m_Characters[1].transform.position ,
		};
	}

	/// <summary>
	/// スタート.
	/// </summary>
	public virtual void Start()
	{
        // BeforeStart runs before the serializer exists; AfterStart is awaited later in Create,
        // after the banners are built.
        BeforeStart();

        CommonSys.PlayBGM( CommonResources.Load("Sounds/BGM/bgm01", typeof(AudioClip)) as AudioClip, 1.0f, 0.0f, true );

		// Must exist before Create starts, because ReceiveInitData uses it straight away.
		m_Requester = new PainMsgpackSerializer();

        SetActiveMenu( true, true );
        StartCoroutine(Create());
    }


	/// <summary>
	/// 毎フレームごとの処理
	/// </summary>
	public override void Update()
	{
		base.Update();
		// Runs every frame, but it changes labels only when the displayed second rolls over.
		RecoverBattlePoint();
	}

	/// <summary>
	/// スタートからコルーチンで呼ばれる.
	/// </summary>
	public IEnumerator Create()
	{
		// マイページ生成
		CreateMypageWindow();

		// 初期データ受信
		yield return StartCoroutine(ReceiveInitData());

        // ユーザー情報表示
        yield return StartCoroutine(SetData());

		// Tips are turned off when a login bonus is pending, and also on the first info display.
		if (m_MyPageData.loginData != null)
		{
			SetTipsEnable(false);
		}

		// 初回時は、アップデート情報を表示する
		if (PainSys.m_FirstInfoEnable == false)
		{
			// 情報を表示
			SetTipsEnable(false);
		}

		// イベントバナーの生成
		if (m_MyPageData.eventBanner != null)
		{
			int count = 0;
			// One slot per banner; CreateEventBanner writes the slot whose index matches the
			// banner's position.
			this.m_BannerWindows = new PainEventBannerWindow[ m_MyPageData.eventBanner.Length ];
			foreach (painEventBannerData banner in m_MyPageData.eventBanner)
			{
				this.CreateEventBanner(banner, count);
				count ++;
			}
		}

		yield return StartCoroutine(AfterStart());


		// チュートリアル表示
		if (GetTutorialNo() == (int)PainSys.TUTORIAL_NO.MYPAGE_FORWARD)
		{
            string[] aMessages = null;
            string[] aTextures = null;
            // MYPAGE_FORWARD moves the tutorial state to END_REMAIN before the window opens; its
            // next button goes to the automaton scene.
            PainSys.GetText(out aMessages, out aTextures, PainSys.TEXT_TUTORIAL, new int[] { 340800 });
			g_TutorialNo = (int)PainSys.TUTORIAL_NO.END_REMAIN;
			CreateTutorialWindow(aMessages, aTextures, OnClickTutorialNextEnhance);
        }
		else if (GetTutorialNo() == (int)PainSys.TUTORIAL_NO.END_REMAIN)
		{
			string[] aMessages = null;
			string[] aTextures = null;
			// END_REMAIN shows the same text without changing the state, so it repeats on each
			// visit while the state stays there.
			PainSys.GetText(out aMessages, out aTextures, PainSys.TEXT_TUTORIAL, new int[] { 340800 });
			CreateTutorialWindow(aMessages, aTextures, OnClickTutorialNextEnhance);
		}
		else if (GetTutorialNo() == (int)PainSys.TUTORIAL_NO.END_ENEDED || GetTutorialNo() == (int)PainSys.TUTORIAL_NO.END_ENEDED_AFTER)
		{
			string[] aMessages = null;
			string[] aTextures = null;
            // The window is opened first and SetTutorialForward(FINISH) is awaited afterwards;
            // closing the window reloads this scene.
            PainSys.GetText(out aMessages, out aTextures, PainSys.TEXT_TUTORIAL, new int[] { 340110, 340120, 340130 } );
            CreateTutorialWindow(aMessages, aTextures, OnClickTutorial);
			yield return StartCoroutine(this.SetTutorialForward(PainSys.TUTORIAL_NO.FINISH));
			if (GetFoxSDK() == FoxRegistrationSearchResult.BARRAGE_OFF)
			{

			}
		}
		else
		{
			// チュートリアルが無い場合

			if (m_MyPageData.loginData != null)
			{
				// ログイン報酬が存在する場合
				// ログイン報酬の受け取りが終わってからの表示とする
				yield break;
			}

			// 初回時は、アップデート情報を表示する
			if (PainSys.m_FirstInfoEnable == false)
			{
				// Reached only without a login bonus; otherwise OnContinuousBonusEnd shows this
				// page at the end of the bonus chain. The non-forced ShowHtml also skips if it was
				// already shown today.
				ShowHtml(PainSys.GetInfoURL(), false);
				PainSys.m_FirstInfoEnable = true;
			}
		}
	}

	/// <summary>
	/// マイページウィンドウを生成
	/// </summary>
	public void CreateMypageWindow()
	{
		// Every lookup except the user title is used without a null check, so the prefab must
		// contain all of these names.
		GameObject aUI;

		aUI = CommonUtil.SearchGroupChild("Label_user_name", this.transform, 0);
		m_uiUserName = aUI.GetComponent<UILabel>();

		aUI = CommonUtil.SearchGroupChild("Label_user_title", this.transform, 0);
		if (aUI != null)
		{
			m_uiUserTitle = aUI.GetComponent<UILabel>();
		}

		aUI = CommonUtil.SearchGroupChild("Label_user_level", this.transform, 0);
		m_uiUserLevel = aUI.GetComponent<UILabel>();

		aUI = CommonUtil.SearchGroupChild("Label_money_ingame", this.transform, 0);
		m_uiGameMoney = aUI.GetComponent<UILabel>();

		aUI = CommonUtil.SearchGroupChild("Label_money_real", this.transform, 0);
		m_uiRealMoney = aUI.GetComponent<UILabel>();

		m_uiCurriculum = CommonUtil.SearchGroupChild("objCurriculum", this.transform, 0);

		aUI = CommonUtil.SearchGroupChild("Label_curriculum_name", this.transform, 0);
		m_uiCurriculumName = aUI.GetComponent<UILabel>();

		aUI = CommonUtil.SearchGroupChild("Label_curriculum_time", this.transform, 0);
		m_uiCurriculumTime = aUI.GetComponent<UILabel>();

		m_uiPanelTop = CommonUtil.SearchGroupChild("Panel_Top", this.transform, 0);

		m_uiPanel = CommonUtil.SearchGroupChild("Panel_Bottom", this.transform, 0);
		m_uiPanelClose  = CommonUtil.SearchGroupChild("objButton_close_panel", this.transform, 0);
		m_uiPanelOpen  = CommonUtil.SearchGroupChild("objButton_open_panel", this.transform, 0);

		// The present badge is found through a link object rather than by a child name.
		aUI = CommonUtil.SearchLinkObject("badge", "linkbadge_present", this.transform);
		m_uiBadgeWindow = aUI.GetComponent<PainNumberWindow>();

		aUI = CommonUtil.SearchGroupChild("objtxt_Exp_count", this.transform, 0);
		m_uiExpCount = aUI.GetComponent<UILabel>();


		// The digit labels share the names Label_digit_1/10/100, so they are told apart by
		// searching under objBp_now or objBp_max.
		GameObject aBpNow = CommonUtil.SearchGroupChild("objBp_now", this.transform, 0);
	
		aUI = CommonUtil.SearchGroupChild("Label_digit_1", aBpNow.transform, 0);
		m_uiBP1 = aUI.GetComponent<UILabel>();
	
		aUI = CommonUtil.SearchGroupChild("Label_digit_10", aBpNow.transform, 0);
		m_uiBP10 = aUI.GetComponent<UILabel>();

		aUI = CommonUtil.SearchGroupChild("Label_digit_100", aBpNow.transform, 0);
		m_uiBP100 = aUI.GetComponent<UILabel>();


		GameObject aBpMax = CommonUtil.SearchGroupChild("objBp_max", this.transform , 0);
		
		aUI = CommonUtil.SearchGroupChild("Label_digit_1", aBpMax.transform, 0);
		m_uiBPMax1 = aUI.GetComponent<UILabel>();
		
		aUI = CommonUtil.SearchGroupChild("Label_digit_10", aBpMax.transform, 0);
		m_uiBPMax10 = aUI.GetComponent<UILabel>();
		
		aUI = CommonUtil.SearchGroupChild("Label_digit_100", aBpMax.transform, 0);
		m_uiBPMax100 = aUI.GetComponent<UILabel>();


		GameObject aBpMeter = CommonUtil.SearchGroupChild("objBp_meter", this.transform, 0);
		aUI = CommonUtil.SearchGroupChild("objLabel_time", aBpMeter.transform, 0);
		m_uiBPRecoverTime = aUI.GetComponent<UILabel>();


		m_uiBPBar = CommonUtil.SearchGroupChild("objSpriteAnimation_pointer_bp", this.transform, 0);
		m_uiExpBar = CommonUtil.SearchGroupChild("objSpriteAnimation_pointer_exp", this.transform, 0);
	}

	/// <summary>
	/// イベントバナーの作成
	/// </summary>
	/// <param name="banner">バナーのデータ</param>
	/// <param name="no">整理番号</param>
	public void CreateEventBanner(painEventBannerData banner, int no)
	{
		GameObject aObjPrefabs = null;
		string prefabsPath = MYPAGE_PREFAB_PATH;
		string aszPrefabsName = null;
		//--------------------------------------------------
		// 半分ならどっちの半分？
		if (banner.type == 3)
		{
			aszPrefabsName = "banner_half_left";
		}
		else if (banner.type == 2)
		{
			aszPrefabsName = "banner_half_right";
		}
		else
		{
			aszPrefabsName = "banner_full";
		}

		// Parented to the top panel so the banner slides with it when the panel opens or closes.
		aObjPrefabs = CommonUtil.InstantiatePrefub(prefabsPath + aszPrefabsName, aszPrefabsName, m_uiPanelTop.transform);

		m_BannerWindows[no] = aObjPrefabs.GetComponent<PainEventBannerWindow>();
		m_BannerWindows[ no ].SetData(banner);
		m_BannerWindows[ no ].Open();
	}

	public IEnumerator SetData()
	{
		// Polls once per frame until the reply carries user data; ReceiveInitData has already
		// finished when this runs.
		while (m_MyPageData.userData == null)
		{
			yield return null;
		}

		ADVModeSingleton aADV;
		PainSys aSys = CommonSys.GetSystem() as PainSys;
		aADV = aSys.GetADV();

		aADV.Playername = m_MyPageData.userData.userName;

		// The name is stored locally and saved only when it differs from the saved one.
		if (m_MyPageData.userData.userName != PainSys.GetUserName())
		{
			PainSys.SetUserName(m_MyPageData.userData.userName);
			PainSys.Save();
		}
			
			
		m_uiUserName.text = m_MyPageData.userData.userName;
		m_uiUserLevel.text = m_MyPageData.level.ToString();
		m_uiGameMoney.text = m_MyPageData.userData.gameMoney.ToString();

		if (m_uiUserTitle != null)
		{
			m_uiUserTitle.text = m_MyPageData.titleName;
		}

		m_uiRealMoney.text = m_MyPageData.userData.magicMoney.ToString();

		m_uiCurriculumName.text = m_MyPageData.CurriculumName;

		m_uiCurriculumTime.text = CommonUtil.StrTimeCountHMS(m_MyPageData.CurriculumTime);

		// A curriculum time of zero or less hides the curriculum block.
		if (m_MyPageData.CurriculumTime <= 0)
		{
			m_uiCurriculum.SetActive(false);
		}
		else
		{
			m_uiCurriculum.SetActive(true);
		}
			
		// 最大ＢＰの値を数値化( Max用 )
		nowBp = m_MyPageData.userData.battlePoint;
		maxBp = m_MyPageData.userData.maxBattlePoint;

		UpdateBattlePoint(nowBp);
		// Splits the maximum into digits; for example, 120 gives ones "0", tens "2" and hundreds
		// "1".
		m_uiBPMax1.text = (m_MyPageData.userData.maxBattlePoint % 10).ToString();
		m_uiBPMax10.text = ((m_MyPageData.userData.maxBattlePoint / 10) % 10).ToString();
		m_uiBPMax100.text = ((m_MyPageData.userData.maxBattlePoint / 100) % 10).ToString();
				
		// 最大ＢＰの表示調整
		if (m_uiBPMax10.text == "0" && (m_MyPageData.userData.maxBattlePoint /100) % 10 < 1)
		{
			m_uiBPMax10.gameObject.SetActive(false);
		}
		else
		{
			m_uiBPMax10.gameObject.SetActive(true);
		}

		if (m_uiBPMax100.text == "0")
		{
			m_uiBPMax100.gameObject.SetActive(false);
		}
		else
		{
			m_uiBPMax100.gameObject.SetActive(true);
		}
				
					
		// Resets the recovery countdown from the server values and anchors real time for
		// RecoverBattlePoint.
		recoverInterval = m_MyPageData.userData.recoverInterval;
		recoverTime = m_MyPageData.userData.battlePointTime;
		elapsedTime = 0.0f;
		resetTime = 0.0f;
		nowSecond = 0;
		m_BPTime = Time.realtimeSinceStartup;
		
		UpdateRecoverTime(recoverTime);
		UpdateExpBar();
		
		if (m_uiBadgeWindow != null)
		{
			if (m_MyPageData.messageNum <= 0)
			{
				m_uiBadgeWindow.gameObject.SetActive(false);
			}
			else
			{
				m_uiBadgeWindow.gameObject.SetActive(true);
				m_uiBadgeWindow.SetData(m_MyPageData.messageNum, false);
			}
		}

		if (m_uiCurriculumBadgeWindow != null)
		{
			if (m_MyPageData.curriculumNum <= 0)
			{
				m_uiCurriculumBadgeWindow.gameObject.SetActive(false);
			}
			else
			{
				m_uiCurriculumBadgeWindow.gameObject.SetActive(true);
				m_uiCurriculumBadgeWindow.SetData(m_MyPageData.clearTaskNum, false);
			}
		}
		
		// The panels start open, so the close button is the one shown.
		SetButtonOpenClose(false);
		

		// Total bonus comes first, and its end callback opens the continuous bonus; the continuous
		// bonus alone is shown only when there is no total bonus.
		if (PainSys.GetTutorialNo() != (int)PainSys.TUTORIAL_NO.MYPAGE_FORWARD) // 最初のチュートリアルの間、ログインボーナスは表示しない
		{
			if (m_MyPageData.loginData != null)
			{
				// ログイン報酬のログインボーナス
				CreateLoginWindow(LoginBonus.BonusType.Total, m_MyPageData.loginData, OnTotalBonusEnd);
			}
			else if (m_MyPageData.continuousLoginData != null)
			{
				// ログイン報酬の継続ボーナス
				CreateLoginWindow(LoginBonus.BonusType.Continuous, m_MyPageData.continuousLoginData, OnContinuousBonusEnd);
			}
		}
		//入れ替えがないならボタン無効
		bool aChangeButtonActive = true;

		// Each step runs only if the previous one passed: the array must exist, must be non-empty,
		// and must hold at least one entry that is not string.Empty. For example, ["", "m2"] sets
		// false at index 0, then true at index 1 and stops. A null entry counts as non-empty here.
		if ( aChangeButtonActive == true )
			aChangeButtonActive = ( m_MyPageData.splitModelIDs != null );
		if ( aChangeButtonActive == true )
			aChangeButtonActive = ( m_MyPageData.splitModelIDs.Length != 0 );
		if ( aChangeButtonActive == true )
		{
			for ( int aIndex = 0; aIndex < m_MyPageData.splitModelIDs.Length; aIndex++ )
			{
				if ( m_MyPageData.splitModelIDs[ aIndex ] != string.Empty )
				{
					aChangeButtonActive = true;
					break;
				}

				aChangeButtonActive = false;
			}
		}

		m_uiChangeButton.SetActive(aChangeButtonActive );


		// Without a unit, no character is created and both slots stay as placed.
		if (m_MyPageData.unit != null)
		{
            this.mCurrentCharacterIndex = 0;
			yield return StartCoroutine(CreateMypageCharacter(this.mCurrentCharacterIndex, true));
		}
	} 
	/// <summary>
	/// 初期データを受信
	/// </summary>
	public IEnumerator ReceiveInitData()
	{
		m_Requester.SetServerName(PainSys.GetRequestURL());

		painMyPage_SendData sendData = new painMyPage_SendData();
		// Only the device token is sent; the reply is read back from the same serializer.
		sendData.deviceToken = NoticeManager.RegisterId;

		yield return StartCoroutine(m_Requester.PostRequest("mypage/Init", sendData, false));

		// 受信結果を解析
		m_MyPageData = m_Requester.GetData<painMyPage_GetData>();

		// エラーだったらインストール画面に戻る
		if (m_MyPageData == null || m_MyPageData.rslt != 1)
		{
			bool loop = true;

			yield return 1;
			CommonSys.GetSystem().ChangeScene("Install", null, false, false);
		
			while (loop) yield return 0;
		}

		Debug.Log("m_MyPageData.clearTaskNum:" + m_MyPageData.clearTaskNum);

		// The serializer is cleared after m_MyPageData has taken the parsed reply.
		m_Requester.Clear();
	}

	/// <summary>
	/// マイページのキャラクターを生成
	/// </summary>
	public IEnumerator CreateMypageCharacter(int iIndex, bool iForce = false)
	{
		string aModelID = string.Empty;
		string aVoice = string.Empty;
		string[] aVisualParts = null;

		GetMypageCharacterModel(iIndex, out aModelID, out aVoice, out aVisualParts);

		// Loads into the slot that is not shown, so the old model stays visible while the new one
		// is created.
		this.mCurrentCoreCharacterIndex = (mCurrentCoreCharacterIndex == 0) ? 1 : 0;

		yield return StartCoroutine(m_Characters[mCurrentCoreCharacterIndex].CreateCharacter (aModelID, true, aVisualParts, aVoice, 0, true));
		yield return null;

		// 武器非表示
		m_PlayerControlView.SetData(m_Characters[mCurrentCoreCharacterIndex], GetComponent<BoxCollider>(), SCALE_LIMIT_MIN, SCALE_LIMIT_MAX, true);
		m_PlayerControlView.SetWeaponHide();

		this.ChangeCorePosition(mCurrentCoreCharacterIndex, iForce);
	}
		
	private void ChangeCorePosition(int iIndex, bool iForce = false)
	{
		// The chosen slot goes to origin [0] and the other slot to origin [1]. iForce gives a
		// zero-time move, used on the first load; otherwise the move takes 0.5 seconds.
		int aInvIndex = (iIndex == 0) ? 1 : 0;

		float aTime = iForce ? 0.0f : 0.5f;
		iTween.MoveTo(m_Characters[iIndex].gameObject, this.mCoreCharactersOrigins[0], aTime);
		iTween.MoveTo(m_Characters[aInvIndex].gameObject, this.mCoreCharactersOrigins[1], aTime);
	}
		
	private int GetMypageCharacterMax()
	{
		// Counts the unit plus each split entry that is not string.Empty; ["a", "", "b"] gives 3.
		int aRslt = 1;
		if (m_MyPageData.splitModelIDs != null)
		{
			for (int i = 0; i < m_MyPageData.splitModelIDs.Length; ++i)
			{
				if (m_MyPageData.splitModelIDs[i] != string.Empty)
				aRslt++;
			}
		}
		return aRslt;
	}
		
	private void GetMypageCharacterModel(int iIndex, out string oModelID, out string oVoice, out string[] oVisualParts)
	{
		oModelID = string.Empty;
		oVoice = string.Empty;
		oVisualParts = null;


		// Out-of-range indices are clamped, so the loop below always finds a matching entry.
		iIndex = Mathf.Clamp(iIndex, 0, GetMypageCharacterMax() - 1);
		// The same visual parts are used for every model choice.
		oVisualParts = m_MyPageData.visualPartIDs;

		if (iIndex == 0)
		{
			oModelID = m_MyPageData.unit.modelID;
			oVoice = m_MyPageData.unit.voiceID;
			return;
		}
		if (m_MyPageData.splitModelIDs != null)
		{
			// Index 1 maps to the first non-empty splitModelIDs entry; empty entries are skipped.
			int aRawIndex = 0;
			// With ["a", "", "b"] and iIndex 2, the count reaches 1 at i=0 and 2 at i=2, so the
			// raw index is 2 and the model is "b".
			for (int i = 0, aCount = 0; i < m_MyPageData.splitModelIDs.Length; ++i)
			{
				if (m_MyPageData.splitModelIDs[i] == string.Empty)
					continue;
				aCount++;
				if (aCount == iIndex)
				{
					aRawIndex = i;
					break;
				}
			}
			oModelID = m_MyPageData.splitModelIDs[aRawIndex];
			if (m_MyPageData.splitVoices != null)
				oVoice = m_MyPageData.splitVoices[aRawIndex];
		}

	}

		

	/// <summary>
	/// ログインボーナス用のウィンドウを作成する
	/// </summary>
	/// <param name="iBonusType">ボーナスの種類</param>
	/// <param name="loginData">ログインスタンプデータ</param>
	/// <param name="bonusEndFunc">ボーナス終了時に実行する関数</param>
	public void CreateLoginWindow(LoginBonus.BonusType iBonusType, painLoginStampData loginData, System.Func<bool> bonusEndFunc)
	{

		Debug.Log("iBonusType : " + iBonusType.ToString());

		// ログイン報酬ウィンドウ検索
		if (null == m_LoginWindow)
		{
			// The field is set to null at the end of each call, so every call instantiates a new
			// Panel_LoginBonus.
			GameObject aLoginWindow = CommonUtil.InstantiatePrefub( "Prefabs/Mypage/Panel_LoginBonus", "Panel_LoginBonus", this.transform);
			m_LoginWindow = aLoginWindow.GetComponent<LoginBonus>();
		}
		else
		{
			m_LoginWindow.gameObject.SetActive(true);
		}

		// A false result from SetData means there are no items, and the window is hidden instead
		// of opened.
		if (m_LoginWindow.SetData(iBonusType, loginData, bonusEndFunc) == true)
		{
			m_LoginWindow.Open();
		}
		else
		{
			// アイテムがなかった
			m_LoginWindow.gameObject.SetActive(false);
		}

		m_LoginWindow = null;
	}

	// ログイン報酬が終わったときの処理
	// 通常一回だけ表示
	public bool OnTotalBonusEnd()
	{
		// ログイン報酬のログインボーナス
		CreateLoginWindow(LoginBonus.BonusType.Continuous, m_MyPageData.continuousLoginData, OnContinuousBonusEnd);

		return true;
	}

	public bool OnContinuousBonusEnd()
	{
		// 初回時は、アップデート情報を表示する
		if (PainSys.m_FirstInfoEnable == false)
		{
			ShowHtml(PainSys.GetInfoURL(), false);
			PainSys.m_FirstInfoEnable = true;
		}

		return true;
	}

	/// <summary>
    /// ボトムのオープンクローズボタンのオン・オフ
    /// </summary>
    /// <param name="typeEnable"> true:開けるようにする false:閉じるようにする </param>
	public void SetButtonOpenClose(bool typeEnable)
	{
		// true shows only the open button (panels closed); false shows only the close button
		// (panels open).
		if (typeEnable == true)
		{
			m_uiPanelOpen.SetActive(true);
			m_uiPanelClose.SetActive(false);
		}
		else
		{
			m_uiPanelOpen.SetActive(false);
			m_uiPanelClose.SetActive(true);
		}
	}

	/// <summary>
	/// ボトムのオープン
	/// </summary>
	public void OnClickPanelOpen()
	{
		// Both tweens start from the panels' current y, so a reversal mid-slide continues from
		// where the panels are. iTween calls SetTransformDown and SetTransformUp by name with each
		// value.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from"			, m_uiPanel.transform.localPosition.y,
			"to"			, OPEN_POS,
			"time"			, m_OpenCloseTime,
			"islocal"		, true,
			"looptype"		, iTween.LoopType.none,
			"easetype"		, iTween.EaseType.easeOutQuint,
			"onupdate"		, "SetTransformDown"
		));

		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from"			, this.m_uiPanelTop.transform.localPosition.y,
			"to"			, OPEN_POS,
			"time"			, m_OpenCloseTime,
			"islocal"		, true,
			"looptype"		, iTween.LoopType.none,
			"easetype"		, iTween.EaseType.easeOutQuint,
			"onupdate"		, "SetTransformUp"
		));

        SetButtonOpenClose(false);
	}

	/// <summary>
	/// Tweenからの動的な呼び出し処理
	/// </summary>
	/// <param name="pos"></param>
	private void SetTransformDown(float pos)
	{
		m_uiPanel.transform.localPosition = new Vector3(
			this.m_uiPanel.transform.localPosition.x,
			pos,
			this.m_uiPanel.transform.localPosition.z
		);
	}

	/// <summary>
	/// Tweenからの動的な呼び出し処理
	/// </summary>
	/// <param name="pos"></param>
	private void SetTransformUp(float pos)
	{
		m_uiPanelTop.transform.localPosition = new Vector3(
			this.m_uiPanelTop.transform.localPosition.x,
			pos,
			this.m_uiPanelTop.transform.localPosition.z
		);
	}

	/// <summary>
	/// ボトムのクローズ
	/// </summary>
	public void OnClickPanelClose()
	{
		// The bottom panel slides to -700 and the top panel to 300; both use the same duration and
		// easing as opening.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from"			, m_uiPanel.transform.localPosition.y,
			"to"			, CLOSE_POS_DOWN,
			"time"			, m_OpenCloseTime,
			"islocal"		, true,
			"looptype"		, iTween.LoopType.none,
			"easetype"		, iTween.EaseType.easeOutQuint,
			"onupdate"		, "SetTransformDown"

		));

		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from"			, m_uiPanelTop.transform.localPosition.y,
			"to"			, CLOSE_POS_UP,
			"time"			, m_OpenCloseTime,
			"islocal"		, true,
			"looptype"		, iTween.LoopType.none,
			"easetype"		, iTween.EaseType.easeOutQuint,
			"onupdate"		, "SetTransformUp"
		));

        SetButtonOpenClose(true);
	}

    /// <summary>
    /// ショップシーンに移動
    /// </summary>
	public void OnClickShop()
    {
        // Each menu button hands the scene change to the shared system with its scene constant.
        CommonSys.GetSystem().ChangeScene( SCENE_SHOP, null, true, false);
    }

    /// <summary>
    /// プレゼントボックスシーンに移動
    /// </summary>
	public void OnClickMail()
    {
        CommonSys.GetSystem().ChangeScene( SCENE_PRESENTBOX, null, true, false);    // スタック保持なし
    }

    /// <summary>
    /// キャラチェンジ
    /// </summary>
    public void OnClickChange()
	{
		// Cycles through the characters; with 3 characters the index goes 0, 1, 2, 0.
		this.mCurrentCharacterIndex++;
		if (this.mCurrentCharacterIndex >= this.GetMypageCharacterMax())
        {
            this.mCurrentCharacterIndex = 0;
        }

		this.mCurrentCharacterIndex = Mathf.Clamp(this.mCurrentCharacterIndex, 0, this.GetMypageCharacterMax() - 1);

		StartCoroutine(this.CreateMypageCharacter(this.mCurrentCharacterIndex));
	}

    /// <summary>
    /// 運営からのお知らせ
    /// </summary>
    public void OnClickNews()
    {
        // Forced, so it bypasses the once-per-day check in ShowHtml.
        ShowHtml(PainSys.GetInfoURL(), true);
    }

	/// <summary>
	/// 持ち物へ移動
	/// </summary>
	public void OnClickItemList()
	{
		CommonSys.GetSystem().ChangeScene( SCENE_ITEM_LIST, null, true, false );
	}

	/// <summary>
	/// カリキュラムへ移動
	/// </summary>
	public void OnClickCurriculum()
	{
		CommonSys.GetSystem().ChangeScene( SCENE_CURRICULUM, null, true, false);
	}
		
    /// <summary>
    /// HTML表示
    /// </summary>
    /// <param name="urlData"></param>
    public void ShowHtml( string urlData, bool iForce = false)
    {
		// A non-forced call shows the page at most once per key. The key is today's date string
		// plus "Event_N" for N banners, so a change in banner count shows the page again the same
		// day.
		if( iForce == false )
		{
			string sAddInfo = string.Empty;
			if(this.m_MyPageData != null
			&& this.m_MyPageData.eventBanner != null)
			{
				sAddInfo = "Event_" + this.m_MyPageData.eventBanner.Length.ToString();
			}
			string sBefore = PainSys.GetWebWindowDate();
			string sAfter = System.DateTime.Today.ToString() + sAddInfo;
			if( sBefore == sAfter )	return;
			PainSys.SetWebWindowDate( sAfter );
			PainSys.Save();
		}

        // The web window is a static shared across screens: an existing scene child is reused
        // before a new prefab is instantiated.
        if (PainMenuWindow.g_HtmlWindow == null)
        {
            // メニューキーのプレハブから作成する
			string sName = "Panel_cmn_dialogue_web";
            GameObject aHtmlObject = CommonUtil.SearchGroupChild(sName, CommonSys.GetSystem().GetSceneTransform(), 0);
            if (aHtmlObject == null)
            {
                aHtmlObject = CommonUtil.InstantiatePrefub(COMMON_PREFAB_PATH + sName, sName, CommonSys.GetSystem().GetSceneTransform());
            }
            PainMenuWindow.g_HtmlWindow = aHtmlObject.GetComponent<PainHtmlWindow>();
        }
        else
        {
            // ウィンドウが非表示になっている場合は
            if (PainMenuWindow.g_HtmlWindow.gameObject.activeInHierarchy == false)
            {
                PainMenuWindow.g_HtmlWindow.gameObject.SetActive(true);
            }
        }

        PainMenuWindow.g_HtmlWindow.SetUrl(urlData);
		PainMenuWindow.g_HtmlWindow.Open();
    }
	public void OnClickPvP()
    {
		// Opens the opponent selection scene.
		CommonSys.GetSystem().ChangeScene( SCENE_OPPONENTSELECT, null, true, false);
    }

	/// <summary>
	/// バーチャルキー用
	/// </summary>
	public void FixedUpdate()
	{
		// Forwards physics-rate ticks to the player control view.
		m_PlayerControlView.FixedUpdate();
	}

	/// <summary>
	/// 他のアプリからの復帰
	/// </summary>
    /// <param name="pause"></param>
	void OnApplicationPause(bool pause)
	{
		// On resume, the current scene reloads unless a scene change is already in progress, which
		// fetches fresh data.
		if (pause == false && IsSceneChange() == false)
        {
            ChangeScene(GetActiveSceneName(), true);
		}
	}

	/// <summary>
	/// チュートリアル生成.
	/// </summary>
	/// <returns>The tutorial window.</returns>
	/// <param name="message">メッセージ</param>
	/// <param name="iTextures">テクスチャー名</param>
	/// <param name="func">終了時に実行する関数</param>
	public PainTipsWindow CreateTutorialWindow(string[] message, string[] iTextures, System.Func<bool> func = null)
	{
		// One tutorial window is created under the UI actor transform and reused; func runs when
		// the window ends.
		Transform aTransform = this.GetUIActorTransform();
		if (null == m_TutorialWindow)
		{
			GameObject aTutorialWindow = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_tutorial", "Panel_tutorial", aTransform);
			m_TutorialWindow = aTutorialWindow.GetComponent<PainTipsWindow>();
		}
		else
		{
			m_TutorialWindow.gameObject.SetActive(true);
		}
		m_TutorialWindow.SetData(message, iTextures, true, func);
		m_TutorialWindow.Open();

		return m_TutorialWindow;
	}

    /// <summary>
    /// チュートリアル中のガシャ生成からガシャ生成します.
    /// </summary>
    /// <returns>false</returns>
    public bool OnClickTutorialNextGacha()
	{
        // Each tutorial callback closes the window, changes scene and returns false.
        m_TutorialWindow.Close(false);
		ChangeScene(SCENE_GACHA, null, true, false);

		return false;
	}

	public bool OnClickTutorialNextEnhance()
	{
		m_TutorialWindow.Close(false);
		ChangeScene(SCENE_AUTOMATON, null, true, false);

		return false;
	}


	public bool OnClickTutorial()
	{
		m_TutorialWindow.Close(false);
		ChangeScene(GetActiveSceneName(), true);

		return false;
	}
		
	// デバック
	public void DebugRecoverBP()
	{
		// Fills battle points to the maximum and zeroes the countdown, then redraws both displays.
		m_MyPageData.userData.battlePoint = m_MyPageData.userData.maxBattlePoint;
		m_MyPageData.userData.battlePointTime = 0;
		nowBp = m_MyPageData.userData.battlePoint;
		recoverTime = m_MyPageData.userData.battlePointTime;

		UpdateBattlePoint(nowBp);
		UpdateRecoverTime(recoverTime);
	}

	public void DebugAddItem(int itemID, int num)
	{
		// Only item IDs 102 (magicMoney) and 101 (gameMoney) are handled; any other ID does
		// nothing.
		if (itemID == 102)
		{
			m_MyPageData.userData.magicMoney += num;
			m_uiRealMoney.text = m_MyPageData.userData.magicMoney.ToString();
		}

		if (itemID == 101)
		{
			m_MyPageData.userData.gameMoney += num;
			m_uiGameMoney.text = m_MyPageData.userData.gameMoney.ToString();
		}
	}

	// 経験値バーの更新処理
	private void UpdateExpBar()
	{
		float aScaleBar = 0.0f;
		// The bar width is 375 × exp / nextExp: for exp 30 and nextExp 120, the width is 93.75 and
		// the label shows "あと90". A nextExp of 0 gives a full bar and 0.
		if (m_MyPageData.nextExp != 0)
		{
			aScaleBar = 375.0f * ((float)m_MyPageData.exp / (float)m_MyPageData.nextExp);
			m_uiExpCount.text = "あと"+ (m_MyPageData.nextExp - m_MyPageData.exp) .ToString();
		}
		else
		{
			aScaleBar = 375.0f;
			m_uiExpCount.text = "あと" + 0 .ToString();
		}

		m_uiExpBar.transform.localScale = new Vector3(aScaleBar, 14.0f, 0);
	}

	private void RecoverBattlePoint()
	{
		// Runs only while below the maximum with a non-negative countdown. nowSecond is
		// ceil(-elapsed) while resetTime is 0, so elapsed 0.4 gives 0 and 1.1 gives -1; that
		// change takes one second off recoverTime.
		if (recoverTime >= 0 && nowBp < maxBp)
		{
			elapsedTime = Time.realtimeSinceStartup - m_BPTime;

			int oldSecond = nowSecond;
			nowSecond = Mathf.CeilToInt(resetTime - elapsedTime);
			if (oldSecond != nowSecond)
			{
				recoverTime -= 1;
				// At zero, one point is added and capped at the maximum, and the countdown
				// restarts from recoverInterval.
				if (recoverTime <= 0)
				{
					nowBp += 1;
					if (nowBp >= maxBp)
					{
						nowBp = maxBp;
					}
					recoverTime = recoverInterval;
					nowSecond = 0;
					resetTime = 0.0f;
					elapsedTime = 0.0f;

					UpdateBattlePoint(nowBp);
				}

				// On the frame of a reset the label shows 00:00; while the countdown still equals
				// the interval, later frames with more than 0.5 seconds elapsed show the full
				// interval.
				if (recoverTime == recoverInterval)
				{
					UpdateRecoverTime(0);
				}
				else
				{
					UpdateRecoverTime(recoverTime);
				}
			}

			if (recoverTime == recoverInterval)
			{
				if (elapsedTime > 0.5f)
				{
					UpdateRecoverTime(recoverTime);
				}
			}
		}
	}

	private void UpdateBattlePoint(int point)
	{
		m_uiBP1.text = (point % 10).ToString();
		m_uiBP10.text = ((point / 10) % 10).ToString();
		m_uiBP100.text = ((point / 100) % 10).ToString();

		// Tens are hidden by the maximum's hundreds, not the point's: point 5 shows "5" with max
		// 50 and "05" with max 120.
		if (m_uiBP10.text == "0" && (m_MyPageData.userData.maxBattlePoint / 100) % 10 < 1)
		{
			m_uiBP10.gameObject.SetActive(false);
		}
		else
		{
			m_uiBP10.gameObject.SetActive(true);
		}

		if (m_uiBP100.text == "0")
		{
			m_uiBP100.gameObject.SetActive(false);
		}
		else
		{
			m_uiBP100.gameObject.SetActive(true);
		}

		float aScaleBar = 0.0f;
		// A maximum of zero leaves the bar empty instead of dividing by zero.
		if (maxBp != 0)
		{
			aScaleBar = 375.0f * ( (float)point / (float)maxBp );
		}

		m_uiBPBar.transform.localScale = new Vector3( aScaleBar, 14.0f, 0.0f );
	}

	// 表示上の秒(00:00/1000)を更新
	private void UpdateRecoverTime( int sec )
	{
		// A missing label skips the update, and negative seconds show as 00:00.
		if ( m_uiBPRecoverTime == null ) return;

		if ( sec < 0 )
			sec = 0;

		// 125 seconds shows "02:05"; minutes are not capped, so 6000 seconds shows "100:00".
		int min = sec / 60;
		sec %= 60;

		string text = string.Format("{0:D2}:{1:D2}", min, sec );

		m_uiBPRecoverTime.text = text;
	}
}
