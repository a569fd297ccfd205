/*
 * Sort dialog that holds a pending choice of sort key and direction. Button clicks change the
 * local selection and repaint the buttons. OK hands both values to the callback given to SetData
 * and closes; Cancel closes without calling it. Create must find all six key buttons and both
 * direction buttons before SetData or any click repaints them. Array positions fix the mapping:
 * keys are rarity, get, level, type, cost and attribute at 0 to 5, and ascending and descending
 * are at 0 and 1.
 */
using UnityEngine;
using System;

/// <summary>
/// ソート
/// </summary>
public class PainSortWindow : WindowBaseUI
{
	// ソート項目数
	private UIImageButton[]		m_objSort1;
	private UIImageButton[]		m_objSort2;
	public  const	int			SORT1_NUM = 6;
	public  const	int			SORT2_NUM = 2;

	private PainSys.SORT_1		m_Sort1;
	private PainSys.SORT_2		m_Sort2;
	
	/// <summary>
	/// Callback that receives the chosen key and direction on OK; its bool result is not consulted.
	/// </summary>
	private Func<PainSys.SORT_1, PainSys.SORT_2, bool>  m_ClickSelect;

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	public void Create()
	{
		// 閉じる
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, gameObject, "OnClickCancel");

		// ラベル
		m_objSort1 = new UIImageButton[ SORT1_NUM ];
		GameObject	obj = CommonUtil.SearchGroupChild( "objButton_rarity", transform );
		// The index order here must match the cases in SetViewSort1.
		m_objSort1[ 0 ] = obj.GetComponent<UIImageButton>();
		obj = CommonUtil.SearchGroupChild( "objButton_get", transform );
		m_objSort1[ 1 ] = obj.GetComponent<UIImageButton>();
		obj = CommonUtil.SearchGroupChild( "objButton_level", transform );
		m_objSort1[ 2 ] = obj.GetComponent<UIImageButton>();
		obj = CommonUtil.SearchGroupChild( "objButton_type", transform );
		m_objSort1[ 3 ] = obj.GetComponent<UIImageButton>();
		obj = CommonUtil.SearchGroupChild( "objButton_cost", transform );
		m_objSort1[ 4 ] = obj.GetComponent<UIImageButton>();
		obj = CommonUtil.SearchGroupChild( "objButton_attribute", transform );
		m_objSort1[ 5 ] = obj.GetComponent<UIImageButton>();

		m_objSort2 = new UIImageButton[ SORT2_NUM ];
		obj = CommonUtil.SearchGroupChild( "objButton_ascending", transform );
		m_objSort2[ 0 ] = obj.GetComponent<UIImageButton>();
		obj = CommonUtil.SearchGroupChild( "objButton_descending", transform );
		m_objSort2[ 1 ] = obj.GetComponent<UIImageButton>();
	}
	
	/// <summary>
	/// Takes the current sort as the starting selection and paints it before the window is used.
	/// </summary>
	public void SetData( PainSys.SORT_1 sort1, PainSys.SORT_2 sort2, Func<PainSys.SORT_1, PainSys.SORT_2, bool> func )
	{
		m_Sort1 = sort1;
		m_Sort2 = sort2;
		m_ClickSelect = func;

		SetViewSort1();
		SetViewSort2();
	}

	/////////////////////////////////////////////////////////////////////////////////
	// ソート選択
	public void OnClickSelect( GameObject obj )
	{
		// Buttons are matched by GameObject name; any name not listed, including objButton_get,
		// selects GET.
		if( obj.name == "objButton_type" )
		{
			m_Sort1 = PainSys.SORT_1.TYPE;
		}
		else if( obj.name == "objButton_rarity" )
		{
			m_Sort1 = PainSys.SORT_1.RARITY;
		}
		else if( obj.name == "objButton_level" )
		{
			m_Sort1 = PainSys.SORT_1.LEVEL;
		}
		else if( obj.name == "objButton_cost" )
		{
			m_Sort1 = PainSys.SORT_1.COST;
		}
		else if( obj.name == "objButton_attribute" )
		{
			m_Sort1 = PainSys.SORT_1.ATTRIBUTE;
		}
		else
		{
			m_Sort1 = PainSys.SORT_1.GET;
		}

		SetViewSort1();
	}

	// アップ・ダウン選択
	public void OnClickUpDown( GameObject obj )
	{
		// Anything other than the ascending button selects DOWN.
		if( obj.name == "objButton_ascending" )
		{
			m_Sort2 = PainSys.SORT_2.UP;
		}
		else
		{
			m_Sort2 = PainSys.SORT_2.DOWN;
		}

		SetViewSort2();
	}

	public void OnClickOK()
	{
		if( m_ClickSelect != null )
		{
			// Both values are passed together, and the window closes whether or not a callback is
			// set.
			m_ClickSelect( m_Sort1, m_Sort2 );
		}

		this.Close();
	}

	public void OnClickCancel()
	{
		this.Close();
	}

	private void SetViewSort1()
	{
		// Every key button is first reset to the idle sprite, and then only the selected one is
		// switched to the active sprite; the isEnabled off/on pair follows each sprite change.
		for( int j = 0; j < m_objSort1.Length; j++ )
		{
			m_objSort1[ j ].normalSprite = "ui_sort_btn_bace_idle";
			m_objSort1[ j ].isEnabled = false;
			m_objSort1[ j ].isEnabled = true;
		}

		// A SORT_1 value not listed here leaves all six buttons idle.
		switch( m_Sort1 )
		{
		case PainSys.SORT_1.RARITY:
			m_objSort1[ 0 ].normalSprite = "ui_sort_btn_bace_active";
			m_objSort1[ 0 ].isEnabled = false;
			m_objSort1[ 0 ].isEnabled = true;
			break;
		case PainSys.SORT_1.GET:
			m_objSort1[ 1 ].normalSprite = "ui_sort_btn_bace_active";
			m_objSort1[ 1 ].isEnabled = false;
			m_objSort1[ 1 ].isEnabled = true;
			break;
		case PainSys.SORT_1.LEVEL:
			m_objSort1[ 2 ].normalSprite = "ui_sort_btn_bace_active";
			m_objSort1[ 2 ].isEnabled = false;
			m_objSort1[ 2 ].isEnabled = true;
			break;
		case PainSys.SORT_1.TYPE:
			m_objSort1[ 3 ].normalSprite = "ui_sort_btn_bace_active";
			m_objSort1[ 3 ].isEnabled = false;
			m_objSort1[ 3 ].isEnabled = true;
			break;
		case PainSys.SORT_1.COST:
			m_objSort1[ 4 ].normalSprite = "ui_sort_btn_bace_active";
			m_objSort1[ 4 ].isEnabled = false;
			m_objSort1[ 4 ].isEnabled = true;
			break;
		case PainSys.SORT_1.ATTRIBUTE:
			m_objSort1[ 5 ].normalSprite = "ui_sort_btn_bace_active";
			m_objSort1[ 5 ].isEnabled = false;
			m_objSort1[ 5 ].isEnabled = true;
			break;
		}

	}

	private void SetViewSort2()
	{
		// The two direction buttons use the same reset-then-highlight pattern.
		for( int j = 0; j < m_objSort2.Length; j++ )
		{
			m_objSort2[ j ].normalSprite = "ui_sort_btn_bace_idle";
			m_objSort2[ j ].isEnabled = false;
			m_objSort2[ j ].isEnabled = true;
		}

		switch( m_Sort2 )
		{
		case PainSys.SORT_2.UP:
			m_objSort2[ 0 ].normalSprite = "ui_sort_btn_bace_active";
			m_objSort2[ 0 ].isEnabled = false;
			m_objSort2[ 0 ].isEnabled = true;
			break;
		case PainSys.SORT_2.DOWN:
			m_objSort2[ 1 ].normalSprite = "ui_sort_btn_bace_active";
			m_objSort2[ 1 ].isEnabled = false;
			m_objSort2[ 1 ].isEnabled = true;
			break;
		}
	}

}
