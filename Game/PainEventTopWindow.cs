/*
 * Event top screen. Start takes the current system as PainMainEvent and binds the labels, the
 * banner, the prize button and the stage list, with the background found under the system's
 * background actor. SetData loads the banner and background textures by event id and fills text
 * according to the event mode. Before the event it also sets the prize button; during the event it
 * fills the stage list. Pressing a stage compares the stage's battle-point cost with the player's
 * current and maximum battle points, then changes scene or opens a confirm dialog whose buttons
 * chain to the item list or the shop. The ranking and prize popups are created on first use and
 * reused after that.
 */
using UnityEngine;

public class PainEventTopWindow : WindowBaseUI
{
	//=====================================================================
	//! Inspectorで決めるデータ
	//=====================================================================

	PainMainEvent       m_Base;
	PainListScroll      m_List;
	GameObject			m_HeaderBanner;	//!< バナー(ヘッダ)
	GameObject			m_BG;			//!< 背景

	//=====================================================================
	//! 画面固有で変わるデータ
	//=====================================================================

	UILabel			m_uiMessage;		//!< メッセージ
	UILabel		    m_uiTitleText;		//!< タイトルテキスト
	UILabel			m_uiTitleDays;		//!< 開催期間
	GameObject		m_ButtonPrize;		//!< 報酬ボタン

    //=====================================================================
    //! 内部データ
    //=====================================================================
	painEvent_GetData m_EventData;

	/// <summary>
	/// One shared dialog reference, passed back into CreateCommonWindow each time, so each new
	/// prompt reuses or replaces the previous one.
	/// </summary>
	CommonWindow	m_CommonWindow;

	PainEventPoint	m_EventPoint;

	PainEventRankingWindow	m_EventRankingWindow;	//!< ランキングウィンドウ
	PainEventPrizeWindow	m_EventPrizeWindow;		//!< 報酬ウィンドウ

    //=====================================================================
    //! 基本処理
    //=====================================================================

    //---------------------------------------------------------------------
    // デリゲート処理
    //---------------------------------------------------------------------
    /** アタッチ後 1 フレーム目の Update 直前に呼び出されます */
    public override void Start()
    {
		// Create needs m_Base first, because the background lookup goes through the system's
		// background actor.
		m_Base = CommonSys.GetSystem() as PainMainEvent;

		Create();
    }
	
	public void Create()
	{
		m_HeaderBanner = CommonUtil.SearchGroupChild("obj_event_header", transform, 0);

		if (m_Base != null)
		{
			// The background is searched under the system's background actor, not under this
			// window.
			m_BG = CommonUtil.SearchGroupChild("obj_Event_bg", m_Base.GetBGActorTransform(), 0);
		}

		GameObject obj;

		obj = CommonUtil.SearchGroupChild("objLabel_event_intro", transform, 0);
		if (obj != null)
		{
			m_uiMessage = obj.GetComponent<UILabel>();
		}

		obj = CommonUtil.SearchGroupChild("obj_Event_Title_Text", transform, 0);
		if (obj != null)
		{
			m_uiTitleText = obj.GetComponent<UILabel>();
		}

		obj = CommonUtil.SearchGroupChild("objLabel_Event_day", transform, 0);
		if (obj != null)
		{
			m_uiTitleDays = obj.GetComponent<UILabel>();
		}

		// 報酬ボタン
		m_ButtonPrize = CommonUtil.SearchGroupChild("objButton_prize", transform, 0);

		// リスト
		obj = CommonUtil.SearchGroupChild("objScrollList", transform, 0);
		if (obj != null)
		{
			m_List = obj.GetComponent<PainListScroll>();
        }

	}


	public void SetData(painEvent_GetData eventData, bool rankingEnable = true)
	{
		// If SetData runs before Start has set m_Base, it fetches the system and binds the
		// children itself.
		if (m_Base == null)
		{
			m_Base = CommonSys.GetSystem() as PainMainEvent;
			Create();
		}
		m_EventData = eventData;

		if (m_EventData != null)
		{
	        // Texture paths take the form "Event/<id>/<id>_header" and "Event/<id>/<id>_bg".
	        CommonSys.GetSystem().ChangeTexture(m_HeaderBanner, "Event/" + m_EventData.eventId.ToString() + "/" + m_EventData.eventId.ToString() + "_header");
			if (m_BG != null)
			{
				CommonSys.GetSystem().ChangeTexture(m_BG, "Event/" + m_EventData.eventId.ToString() + "/" + m_EventData.eventId.ToString() + "_bg");
			}
		}
		else
		{
			Debug.Log("バナー(ヘッダ)テクスチャが読み込めませんでした。");
			return;
		}

		// eventData is not null here; the null branch above logs and returns.
		switch (eventData.mode)
		{
		// Mode values come from painEvent_GetData.EVENT_MODE; BEFORE also decides whether the
		// prize button is visible.
		case (int)painEvent_GetData.EVENT_MODE.BEFORE:
			if (m_uiMessage != null)
			{
				m_uiMessage.text = m_Base.GetTextEvent("EventBefore", 100020);
			}
			if (m_uiTitleText != null)
			{
				m_uiTitleText.text = m_Base.GetTextEvent("EventBefore", 100010);
			}
			if (m_uiTitleDays != null)
			{
				// Without an end time, only the start time is shown; otherwise both are joined
				// with a wave dash.
				if (m_EventData.endTime != null)
				{
					m_uiTitleDays.text = m_EventData.startTime + "～" + m_EventData.endTime;
				}
				else
				{
					m_uiTitleDays.text = m_EventData.startTime;
				}
			}

			if (m_ButtonPrize != null)
			{
				// rankingEnable controls only the prize button, and only in the BEFORE mode.
				if (rankingEnable)
				{
					m_ButtonPrize.SetActive(true);
				}
				else
				{
					m_ButtonPrize.SetActive(false);
				}
			}

			break;
		case (int)painEvent_GetData.EVENT_MODE.DURING:
			if (m_uiMessage != null)
			{
				m_uiMessage.text = m_Base.GetTextEvent("Event", 110020);
			}
			if (m_uiTitleText != null)
			{
				m_uiTitleText.text = m_Base.GetTextEvent("Event", 110010);
			}
			if (m_uiTitleDays != null)
			{
				if (m_EventData.endTime != null)
				{
					m_uiTitleDays.text = m_EventData.startTime + "～" + m_EventData.endTime;
				}
				else
				{
					m_uiTitleDays.text = m_EventData.startTime;
				}
			}

			// ステージリストがあるならセットする
			stageDetailInfo[] stageData = GetStageData();
			// The stage list is filled only during the event and only when GetStageData finds
			// stages.
			if (stageData != null && m_List != null)
			{
				m_List.dataMaxNum = stageData.Length;
				m_List.SetData (this.SetDataFunc);
			}

			break;
		case (int)painEvent_GetData.EVENT_MODE.AFTER:
			if (m_uiMessage != null)
			{
				m_uiMessage.text = m_Base.GetTextEvent("EventAfter", 120020);
			}
			if (m_uiTitleText != null)
			{
				m_uiTitleText.text = m_Base.GetTextEvent("EventAfter", 120010);
			}
			if (m_uiTitleDays != null)
			{
				if (m_EventData.endTime != null)
				{
					m_uiTitleDays.text = m_EventData.startTime + "～" + m_EventData.endTime;
				}
				else
				{
					m_uiTitleDays.text = m_EventData.startTime;
				}
			}
		    break;
		}
	}

	private bool SetDataFunc(int no, GameObject obj)
	{
		stageDetailInfo[] stageData = GetStageData();
		if (stageData == null)
		{
			return false;
		}

		// ステージデータ
		stageDetailInfo stage = stageData[no];

		// 個々のステージ
		PainStageSelectItem objWindow = obj.GetComponent<PainStageSelectItem>();
		if (objWindow != null && stage != null)
		{
			// データをセットする
			objWindow.SetData(no, stage.stageName, stage.stageBP, stage.stageBattleNum, this.OnClickStage, (stage.displayType > (int)Stage.DISPLAY_TYPE.FIXED));
		}

		return true;
	}

	//-----------------------------------------------------------------------------
	/** ステージボタン 押下時 */
	public bool OnClickStage(int no)
	{
		// ステージデータ
		stageDetailInfo[] stageData = GetStageData();
		if (stageData == null)
		{
			return false;
		}
		stageDetailInfo stage = stageData[no];

		// The selected stage and the event battle mode are stored globally before any branch, so a
		// later scene change carries them.
		PainSys.r_battleData.selectStageId = stage.stageID;
		PainSys.BattleAreaMode = (int)BattlePoint.TYPE.EVENT;


        // Example: with a stage cost of 5, 3 current points and a maximum of 10, the first test
        // fails and the second passes, so the item-use dialog opens; with a maximum of 4, the
        // one-button error opens instead.
        if (stage.stageBP <= m_Base.GetBattlePoint())
        {
            CommonSys.GetSystem().ChangeScene("FriendList");
        }
        else if (stage.stageBP <= m_EventData.userData.maxBattlePoint)
        {
            // アイテムを使用する場合　⇨使用確認を表示する
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, 
				CommonUtil.StrFormat(PainSys.GetText("Stageselect", 230110), m_EventData.battlePointItem != null ? m_EventData.battlePointItem.name : ""), CommonWindow.BTN_TYPE.TWO, OnClickUseItem);
        }
        else
        {
            // エラーを表示する　⇨OKのみ(処理なし)
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, 
				CommonUtil.StrFormat(PainSys.GetText("Stageselect", 230130), m_EventData.battlePointItem != null ? m_EventData.battlePointItem.name : ""), CommonWindow.BTN_TYPE.ONE, null);
        }

		return true;
    }

    //-----------------------------------------------------------------------------
    /** アイテム使用ボタン 押下時 */
    public bool OnClickUseItem(GameObject aGameObject, int no)
    {
		switch (no)
		{
		// Button 1 closes the prompt, then either offers the shop when the item count is zero or
		// below, or opens the item list; button 2 only closes.
		case 1:
				m_CommonWindow.Close();

				// アイテム所持数取得
				int itemCount = 0;
				painItemData itemData = m_EventData.battlePointItem;
				// A missing battle point item counts as zero held, so the shop prompt is shown.
				if (itemData != null)
				{
					itemCount = itemData.num;
				}

				if (itemCount <= 0)
				{
					// 無い場合はショップへ
					m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Stageselect", 230120), CommonWindow.BTN_TYPE.TWO, OnClickShop);
				}
				else
				{
					// アイテム一覧へ
					CommonSys.GetSystem().ChangeScene("Itemlist");
				}
		    break;
		case 2:
				m_CommonWindow.Close();
		    break;
		}
        return true;
    }

    //-----------------------------------------------------------------------------
    /** ショップへボタン 押下時 */
    public bool OnClickShop(GameObject aGameObject, int no)
    {
        // ｢はい｣、｢いいえ｣
		switch (no)
		{
		// Button 1 closes and goes to the shop scene; button 2 only closes.
		case 1:
            m_CommonWindow.Close();
            CommonSys.GetSystem().ChangeScene("Shop");
		    break;
		case 2:
            m_CommonWindow.Close();
		    break;
		}

        return true;
    }

    //-----------------------------------------------------------------------------
	// ステージを取得する
	public stageDetailInfo[] GetStageData()
	{
		// Only the stages of the first map's first area are used; any missing or empty level gives
		// null.
		if (m_EventData.mapData == null)
		{
			return null;
		}
		if (m_EventData.mapData.Length <= 0)
		{
			return null;
		}
		if (m_EventData.mapData[0].areaDetail == null)
		{
			return null;
		}
		if (m_EventData.mapData[0].areaDetail.Length <= 0)
		{
			return null;
		}
		if (m_EventData.mapData[0].areaDetail[0].stageDetail == null)
		{
			return null;
		}
		// Array.Sort sorts the stage array in place inside the event data on every call, using
		// stageDetailInfo's own ordering.
		System.Array.Sort(m_EventData.mapData[0].areaDetail[0].stageDetail);
		return m_EventData.mapData[0].areaDetail[0].stageDetail;
	}

	//=====================================================================
	//! リスナー
	//=====================================================================
	//-----------------------------------------------------------------------------
	/** ランキングボタン押下時 */
	public bool OnClickRanking()
	{
		// 初生成
		if (m_EventRankingWindow == null)
		{
			// The popup is instantiated under this window's parent, not under this window, and is
			// only reactivated on later presses.
			GameObject eventRankingWindow = CommonUtil.InstantiatePrefub("Prefabs/Event/Panel_event_rank", "Panel_event_rank", transform.parent);
			m_EventRankingWindow = eventRankingWindow.GetComponent<PainEventRankingWindow>();
		}
		else
		{
			m_EventRankingWindow.gameObject.SetActive(true);
		}

		// No type is passed, so the popup resets to the total tab each time it opens.
		m_EventRankingWindow.SetData(m_EventData.eventData);
		m_EventRankingWindow.Open();

		return true;
	}

	//-----------------------------------------------------------------------------
	/** 報酬ボタン押下時 */
	public bool OnClickReward()
	{
		// 初生成
		if (m_EventPrizeWindow == null)
		{
			// Same create-once, reactivate-later pattern as the ranking popup, using the prize
			// prefab.
			GameObject eventPrizeWindow = CommonUtil.InstantiatePrefub("Prefabs/Event/Panel_event_prize", "Panel_event_prize", transform.parent);
			m_EventPrizeWindow = eventPrizeWindow.GetComponent<PainEventPrizeWindow>();
		}
		else
		{
			m_EventPrizeWindow.gameObject.SetActive(true);
		}

		// With no type passed, the prize window always opens on its total tab.
		m_EventPrizeWindow.SetData(m_EventData.eventData);
		m_EventPrizeWindow.Open();

		return true;
	}
}
