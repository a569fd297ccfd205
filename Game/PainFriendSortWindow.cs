/*
 * Lets the user pick a sort direction and a sort key for the friend list and reports the choice
 * through a callback. Create wires the close button to OnClickCancel, collects the two direction
 * buttons and the four key buttons, and hides the type and attribute buttons. SetData has to run
 * before the window is used: it stores the starting direction and key and the OK callback, then
 * highlights the matching buttons. The button handlers only change the pending values and their
 * highlights. OnClickOK hands both values to the callback and closes; OnClickCancel closes without
 * calling it.
 */
using System;
using UnityEngine;


// **********************************************************************
// フレンドソート画面
// **********************************************************************
public class PainFriendSortWindow : WindowBaseUI {
	// --------------------------------------------------

	public	const int SORT2_NUM = 2;
	/// <summary>
	/// There are four key slots, but OnClickSelect maps only the play and level buttons; slots 2
	/// and 3 are hidden in Create.
	/// </summary>
	public	const int SORT4_NUM = 4;
	
	private UIImageButton[]	m_objSort2;
	private UIImageButton[]	m_objSort4;

	private PainSys.SORT_2	m_Sort2;
	private PainSys.SORT_4	m_Sort4;

	/// <summary>
	/// Set by SetData; when null, OnClickOK skips the notification.
	/// </summary>
	private Func<PainSys.SORT_2, PainSys.SORT_4, Boolean>	m_ClickSelect = null;	// 選択時の通知


	/// <summary>awake</summary>
	public override void Awake()
	{
		base.Awake();
		this.Create();
	}

	public void Create()
	{
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", gameObject.transform, gameObject, "OnClickCancel");

		// ObjectNull判定で ImageButtonが使われているので
		m_objSort2 = new UIImageButton[SORT2_NUM];
		// Slot order carries the meaning: index 0 is ascending (UP) and index 1 is descending
		// (DOWN), as SetViewSort2 expects.
		GameObject obj = CommonUtil.SearchGroupChild("objButton_ascending");
		m_objSort2[0] = obj.GetComponent<UIImageButton>();
		obj = CommonUtil.SearchGroupChild("objButton_descending");
		m_objSort2[1] = obj.GetComponent<UIImageButton>();
		
		m_objSort4 = new UIImageButton[SORT4_NUM];
		// Index 0 is the access-time key and index 1 the level key, matching SetViewSort4.
		obj = CommonUtil.SearchGroupChild("objButton_play");
		m_objSort4[0] = obj.GetComponent<UIImageButton>();
		obj = CommonUtil.SearchGroupChild("objButton_level");
		m_objSort4[1] = obj.GetComponent<UIImageButton>();
		obj = CommonUtil.SearchGroupChild("objButton_type");
		m_objSort4[2] = obj.GetComponent<UIImageButton>();
		// The type and attribute buttons are hidden but kept in the array, so SetViewSort4 still
		// resets their sprites.
		obj.SetActive(false);
		obj = CommonUtil.SearchGroupChild("objButton_attribute");
		m_objSort4[3] = obj.GetComponent<UIImageButton>();
		obj.SetActive(false);
	}

	public void SetData(PainSys.SORT_2 sort2, PainSys.SORT_4 sort4, Func<PainSys.SORT_2, PainSys.SORT_4, Boolean> func)
	{
		m_Sort2 = sort2;
		m_Sort4 = sort4;
		m_ClickSelect = func;

		SetViewSort2();
		SetViewSort4();
	}


	/// <summary>ソート方法選択時</summary>
	public void OnClickSelect(GameObject obj)
	{
		// Buttons are matched by object name. Any other button leaves the key unchanged but still
		// refreshes the highlights.
		if( obj.name == "objButton_play" )
		{
			m_Sort4 = PainSys.SORT_4.FRIEND_ACCESS_TIME;
		}
		else if( obj.name == "objButton_level" )
		{
			m_Sort4 = PainSys.SORT_4.FRIEND_LEVEL;
		}
		SetViewSort4();
	}

	/// <summary>昇降順選択時</summary>
	public void OnClickUpDown(GameObject obj)
	{
		if( obj.name == "objButton_ascending" )
		{
			m_Sort2 = PainSys.SORT_2.UP;
		}
		else
		{
			// Any button not named ascending selects descending.
			m_Sort2 = PainSys.SORT_2.DOWN;
		}
		SetViewSort2();
	}

	/// <summary>OK押下</summary>
	public void OnClickOK()
	{
		if (m_ClickSelect != null) {
			// The callback's return value is ignored, and the window closes either way.
			m_ClickSelect(m_Sort2, m_Sort4);
		}
		Close();
	}
		public void OnClickCancel()
		{
			// Pending choices are dropped, so the caller keeps its previous direction and key.
			Close();
		}


	private void SetViewSort4()
	{
		// Every button is reset to the idle sprite first. Afterwards exactly one is active, or
		// none when the key is neither access time nor level.
		for(int i = 0 ; i < m_objSort4.Length ; i++ )
		{
			m_objSort4[i].normalSprite	= "ui_sort_btn_bace_idle";
			m_objSort4[i].isEnabled		= false;
			// isEnabled is set false and then true after each sprite change, which leaves every
			// button enabled.
			m_objSort4[i].isEnabled		= true;
		}
		switch( m_Sort4 )
		{
			case PainSys.SORT_4.FRIEND_ACCESS_TIME:			// フレンドソートのReceiveTime順時(新しい順)
					m_objSort4[0].normalSprite = "ui_sort_btn_bace_active";
					m_objSort4[0].isEnabled		= false;
					m_objSort4[0].isEnabled		= true;
				break;
			case PainSys.SORT_4.FRIEND_LEVEL:
					m_objSort4[1].normalSprite = "ui_sort_btn_bace_active";
					m_objSort4[1].isEnabled		= false;
					m_objSort4[1].isEnabled		= true;
				break;
		}
	}

	private void SetViewSort2()
	{
		// Same reset-then-highlight pattern as SetViewSort4, applied to the two direction buttons.
		for(int i = 0 ; i < m_objSort2.Length ; i++ )
		{
			m_objSort2[i].normalSprite	= "ui_sort_btn_bace_idle";
			m_objSort2[i].isEnabled		= false;
			m_objSort2[i].isEnabled		= true;
		}
		switch( m_Sort2 )
		{
		case PainSys.SORT_2.UP:
				m_objSort2[0].normalSprite = "ui_sort_btn_bace_active";
				m_objSort2[0].isEnabled = false;
				m_objSort2[0].isEnabled = true;
			break;
		case PainSys.SORT_2.DOWN:
				m_objSort2[1].normalSprite = "ui_sort_btn_bace_active";
				m_objSort2[1].isEnabled = false;
				m_objSort2[1].isEnabled = true;
			break;
		}
	}
	// ------------------------------------------------------------------------------

}
