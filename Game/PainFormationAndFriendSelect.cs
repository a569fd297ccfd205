/*
 * Drives a screen for choosing a formation and a friend. Start runs setup and then the Create
 * coroutine, which waits for ReceiveInitData and AfterStart before it builds the formation list,
 * the tutorial window and the back button link. Formation and friend data are read from
 * r_battleData; during the FRIEND_SELECT tutorial they are first refilled from a stage-list
 * request. The tutorial runs as a chain of window callbacks: the first window gets
 * OnClickTutorial1, which puts an arrow on the first unit button, and OnClickTutorial2 opens the
 * second window with OnClickTutorial3, which moves the arrow to the first friend button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PainFormationAndFriendSelect : PainSys
{
///////////////////
// 変数　→　テスト動作時は可変で変更、実動作時は固定にする。
///////////////////

	// 受信データ格納
	private BattleData	battleData	= null;

	// 表示用
	public GameObject			Anchor;	// 親オブジェクト


	// チュートリアル用
	private PainTipsWindow m_TutorialWindow = null; // チュートリアル専用のウインドウ
	private GameObject m_objArrow = null;
	private GameObject m_objTutorialLock=null; 
	private int m_tutorialCount = 0;			// チュートリアルのカウント
    private GameObject m_BackButton = null;
    private GameObject m_BackButton2 = null;
    private GameObject m_FirstPanel = null;

	// アロー表示場所
	public float[] m_TutorialArrowOffsetZ = new float[] { 10,10};
	public PainFormationAndFriendSelect() {}
	public virtual void Start ()
	{
		BeforeStart();
		SetActiveMenu(true, true);
		// Create runs as a coroutine, so the network wait in ReceiveInitData does not block Start.
		StartCoroutine( Create() );
	}
	public IEnumerator Create()
	{
		// まず　初期データについて
		yield return StartCoroutine( ReceiveInitData() );

		yield return StartCoroutine( AfterStart() );

		//　生成に数フレーム必要になるため、遅延して生成の必要あり
		if (GetTutorialNo() == (int)TUTORIAL_NO.FRIEND_SELECT) {
		string[] aTextures = null;
		string[] aMessages = GetMessage(m_tutorialCount, out aTextures);	// メッセージを受取ります。
        CreateTutorialWindow(aMessages, aTextures, OnClickTutorial1);	// チュートリアルウィンドウを作成
			// The lock panel must exist before OnClickTutorial1 runs, because TutorialChangeArrow
			// moves it.
			CreateTutorialButtonLock(); // チュートリアルボタン無効パネル
			}

        // Links the back button found under this transform so that it calls OnBack on this object.
        CommonUtil.SearchLinkButton("Button_back", "linkButton_back", transform, gameObject, "OnBack");
        m_FirstPanel = GameObject.Find("Panel_unit_list");

	}

    public void OnBack()
    {
        // A nonzero g_EventID returns the player to the event scene; zero returns to stage select.
        if (g_EventID != 0)
            CommonSys.GetSystem().ChangeScene(g_EventScene, null, true, false);
        else
            CommonSys.GetSystem().ChangeScene(SCENE_STAGE_SELECT, null, true, false);

    }

///////////////////
// 初期情報　受信
///////////////////
	public IEnumerator ReceiveInitData()
	{
		// In the tutorial, the request below replaces r_battleData before it is read. Outside the
		// tutorial, r_battleData is used as it already is, with no null check here.
		if (GetTutorialNo() == (int)TUTORIAL_NO.FRIEND_SELECT) {		//チュートリアル用
			yield return StartCoroutine( ReceiveInitData2());
			}
		battleData = r_battleData;

		// Only formationInfo goes to the list; the friend data stays in r_battleData for
		// selectFriendNo.
		Anchor.GetComponent<PainListChenger>().CreateFormationList( battleData.formationInfo );
	}

		 // データの受信（チュートリアル用）
	public IEnumerator ReceiveInitData2()
	{

		PainMsgpackSerializer requester = new PainMsgpackSerializer();// HTTPPostとやりとりする用

		requester.SetServerName( GetRequestURL() );		// サーバーネームをセットする
		// Sends a GET to stageSelect/GetStageList; the coroutine resumes when the reply has
		// reached the requester.
		yield return StartCoroutine(requester.GetRequest("stageSelect/GetStageList",false));// HTTPPost
		PainBattlePrepareData rcvData = requester.GetData<PainBattlePrepareData>();			// 帰してくれた値を受け取る
		// On a missing reply or an rslt other than 1, waits one frame, switches to the my-page
		// scene, then loops forever because flag is never cleared, so the data copy below runs
		// only for a successful reply.
		if( rcvData == null || rcvData.rslt != 1 ) {
			bool	flag = true;
			yield return 1;
			CommonSys.GetSystem().ChangeScene(SCENE_MYPAGE, null, false, false);	// エラ〜がでたらチェンジ
			while( flag ) { yield return 0; }		// 待機
			yield break;
		}

		// データ設定
		if (rcvData != null) {
			// A new BattleData replaces any earlier one; all four fields come straight from the
			// reply.
			r_battleData				= new BattleData();
			r_battleData.mapInfo		= rcvData.mapData;
			r_battleData.friendIconInfo	= rcvData.friendIconInfo;
			r_battleData.friendInfo		= rcvData.friendInfo;
			r_battleData.formationInfo	= rcvData.formationInfo;
		}

		// Cleared only after every field has been copied out of rcvData.
		requester.Clear();	// クリアしてください

	}
		// 友達を選択したとき
	public bool selectFriendNo( int no )
	{
			// Acts only while GetOnClickFriendEnable returns false. no indexes friendInfo
			// directly, so it must be a valid index into that array. The method returns true in
			// every case.
			PainListParent listParent = PainListParent.GetPainListParentGameObject().GetComponent<PainListParent>();
			if ( !listParent.GetOnClickFriendEnable() ) {
				int userId = r_battleData.friendInfo[ no ].userId;
				// リストに現在の友達を渡す
				listParent.OnClickFriend( userId );
			}

		return true;
	}

	public PainTipsWindow CreateTutorialWindow( string[] message, string[] iTextures, System.Func<bool> func = null )
	{
		Transform	parent = GetUIActorTransform();
		// Keeps a single window: the first call instantiates the prefab under the UI actor, and
		// later calls reactivate it. Its data and callback are replaced on each call.
		if( m_TutorialWindow == null ) {
			GameObject	obj = CommonUtil.InstantiatePrefub( "Prefabs/common/Panel_tutorial", "Panel_tutorial", parent );
			m_TutorialWindow = obj.GetComponent<PainTipsWindow>();
		} else {
			m_TutorialWindow.gameObject.SetActive( true );
		}
		m_TutorialWindow.SetData( message, iTextures, true, func );
		// 開く
		m_TutorialWindow.Open();
		return m_TutorialWindow;
	}

	// 矢印を付け替える
	public void TutorialChangeArrow(GameObject obj, int no)
	{
		// Reparents the arrow to the target button at local (0, 60, -100), then moves the lock
		// panel to the arrow's world position shifted in z by m_TutorialArrowOffsetZ[no].
		m_objArrow.transform.parent = obj.transform;
		m_objArrow.transform.localPosition = new Vector3( 0, 60, -100 );
		m_objTutorialLock.transform.position = new Vector3( m_objArrow.transform.position.x, m_objArrow.transform.position.y, m_objArrow.transform.position.z + m_TutorialArrowOffsetZ[no] );

		BoxCollider	bc = obj.GetComponent<BoxCollider>();

		// Only the z of the collider center changes, to -700; x and y are kept. The target object
		// must carry a BoxCollider.
		Vector3		v = new Vector3( bc.center.x, bc.center.y, -700f );

		// コライダーを下げる
		bc.center = v;
	}

		// メッセージを受取ります。
	public string[] GetMessage(int tutorialCount, out string[] oTextures)
	{
		string[] Text = null;

		oTextures = null;

		// Count 0 gives one text ID and count 1 gives four; any other count leaves both Text and
		// oTextures null.
		switch( tutorialCount ) {
		 	case 0:
			GetText( out Text, out oTextures, TEXT_TUTORIAL, new int[] { 340510 } );
			break;

			case 1:
			GetText( out Text, out oTextures, TEXT_TUTORIAL, new int[] { 340520, 340530, 340540 , 340550} );
			break;
		}
		return Text;
	}


	// ウインドウを閉じる      閉じたあと真下にあるボタンに反応しちゃう
	public void OnClickNG()
	{
		if( m_tutorialCount < 2 ) {			// 最大は２回
			string[]		aTextures = null;
			string[] 	aMessages = GetMessage( m_tutorialCount, out aTextures );
			// No callback is passed, so this window reopens the current step's text without
			// attaching the next step.
			CreateTutorialWindow( aMessages, aTextures );
		}
	}

	/////////////////////////////
	// ウインドウを開く
	// ここからが本番
	/////////////////////////////

	public bool OnClickTutorial1()
	{
		GameObject	objTemp = CommonUtil.SearchGroupChild( "List_box_unit_01", transform );	// リストボックス
		objTemp = CommonUtil.SearchGroupChild( "Button", objTemp.transform );		// １番目を見たい
			// The arrow becomes a child of the first unit button. Its inner collider's
			// UIButtonMessage is aimed at this object, so clicks on the arrow reach this
			// component.
			m_objArrow = CommonUtil.InstantiatePrefub( "Prefabs/common/tutorial_arrow", "tutorial_arrow", objTemp.transform );
		GameObject objCollider = CommonUtil.SearchGroupChild( "objColider", m_objArrow.transform );
		UIButtonMessage uiBtnMsg = objCollider.GetComponent<UIButtonMessage>();
		uiBtnMsg.target = gameObject;
		
		TutorialChangeArrow(objTemp, 0);					// 付替え１
		return true;
	}
	
	// ２回目
	public bool OnClickTutorial2()
	{
		// The step advances before the text is fetched, so step 1's set of four messages is shown.
		m_tutorialCount++;
		
		string[] aTextures = null;
		string[] aMessages = GetMessage( m_tutorialCount, out aTextures );		// メッセージを受取ります。
        CreateTutorialWindow(aMessages, aTextures, OnClickTutorial3);	// チュートリアルウィンドウを作成

		return true;
	}
	// ３回目
	public bool OnClickTutorial3()
	{
		// Walks the friend list down to its first button; the arrow made by OnClickTutorial1 is
		// moved there with the second z offset.
		GameObject	objTemp = CommonUtil.SearchGroupChild( "Panel_friend_list", transform );	// 何を探すか
		objTemp = CommonUtil.SearchGroupChild( "List_box__01", objTemp.transform );		// リストボックス
		objTemp = CommonUtil.SearchGroupChild( "Button", objTemp.transform );		// １番目を見たい
		
		TutorialChangeArrow(objTemp, 1);					// 付替え
		return true;
	}

	public void CreateTutorialButtonLock()
	{
		// Created under this transform; TutorialChangeArrow later repositions it next to the
		// arrow.
		m_objTutorialLock = CommonUtil.InstantiatePrefub( "Prefabs/common/tutorial_colider", "tutorial_colider", transform );
	}
}
