/*
 * Event ranking popup with daily and total tabs. Create binds the title label, the two tab buttons
 * and the scroll list by child name. SetData stores the event data, defaults NON to TOTAL, sets
 * the title and button states, and then gives the list a row count and a fill callback. Each row
 * is a PainEventRankingDataWindow filled from rankDays or rankTotals at the row index. The tab
 * handlers call SetData again with the stored data.
 */
using UnityEngine;

public class PainEventRankingWindow : WindowBaseUI
{
	//=====================================================================
	//! 定数定義
	//=====================================================================
	public enum TYPE
	{
		/// <summary>
		/// NON is only used as the default argument; SetData replaces it with TOTAL.
		/// </summary>
		NON = 0,//!< なし
		
		DAILY,	//!< デイリー
		TOTAL,	//!< トータル
	};

	//=====================================================================
	//! Inspectorで決めるデータ
	//=====================================================================


	//=====================================================================
	//! ActorInformationで決まるデータ
	//=====================================================================

	PainListScroll				m_List;
	UILabel						m_uiText;
	UIImageButton m_uiDailyButton;
	UIImageButton m_uiTotalButton;

	//=====================================================================
	//! 内部データ
	//=====================================================================
	painEventData m_EventData;

	/// <summary>
	/// The tab currently shown, which SetDataFunc and the row windows read while the list fills.
	/// </summary>
	PainEventRankingWindow.TYPE m_Type;

	//=====================================================================
	//! 基本処理
	//=====================================================================
	public PainEventRankingWindow()
	{
	}

	/** delegate Awake. recall when object active [ABSTRACT]*/
	public override void Awake()
	{
		base.Awake();

		Create();
	}

	/** 作成 */
	public void Create()
	{
		GameObject obj;

		obj = CommonUtil.SearchGroupChild("objLabel_data", transform, 0);
		if (obj != null)
		{
			m_uiText = obj.GetComponent<UILabel>();
		}

		// デイリー
		obj = CommonUtil.SearchGroupChild("objButton_day", transform, 0);
		if (obj != null)
		{
			m_uiDailyButton = obj.GetComponent<UIImageButton>();
		}

		// トータル
		obj = CommonUtil.SearchGroupChild("objButton_total", transform, 0);
		if (obj != null)
		{
			m_uiTotalButton = obj.GetComponent<UIImageButton>();
		}

		// リスト
		obj = CommonUtil.SearchGroupChild("objScrollList", transform, 0);
		if (obj != null)
		{
			m_List = obj.GetComponent<PainListScroll>();
		}

		// Wires the close button to OnClickClose by method name on this object.
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, this.gameObject, "OnClickClose");

	}

	//-----------------------------------------------------------------------------
	/** データセット */
	public void SetData(painEventData eventData, PainEventRankingWindow.TYPE type = PainEventRankingWindow.TYPE.NON)
	{
		m_EventData = eventData;
		m_Type = type;
		// Callers that pass no type, such as the top window, always land on the total ranking.
		if (m_Type == PainEventRankingWindow.TYPE.NON)
		{
			// なければトータル
			m_Type = PainEventRankingWindow.TYPE.TOTAL;
		}

		// タイトルのタイプ切り替え
		switch (m_Type)
		{
		// The title text is a fixed string here, and the current tab's button is disabled while
		// the other is enabled.
		case TYPE.DAILY:
			m_uiText.text = "デイリーランキング";
			m_uiDailyButton.isEnabled = false;
			m_uiTotalButton.isEnabled = true;
			break;
		case TYPE.TOTAL:
			m_uiText.text = "トータルランキング";
			m_uiDailyButton.isEnabled = true;
			m_uiTotalButton.isEnabled = false;
			break;
		}

		// The row count must be set before SetData so the list knows how many times to call
		// SetDataFunc.
		m_List.dataMaxNum = GetRankingNum(m_Type);
		m_List.SetData(this.SetDataFunc);
	}

	private bool SetDataFunc(int no, GameObject obj)
	{
		// The current tab is passed to the row, so it shows daily or total rank and points to
		// match the list.
		painUserEventData userEventData = GetRankingData(m_Type, no);
		
		if (userEventData == null)
		{
			// A row index past the end, or missing data, reports the row as not filled.
			return false;
		}
		
		// アイテム
		PainEventRankingDataWindow objWindow = obj.GetComponent<PainEventRankingDataWindow>();
		if (objWindow != null && userEventData != null)
		{
			// ランキングデータをセットする
			objWindow.SetData(userEventData, this.m_Type);
		}
		
		return true;
	}

	//=====================================================================
	//! リスナー
	//=====================================================================
	//-----------------------------------------------------------------------------
	/** 閉じるボタン押下時.*/
	public void OnClickClose()
	{
		// 全部畳む
		Close();
	}

	//-----------------------------------------------------------------------------
	/** ランキング数取得 */
	private int GetRankingNum(TYPE type)
	{
		if (m_EventData == null)
		{
			return 0;
		}

		// Any type other than DAILY reads rankTotals, so NON also counts the total ranking.
		if (type == TYPE.DAILY)
		{
			// A null ranking array gives zero rows rather than throwing.
			if (m_EventData.rankDays == null)
			{
				return 0;
			}
			return m_EventData.rankDays.Length;
		}
		else
		{
			if (m_EventData.rankTotals == null)
			{
				return 0;
			}
			return m_EventData.rankTotals.Length;
		}
	}

	//-----------------------------------------------------------------------------
	/** ランキングデータ取得 */
	private painUserEventData GetRankingData(TYPE type, int no)
	{
		if (m_EventData == null)
		{
			return null;
		}

		if (type == TYPE.DAILY)
		{
			if (m_EventData.rankDays == null)
			{
				return null;
			}
			// An index at or past the length falls through to the null at the end.
			if (no < m_EventData.rankDays.Length)
			{
				return m_EventData.rankDays[no];
			}
		}
		else
		{
			if (m_EventData.rankTotals == null)
			{
				return null;
			}
			if (no < m_EventData.rankTotals.Length)
			{
				return m_EventData.rankTotals[no];
			}
		}

		return null;
	}

	//-----------------------------------------------------------------------------
	/** デイリータブ押下時.*/
	public void OnClickDaily()
	{
		// Switching tabs rebuilds the title, buttons and the whole list from the stored event
		// data.
		SetData(m_EventData, TYPE.DAILY);
	}

	//-----------------------------------------------------------------------------
	/** トータルタブ押下時.*/
	public void OnClickTotal()
	{
		SetData(m_EventData, TYPE.TOTAL);
	}

}
