/*
 * One row of the event ranking list. Create binds the rank, name and point labels and a thumbnail
 * icon window from child objects. SetData fills them from the user's daily or total figures,
 * depending on the ranking tab. With a type that is neither daily nor total, the labels keep their
 * old text and only the icon is updated.
 */
using UnityEngine;

public class PainEventRankingDataWindow : WindowBaseUI
{
	//=====================================================================
	//! Inspectorで決めるデータ
	//=====================================================================


	//=====================================================================
	//! ActorInformationで決まるデータ
	//=====================================================================

	PainListScroll				m_List;
	/// <summary>
	/// Each of these labels may stay null if its child is absent, and SetData checks every one
	/// before writing.
	/// </summary>
	UILabel						m_uiRanking;
	UILabel						m_uiUserName;
	UILabel						m_uiPoint;
	painThumbiconWindow			m_Icon;

	//=====================================================================
	//! 内部データ
	//=====================================================================
	painUserEventData m_UserEventData;

	//=====================================================================
	//! 基本処理
	//=====================================================================
	public PainEventRankingDataWindow()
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

		obj = CommonUtil.SearchGroupChild("objLabel_rank", transform, 0);
		if (obj != null)
		{
			// The icon is found with SearchLinkObject rather than SearchGroupChild, using both a
			// child name and a link name.
			m_uiRanking = obj.GetComponent<UILabel>();
		}

		obj = CommonUtil.SearchGroupChild("objLabel_name", transform, 0);
		if (obj != null)
		{
			m_uiUserName = obj.GetComponent<UILabel>();
		}

		obj = CommonUtil.SearchGroupChild("objLabel_point", transform, 0);
		if (obj != null)
		{
			m_uiPoint = obj.GetComponent<UILabel>();
		}

		obj = CommonUtil.SearchLinkObject("Thumbicon", "linkThumbicon", transform);
		if (obj != null)
		{
			m_Icon = obj.GetComponent<painThumbiconWindow>();
		}
	}

	//-----------------------------------------------------------------------------
	/** データセット */
	public void SetData(painUserEventData userEventData, PainEventRankingWindow.TYPE type)
	{
		m_UserEventData = userEventData;

		// Only DAILY and TOTAL fill the labels; any other type skips straight to the icon.
		switch (type)
		{
		case PainEventRankingWindow.TYPE.DAILY:
			if (m_uiRanking != null)
			{
				// The rank number is followed by a localized suffix from the "Event" text table.
				m_uiRanking.text = userEventData.rankDay.ToString() + PainSys.GetText("Event", 270120);
			}
			if (m_uiUserName != null)
			{
				m_uiUserName.text = userEventData.userName;
			}
			if (m_uiPoint != null)
			{
				m_uiPoint.text = userEventData.pointDay.ToString();
			}
		    break;
		case PainEventRankingWindow.TYPE.TOTAL:
			if (m_uiRanking != null)
			{
				m_uiRanking.text = userEventData.rankTotal.ToString()　+ PainSys.GetText("Event", 270120);
			}
			if (m_uiUserName != null)
			{
				m_uiUserName.text = userEventData.userName;
			}
			if (m_uiPoint != null)
			{
				m_uiPoint.text = userEventData.pointTotal.ToString();
			}
		    break;
		}

		// アイコン
		if(m_Icon != null)
		{
			// The icon is set for every type, outside the switch.
			m_Icon.SetData(userEventData.iconData);
		}

	}
}
