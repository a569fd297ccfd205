/*
 * Detail window for a unit shown as an item: it displays the effect text formatted with the unit's
 * values, the name, the parts cost and an icon. For units outside the CORE category it also offers
 * a favorite toggle. Clicks flip a local flag. OnClickClose posts the flag to the server only when
 * it differs from the stored value, then Close hands the unit to the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PainItemDetailWindow : WindowBaseUI
{
	public UILabel m_uiEfficacy;// 効能
	public UILabel m_uiName;	// 名称
	public UILabel m_uiCost;	// 使用EXP
	public painThumbiconWindow m_Icon;	// アイコン

	public UIButtonMessage m_uiButtonFavorite;			// お気に入り登録ボタン
	public UIButtonMessage m_uiButtonFavoriteRemove;	// お気に入り削除ボタン

	private painUnitData m_ItemData;	// ユニットのデータ
	/// <summary>
	/// Working copy of the favorite flag; SetData assigns it only for non-CORE units.
	/// </summary>
	private int m_favoriteEnable;		// お気に入りフラグ変化前

	Func<painUnitData, bool> m_FuncOK;

	public override void Awake()
	{
		base.Awake ();
		Create();
	}
	public void Create()
	{
		GameObject obj;
		obj = CommonUtil.SearchGroupChild( "objLabel_effect", this.transform );
		m_uiEfficacy = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_name", this.transform );
		m_uiName = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_cost", this.transform );
		m_uiCost = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchLinkObject( "Thumbicon", "linkThumbicon", this.transform );
		// The thumbnail is optional here: a missing link leaves m_Icon null, and later code checks
		// for that.
		if( obj != null )
		{
			m_Icon = obj.GetComponent<painThumbiconWindow>();
		}

		m_uiButtonFavorite = CommonUtil.SearchLinkButton( "Button_favorite", "linkButton_favorite", this.transform, this.gameObject, "OnClickFavorite" );
		m_uiButtonFavoriteRemove = CommonUtil.SearchLinkButton( "Button_favorite_remove", "linkButton_favorite_remove", this.transform, this.gameObject, "OnClickFavorite" );
		CommonUtil.SearchLinkButton( "Button_close", "linkButton_close", this.transform, this.gameObject, "OnClickClose" );
	}

	/// <summary>
	/// Stores the callback and unit for the close path, then fills the labels. The effect text goes
	/// through PainSys.StrFormatUnitData together with the unit.
	/// </summary>
	public void SetData( painUnitData itemData, string strText, Func<painUnitData, bool> funcOK )
	{
		m_FuncOK = funcOK;
		m_ItemData = itemData;

		m_uiEfficacy.text = PainSys.StrFormatUnitData( itemData.efficacyText, itemData );
		m_uiName.text = itemData.name;

		m_uiCost.text = itemData.partsCost.ToString();

		// アイコン作成
		if( m_Icon != null )
		{
			m_Icon.SetData( new painIconData( itemData ) );
		}

		// coreなら、お気に入りボタンは表示しない
		if( m_ItemData.category != PainDefine.paiCategoryID.CORE )
		{
			// お気に入り変更フラグ
			m_favoriteEnable = itemData.favoriteEnable;
			// A non-CORE unit shows one of the two favorite buttons, chosen by its stored flag (1
			// means favorite).
			SetFavorite( m_favoriteEnable == 1 );
		}
		else
		{
			// A CORE unit has both buttons hidden and the icon's favorite mark cleared, so it
			// cannot be toggled from this window.
			if( m_uiButtonFavorite )
			{
				m_uiButtonFavorite.gameObject.SetActive( false );
			}
			if( m_uiButtonFavoriteRemove )
			{
				m_uiButtonFavoriteRemove.gameObject.SetActive( false );
			}
			if( m_Icon )
			{
				m_Icon.SwitchFavorite(false);
			}
		}
	}

	// お気に入りの追加・削除の切り替え表示
	private void SetFavorite( bool enable )
	{
		// true shows the remove button and false shows the add button; each button is
		// null-checked.
		if( enable == true )
		{
			if( m_uiButtonFavorite != null )
			{
				m_uiButtonFavorite.gameObject.SetActive( false );
			}
			
			if( m_uiButtonFavoriteRemove != null )
			{
				m_uiButtonFavoriteRemove.gameObject.SetActive( true );
			}
		}
		else
		{
			if( m_uiButtonFavorite != null )
			{
				m_uiButtonFavorite.gameObject.SetActive( true );
			}
			
			if( m_uiButtonFavoriteRemove != null )
			{
				m_uiButtonFavoriteRemove.gameObject.SetActive( false );
			}
		}
		
		// アイコンのお気に入りの表示も切り替える
		if( m_Icon != null )
		{
			// Reads the field; both callers pass m_favoriteEnable == 1, so it matches the
			// parameter.
			m_Icon.SwitchFavorite( m_favoriteEnable == 1 );
		}
	}
	
	// お気に入り登録・削除のボタン
	void OnClickFavorite()
	{
		// 1 becomes 0 and any other value becomes 1; the change stays local until the window
		// closes.
		m_favoriteEnable = ( m_favoriteEnable == 1 ) ? 0 : 1;
		SetFavorite( m_favoriteEnable == 1 );
	}

	/// <summary>
	/// Empty handler; messages routed here have no effect.
	/// </summary>
	public void OnClickButton( GameObject obj )
	{

	}

	public void OnClickClose()
	{
		// 変化が無い場合
		if( m_favoriteEnable == m_ItemData.favoriteEnable )
		{
			// ウィンドウを閉じるだけ
			Close();
		}
		else
		{
			// サーバから読み込んで通信が終わったらウィンドウを閉じる
			CommonSys.GetSystem().StartCoroutine( yieldOnClickClose( m_favoriteEnable ) );
		}
	}

	/// <summary>
	/// Runs on the system object, with buttons locked and the connecting indicator shown around the
	/// request. Afterwards it stores the new flag on the unit, updates PainMainAutomaton when it is
	/// the current system, and closes.
	/// </summary>
	public IEnumerator yieldOnClickClose( int favoriteEnable )
	{
		PainSys sys;
		sys = CommonSys.GetSystem() as PainSys;
		sys.LockButton();
		sys.OpenConnecting();

		yield return sys.StartCoroutine( ReadServerData_SetFavorite( m_ItemData.ID, favoriteEnable ) );
		
		sys.CloseConnecting();
		sys.UnlockButton();
		
		m_ItemData.favoriteEnable = m_favoriteEnable;

		// 現在表示しているのがPainMainAutomatonならその内容を変更します
		PainMainAutomaton painMA = CommonSys.GetSystem() as PainMainAutomaton;
		if( painMA != null )
		{
			painMA.SetFavorite( m_ItemData.ID, favoriteEnable );
		}
		
		// 登録通信が終わったらウィンドウ閉じる
		Close();
	}
	
	/// <summary>
	/// Posts a single ID and flag entry to automaton/Favorite. The reply is read as painGetCoreData
	/// and the requester is cleared.
	/// </summary>
	public IEnumerator ReadServerData_SetFavorite( int unitID, int favoriteEnable )
	{
		PainMsgpackSerializer requester;
		requester = new PainMsgpackSerializer();
		
		// 送信するデータを入れ込む
		painFavoriteSetting_sendData sendData = new painFavoriteSetting_sendData();
		
		sendData.favoriteChangeList = new painFlagSettingData[1];
		sendData.favoriteChangeList[ 0 ] = new painFlagSettingData();
		
		sendData.favoriteChangeList[ 0 ].ID = unitID;
		sendData.favoriteChangeList[ 0 ].flag = favoriteEnable;
		
		requester.SetServerName( PainSys.GetRequestURL() );
		
		yield return StartCoroutine( requester.PostRequest(
			"automaton/Favorite"
			, sendData ) );
		
		// 受け取りのみ
		painGetCoreData coreData;
		
		coreData = requester.GetData<painGetCoreData>();
		
		requester.Clear ();
	}
	
	/// <summary>
	/// deleteEnable is not forwarded. base.Close() runs with its default before the callback
	/// receives the unit.
	/// </summary>
	public override void Close( bool deleteEnable = false )
	{
		base.Close ();
		
		// ここで閉じたタイミングの処理を入れ込む
		if( m_FuncOK != null )
		{
			m_FuncOK( m_ItemData );
		}
	}

}
