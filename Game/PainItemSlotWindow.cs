/*
 * Drives one row of the item list. Create, run from Awake, caches the optional child widgets.
 * SetData switches between the data, empty and locked views and fills in name, effect, cost, icon
 * and cursor. A click sends the row number and this gameObject to the owner's callback, and the
 * cursor turns on only if that callback does not return false. The detail button opens a shared
 * detail window on this item. When that window confirms, the icon is rebuilt and the item's
 * favorite flag is passed to the owner's callback.
 */
using UnityEngine;

public class PainItemSlotWindow : WindowBaseUI {
	// 装備済みオブジェクト
	public GameObject m_EquipObject = null;
	
	// データが存在する場合のオブジェクト
	private GameObject m_uiData = null;
	// データが存在しない場合のオブジェクト
	private GameObject m_uiEmpty = null;
	/// <summary>
	/// Shown over items whose lockEnable is nonzero, and for rows built with enable false.
	/// </summary>
	private GameObject m_uiLock = null;
	
	// 効果
	private UILabel m_uiEfficacy = null;
	// 名前.
	private UILabel m_uiName = null;
	// コスト
	private UILabel m_uiCost = null;
	
	// 背景.
	private UISprite m_uiBG = null;
	
	// カーソル.
	private GameObject m_CursorObj = null;
	// アイコン.
	private painThumbiconWindow m_Icon = null;
	
	/// <summary>
	/// This is the same object the owner holds in its array, so changes made here, such as the
	/// favorite flag, show up there too.
	/// </summary>
	private painUnitData m_ItemData = null;	// ユニットデータ
	
	public int No
	{
		get{return m_No;}
	}
	/// <summary>
	/// The row's index in the owner's sorted array, sent back on every click.
	/// </summary>
	private int m_No = 0;	// 編成位置No.
	// 選択関数.
	private System.Func<int,GameObject,bool> m_ClickItemSlot;
	private System.Func<int,bool> m_ClickDetailOK;
	PainItemDetailWindow m_ItemDetailWindow = null;
	
	/// <summary>
	/// 起動時処理.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		Create();
	}

	/// <summary>
	/// Create this instance.
	/// </summary>
	public void Create()
	{
		// Every lookup may fail without error. However, if the cursor object exists, the
		// background sprite must too, because the cursor code sets m_uiBG.spriteName without a
		// check.
		GameObject aobj = null;
		// データあり
		aobj = CommonUtil.SearchGroupChild( "objButton", transform );
		m_uiData = aobj as GameObject;
		// データなし
		aobj = CommonUtil.SearchGroupChild( "objButton_empty", transform );
		m_uiEmpty = aobj as GameObject;
		if (m_uiEmpty != null)
		{
			m_EmptyButton = m_uiEmpty.GetComponent<UIImageButton>();
		}
		// 未解放
		aobj = CommonUtil.SearchGroupChild( "objLocked", transform );
		m_uiLock = aobj as GameObject;
		
		// 効果
		aobj = CommonUtil.SearchGroupChild( "objLabel_effect", transform );
		if (aobj != null)
		{
			m_uiEfficacy = aobj.GetComponent<UILabel>() as UILabel;
		}
		// 名前
		aobj = CommonUtil.SearchGroupChild( "objLabel_name", transform );
		if (aobj != null)
		{
			m_uiName = aobj.GetComponent<UILabel>() as UILabel;
		}
		// コスト
		aobj = CommonUtil.SearchGroupChild( "objLabel_cost", transform );
		if (aobj != null)
		{
			m_uiCost = aobj.GetComponent<UILabel>() as UILabel;
		}
		// アイコン
		aobj = CommonUtil.SearchLinkObject( "Thumbicon", "linkThumbicon", transform );
		if (aobj != null)
		{
			m_Icon = aobj.GetComponent<painThumbiconWindow>() as painThumbiconWindow;
		}
		// カーソル
		aobj = CommonUtil.SearchGroupChild( "objSprite_pt_ui_cstm_icon_pointer", transform );
		m_CursorObj = aobj as GameObject;
		// 背景.
		aobj = CommonUtil.SearchGroupChild( "objSprite_list_base", transform );
		if (aobj != null)
		{
			m_uiBG = aobj.GetComponent<UISprite>() as UISprite;
		}
	}
	
	public void SetData( int no, painUnitData itemData, bool selectEnable, bool enable,
						System.Func<int,GameObject,bool> funcItemSlot,
						System.Func<int,bool> funcDetailOK = null )
	{
		m_ClickItemSlot = funcItemSlot;
		m_ClickDetailOK = funcDetailOK;
		
		m_ItemData = itemData;
		m_No = no;
		
		// enable false builds a disabled row: the data view is hidden and the lock is shown, or
		// the empty view is shown when there is no lock object. enable true with null data shows
		// the empty view.
		if (enable)
		{
			if (itemData == null)
			{	// データなし表示.
				if (m_uiData != null)
				{
					m_uiData.SetActive( false );
				}
				if (m_uiLock != null)
				{
					m_uiLock.SetActive( false );
				}
				if (m_uiEmpty != null)
				{
					m_uiEmpty.SetActive( true );
				}
			}
			else
			{	// 装着済み表示.
				if (m_uiData != null)
				{
					m_uiData.SetActive( true );
				}
				if (m_uiLock != null)
				{
					m_uiLock.SetActive( false );
				}
				if (m_uiEmpty != null)
				{
					m_uiEmpty.SetActive( false );
				}
				if (m_uiEfficacy != null)
				{
					m_uiEfficacy.text = PainSys.StrFormatUnitData( itemData.efficacyText, itemData );
				}
				if (m_uiName != null)
				{
					m_uiName.text = itemData.name;
				}
				if (m_uiCost != null)
				{
					m_uiCost.text = itemData.partsCost.ToString();
				}
				if (m_Icon != null)
				{	// アイコン
					m_Icon.SetData( new painIconData(itemData) );
				}
				// The lock was hidden above, so it reappears only for locked items, on top of the
				// data view.
				if ((m_uiLock != null) && (itemData.lockEnable != 0))
				{
					m_uiLock.SetActive( true );
				}
			}
			
			if (m_CursorObj != null)
			{
				// The cursor and a highlighted background both follow selectEnable, in the same
				// way SetCursor does.
				if (selectEnable)
				{
					m_CursorObj.SetActive( true );
					m_uiBG.spriteName = "unit_team1_bg";
				}
				else
				{
					m_CursorObj.SetActive( false );
					m_uiBG.spriteName = "unit_team_bg";
				}
			}
		}
		else
		{
			if (m_uiData != null)
			{
				m_uiData.SetActive( false );
			}
			if (m_uiLock != null)
			{
				m_uiLock.SetActive( true );
				if (m_uiEmpty != null)
				{
					m_uiEmpty.SetActive( false );
				}
			}
			else
			if (m_uiEmpty != null)
			{
				m_uiEmpty.SetActive( true );
			}
		}
	}

	// 外観カーソルを設定する（アイテム選択後の表示用.
	/// <summary>
	/// Sets the cursor.
	/// </summary>
	/// <param name="selectEnable">選択状態</param>
	public void SetCursor( bool selectEnable )
	{
		if (m_CursorObj != null)
		{
			if (selectEnable)
			{
				m_CursorObj.SetActive( true );	// カーソル表示.
				m_uiBG.spriteName = "unit_team1_bg";	// 背景差し替え.
			}
			else
			{
				m_CursorObj.SetActive( false );
				m_uiBG.spriteName = "unit_team_bg";
			}
		}
	}
	
	/// <summary>
	/// カーソルの表示、非表示を取得
	/// </summary>
	/// <returns><c>true</c> 表示中<c>false</c>非表示中.</returns>
	public bool GetCursorEnable()
	{
		if (m_CursorObj != null)
		{
			// Uses activeSelf, the cursor's own flag, regardless of its parents. The owner uses
			// this to tell when the already-selected row is clicked again.
			return m_CursorObj.activeSelf;
		}
		return false;
	}

	/// <summary>
	/// Switchs the equip.
	/// </summary>
	/// <param name="isEnable">装備中表示.</param>
	public void SwitchEquip( bool isEnable )
	{
		if (m_EquipObject != null)
		{
			m_EquipObject.SetActive( isEnable );
		}
	
	}
	
	/// <summary>
	/// アイテムを選択しました
	/// </summary>
	public void OnClickItemSlot()
	{
		if (m_ClickItemSlot != null)
		{	// 選択アイテムを通知.
			// With no callback set, the cursor always turns on.
			if (!m_ClickItemSlot( m_No, this.gameObject ))
			{	// falseを受け取ったら表示中のカーソルの外観変更はしない.
				return;
			}
		}
		SetCursor(true);
	}
	
	public void OnClickDetail()
	{
		if (m_ItemDetailWindow == null)
		{
			// Found under the UI actor transform or created from the prefab there. It is then
			// cached and reactivated on later opens.
			GameObject windowObj = CommonUtil.SearchGroupChild( "Panel_detail_item", CommonSys.GetSystem().GetUIActorTransform() );
			if (windowObj == null)
			{	// プレファブからロード.
				windowObj = CommonUtil.InstantiatePrefub( "Prefabs/common/Panel_detail_item",
					"Panel_detail_item", CommonSys.GetSystem().GetUIActorTransform() );
			}
			
			m_ItemDetailWindow = windowObj.GetComponent<PainItemDetailWindow>();
		}
		else
		{
			m_ItemDetailWindow.gameObject.SetActive( true );
		}
		
		m_ItemDetailWindow.SetData( m_ItemData , PainSys.GetText( "Automaton", 130410 ), OnClickDetailOK );
		
		// 開く.
		m_ItemDetailWindow.Open();
	}
	
	/// <summary>
	/// Uses m_ItemData rather than the argument. Rebuilding the icon shows any favorite change made
	/// in the detail window.
	/// </summary>
	public bool OnClickDetailOK( painUnitData item )
	{
		if (m_Icon != null)
		{	// アイコン
			m_Icon.SetData( new painIconData(m_ItemData) );
		}
		
		if (m_ClickDetailOK != null)
		{
			m_ClickDetailOK( m_ItemData.favoriteEnable );
		}
		
		return true;
	}
	
	/// <summary>
	/// 詳細ウィンドウ内のお気に入りが押された
	/// </summary>
	/// <returns></returns>
	public bool OnClickDetailChange( int favoriteEnable )
	{
		if (m_ItemData != null)
		{
			// Writes the flag onto the shared painUnitData object and then rebuilds the icon.
			m_ItemData.favoriteEnable = favoriteEnable;
			if (m_Icon != null)
			{	// アイコン
				m_Icon.SetData( new painIconData(m_ItemData) );
			}
		}
		return true;
	}
	

	/// <summary>
	/// 非表示.
	/// </summary>
	public void Hide( bool isHidden )
	{
		gameObject.SetActive( !isHidden );
	}
	
	public void SwitchEmptyButton( bool flag )
	{
		if (m_EmptyButton != null)
		{
			// Set in Create only when the empty view has a UIImageButton. Otherwise this does
			// nothing.
			m_EmptyButton.isEnabled = flag;
		}
	}
	UIImageButton m_EmptyButton = null;
}
