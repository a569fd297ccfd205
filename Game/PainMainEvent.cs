/*
 * Runs the event top screen. Start plays looping BGM and starts Create. Create first loads the
 * event's JSON text, with retries, and posts to event/Top, then finds the top, battle point and
 * event point panels and fills them in SetData before AfterStart. The server reply is kept in
 * m_EventData and also copied into r_battleData. Update asks the battle point panel to recover
 * points each frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PainMainEvent : PainSys
{
	painEvent_GetData m_EventData = null;
	PainMsgpackSerializer m_Requester;		// HTTPPostとやりとりする用
	PainEventTopWindow m_TopWindow = null;
	PainEventTopWindow m_TopBeforeWindow = null;	// event開始時の出しておくウインドウ
	PainStageSelectBp m_BattlePoint = null;
	PainEventPoint m_EventPoint = null;

	/**
	 *	テキスト
	 */
	public const string PAIN_EVENT_TEXT_FILE = "painEventText";
	public const string TEXT_EVENT_BEFORE = "EventBefore";
	public const string TEXT_EVENT = "Event";
	public const string TEXT_EVENT_AFTER = "EventAfter";
	LitJson.JsonData m_EventText = null;

	/**
	 *	イベント用テキスト取得
	 */
	public string GetTextEvent( string	name, int	textID )
	{
		// The key is t plus the ID padded to six digits, so 100020 reads t100020. The text "non
		// text..." is returned when no text has been loaded.
		return m_EventText == null ? "non text..." : m_EventText[ name ][ "t" + textID.ToString( "000000" ) ].ToString();
	}

	//起動時のセットアップ
	public virtual void Start () {
		BeforeStart();
		m_Requester = new PainMsgpackSerializer();
		AudioClip	SE			= CommonResources.Load( "Sounds/BGM/bgm02", typeof( AudioClip ) ) as AudioClip;
		CommonSys.PlayBGM( SE, 1f, 0f, true );
		SetActiveMenu( true, true );

		StartCoroutine( Create() );
	}

	public IEnumerator Create()
	{
		yield return StartCoroutine( ReadServerData_init() );
		// 各オブジェクト取得検索
		GameObject objTemp = CommonUtil.SearchGroupChild( "Panel_event", transform );
		if ( objTemp != null ) {
			m_TopWindow = objTemp.GetComponent<PainEventTopWindow>();
		}

		objTemp = CommonUtil.SearchGroupChild( "Panel_bp", transform );
		if ( objTemp != null ) {
			m_BattlePoint = objTemp.GetComponent<PainStageSelectBp>();
		}

		objTemp = CommonUtil.SearchGroupChild( "event_title", transform );
		if ( objTemp != null ) {
			m_EventPoint = objTemp.GetComponent<PainEventPoint>();
		}

		SetData();

		yield return StartCoroutine( AfterStart() );
	}

	/**
	 *	保持データセット
	 */
	public void SetData()
	{
		// mode => 1のときは開始前のものを表示
		if ( m_EventData.mode == 1 ) {
			CreateEventBeforeTopWindow();
			m_TopWindow.gameObject.SetActive( false );
		} else {
			if ( m_TopWindow != null ) {
				m_TopWindow.gameObject.SetActive( true );
				m_TopWindow.SetData( m_EventData, true );
			}
			// after開始時の表示は消しておく
			if ( m_TopBeforeWindow != null ) {
				m_TopBeforeWindow.gameObject.SetActive( false );
			}
		}

		// バトルポイント
		if ( m_BattlePoint != null ) {
			// Each point panel is shown only when its user data came back in the reply; otherwise
			// it is hidden.
			if ( m_EventData.userData != null ) {
				m_BattlePoint.gameObject.SetActive( true );
				m_BattlePoint.SetData( m_EventData.userData );
			} else {
				m_BattlePoint.gameObject.SetActive( false );
			}
		}

		// イベントポイント
		if ( m_EventPoint != null ) {
			if ( m_EventData.userEventData != null ) {
				m_EventPoint.gameObject.SetActive( true );
				m_EventPoint.SetData( m_EventData.userEventData );
			} else {
				m_EventPoint.gameObject.SetActive( false );
			}
		}
	}

	void CreateEventBeforeTopWindow()
	{
		// A single instance is kept and reused. The window is built small only when the active
		// scene is named Event.
		if ( m_TopBeforeWindow == null ) {
			GameObject	obj = CommonUtil.InstantiatePrefub( "Prefabs/Event/Panel_event_before", "Panel_event_before", CommonSys.GetSystem().GetUIActorTransform() ); 
			m_TopBeforeWindow = obj.GetComponent<PainEventTopWindow>();
		} else {
			m_TopBeforeWindow.gameObject.SetActive( true );
		}

		// シーン
		bool isBigWindow = true;
		if ( GetActiveSceneName() == "Event" ) {
			isBigWindow = false;
		}
		m_TopBeforeWindow.SetData( m_EventData, isBigWindow );
		// 開く
		m_TopBeforeWindow.Open();
	}


	public IEnumerator ReadServerData_init()
	{
		int		count = 0;
		bool	loopEnable = false;
		do {

			while( !Caching.ready )
			{
				yield return 0;
			}

			// Loads Event/{id}/painEventText{id}; for example, ID 3 gives Event/3/painEventText3.
			// Caching.ready must be true before each attempt.
			yield return StartCoroutine( CommonResources.yieldLoad( this, "Event/" + g_EventID + "/" + PAIN_EVENT_TEXT_FILE + g_EventID, typeof( TextAsset ) ) );
			TextAsset	txt = CommonResources.GetObject() as TextAsset;
			if ( txt != null ) {
				Debug.Log( "event text = " + txt.text );
				m_EventText = LitJson.JsonMapper.ToObject( txt.text );
			}

			yield return 1;

			// Text 100020 in the Event section serves as the check. If it reads Uninitialized
			// JsonData or contains @err@, the asset is unloaded and loaded again. Once count
			// passes 2 the loop breaks, so there are at most three attempts, after which loading
			// goes on with whatever text is present.
			if ( GetTextEvent( TEXT_EVENT, 100020 ) == "Uninitialized JsonData" || GetTextEvent( TEXT_EVENT, 100020 ).IndexOf( "@err@" ) >= 0 ) {
				loopEnable = true;
				count++;
				if ( count > 2 ) {
					break;
				}

				CommonResources.UnloadPath( "Event/" + g_EventID + "/" + PAIN_EVENT_TEXT_FILE + g_EventID );
			} else {
				loopEnable = false;
			}
		} while( loopEnable );

		painEvent_SendData	sendData = new painEvent_SendData();
		sendData.eventID = g_EventID;
		m_Requester.SetServerName( GetRequestURL() );
		// Posts the event ID to event/Top. A missing reply or an rslt other than 1 changes to the
		// my-page scene and then yields forever, so the copy below runs only on success.
		yield return StartCoroutine( m_Requester.PostRequest("event/Top", sendData, false ));
		m_EventData = m_Requester.GetData<painEvent_GetData>();
		if(m_EventData == null || m_EventData.rslt != 1 )
		{
			bool flag = true;
			yield return 1;

			CommonSys.GetSystem().ChangeScene(SCENE_MYPAGE,null,false,false);
			while( flag ) { yield return 0; }

			yield break;
		}

		// データ
		r_battleData = new BattleData();
		r_battleData.mapInfo = m_EventData.mapData;
		r_battleData.friendIconInfo = m_EventData.friendIconInfo;
		r_battleData.friendInfo = m_EventData.friendInfo;
		r_battleData.formationInfo = m_EventData.formationInfo;

		m_Requester.Clear();
	}

	public int GetBattlePoint()
	{
		// Needs m_BattlePoint, which is set only when Create found Panel_bp.
		return m_BattlePoint.GetBattlePoint();
	}


	public override void Update()
	{
		base.Update();
		if ( m_BattlePoint != null ) {
			// 時間の経過で回復確認
			m_BattlePoint.RecoverBattlePoint();
		}
	}


}
