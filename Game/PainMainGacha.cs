/*
 * Runs the gacha top screen. Start plays music and launches Create. Create first waits for the
 * gacha/Init request, which fills m_GachaData and groups its entries by type into m_GachaDict; it
 * then finds the scroll panel, the three choice windows, the tabs and the stock labels, and calls
 * SetData. The selected type m_GachaListType and the scroll fit position m_ScrollH.m_FitPos.x are
 * kept in step: tab and arrow clicks set both in multiples of FIT_POS, and the end of a drag maps
 * the position back to a type. m_NonView shifts every page index by one when the event window is
 * hidden. A chain of OnClickTutorialN callbacks moves an arrow and a click mask from target to
 * target by m_tutorialStep, and ends by advancing the tutorial and changing scene.
 */
using UnityEngine;
using System.Collections;

public class PainMainGacha : PainSys
{
	/// <summary>
	/// Width of one scroll page: page n sits at x = -FIT_POS * n, so page 2 is at -1280.
	/// </summary>
	const int FIT_POS = 640;
	/// <summary>
	/// SetButtonData uses TAB_POS1 and TAB_POS2 to slide the pay and free tabs left when there is
	/// no event gacha.
	/// </summary>
	const int TAB_POS1 = -200;
	const int TAB_POS2 = -64;
	const int TAB_POS3 = 75;

	//==========================================//
	// インスタンス変数.
	//==========================================//
	private PainMsgpackSerializer m_Requester = null;
	private GameObject	m_RightArraw = null;
	private GameObject	m_LeftArraw = null;
	private GameObject	m_Door = null;
	/// <summary>
	/// Panel holding the tab buttons; SetOpenAnim closes it and SetCloseAnim reopens it.
	/// </summary>
	private CommonUIWindow	m_GachaBUtton = null;
	private UIGrid		m_Grid = null;
	private UIDraggablePanel	m_ScrollH;

	private UIImageButton	m_EventButton;
	private UIImageButton	m_PayButton;
	private UIImageButton	m_FreeButton;
	private UILabel			m_stockStone = null;
	private UILabel			m_stockFriend = null;
	/// <summary>
	/// Response of gacha/Init: user currency, which Update reads every frame, plus the gacha
	/// entries and groups.
	/// </summary>
	private	painGacha_GetData	m_GachaData = null;
	/// <summary>
	/// Result of the last gacha/Lot request, handed out by GetGachaResult; an empty new object when
	/// that request failed.
	/// </summary>
	private	painGachaResult_GetData	m_GachaResultData = null;

	private	int				m_GachaListNum;
	/// <summary>
	/// Selected type; it must agree with the scroll fit position and the tab sprites, and
	/// SetButtonData reads this field rather than its argument.
	/// </summary>
	private	painGachaData.TYPE	m_GachaListType;
	/// <summary>
	/// Gacha entries keyed by type; SetData treats a missing key as "hide that window".
	/// </summary>
	private	System.Collections.Generic.Dictionary<painGachaData.TYPE,System.Collections.Generic.List<painGachaData>>	m_GachaDict;

	//	非表示のウィンドウ.
	private	int m_NonView = 0;
	
	//==========================================//
	// public変数.
	//==========================================//
	public PainGachaTopWindow[] m_GachaWindows = null;
	public PainHtmlWindow m_HtmlWindow = null;		//	html表示する場所.
	//==========================================//
	// tutorial.
	//==========================================//
	private PainTipsWindow m_TutorialWindow;
	/// <summary>
	/// Current arrow; steps 2, 3, 4, 6 and 7 destroy the previous one before pointing somewhere
	/// else.
	/// </summary>
	private GameObject m_objArrow;
	/// <summary>
	/// Mask made by CreateTutorialButtonLock; TutorialChangeArrow moves it to the arrow, so it must
	/// exist before any arrow step runs.
	/// </summary>
	private GameObject m_objTutorialLock;
	private UIButtonMessage m_buttonMess;
	/// <summary>
	/// Tutorial step 1 to 8; OnClickTutorial4 checks it to choose between the pay step and the
	/// closing message.
	/// </summary>
	private int m_tutorialStep;
	/// <summary>
	/// Z offset of the mask from the arrow, indexed by step number.
	/// </summary>
	public float[] m_TutorialArrowOffsetZ = new float[8]{10.0f, 10.0f, 10.0f, 10.0f, 10.0f, 10.0f, 10.0f, 10.0f};

	// Use this for initialization
	public	new virtual void Start()
	{	
		BeforeStart();
		
		//	Messageシステム初期化.
		m_Requester = new PainMsgpackSerializer();

		CommonSys.PlayBGM( CommonResources.Load("Sounds/BGM/bgm01", typeof(AudioClip )) as AudioClip, 1, 0.0f, true );

		//	アクティブ化メニューのSet.
		SetActiveMenu( true, true );

		// Create is a coroutine because it must wait for the server's reply before it builds the
		// screen.
		StartCoroutine(Create());
	}
	
	//	生成.
	//
	public	IEnumerator Create()
	{
		// Everything below reads m_GachaData and m_GachaDict, so the init request must finish
		// first; when it fails, this coroutine never resumes.
		yield return StartCoroutine(ReadServerData_init());

		GameObject objTemp = CommonUtil.SearchGroupChild("objScrollH", transform );
		m_ScrollH = objTemp.GetComponent<UIDraggablePanel>();
		m_ScrollH.onDragFinished = OnDragUp;

		objTemp = CommonUtil.SearchGroupChild("Grid", objTemp.transform );
		m_Grid = objTemp.GetComponent<UIGrid>();

		// Index 0 is the event window, 1 the pay window, 2 the free or friend window, which is
		// also the page order GetGachaType2No returns.
		m_GachaWindows = new PainGachaTopWindow[3];

		objTemp = CommonUtil.SearchLinkObject("Panel_gacha_choice_1", "linkPanel_gacha_choice_1", transform );
		m_GachaWindows[0] = objTemp.GetComponent<PainGachaTopWindow>();

		objTemp = CommonUtil.SearchLinkObject("Panel_gacha_choice_2", "linkPanel_gacha_choice_2", transform );
		m_GachaWindows[1] = objTemp.GetComponent<PainGachaTopWindow>();

		objTemp = CommonUtil.SearchLinkObject("Panel_gacha_choice_3", "linkPanel_gacha_choice_3", transform );
		m_GachaWindows[2] = objTemp.GetComponent<PainGachaTopWindow>();
		// Turns off the objects named linkPanel_gacha_choice_1 to 3 once the windows have been
		// looked up through them; a missing one is skipped.
		for( int ii = 1; ii <= 3; ++ii )
		{
			objTemp = CommonUtil.SearchGroupChild( "linkPanel_gacha_choice_" + ii.ToString(), transform );
			if( objTemp != null )
			{
				objTemp.SetActive(false);
			}
		}

		m_stockStone = CommonUtil.SearchGroupChild("objLabel_stock", transform ).GetComponent<UILabel>();
		// Both stock labels are named objLabel_stock, so the friend label is searched only under
		// the Stock_friend object.
		objTemp = CommonUtil.SearchLinkObject("Stock_friend", "linkStock_friend", transform );
		m_stockFriend = CommonUtil.SearchGroupChild("objLabel_stock", objTemp.transform ).GetComponent<UILabel>();
		if (m_stockStone != null) {
			m_stockStone.text = m_GachaData.userData.magicMoney.ToString();
		}
		if (m_stockFriend != null) {
			m_stockFriend.text = m_GachaData.userData.frendPoint.ToString();
		}

		objTemp = CommonUtil.SearchGroupChild("Panel_gacha_choice_buttons", transform );
		m_GachaBUtton = objTemp.GetComponent<CommonUIWindow>();

		objTemp = CommonUtil.SearchGroupChild("objButton_event", transform );
		m_EventButton	= objTemp.GetComponent<UIImageButton>();
		objTemp = CommonUtil.SearchGroupChild("objButton_pay", transform );
		m_PayButton	= objTemp.GetComponent<UIImageButton>();
		objTemp = CommonUtil.SearchGroupChild("objButton_free", transform );
		m_FreeButton	= objTemp.GetComponent<UIImageButton>();

		m_LeftArraw		= CommonUtil.SearchGroupChild("objButton_prev", transform );
		m_RightArraw	= CommonUtil.SearchGroupChild("objButton_next", transform );
		m_Door = CommonUtil.SearchGroupChild( "bg_gacha_door_01" ,transform );
		
		// Opens on the pay page and snaps the scroll to it.
		SetData( (painGachaData.TYPE)painGachaData.TYPE.PAY, true );

		yield return StartCoroutine(AfterStart());

		// In the select tutorial, the tips window receives OnClickTutorial1 as its callback, and
		// the mask blocks other input.
		if	(GetTutorialNo() == (int)PainSys.TUTORIAL_NO.GACHA_SELECT)
		{
			CreateTutorialWindow(GetMessage(0),OnClickTutorial1);
			CreateTutorialButtonLock();
		}	//	if	// PainSys.TUTORIAL_NO.GACHA_SELECT.

		if(GetTutorialNo() == (int)PainSys.TUTORIAL_NO.GACHA_2)
		{
			// The second gacha tutorial resumes at step 4, pointing at the pay window's list box
			// (step 7) when an event gacha exists, else at the pay tab (step 6).
			m_tutorialStep = 4;
			if(m_GachaDict.ContainsKey(painGachaData.TYPE.EVENT))
			{
				CreateTutorialWindow(GetMessage(2),OnClickTutorial7);
			}	//	if	// m_GachaDict.ContainsKey(painGachaData.TYPE.EVENT).
			else
			{
				CreateTutorialWindow(GetMessage(2),OnClickTutorial6);
			}	//	else	// m_GachaDict.ContainsKey(painGachaData.TYPE.EVENT).
			
			CreateTutorialButtonLock();
		}	//	if	// PainSys.GetTutorialNo() == PainSys.TUTORIAL_NO.GACHA_2.
		
	}	//	public	System.Collections.IEnumerator Create().
	
	//	毎フレームの処理.
	//
	public override void Update()
	{
		base.Update();

		// Compares text so a label is rewritten only when the currency changes, for example after
		// a draw.
		if( m_stockStone != null
		    && m_stockStone.text != m_GachaData.userData.magicMoney.ToString())
		{
			m_stockStone.text = m_GachaData.userData.magicMoney.ToString();
		}
		if( m_stockFriend != null
		    && m_stockFriend.text != m_GachaData.userData.frendPoint.ToString())
		{
			m_stockFriend.text = m_GachaData.userData.frendPoint.ToString();
		}
	}

	//Tutorial
	//
	public	void	CreateTutorialWindow( string[] message  , System.Func<bool> func = null )
	{
		// The tips window is created once under the UI actor transform and only reactivated on
		// later calls.
		var objFuda = GetUIActorTransform();
		if (m_TutorialWindow == null) 
		{
			var newWindow_tips = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_tutorial" , "Panel_tutorial" , objFuda);
			m_TutorialWindow = newWindow_tips.GetComponent<PainTipsWindow>();
		}
		else
		{
			m_TutorialWindow.gameObject.SetActive(true);
		}
		
		m_TutorialWindow.SetData(message,null,true,func);
		m_TutorialWindow.Open();
	}

	//	チュートリアルスタート
	//
	public	bool	OnClickTutorial1()
	{
		m_tutorialStep = 1;
		GameObject objTemp = CommonUtil.SearchGroupChild( "objButton_free" ,transform );
		// Each arrow step follows the same pattern: instantiate the arrow under the target, send
		// its collider's messages to this object, then let TutorialChangeArrow place the arrow and
		// mask.
		m_objArrow = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_arrow", "tutorial_arrow", objTemp.transform);
		GameObject objCollider = CommonUtil.SearchGroupChild("objColider",m_objArrow.transform);
		UIButtonMessage buttonMessage = objCollider.GetComponent<UIButtonMessage>();
		buttonMessage.target = this.gameObject;
		TutorialChangeArrow(objTemp, this.m_tutorialStep);
		m_TutorialWindow.Close(false);
		
		return false;
	}
	
	//	チュートリアル状態2
	public	bool	OnClickTutorial2()
	{
		m_tutorialStep = 2;
		GameObject objColliderTemp;
		
		GameObject objTemp = CommonUtil.SearchGroupChild("objButton_free",transform);
		// ColliderZero puts the free tab's collider back at z 0, undoing the shift
		// TutorialChangeArrow made in step 1.
		ColliderZero(objTemp);
		Destroy(m_objArrow);
		
		// Step 2 points at the first list box inside the free window.
		objTemp = CommonUtil.SearchGroupChild( "Panel_gacha_choice_3" ,transform );
		objTemp = CommonUtil.SearchGroupChild( "List_box_gacha_01" ,objTemp.transform );
		m_objArrow = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_arrow", "tutorial_arrow", objTemp.transform);
		objColliderTemp = CommonUtil.SearchGroupChild("objColider",m_objArrow.transform);
		UIButtonMessage buttonMessage = objColliderTemp.GetComponent<UIButtonMessage>();
		buttonMessage.target = this.gameObject;
		TutorialChangeArrow(objTemp, this.m_tutorialStep);
		m_TutorialWindow.Close(false);
		
		return true;
	}
	
	//	チュートリアル状態3
	public	bool	OnClickTutorial3()
	{
		m_tutorialStep = 3;
		GameObject objTemp = CommonUtil.SearchGroupChild( "Panel_gacha_choice_3",transform);
		objTemp = CommonUtil.SearchGroupChild( "List_box_gacha_01" ,objTemp.transform );
		ColliderZero(objTemp);
		Destroy(m_objArrow);
		
		// Step 3 points at the play button and leaves the tips window as it is.
		GameObject objTemp2 = CommonUtil.SearchGroupChild( "objButton_play" ,transform );
		m_objArrow = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_arrow", "tutorial_arrow", objTemp2.transform);
		GameObject objCollider = CommonUtil.SearchGroupChild("objColider",m_objArrow.transform);
		UIButtonMessage buttonMessage = objCollider.GetComponent<UIButtonMessage>();
		buttonMessage.target = this.gameObject;
		TutorialChangeArrow(objTemp2, this.m_tutorialStep);
		
		return true;
	}
	
	//	チュートリアル状態4
	public	void	OnClickTutorial4()
	{
		// Acts only in the select, second gacha or pay tutorial phases; outside them, a play click
		// does nothing here.
		if	(
				(GetTutorialNo() == (int)PainSys.TUTORIAL_NO.GACHA_SELECT)
			||	(GetTutorialNo() == (int)PainSys.TUTORIAL_NO.GACHA_2)
			||	(GetTutorialNo() == (int)PainSys.TUTORIAL_NO.GACHA_PAY)
		)
		{
			GameObject objButtonTemp = CommonUtil.SearchGroupChild( "objButton_play" ,transform );
			ColliderZero(objButtonTemp);
			Destroy(m_objArrow);
			
			GameObject objDialogTemp = CommonUtil.SearchGroupChild( "Panel_normal_dialog" ,transform );
			Destroy(objDialogTemp);
			
			// After steps 1 to 3 it moves to step 4 and shows message 2, which leads to the pay
			// tab (OnClickTutorial5); after step 7 it shows message 4, which leads to
			// OnClickTutorial8.
			if(m_tutorialStep < 4)
			{
				m_tutorialStep = 4;
				CreateTutorialWindow(GetMessage(2),OnClickTutorial5);
			}	//	if	// m_tutorialStep < 4.
			else
			{
				CreateTutorialWindow(GetMessage(4),OnClickTutorial8);
			}	//	else	// m_tutorialStep < 4.
			
			// Each call instantiates a fresh mask and stores it in m_objTutorialLock.
			CreateTutorialButtonLock();
		}	//	if	// ( (GetTutorialNo) == (int)PainSys.TUTORIAL_NO.GACHA_SELECT or GACHA_2 or GACHA_PAY ).
	}	//	public	void	OnClickTutorial4()
	
	//	チュートリアル状態5
	public	bool	OnClickTutorial5()
	{
		// Step 5 points at the pay tab; OnClickPay then calls OnClickTutorial6 during the
		// tutorial.
		m_tutorialStep = 5;
		
		GameObject objTemp = CommonUtil.SearchGroupChild( "objButton_pay" ,transform );
		m_objArrow = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_arrow", "tutorial_arrow", objTemp.transform);
		GameObject objCollider = CommonUtil.SearchGroupChild("objColider",m_objArrow.transform);
		UIButtonMessage buttonMessage = objCollider.GetComponent<UIButtonMessage>();
		buttonMessage.target = this.gameObject;
		TutorialChangeArrow(objTemp, this.m_tutorialStep);
		
		return true;
	}
	
	//	チュートリアル状態6
	public	bool	OnClickTutorial6()
	{
		m_tutorialStep = 6;
		GameObject objTemp = CommonUtil.SearchGroupChild( "objButton_pay",transform);
		ColliderZero(objTemp);
		Destroy(m_objArrow);
		
		// Step 6 points at the second list box inside the pay window.
		GameObject objTemp2 = CommonUtil.SearchGroupChild( "Panel_gacha_choice_2",transform );
		objTemp2 = CommonUtil.SearchGroupChild( "List_box_gacha_02",objTemp2.transform );
		m_objArrow = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_arrow", "tutorial_arrow", objTemp2.transform);
		GameObject objCollider = CommonUtil.SearchGroupChild("objColider",m_objArrow.transform);
		UIButtonMessage buttonMessage = objCollider.GetComponent<UIButtonMessage>();
		buttonMessage.target = this.gameObject;
		TutorialChangeArrow(objTemp2, this.m_tutorialStep);
		m_TutorialWindow.Close(false);
		
		return true;
	}
	
	//	チュートリアル状態7
	public	bool	OnClickTutorial7()
	{
		// Step 7 points at the play button again, so the next play click reaches OnClickTutorial4
		// with a step of 4 or more.
		m_tutorialStep = 7;
		GameObject objTemp = CommonUtil.SearchGroupChild( "Panel_gacha_choice_2",transform );
		objTemp = CommonUtil.SearchGroupChild( "List_box_gacha_02",objTemp.transform );
		ColliderZero(objTemp);
		Destroy(m_objArrow);
		
		GameObject objTemp2 = CommonUtil.SearchGroupChild("objButton_play",transform);
		m_objArrow = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_arrow", "tutorial_arrow", objTemp2.transform);
		GameObject objCollider = CommonUtil.SearchGroupChild("objColider",m_objArrow.transform);
		UIButtonMessage buttonMessage = objCollider.GetComponent<UIButtonMessage>();
		buttonMessage.target = this.gameObject;
		TutorialChangeArrow(objTemp2, this.m_tutorialStep);
		
		return true;
	}
	
	//	チュートリアル状態8
	public	bool	OnClickTutorial8()
	{
		m_tutorialStep = 8;
		// The final step advances the tutorial to PREFINISH and then leaves for my page.
		StartCoroutine(NextScene());
		
		return true;
	}
	
	//	課金ガチャ, APでガチャチュートリアル.
	//
	public	IEnumerator	NextTutorialPay()
	{
		yield return StartCoroutine(SetTutorialForward(TUTORIAL_NO.GACHA_PAY));
	}
	
	//	前提条件クリア.
	//
	public	IEnumerator	NextTutorialPrefinish()
	{
		yield return StartCoroutine(SetTutorialForward(TUTORIAL_NO.PREFINISH));
	}
	
	//	次シーンへ進む.
	//
	IEnumerator NextScene()
	{
		yield return StartCoroutine(NextTutorialPrefinish());
		// The scene changes only after the tutorial advance has completed.
		CommonSys.GetSystem().ChangeScene(SCENE_MYPAGE);
	}

	//	チュートリアル矢印変更アクション
	//
	public	void	TutorialChangeArrow(GameObject obj,int no)
	{
		m_objArrow.transform.parent = obj.transform;
		// The arrow sits 60 units above the target's origin at z -100; the mask is then placed at
		// the arrow's world position plus the step's Z offset.
		m_objArrow.transform.localPosition = new Vector3(0,60,-100);
		// m_TutorialArrowOffsetZ is read at the step number, which here runs from 1 to 7.
		m_objTutorialLock.transform.position = new Vector3(m_objArrow.transform.position.x
		                                                  ,m_objArrow.transform.position.y
		                                                  ,m_objArrow.transform.position.z + m_TutorialArrowOffsetZ[no]);

		BoxCollider boxCollider = obj.GetComponent<BoxCollider>();
		// Moves the target's collider center to z -700; ColliderZero sets it back to 0 when the
		// step is over.
		boxCollider.center = new Vector3(boxCollider.center.x,boxCollider.center.y,-700);
		
	}

	//	チュートリアル用ボタン選択都府無効化処理
	//
	public	void	ColliderZero(GameObject obj)
	{
		// Expects the object to carry a BoxCollider.
		BoxCollider boxCollider = obj.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x,boxCollider.center.y,0);
	}

	//	チュートリアルマスク作成
	//
	public	void	CreateTutorialButtonLock()
	{
		m_objTutorialLock = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_colider" , "tutorial_colider" , transform );
	}

	//	チュートリアルのメッセージセット
	//
	public	string[] GetMessage(int tutorialCount)
	{
		// Only counts 0, 2 and 4 have text; any other count returns null.
		switch(tutorialCount)
		{
		case 0:
			string[] step0 = 
			{
				GetText( TEXT_TUTORIAL , 340640 ),
				GetText( TEXT_TUTORIAL , 340650 ),
			};
			return step0;
		case 2:
			string[] step2 = 
			{
				GetText( TEXT_TUTORIAL , 340660 ),
			};
			return step2;
		case 4:
			string[] step4 = 
			{
				GetText( TEXT_TUTORIAL , 340670 ),
				GetText( TEXT_TUTORIAL , 340680 ),
			};
			return step4;
		default:
			return null;
		}
	}	//	public	string[] GetMessage(int tutorialCount)

	//	データ更新.
	//
	public	void	SetData( painGachaData.TYPE type , bool resetPos = false )
	{
		// Passing NON keeps the current selection and just refreshes the windows.
		if( type != painGachaData.TYPE.NON )
		{
			m_GachaListType = type;
		}
		SetButtonData( m_GachaListType );

		// A missing dictionary key throws before the window's SetData runs, which hides that
		// window; a missing event list also sets m_NonView to 1 so that every later page shifts
		// left by one.
		try {
			m_GachaWindows[0].SetData( GetGachaGroup(painGachaData.TYPE.EVENT), m_GachaDict[ painGachaData.TYPE.EVENT ].ToArray(), m_GachaData.userData );
			m_GachaWindows[0].gameObject.SetActive( true );
		} catch( System.Collections.Generic.KeyNotFoundException ) {
			m_GachaWindows[0].gameObject.SetActive( false );
			m_NonView = 1;
		}
		try {
			m_GachaWindows[1].SetData( GetGachaGroup(painGachaData.TYPE.PAY), m_GachaDict[ painGachaData.TYPE.PAY ].ToArray(), m_GachaData.userData );
			m_GachaWindows[1].gameObject.SetActive( true );
		} catch( System.Collections.Generic.KeyNotFoundException ) {
			m_GachaWindows[1].gameObject.SetActive( false );
		}
		// The free window falls back to the FRIEND list and is hidden only when neither list
		// exists.
		bool finflag = false;
		try {
			m_GachaWindows[2].SetData( GetGachaGroup(painGachaData.TYPE.FREE), m_GachaDict[ painGachaData.TYPE.FREE ].ToArray(), m_GachaData.userData );
			m_GachaWindows[2].gameObject.SetActive( true );
		} catch( System.Collections.Generic.KeyNotFoundException ) {
			// FRIEND_番を試してみる.
			finflag = true;
		}
		if( finflag ) {
			try {
				m_GachaWindows[2].SetData( GetGachaGroup(painGachaData.TYPE.FRIEND), m_GachaDict[ painGachaData.TYPE.FRIEND ].ToArray(), m_GachaData.userData );
				m_GachaWindows[2].gameObject.SetActive( true );
			} catch( System.Collections.Generic.KeyNotFoundException ) {
				m_GachaWindows[2].gameObject.SetActive( false );
			}
		}

		// Makes the grid lay out the windows that are still active.
		m_Grid.repositionNow = true;
		// Example: PAY without an event gacha gives m_NonView 1 and x = -640 * (1 - 1) = 0, the
		// first page; with an event gacha, x = -640.
		if( resetPos ) {
			switch( type ) {
			case painGachaData.TYPE.EVENT:
				m_ScrollH.MoveAbsolute( new Vector3( -FIT_POS * ( 0 -m_NonView ), 0.0f, 0.0f ) );
				m_ScrollH.m_FitPos.x = -FIT_POS * ( 0 -m_NonView );
				break;
			case painGachaData.TYPE.PAY:
				m_ScrollH.MoveAbsolute( new Vector3( -FIT_POS * ( 1 -m_NonView ), 0.0f, 0.0f ) );
				m_ScrollH.m_FitPos.x = -FIT_POS * ( 1 -m_NonView );
				break;
			case painGachaData.TYPE.FREE:
			case painGachaData.TYPE.FRIEND:
				m_ScrollH.MoveAbsolute( new Vector3( -FIT_POS * ( 2 -m_NonView ), 0.0f, 0.0f ) );
				m_ScrollH.m_FitPos.x = -FIT_POS * ( 2 -m_NonView );
				break;
			}
		}
	}

	public void SetButtonData( painGachaData.TYPE type )
	{
		// FRIEND matches none of these branches, so the sprites keep their previous state.
		if( m_GachaListType == painGachaData.TYPE.EVENT ) {
			m_EventButton.normalSprite = "ui_gch_tab_on";
			m_PayButton.normalSprite = "ui_gch_tab_off";
			m_FreeButton.normalSprite = "ui_gch_tab_off";
		} else if( m_GachaListType == painGachaData.TYPE.PAY ) {
			m_EventButton.normalSprite = "ui_gch_tab_off";
			m_PayButton.normalSprite = "ui_gch_tab_on";
			m_FreeButton.normalSprite = "ui_gch_tab_off";
		} else if( m_GachaListType == painGachaData.TYPE.FREE ) {
			m_EventButton.normalSprite = "ui_gch_tab_off";
			m_PayButton.normalSprite = "ui_gch_tab_off";
			m_FreeButton.normalSprite = "ui_gch_tab_on";
		}
		// Turning each button off and on again lets it pick up its new normalSprite.
		m_EventButton.enabled = false;
		m_EventButton.enabled = true;
		m_PayButton.enabled = false;
		m_PayButton.enabled = true;
		m_FreeButton.enabled = false;
		m_FreeButton.enabled = true;

		// Without an event gacha the event tab is hidden and the pay and free tabs move into its
		// place.
		if( m_GachaDict.ContainsKey( painGachaData.TYPE.EVENT ) == false ) {
			m_EventButton.gameObject.SetActive(false);
			m_PayButton.gameObject.transform.localPosition = new Vector3( TAB_POS1, m_PayButton.gameObject.transform.localPosition.y, m_PayButton.gameObject.transform.localPosition.z );
			m_FreeButton.gameObject.transform.localPosition = new Vector3( TAB_POS2, m_FreeButton.gameObject.transform.localPosition.y, m_FreeButton.gameObject.transform.localPosition.z );
		}
	}
	
	//	ガチャリスト取得.
	//
	public	IEnumerator ReadServerData_init()
	{
		m_Requester.SetServerName( GetRequestURL() );
		yield return StartCoroutine( m_Requester.GetRequest( "gacha/Init", false ) );
		
		m_GachaData = m_Requester.GetData<painGacha_GetData>();

		// On a null or failed reply it waits a frame, requests my page, then yields forever, so
		// nothing below runs.
		if( m_GachaData == null || m_GachaData.rslt != (int)PAIN_ERR.RESULT.OK ) {
			bool	loop = true;
			yield return 1;
			CommonSys.GetSystem().ChangeScene(SCENE_MYPAGE, null, false, false);
			while( loop ) {
				yield return 0;
			}
		}

		m_GachaDict = new System.Collections.Generic.Dictionary<painGachaData.TYPE, System.Collections.Generic.List<painGachaData>>();
		// Server type 4 is grouped with FREE; every other value is cast to the enum as it is.
		foreach( painGachaData gacha in m_GachaData.gacha ) {
			painGachaData.TYPE type;
			if (gacha.type == 4) {
				type = (painGachaData.TYPE)painGachaData.TYPE.FREE;
			} else {
				type = (painGachaData.TYPE)gacha.type;
			}
			if( m_GachaDict.ContainsKey( type ) == false ) {
				m_GachaDict[ type ] = new System.Collections.Generic.List<painGachaData>();
			}
			m_GachaDict[ type ].Add( gacha );
		}
		m_GachaListNum = m_GachaDict.Count;
		m_Requester.Clear();
	}

	/// <summary>
	/// Returns the first group whose type (with 4 mapped to FREE) equals refer_type, or null; the
	/// windows then get a null group.
	/// </summary>
	public painGachaGroup GetGachaGroup( painGachaData.TYPE refer_type ) {
		foreach( painGachaGroup group in m_GachaData.gachaGroup ) {
			painGachaData.TYPE type = (painGachaData.TYPE)group.type;
			if( group.type == 4 ) {
				type = (painGachaData.TYPE)painGachaData.TYPE.FREE;
			} else {
				type = (painGachaData.TYPE)group.type;
			}
			if( type == refer_type ) {
				return group;
			}
		}
		return null;
	}

	//	ガチャ抽選取得.
	//
	public	IEnumerator ReadServerData_gacha(int gachaID, int paymentID, int playNum)
	{
		m_Requester.SetServerName( GetRequestURL() );

		painGachaLot_SendData sendData = new painGachaLot_SendData();
		sendData.gachaID = gachaID;
		sendData.paymentID = paymentID;
		sendData.playNum = playNum;
		// Sends playNum plays of gachaID paid with paymentID, with retry set to 0.
		sendData.retry = 0;

		yield return StartCoroutine( m_Requester.PostRequest( "gacha/Lot", sendData, false ) );

		painGachaResult_GetData resultData = m_Requester.GetData<painGachaResult_GetData>();
		// A failed or empty reply is replaced with a new empty result, so callers get an object
		// either way.
		if( resultData != null && resultData.rslt == (int)PAIN_ERR.RESULT.OK ) {
			m_GachaResultData = resultData;
		} else {
			m_GachaResultData = new painGachaResult_GetData();
		}
		m_Requester.Clear();
	}

	//	ガチャ抽選結果がわたる.
	//
	public	painGachaResult_GetData	GetGachaResult()
	{
		return m_GachaResultData;
	}

	private void OnDragUp() {
		// At the end of a drag, the page nearest the fit position becomes the selection, updating
		// only on a real change.
		painGachaData.TYPE type = GetGachaListType( GetGachaListNo() );
		if( type != m_GachaListType && type != painGachaData.TYPE.NON ) {
			m_GachaListType = type;
			SetButtonData( type );
		}
	}

	public int GetGachaListNo() {
		// Rounds to the nearest page: x = -1000 gives 1000 / 640 = 1 with a remainder of 360, and
		// 360 > 320 makes it 2.
		int fit_pos = (int)Mathf.Abs( m_ScrollH.m_FitPos.x / FIT_POS );
		float rate = Mathf.Abs( m_ScrollH.m_FitPos.x % FIT_POS );
		if( rate > ( FIT_POS / 2 ) ) {
			fit_pos += 1;
		}
		return fit_pos;
	}

	public painGachaData.TYPE GetGachaListType( int no ) {
		// Page numbers are offset by m_NonView, so page 0 means PAY when the event window is
		// hidden.
		switch( no + m_NonView ) {
		case 0:
			return painGachaData.TYPE.EVENT;
		case 1:
			return painGachaData.TYPE.PAY;
		case 2:
			return painGachaData.TYPE.FREE;
		default:
			return painGachaData.TYPE.NON;
		}
	}

	/// <summary>
	/// Maps a type to its window index; FRIEND shares index 2 with FREE, and anything else gives 0.
	/// </summary>
	public int GetGachaType2No( painGachaData.TYPE no ) {
		switch( no ) {
		case painGachaData.TYPE.EVENT:
			return 0;
		case painGachaData.TYPE.PAY:
			return 1;
		case painGachaData.TYPE.FREE:
		case painGachaData.TYPE.FRIEND:
			return 2;
		default:
			return 0;
		}
	}

	//	次へ.
	//
	public void OnClickNext()
	{
		// Adds a leftward nudge of -10 to the momentum and moves the selection one page right: ETC
		// to EVENT, EVENT to PAY, PAY to FREE.
		m_ScrollH.currentMomentum = new Vector3( m_ScrollH.currentMomentum.x - 10.0f, m_ScrollH.currentMomentum.y, m_ScrollH.currentMomentum.z );
		if( m_GachaListType == painGachaData.TYPE.PAY ) {
			m_GachaListType = painGachaData.TYPE.FREE;
			m_ScrollH.m_FitPos.x = -640 * ( 2 - m_NonView );
		} else if( m_GachaListType == painGachaData.TYPE.EVENT ) {
			m_GachaListType = painGachaData.TYPE.PAY;
			m_ScrollH.m_FitPos.x = -640 * ( 1 - m_NonView );
		} else if( m_GachaListType == painGachaData.TYPE.ETC ) {
			m_GachaListType = painGachaData.TYPE.EVENT;
			m_ScrollH.m_FitPos.x = -640 * ( 0 - m_NonView );
		} else {
			// None.
		}
		SetButtonData( m_GachaListType );
	}

	//	前へ.
	//
	public void OnClickPrev()
	{
		// Moves one page left; from EVENT it selects ETC at x = -640 * (-1 - m_NonView), which is
		// 640 when an event gacha exists.
		m_ScrollH.currentMomentum = new Vector3( m_ScrollH.currentMomentum.x + 10.0f, m_ScrollH.currentMomentum.y, m_ScrollH.currentMomentum.z );
		if( m_GachaListType == painGachaData.TYPE.FREE ) {
			m_GachaListType = painGachaData.TYPE.PAY;
			m_ScrollH.m_FitPos.x = -640 * ( 1 - m_NonView );
		} else if( m_GachaListType == painGachaData.TYPE.PAY ) {
			m_GachaListType = painGachaData.TYPE.EVENT;
			m_ScrollH.m_FitPos.x = -640 * ( 0 - m_NonView );
		} else if( m_GachaListType == painGachaData.TYPE.EVENT ) {
			m_GachaListType = painGachaData.TYPE.ETC;
			m_ScrollH.m_FitPos.x = -640 * ( -1 - m_NonView );
		} else {
			// None.
		}
		SetButtonData( m_GachaListType );
	}

	
	public void OnClickEvent()
	{
		// Clicking the tab that is already selected does nothing.
		if( m_GachaListType == painGachaData.TYPE.EVENT ) {
			// 選択中は処理なし.
			return;
		}
		Debug.Log("momentum:"+m_ScrollH.currentMomentum.x);
		m_ScrollH.currentMomentum = new Vector3( m_ScrollH.currentMomentum.x + 10.0f, m_ScrollH.currentMomentum.y, m_ScrollH.currentMomentum.z );
		m_GachaListType = painGachaData.TYPE.EVENT;
		m_ScrollH.m_FitPos.x = -640 * ( 0 - m_NonView );
		SetButtonData( m_GachaListType );
	}


	public void OnClickPay()
	{
		if( m_GachaListType == painGachaData.TYPE.PAY ) {
			// 選択中は処理なし.
			return;
		}
		Debug.Log("momentum:"+m_ScrollH.currentMomentum.x);
		// The nudge's sign follows the direction: +10 when coming from FREE on the right, -10 when
		// coming from EVENT on the left.
		if( m_GachaListType == painGachaData.TYPE.FREE ) {
			m_ScrollH.currentMomentum = new Vector3( m_ScrollH.currentMomentum.x + 10.0f, m_ScrollH.currentMomentum.y, m_ScrollH.currentMomentum.z );
		}
		if( m_GachaListType == painGachaData.TYPE.EVENT ) {
			m_ScrollH.currentMomentum = new Vector3( m_ScrollH.currentMomentum.x - 10.0f, m_ScrollH.currentMomentum.y, m_ScrollH.currentMomentum.z );
		}
		m_GachaListType = painGachaData.TYPE.PAY;
		m_ScrollH.m_FitPos.x = -640 * ( 1 - m_NonView );
		SetButtonData( m_GachaListType );
		
		// In the second gacha or pay tutorial phase, clicking the pay tab advances to step 6.
		if	(	(GetTutorialNo() == (int)PainSys.TUTORIAL_NO.GACHA_2)
			    ||	(GetTutorialNo() == (int)PainSys.TUTORIAL_NO.GACHA_2)
			    ||	(GetTutorialNo() == (int)PainSys.TUTORIAL_NO.GACHA_PAY )
			)
		{
			OnClickTutorial6();
		}
	}
	
	public void OnClickFree()
	{
		// The tutorial step runs before the early return, so it fires even when FREE is already
		// selected.
		if	(GetTutorialNo() == (int)PainSys.TUTORIAL_NO.GACHA_SELECT)
		{
			OnClickTutorial2();
		}

		if( m_GachaListType == painGachaData.TYPE.FREE ) {
			// 選択中は処理なし.
			return;
		}
		Debug.Log("momentum:"+m_ScrollH.currentMomentum.x);
		m_ScrollH.currentMomentum = new Vector3( m_ScrollH.currentMomentum.x - 10.0f, m_ScrollH.currentMomentum.y, m_ScrollH.currentMomentum.z );
		m_GachaListType = painGachaData.TYPE.FREE;
		m_ScrollH.m_FitPos.x = -640 * ( 2 - m_NonView );
		SetButtonData( m_GachaListType );
	}


	public void OnClickGiftBox()
	{
		CommonSys.GetSystem().ChangeScene(SCENE_PRESENTBOX);
	}


	public void OnClickRarityRate()
	{
		ShowHtml( GetRarityURL() );
	}

	/// <summary>
	/// Uses the web dialog already under the scene transform, or instantiates its prefab; later
	/// calls only reactivate it.
	/// </summary>
	public void ShowHtml( string urlData )
	{
		if( m_HtmlWindow == null ) {
			// オブジェのクローン.
			string str = "Panel_cmn_dialogue_web";
			GameObject objTemp = CommonUtil.SearchGroupChild( str, CommonSys.GetSystem().GetSceneTransform() );
			if( objTemp == null ) {
				objTemp = CommonUtil.InstantiatePrefub( COMMON_PREFAB_PATH + str, str, CommonSys.GetSystem().GetSceneTransform() );
			}
			m_HtmlWindow = objTemp.GetComponent<PainHtmlWindow>();
		} else {
			m_HtmlWindow.gameObject.SetActive( true );
		}
		m_HtmlWindow.SetUrl( urlData );
		m_HtmlWindow.Open();
	}



	//	開始演出.
	//
	public	GameObject SetOpenAnim()
	{
		// Plays the out animation on the selected window, closes the tabs and opens the door and
		// both its halves; the door object is returned to the caller.
		m_GachaWindows[ GetGachaType2No( m_GachaListType ) ].animation.Play( "panel_gacha_choice_out" );
		m_GachaBUtton.Close( false );

		m_Door.animation.Play( "mv_gacha_door" );
		GameObject door = CommonUtil.SearchGroupChild( "door_l", m_Door.transform );
		door.animation.Play( "mv_gacha_door_l" );
		door = CommonUtil.SearchGroupChild( "door_r", m_Door.transform );
		door.animation.Play( "mv_gacha_door_r" );

		return m_Door.gameObject;
	}

	//	閉じるボタン.
	//
	public void SetCloseAnim()
	{
		// Reverses SetOpenAnim: the window slides back in, the tabs reopen, and the door
		// animations stop and reset to their default poses.
		m_GachaWindows[ GetGachaType2No( m_GachaListType ) ].animation.Play( "panel_gacha_choice_in" );
		m_GachaBUtton.Open();

		m_Door.animation.Stop( "mv_gacha_door" );
		m_Door.animation.Play( "mv_gacha_door_default" );
		GameObject door = CommonUtil.SearchGroupChild( "door_l", m_Door.transform );
		door.animation.Stop( "mv_gacha_door_l" );
		door.animation.Play( "mv_gacha_door_default_02" );
		door = CommonUtil.SearchGroupChild( "door_r", m_Door.transform );
		door.animation.Stop( "mv_gacha_door_r" );
		door.animation.Play( "mv_gacha_door_default_03" );
	}
}
