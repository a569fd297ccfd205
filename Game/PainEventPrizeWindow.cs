/*
 * Shows an event's reward list in three tabs (daily, total, point), plus one panel for a special
 * reward. Create runs from Awake: it binds the tab buttons and the scroll list by child name and
 * builds both special panels once. SetData picks a tab, enables the other tabs' buttons, and shows
 * the panel that fits that tab's special reward. It then gives the list a row count and a fill
 * callback. Rows are flattened per item: each row index is mapped back to its reward entry, the
 * item's index inside that entry, and a rank value.
 */
using UnityEngine;

public class PainEventPrizeWindow : WindowBaseUI
{
	//=====================================================================
	//! 定数定義
	//=====================================================================
	public enum TYPE
	{
		/// <summary>
		/// NON is never kept as the current tab, because SetData turns it into TOTAL.
		/// </summary>
		NON = 0,//!< なし
		
		DAILY,	//!< デイリー
		TOTAL,	//!< トータル
		POINT,	//!< ポイント
	};

	//=====================================================================
	//! Inspectorで決めるデータ
	//=====================================================================


	//=====================================================================
	//! ActorInformationで決まるデータ
	//=====================================================================
	UILabel m_uiName;
	UILabel m_uiHp;
	UILabel m_uiAtk;
	UILabel m_uiDef;
	UILabel m_uiMatk;
	UILabel m_uiMdef;
	UILabel m_uiAvd;
	UILabel m_uiHit;

	PainListScroll				m_List;
	painThumbiconWindow			m_Icon;

	UIImageButton m_uiDailyButton;
	UIImageButton m_uiTotalButton;
	UIImageButton m_uiPointButton;

	//=====================================================================
	//! 内部データ
	//=====================================================================
	painEventData m_EventData;

	/// <summary>
	/// The current tab, which SetDataFunc reads on each row callback; SetData sets it before
	/// handing the callback to the list.
	/// </summary>
	PainEventPrizeWindow.TYPE m_Type;

	/// <summary>
	/// Each special panel is instantiated once under this window and then reused, being switched on
	/// and off by SetData.
	/// </summary>
	PainEventPrizeSpecialUnitWindow m_EventSpecialUnitWindow;
	PainEventPrizeSpecialItemWindow m_EventSpecialItemWindow;

	//=====================================================================
	//! 基本処理
	//=====================================================================
	public PainEventPrizeWindow()
	{
	}

	/** delegate Awake. recall when object active [ABSTRACT]*/
	public override void Awake()
	{
		base.Awake();

		// Running Create from Awake means the fields and both special panels exist as soon as the
		// prefab is instantiated, before the caller's SetData.
		Create();
	}

	/** 作成 */
	public void Create()
	{
		GameObject obj;

		// デイリー
		obj = CommonUtil.SearchGroupChild("objButton_day", transform, 0);
		// Each child lookup is null-checked, so a missing child leaves its field null instead of
		// throwing here.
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

		// ポイント
		obj = CommonUtil.SearchGroupChild("objButton_point", transform, 0);
		if (obj != null)
		{
			m_uiPointButton = obj.GetComponent<UIImageButton>();
		}

		// リスト
		obj = CommonUtil.SearchGroupChild("objScrollList", transform, 0);
		if (obj != null)
		{
			m_List = obj.GetComponent<PainListScroll>();
		}

		// 報酬スペシャルユニットウィンドウ作成
		CreatePrizeSpecialUnitWindow();
		// 報酬スペシャルアイテムウィンドウ作成
		CreatePrizeSpecialItemWindow();

		// Wires the close button to OnClickClose by method name on this object.
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, this.gameObject, "OnClickClose");
	}

	//-----------------------------------------------------------------------------
	/** データセット */
	public void SetData(painEventData eventData, PainEventPrizeWindow.TYPE type = PainEventPrizeWindow.TYPE.NON)
	{
		m_EventData = eventData;
		m_Type = type;
		// The default argument is NON, so a call without a type, as from the top window, always
		// opens on the total tab.
		if (m_Type == PainEventPrizeWindow.TYPE.NON)
		{
			// なければトータル
			m_Type = PainEventPrizeWindow.TYPE.TOTAL;
		}

		// タイトルのタイプ切り替え
		switch (m_Type)
		{
		// The button of the tab being shown is disabled and the other two are enabled.
		case TYPE.DAILY:
			m_uiDailyButton.isEnabled = false;
			m_uiTotalButton.isEnabled = true;
			m_uiPointButton.isEnabled = true;
			break;
		case TYPE.TOTAL:
			m_uiDailyButton.isEnabled = true;
			m_uiTotalButton.isEnabled = false;
			m_uiPointButton.isEnabled = true;
			break;
		case TYPE.POINT:
			m_uiDailyButton.isEnabled = true;
			m_uiTotalButton.isEnabled = true;
			m_uiPointButton.isEnabled = false;
			break;
		}

		// 報酬スペシャルウィンドウ変更
		painUnitData unitData = SearchRewardUnitData(m_Type);
		// With no special reward for this tab, both special panels are hidden.
		if (unitData != null)
		{
			// Only a UNIT entry in the UNIT category uses the unit panel; every other special
			// reward goes to the item panel, and the other panel is hidden so only one shows.
			if (unitData.dataType == (int)painUnitData.DATA_TYPE.UNIT && unitData.category == (int)PainSys.CATEGORY.UNIT)
			{
				// The panel already exists from Create, so this call reactivates it, fills it with
				// unitData and opens it.
				CreatePrizeSpecialUnitWindow(unitData);
				// スペシャルアイテムウィンドウは非アクティブにしておく
				if (m_EventSpecialItemWindow != null)
				{
					m_EventSpecialItemWindow.gameObject.SetActive(false);
				}
			}
			else
			{
				CreatePrizeSpecialItemWindow(unitData);
				// スペシャルユニットウィンドウは非アクティブにしておく
				if (m_EventSpecialUnitWindow != null)
				{
					m_EventSpecialUnitWindow.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// スペシャルアイテムウィンドウは非アクティブにしておく
			if (m_EventSpecialItemWindow != null)
			{
				m_EventSpecialItemWindow.gameObject.SetActive(false);
			}
			// スペシャルユニットウィンドウも非アクティブにしておく
			if (m_EventSpecialUnitWindow != null)
			{
				m_EventSpecialUnitWindow.gameObject.SetActive(false);
			}
		}

		// The row count is the number of items summed over all reward entries, not the number of
		// entries, so each item gets its own row.
		m_List.dataMaxNum = GetRewardNum(m_Type);
		// The list calls SetDataFunc(no, obj) to fill each row it shows.
		m_List.SetData(this.SetDataFunc);
	}

	private bool SetDataFunc(int no, GameObject obj)
	{
		painRewardData reward;
		int itemNo;
		int rankNo;
		
		// A row index outside the flattened item range makes GetRewardData fail, and the row
		// reports false.
		if (GetRewardData(m_Type, no, out reward, out itemNo, out rankNo) == false)
		{
			return false;
		}
		
		// アイテム
		PainEventPrizeItemWindow objWindow = obj.GetComponent<PainEventPrizeItemWindow>();
		// A row object without a PainEventPrizeItemWindow is left as it is but still counts as
		// filled.
		if (objWindow != null && reward != null)
		{
			// 報酬をセットする
			objWindow.SetData(reward, itemNo, this.m_Type, rankNo);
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
	/** 報酬スペシャルユニットウィンドウ作成 */
	private void CreatePrizeSpecialUnitWindow(painUnitData unitData = null)
	{
		// The first call, from Create, instantiates the prefab under this window; later calls only
		// reactivate it.
		if (m_EventSpecialUnitWindow == null)
		{
			GameObject specialUnitWindow = CommonUtil.InstantiatePrefub("Prefabs/Event/prize_unit", "prize_unit", transform);
			m_EventSpecialUnitWindow = specialUnitWindow.GetComponent<PainEventPrizeSpecialUnitWindow>();
		}
		else
		{
			m_EventSpecialUnitWindow.gameObject.SetActive(true);
		}

		// With no data, as when Create calls this, the panel is only created or activated, not
		// filled or opened.
		if (unitData != null)
		{
			m_EventSpecialUnitWindow.SetData(unitData);
			m_EventSpecialUnitWindow.Open();
		}
	}

	//-----------------------------------------------------------------------------
	/** 報酬スペシャルアイテムウィンドウ作成 */
	private void CreatePrizeSpecialItemWindow(painUnitData unitData = null)
	{
		// Same create-once, reactivate-later pattern as the unit panel, using the item prefab.
		if (m_EventSpecialItemWindow == null)
		{
			GameObject specialItemWindow = CommonUtil.InstantiatePrefub("Prefabs/Event/prize_item", "prize_item", transform);
			m_EventSpecialItemWindow = specialItemWindow.GetComponent<PainEventPrizeSpecialItemWindow>();
		}
		else
		{
			m_EventSpecialItemWindow.gameObject.SetActive(true);
		}
		
		if (unitData != null)
		{
			m_EventSpecialItemWindow.SetData(unitData);
			m_EventSpecialItemWindow.Open();
		}
	}

	//-----------------------------------------------------------------------------
	/** 報酬数取得 */
	private int GetRewardNum(TYPE type)
	{
		// With no event data, the list gets zero rows.
		if (m_EventData == null)
		{
			return 0;
		}

		painRewardData[] rewards = null;
		int num = 0;

		switch (type)
		{
		case TYPE.DAILY:
			rewards = m_EventData.rewardDays;
		    break;
		case TYPE.TOTAL:
			rewards = m_EventData.rewardTotals;
		    break;
		case TYPE.POINT:
			rewards = m_EventData.rewardPoints;
		    break;
		}
		if (rewards != null)
		{
			foreach (painRewardData reward in rewards)
			{
				// An entry whose itemDatas is null adds no rows.
				if (reward.itemDatas != null)
				{
					num += reward.itemDatas.Length;
				}
			}
		}

		return num;
	}

	//-----------------------------------------------------------------------------
	/** 報酬取得 */
	private bool GetRewardData(TYPE type, int no, out painRewardData data, out int itemNo, out int rankNo)
	{
		// The out values are set first, so every false return leaves data null and both numbers at
		// 0.
		data = null;
		itemNo = 0;
		rankNo = 0;
		
		if (m_EventData == null)
		{
			return false;
		}
		
		painRewardData[] rewards = null;
		bool bRet = false;
		int index = 0;
		
		switch (type)
		{
		case TYPE.DAILY:
			rewards = m_EventData.rewardDays;
		    break;
		case TYPE.TOTAL:
			rewards = m_EventData.rewardTotals;
		    break;
		case TYPE.POINT:
			rewards = m_EventData.rewardPoints;
		    break;
		}
		data = null;
		itemNo = 0;
		if (rewards != null)
		{
			int rewardNo = 0;
			foreach (painRewardData reward in rewards)
			{
				if (reward.itemDatas != null)
				{
					// Example: entries with 2 and 3 items; no = 3 misses the first range (0..1),
					// index becomes 2, then matches the second range (2..4), giving itemNo = 1.
					if (no >= index && no < (index + reward.itemDatas.Length))
					{
						data = reward;
						itemNo = no - index;
						bRet = true;
						// rankNo is the point value of the entry just before the matched one in
						// the array, so the first entry yields 0.
						if (rewardNo > 0)
						{
							rankNo = rewards[rewardNo - 1].point;
						}
						break;
					}
					// index grows only for entries with items, while rewardNo grows for every
					// entry, so rewardNo stays the array position used above.
					index += reward.itemDatas.Length;
				}
				rewardNo++;
			}
		}

		return bRet;
	}

	//-----------------------------------------------------------------------------
	/** スペシャルユニットの報酬データ検索 */
	private painUnitData SearchRewardUnitData(TYPE type)
	{
		if (m_EventData == null)
		{
			return null;
		}
		
		// NON, or any other value, falls through to null.
		switch (type)
		{
		case TYPE.DAILY:
			return m_EventData.specialtyRewardDay;
		case TYPE.TOTAL:
			return m_EventData.specialtyRewardTotal;
		case TYPE.POINT:
			return m_EventData.specialtyRewardPoint;
		}

		return null;
	}

	//-----------------------------------------------------------------------------
	/** デイリータブ押下時.*/
	public void OnClickDaily()
	{
		// Each tab handler re-runs SetData with the stored event data, rebuilding the buttons, the
		// special panel and the list for the new tab.
		SetData(m_EventData, TYPE.DAILY);
	}

	//-----------------------------------------------------------------------------
	/** トータルタブ押下時.*/
	public void OnClickTotal()
	{
		SetData(m_EventData, TYPE.TOTAL);
	}
	
	//-----------------------------------------------------------------------------
	/** ポイントタブ押下時.*/
	public void OnClickPoint()
	{
		SetData(m_EventData, TYPE.POINT);
	}

}
