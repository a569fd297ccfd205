/*
 * Runs the gacha top screen and the whole draw sequence that starts from it. `SetData` fills the
 * scroll list through `SetDataFunc`, picks a banner and shows one stock display for the first
 * entry's type. Tapping a row calls `OnClickGacha`, which opens a confirm dialog for that type.
 * The dialog's callback `OnClickButton` checks inventory and availability, then starts
 * `yieldOnClickButton` to request the draw through `m_Base`. After a successful request, a white
 * fade-out leads to `OnEndAnimFirstScene`, which builds a `PainGachaScene` and its result window.
 * The scene's end callback shows the result, and closing it runs `yieldOnClickResultClose` to
 * reload data and tear the scene down. `gachaSelected` blocks list refreshes and new taps for the
 * whole sequence.
 */
using UnityEngine;
using System.Collections;

public class PainGachaTopWindow : WindowBaseUI
{
	public UISprite							m_uiTitle;

	private PainMainGacha					m_Base;
	private PainListScroll					m_List;
	private GameObject						m_Banner;
	private PainGachaNormalWindow			m_RoyalGachaWindow;
	private PainGachaNormalWindow			m_FriendGachaWindow;
	private PainGachaNormalWindow			m_EventGachaWindow;
	private PainGachaFreeWindow				m_FreeGachaWindow;
	private CommonAnim						m_SceneFade;
	private PainGachaScene					m_GachaScene;
	private PainCharacterDetailWindow		mResultOnceWindow;
	private PainGachaResultPluralWindow		m_ResultPluralWindow;
	private CommonWindow					m_CommonWindow;

	private PainUserShortWindow				m_StockType1;
	private PainUserShortWindow				m_StockType2;
	private PainUserShortWindow				m_StockType3;

	private painGachaGroup					m_GachaGroup;
	private painGachaData[]					m_GachaList;
	private painUserShortData				m_UserData;
	/// <summary>
	/// Index into m_GachaList of the tapped entry. OnClickButton, yieldOnClickButton and
	/// CreateGachaScene all read it.
	/// </summary>
	private int								m_GachaNo;
	private int								isPlayNum;
	/// <summary>
	/// True from the moment a draw request starts until the request fails or the result is closed.
	/// </summary>
	private bool							gachaSelected;
	/// <summary>
	/// These values multiply animation speed: 0.6 makes the fade-out last about 1.67 times its clip
	/// length, and 2 halves the fade-in.
	/// </summary>
	public const float 						GACHA_FADEOUT_SPEED = 0.6f;
	public const float 						GACHA_FADEIN_SPEED = 2f;


	public override void Awake()
	{
		base.Awake();

				// The as cast leaves m_Base null when the current system is not a PainMainGacha.
				m_Base = CommonSys.GetSystem() as PainMainGacha;

		Create();
	}

	public void Create()
	{
		m_Banner = CommonUtil.SearchGroupChild("Texture_ad_banner", base.transform);

		GameObject obj;
		obj = CommonUtil.SearchGroupChild("objStock_type1", base.transform);
		// Three stock displays exist, but SetData shows only the one that matches the gacha type.
		m_StockType1 = obj.GetComponent<PainUserShortWindow>();
		obj = CommonUtil.SearchGroupChild("objStock_type2", base.transform);
		m_StockType2 = obj.GetComponent<PainUserShortWindow>();
		obj = CommonUtil.SearchGroupChild("objStock_type3", base.transform);
		m_StockType3 = obj.GetComponent<PainUserShortWindow>();

		// スクロールリストセットアップ
		obj = CommonUtil.SearchGroupChild("objScrollList", base.transform);
		m_List = obj.GetComponent<PainListScroll>();
	}

	public void SetData(painGachaGroup gachaGroup, painGachaData[] gachaData, painUserShortData userData)
	{
		// Refreshes are ignored during a draw so that m_GachaNo keeps pointing at the same entry
		// in m_GachaList.
		if(gachaSelected){ return; }
		m_GachaGroup		= gachaGroup;
		m_GachaList			= gachaData;
		m_UserData			= userData;

		// The row count is set before SetData so the list asks SetDataFunc for exactly one row per
		// entry.
		m_List.dataMaxNum = m_GachaList.Length;
		m_List.SetData(SetDataFunc, false);

		if(m_GachaGroup != null)
		{
			CommonSys.GetSystem().ChangeTexture(m_Banner, ("Textures/Gacha/")+m_GachaGroup.bannerID);
		}
		else
		{
			// Without a group, the banner comes from the first entry's type: 1 gives royal, 2 or 4
			// give free, anything else gives event. The list must therefore hold at least one
			// entry.
			Debug.Log("バナー(ヘッダ)テクスチャが読み込めませんでした。");
			// ガシャタイプは基本ロイヤル、アクションフレンド限定、その他限定です。
			if(gachaData[0].type == 1)
			{
				CommonSys.GetSystem().ChangeTexture(m_Banner, ("Textures/Gacha/")+"tx_ad_royal");
			}
			else if(gachaData[0].type == 2 || gachaData[0].type == 4)
			{
				CommonSys.GetSystem().ChangeTexture(m_Banner, ("Textures/Gacha/")+"tx_ad_free");
			}
			else
			{
				CommonSys.GetSystem().ChangeTexture(m_Banner, ("Textures/Gacha/")+"tx_ad_event");
			}
		}

		// Type 1 shows the second display with GetLoyalKey, type 2 or 4 shows the third with
		// zeros, and type 3 shows the first with GetEventKey. Any other type leaves the displays
		// as they were.
		if(gachaData[0].type == 1)
		{
			m_StockType1.gameObject.SetActive(false);
			m_StockType2.gameObject.SetActive(true);
			m_StockType3.gameObject.SetActive(false);
			m_StockType2.SetData(userData, GetLoyalKey(), 0);
		}
		else if(gachaData[0].type == 2 || gachaData[0].type == 4)
		{
			m_StockType1.gameObject.SetActive(false);
			m_StockType2.gameObject.SetActive(false);
			m_StockType3.gameObject.SetActive(true);
			m_StockType3.SetData(userData, 0,0);
		}
		else if(gachaData[0].type == 3)
		{
			m_StockType1.gameObject.SetActive(true);
			m_StockType2.gameObject.SetActive(false);
			m_StockType3.gameObject.SetActive(false);
			m_StockType1.SetData(userData, 0, GetEventKey());
		}
	}

	private bool SetDataFunc(int no, GameObject obj)
	{
		// A row index past the list end skips SetData but still gets its drag panel linked. The
		// function always returns true.
		PainGachaBoxWindow buttonBox = obj.GetComponent<PainGachaBoxWindow>();
		if(m_GachaList.Length > no)
		{
			buttonBox.SetData(m_GachaList[no], no, OnClickGacha);
		}
		UIDragPanelContents panelContent = obj.GetComponent<UIDragPanelContents>();
		// Linking each row to the draggable panel under "objScrollH" lets a drag that starts on a
		// row scroll the list.
		GameObject uiActorParts = CommonUtil.SearchGroupChild("objScrollH", CommonSys.GetSystem().GetUIActorTransform());
		panelContent.draggablePanel = uiActorParts.GetComponent<UIDraggablePanel>();
		
		return true;
	}

	private int GetEventKey()
	{
		// Returns the single-payment numBefore of the first type 3 entry, or 0 when there is none.
		foreach(painGachaData data in m_GachaList)
		{
			if(data.type == 3){ return data.paymentSingle.numBefore; }
		}
		return 0;
	}

	private int GetLoyalKey()
	{
		// Returns the first type 1 single-payment numBefore that differs from the user's
		// magicMoney, otherwise magicMoney itself. For example, with 50 held and entries at 50
		// then 30, it returns 30.
		foreach(painGachaData data in m_GachaList)
		{
			if(data.type == 1)
			{
				if(m_UserData.magicMoney != data.paymentSingle.numBefore)
				{
					return data.paymentSingle.numBefore;
				}
			}
		}
		return m_UserData.magicMoney;
	}

	private bool OnClickGacha(int no, GameObject obj)
	{
		// m_GachaNo is stored before the type check, so an unknown type still updates it but opens
		// no dialog and returns false.
		if(gachaSelected){ return false; }
		m_GachaNo = no;
		if( m_GachaList[m_GachaNo].type==1 )
		{
			CreateRoyalGachaWindow(m_GachaList[m_GachaNo]);
		}
		else if( m_GachaList[m_GachaNo].type==2 )
		{
			CreateFreeGachaWindow(m_GachaList[m_GachaNo]);
		}
		else if( m_GachaList[m_GachaNo].type==3 )
		{
			CreateEventGachaWindow(m_GachaList[m_GachaNo]);
		}
		else if( m_GachaList[m_GachaNo].type==4 )
		{
			CreateFriendGachaWindow(m_GachaList[m_GachaNo]);
		}
		else
		{
			return false;
		}
		
		return true;
	}

	// ロイヤルガシャ演出用ウィンドウ作成
	private bool CreateRoyalGachaWindow(painGachaData gacha)
	{
		// Each dialog is instantiated once and reactivated later. Royal, friend and event use the
		// same prefab, but each keeps its own instance.
		if (m_RoyalGachaWindow == null)
		{
			GameObject go = CommonUtil.InstantiatePrefub("Prefabs/Gacha/Panel_normal_dialog", "Panel_normal_dialog", CommonSys.GetSystem().GetUIActorTransform());
			m_RoyalGachaWindow = go.GetComponent<PainGachaNormalWindow>();
		}
		else
		{
			m_RoyalGachaWindow.gameObject.SetActive(true);
		}

		m_RoyalGachaWindow.SetData(gacha, OnClickButton);
		m_RoyalGachaWindow.Open();

		// チュートリアル中なら
		if( PainSys.GetTutorialNo()==650 )
		{
			// Only at tutorial step 650 does opening this dialog advance the tutorial; the friend
			// dialog does the same at step 600.
			m_Base.OnClickTutorial7();
		}

		return true;
	}

	// アクションフレンドガシャ演出用ウィンドウ作成
	private bool CreateFriendGachaWindow(painGachaData gacha)
	{
		if (m_FriendGachaWindow == null)
		{
			GameObject go = CommonUtil.InstantiatePrefub("Prefabs/Gacha/Panel_normal_dialog", "Panel_normal_dialog", CommonSys.GetSystem().GetUIActorTransform());
			m_FriendGachaWindow = go.GetComponent<PainGachaNormalWindow>();
		}
		else
		{
			m_FriendGachaWindow.gameObject.SetActive(true);
		}

		m_FriendGachaWindow.SetData(gacha, OnClickButton);
		m_FriendGachaWindow.Open();

		// チュートリアル中なら
		if( PainSys.GetTutorialNo()==600 )
		{
			m_Base.OnClickTutorial3();
		}

		return true;
	}

	// 期間限定ガシャ演出用ウィンドウ作成
	private bool CreateEventGachaWindow(painGachaData gacha)
	{
		if (m_EventGachaWindow == null)
		{
			GameObject go = CommonUtil.InstantiatePrefub("Prefabs/Gacha/Panel_normal_dialog", "Panel_normal_dialog", CommonSys.GetSystem().GetUIActorTransform());
			m_EventGachaWindow = go.GetComponent<PainGachaNormalWindow>();
		}
		else
		{
			m_EventGachaWindow.gameObject.SetActive(true);
		}

		m_EventGachaWindow.SetData(gacha, OnClickButton);
		m_EventGachaWindow.Open();

		return true;
	}

	// 無料ガシャ演出用ウィンドウ作成
	private bool CreateFreeGachaWindow(painGachaData gacha)
	{
		if (m_FreeGachaWindow == null)
		{
			GameObject go = CommonUtil.InstantiatePrefub("Prefabs/Gacha/Panel_free_dialog", "Panel_free_dialog", CommonSys.GetSystem().GetUIActorTransform());
			m_FreeGachaWindow = go.GetComponent<PainGachaFreeWindow>();
		}
		else
		{
			m_FreeGachaWindow.gameObject.SetActive(true);
		}

		m_FreeGachaWindow.SetData(gacha, OnClickButton);
		m_FreeGachaWindow.Open();

		return true;

	}

	private bool OnClickButton(GameObject obj, int no)
	{
		Debug.Log("OnClickButton: " + no);

		// チュートリアル中なら次のチュートリアルへ
		if( PainSys.GetTutorialNo()==600 )
		{
			// The tutorial coroutines start before the checks below, so they run even when a
			// refusal dialog is shown.
			StartCoroutine(m_Base.NextTutorialPay());
		}
		else if( PainSys.GetTutorialNo()==650 )
		{
			StartCoroutine(m_Base.NextTutorialPrefinish());
		}

		painGachaPaymentData param;
		// Button 1 selects the single payment and any other value selects the plural payment.
		if(no == 1)
			param = m_GachaList[m_GachaNo].paymentSingle;
		else
			param = m_GachaList[m_GachaNo].paymentPlural;

		// A full inventory is checked first and takes priority over the availability check.
		// Nothing is locked, so the user can tap again.
		if(m_GachaList [m_GachaNo].inventoryFull == true)
		{
			// 倉庫課金すると赤字処理できないので暫定処理
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("System", 102003), CommonWindow.BTN_TYPE.ONE);
			return true;
		}
		if(m_GachaList [m_GachaNo].enabled == false)
		{
			// When payment item 102 is short, a two-button dialog offers OnClickMagic. Any other
			// shortage shows a one-button notice.
			if(param.itemID == 102)
			{
				// プレミアムマジックState
				m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, CommonUtil.StrFormat(PainSys.GetText("Gacha", 170110),param.name), CommonWindow.BTN_TYPE.TWO, OnClickMagic);
			}
			else
			{
				// アイテム足りないState
				m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, CommonUtil.StrFormat(PainSys.GetText("Gacha", 170120),param.name), CommonWindow.BTN_TYPE.ONE);
			}
			
			return true;
		}
				// Buttons are locked and the flag set before the coroutine starts, so further taps
				// are ignored while the server request runs.
				m_Base.LockButton();
		gachaSelected = true;
		StartCoroutine(yieldOnClickButton (no));
		
		return true;
		
	}

	public IEnumerator yieldOnClickButton(int no)
	{

		m_Base.OpenConnecting();
		if (no == 2)
		{
			isPlayNum = m_GachaList [m_GachaNo].paymentPlural.playNum;
			// Sends the chosen payment's gachaID, paymentID and playNum, and waits for the request
			// to finish before closing the connecting indicator.
			yield return StartCoroutine(m_Base.ReadServerData_gacha(m_GachaList [m_GachaNo].gachaID, m_GachaList [m_GachaNo].paymentPlural.paymentID, m_GachaList [m_GachaNo].paymentPlural.playNum));
		}
		else
		{
			isPlayNum = m_GachaList [m_GachaNo].paymentSingle.playNum;
			yield return StartCoroutine(m_Base.ReadServerData_gacha(m_GachaList [m_GachaNo].gachaID, m_GachaList [m_GachaNo].paymentSingle.paymentID, m_GachaList [m_GachaNo].paymentSingle.playNum));
		}
		
		
		m_Base.CloseConnecting();
		
		
		// Any result other than 1 unlocks the buttons and clears the flag without any fade, so the
		// user can retry.
		if (m_Base.GetGachaResult().rslt != 1)
		{
						m_Base.UnlockButton();
			gachaSelected = false;
			yield break;
		}
		
		// The fade is reused while alive. After a draw it is dropped together with the scene, so
		// the next draw builds a fresh one.
		if (m_SceneFade == null)
		{
			GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Fade", "SceneFade", transform);
			m_SceneFade = obj.GetComponent<CommonAnim>();
		}
		
		// Building the scene waits for the fade-out end callback. The speed is applied after Play,
		// on the running state.
		m_SceneFade.Play("FadeOut", OnEndAnimFirstScene);
		m_SceneFade.animation["FadeOut"].speed = GACHA_FADEOUT_SPEED;
		UITexture tex = m_SceneFade.GetComponentInChildren<UITexture>();
		// A white texture turns the fade into a fade to white.
		tex.color = Color.white;

		GameObject objAnim = m_Base.SetOpenAnim();

		// 白フェードのタイミングを制御する為のコードです
		if(objAnim.animation != null)
		{
			bool flashEnable = false;
			// The loop polls every frame while the opening animation plays. Once any state's time
			// passes 0.65 s the flash prefab is spawned, and flashEnable stops the check on later
			// frames.
			while(objAnim.animation.isPlaying)
			{
				yield return 0; // 後続フレームに処理を譲る
				
				if(!flashEnable)
				{
					// "animation"属性内の各animationを回す。
					foreach(AnimationState state in objAnim.animation)
					{
						// アニメが0.65秒を経過したら
						if(state.time > 0.65f)
						{
							CommonUtil.InstantiatePrefub("Prefabs/Gacha/ef_c_flash", "ef_c_flash", transform);
							flashEnable = true;
						}
					}
				}
			}
		}
	}

	private bool OnClickMagic(GameObject obj, int no)
	{
		// The dialog always closes. Only button 1 moves to the "Shop" scene.
		m_CommonWindow.Close();
		if(no != 1) return true;
		CommonSys.GetSystem().ChangeScene("Shop");
		return true;
	}

	// ガシャシーンを作成するメソッド
	private void CreateGachaScene ()
	{
				// ガシャを投げるor飛ばす演出
		GameObject objGachaScene = null;
		// The titles "accessory" and "accessory_10" select the accessory presentation, and every
		// other title uses the pay one. Both are created without a parent.
		if(m_GachaList[m_GachaNo].title=="accessory" || m_GachaList[m_GachaNo].title=="accessory_10")
		{
			objGachaScene = CommonUtil.InstantiatePrefub("Prefabs/Gacha/Gacha_mv_accessary", "Gacha_mv_accessary", null);
		}
		else
		{
			objGachaScene = CommonUtil.InstantiatePrefub("Prefabs/Gacha/Gacha_mv_pay", "Gacha_mv_pay", null);
		}
		m_GachaScene = objGachaScene.GetComponent<PainGachaScene>();
		// The scene calls OnEndAnimEndScene after its opening animations finish.
		m_GachaScene.SetData(m_Base.GetGachaResult(), OnEndAnimEndScene);

		// UI
		GameObject objUiCamera = CommonUtil.SearchGroupChild("UICamera", m_GachaScene.transform);
		// More than one item builds the plural window, otherwise the single one. OnEndAnimEndScene
		// repeats this test to decide which window to show.
		if(m_Base.GetGachaResult().itemData.Length > 1)
		{
						CreateResultPluralWindow (objUiCamera.transform);
		}
		else
		{
						CreateResultOnceWindow (objUiCamera.transform);
		}

		m_GachaScene.Open();
		m_Base.UnlockButton();
	}
	
	private bool OnEndAnimFirstScene(CommonAnim anim)
	{
		// The scene has to exist before the fade is reparented under it, so the fade is later
		// destroyed together with the scene.
		CreateGachaScene();
				
		
		m_SceneFade.transform.parent = m_GachaScene.transform;
		m_SceneFade.Play("FadeIn", OnEndAnimSecondScene);
		m_SceneFade.animation["FadeIn"].speed = GACHA_FADEIN_SPEED;
		
		// The base stays hidden during the presentation until yieldOnClickResultClose reactivates
		// it.
		m_Base.gameObject.SetActive(false);
		m_Base.SetActiveMenu(false, true);
		
		return true;
	}
	
	private bool OnEndAnimSecondScene(CommonAnim anim)
	{
		m_SceneFade.gameObject.SetActive(false);
		
		return true;
	}
	
	private bool OnEndAnimEndScene()
	{
		GameObject objUiCamera = CommonUtil.SearchGroupChild("UICamera", m_GachaScene.transform);
		// Both result windows were created inactive in CreateGachaScene. Here the matching one is
		// activated, and the single result also plays sound effect 59.
		if(m_Base.GetGachaResult().itemData.Length > 1)
		{
			m_ResultPluralWindow.gameObject.SetActive(true);
			m_ResultPluralWindow.Open();
		}
		else
		{
			mResultOnceWindow.gameObject.SetActive(true);
			CommonSys.PlaySE(59, 1f, 1f);
			mResultOnceWindow.Open();
		}


		return true;
	}


	#region CreateResultOnceWindow

	public void CreateResultOnceWindow (Transform target)
	{
		if( mResultOnceWindow == null )
		{
			// The window goes under the parent of the scene's UICamera and stays inactive until
			// the presentation ends.
			GameObject go = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_detail_GachaResult", "Panel_detail_GachaResult", target.parent);
			mResultOnceWindow = go.GetComponent<PainCharacterDetailWindow>();
			mResultOnceWindow.gameObject.SetActive( false );
		}
		else
		{
			mResultOnceWindow.gameObject.SetActive( false );
		}
		
		painUnitData data = null;
		painGachaResult_GetData gacha = m_Base.GetGachaResult();
		// A null or empty result passes null data to the window.
		if( gacha != null && gacha.itemData != null && gacha.itemData.Length > 0 )
		{
			data = gacha.itemData[0];
		}
		mResultOnceWindow.SetData( data, OnClickResultClose );
	}
	#endregion
	

	#region CreateResultPluralWindow

	public void CreateResultPluralWindow (Transform target)
	{
		if( m_ResultPluralWindow == null )
		{
			GameObject go = CommonUtil.InstantiatePrefub("Prefabs/Gacha/Panel_result_plural", "Panel_result_plural", target.parent);
			m_ResultPluralWindow = go.GetComponent<PainGachaResultPluralWindow>();
			m_ResultPluralWindow.gameObject.SetActive( false );
		}
		else
		{
			m_ResultPluralWindow.gameObject.SetActive( false );
		}
		
		m_ResultPluralWindow.SetData(m_Base.GetGachaResult().itemData, OnClickResultClose);
	}
	#endregion

	
	
	public bool OnClickResultClose (painUnitData unit)
	{
		if( m_ResultPluralWindow != null )
		{
			m_ResultPluralWindow.Close(false);
		}
		// The plural window closes with a unit. The GameObject overload closes whichever windows
		// exist. Both continue in the same coroutine.
		m_GachaScene.StartCoroutine(yieldOnClickResultClose());
		return true;
	}
	
	public bool OnClickResultClose(GameObject iGameObj)
	{
		if( mResultOnceWindow != null )
		{
			mResultOnceWindow.Close(false);
		}
		if( m_ResultPluralWindow != null )
		{
			m_ResultPluralWindow.Close(false);
		}
		m_GachaScene.StartCoroutine(yieldOnClickResultClose());
		return true;
	}
	
	public IEnumerator yieldOnClickResultClose ()
	{
				m_Base.LockButton();
		m_Base.OpenConnecting();
		m_Base.gameObject.SetActive(true);
		// The reload runs on the common system, and the scene is destroyed only after it, with no
		// yield afterwards, so the remaining steps still finish.
		yield return CommonSys.GetSystem().StartCoroutine(m_Base.ReadServerData_init());
		m_Base.CloseConnecting();
				m_Base.UnlockButton();
		
		m_Base.SetActiveMenu(true, true);

		// Sceneも消さないとね
		Destroy(m_GachaScene.gameObject);
		m_GachaScene = null;
		
		// The fade was a child of the destroyed scene, so only the reference is dropped here.
		m_SceneFade = null;
		
		// Clearing the flag allows list refreshes and new taps again.
		gachaSelected = false;

		//次のスクロールサイズ調整の為group番号をリセット
		m_Base.SetData(painGachaData.TYPE.NON,false);
		m_Base.SetCloseAnim();

		//ここで課金演出が終了しているはずなのでチュートリアル終了のコールをいれる
		m_Base.OnClickTutorial4();
	}
}
