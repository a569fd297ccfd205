/*
 * Shows a scrollable, sorted list of unit items so the player can pick one to equip. It also
 * previews how the pick changes the stats and cost totals shown by the customize window. Awake
 * loads the saved sort keys and calls Create, which caches the child widgets. The caller then
 * calls SetFunc and SetData: SetData sorts the array, has the list scroll build each row through
 * SetDataFunc, and copies the totals. A row click reaches OnClickItemSlot, which moves the
 * selection, updates the decide button and label, and rewrites the difference labels. The OK and
 * Cancel buttons hand off to the stored callbacks. The sort window's OK runs SetData again.
 */
using UnityEngine;

/// <summary>
/// アイテム一覧Window.
/// </summary>
public class PainItemSelectWindow : WindowBaseUI
{
	private PainMainAutomaton m_Base;	// 自身.
	
	// 一覧表示
	PainListScroll m_List = null;	// リスト.
	/// <summary>
	/// Must be set before SetData, because SwitchDecideLabel and OnClickItemSlot read it. Only
	/// Visual changes behaviour: it uses the alternate decide text and lets a row be deselected.
	/// </summary>
	public EWindowType WindowType
	{
		get{return m_WindowType;}
		set{m_WindowType = value;}
	}
	public enum EWindowType
	{
		Leader,
		Catalog,
		Visual,
	};
	private EWindowType m_WindowType = EWindowType.Catalog;
	GameObject m_objEmpty = null;	// リスト0表示.
	GameObject m_uiSort;	// ソートテキスト.
	UILabel m_EmptyText = null;	// 0件表示位.
	
	// 「OK」ボタン.
	GameObject m_ObjOK = null;	// OKボタン.
	GameObject m_ObjOKDisable = null;	// OKボタン無効表示.
	
	/// <summary>
	/// Filled in SetData by copying the customize window's total labels as they are. m_costMaxText
	/// is also parsed as an int in SetTextColor.
	/// </summary>
	UILabel m_hpTotalText = null;
	UILabel m_atkTotalText = null;
	UILabel m_defTotalText = null;
	UILabel m_matkTotalText = null;
	UILabel m_mdefTotalText = null;
	UILabel m_hitTotalText = null;
	UILabel m_avdTotalText = null;
	UILabel m_costMaxText = null;
	
	/// <summary>
	/// Each holds a signed difference as a plain integer string. SetTextColor parses these with
	/// int.Parse, so any other text throws a FormatException.
	/// </summary>
	UILabel m_hpText = null;
	UILabel m_atkText = null;
	UILabel m_defText = null;
	UILabel m_matkText = null;
	UILabel m_mdefText = null;
	UILabel m_hitText = null;
	UILabel m_avdText = null;
	UILabel m_costText = null;
	
	// アイテムデータ.
	private painUnitData[] m_ItemDataArray = null;
	
	// 装備アイテムID.
	private int m_InitItemID = -1;	// 初期アイテムID.
	
	// 選択アイテム（ユニットID）
	private int m_SelectFormationNo = -1;	// 選択されたそうびアイテム編成位置番号.
	/// <summary>
	/// Matched against item IDs to decide which row shows the cursor. It starts as the equipped ID
	/// and is set to 0 when the player deselects in OnClickItemSlot.
	/// </summary>
	private int m_SelectUnitID = -1;		// 選択されたそうびアイテムユニットID.
	
	// 選択搭乗員
	private int m_SelectNo = -1;	// 選択搭乗員
	
	// 選択されたスロットウインドウ.
	PainItemSlotWindow m_SelectWnd = null;

	// ソートウインドウ.
	PainSortWindow m_SortWindow = null;
	/// <summary>
	/// These defaults are replaced in Awake by the values PainSys returns.
	/// </summary>
	private PainSys.SORT_1 m_Sort1 = PainSys.SORT_1.ATTRIBUTE;
	private PainSys.SORT_2 m_Sort2 = PainSys.SORT_2.DOWN;
	
	// 返却コールバック.
	System.Func<int,bool> m_ClickOKFunc;	// OK選択時.
	System.Func<bool> m_ClickCancelFunc;	// キャンセルが.
	System.Func<painUnitData,bool> m_ClickSelectFunc;
	System.Func<int,bool> m_ClickDetailOK;
	
	UIImageButton m_DecideButton = null;
	UILabel m_DecideLabel = null;
	
	/// <summary>
	/// 起動時処理.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		// ソートタイプ初期化.
		m_Sort1 = PainSys.GetSortType1();
		m_Sort2 = PainSys.GetSortType2();
		
		// Create runs after the sort keys are loaded. It must run before SetData, which uses the
		// cached list and labels.
		Create();
	}
	
	/// <summary>
	/// Create this instance.
	/// </summary>
	public void Create()
	{
		m_Base = CommonSys.GetSystem() as PainMainAutomaton;
		
		// 「OK」.
		GameObject aobj = null;
		// Only the OK button lookups are null-checked. The list, empty text and every stat label
		// have GetComponent called on the result directly, so the prefab must contain all of them.
		aobj = CommonUtil.SearchGroupChild( "objButton_ok", transform );
		m_ObjOK = aobj as GameObject;
		if (m_ObjOK != null)
		{
			m_DecideButton = m_ObjOK.GetComponentInChildren<UIImageButton>();
			m_DecideLabel = m_ObjOK.GetComponentInChildren<UILabel>();
		}
		
		aobj = CommonUtil.SearchGroupChild( "objButton_ok_disable", transform );
		m_ObjOKDisable = aobj as GameObject;
		
		aobj = CommonUtil.SearchGroupChild( "objScrollList", transform );
		m_List = aobj.GetComponent<PainListScroll>() as PainListScroll;
		
		aobj = CommonUtil.SearchLinkObject( "ListEmpty", "linkListEmpty", transform );
		m_objEmpty = aobj as GameObject;
		aobj = CommonUtil.SearchGroupChild( "objLabel_empty", transform );
		m_EmptyText = aobj.GetComponent<UILabel>() as UILabel;
		
		m_uiSort = CommonUtil.SearchGroupChild( "objTexture_sort_type_text", transform );
		
		aobj = CommonUtil.SearchGroupChild( "Label_hptotal", transform );
		m_hpTotalText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_atktotal", transform );
		m_atkTotalText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_deftotal", transform );
		m_defTotalText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_matktotal", transform );
		m_matkTotalText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_mdeftotal", transform );
		m_mdefTotalText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_hittotal", transform );
		m_hitTotalText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_avdtotal", transform );
		m_avdTotalText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_costmax", transform );
		m_costMaxText = aobj.GetComponent<UILabel>() as UILabel;
		
		aobj = CommonUtil.SearchGroupChild( "Label_hpsub", transform );
		m_hpText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_atksub", transform);
		m_atkText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_defsub", transform );
		m_defText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_matksub", transform );
		m_matkText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_mdefsub", transform );
		m_mdefText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_hitsub", transform );
		m_hitText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_avdsub", transform );
		m_avdText = aobj.GetComponent<UILabel>() as UILabel;
		aobj = CommonUtil.SearchGroupChild( "Label_costtotal", transform );
		m_costText = aobj.GetComponent<UILabel>() as UILabel;
	}
	
	/// <summary>
	/// Only funcOK is required. A null cancel or OK callback makes the button close the window.
	/// Call this before SetData, because SetData hands m_ClickDetailOK to the rows.
	/// </summary>
	public void SetFunc(System.Func<int,bool> funcOK,System.Func<bool> funcCancel = null,System.Func<painUnitData,bool> funcSelect = null,System.Func<int,bool> funcDetailOK = null)
	{
		m_ClickOKFunc = funcOK;
		m_ClickCancelFunc = funcCancel;
		m_ClickSelectFunc = funcSelect;
		m_ClickDetailOK = funcDetailOK;
	}
	
	
	/// <summary>
	/// アイテム一覧データ設定.
	/// </summary>
	/// <param name="itemDatas">アイテムデータ</param>
	/// <param name="initItemId">装備中アイテムID</param>
	public void SetData(painUnitData[] itemDatas,int initItemId = -1)
	{
		// The array is kept by reference and sorted in place, so the caller's array ends up in the
		// new order. A null array throws at Length.
		m_ItemDataArray = itemDatas;
		int cnt = itemDatas.Length;
		
		m_InitItemID = initItemId;
		// Selection starts on the equipped item, so its row is built with the cursor on.
		m_SelectUnitID = initItemId;
		
		gameObject.SetActive( true );
		
		// ソートによる並び替え.
		painUnitData.SetSortType(m_Sort1,m_Sort2,PainSys.SORT_3.ALL);
		System.Array.Sort(m_ItemDataArray);
		
		// Cleared here and set again by SetDataFunc when it builds the row whose ID matches
		// m_SelectUnitID.
		m_SelectWnd = null;
		m_SelectNo = -1;
		
		// 表示Numをセットする。
		m_List.dataMaxNum = (int)cnt;
		// リストを生成する。
		m_List.SetData( SetDataFunc, false );
		
		// ソート対象の表示.
		switch (m_Sort1)
		{
		case PainSys.SORT_1.RARITY:
			{
				CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_rarity");
			}
			break;
		case PainSys.SORT_1.GET:
			{
				CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_get");
			}
			break;
		case PainSys.SORT_1.LEVEL:
			{
				CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_level");
			}
			break;
		case PainSys.SORT_1.TYPE:
			{
				CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_type");
			}
			break;
		case PainSys.SORT_1.COST:
			{
				CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_cost");
			}
			break;
		case PainSys.SORT_1.ATTRIBUTE:
			{
				CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_attribute");
			}
			break;
		default:
			break;
		}
		
		// This is the position of the equipped item in the sorted array, or -1. For example, with
		// the default initItemId of -1, no row matches unless some item has ID -1, so the decide
		// button is disabled.
		int Numid = SearchID2No(initItemId);
		
		Debug.Log("InitItemNo:" + Numid);
		
		if (m_DecideButton != null)
		{
			if (Numid >= 0)
			{
				m_DecideButton.isEnabled = true;
			}
			else
			{
				m_DecideButton.isEnabled = false;
			}
		}
		
		if (cnt > 0)
		{
			m_objEmpty.SetActive( false );
		}
		else
		{	// アイテムがない.
			m_objEmpty.SetActive( true );
			m_EmptyText.text = PainSys.GetText( "Automaton", 130310 );
		}
		
		// Passes whether the equipped item is present in the list. In a Visual window, a missing
		// equipped item selects the alternate text.
		SwitchDecideLabel(m_SelectUnitID,Numid >= 0 ? true:false);
		
		
		//HPの合計値
		GameObject namelabelobj = GameObject.Find("Panel_cstm");
		// The formation's visual parts picker has no customize window whose values it could show.
		if (namelabelobj == null) return;
		PainCustomWindow pccWindow = namelabelobj.GetComponent<PainCustomWindow>();
		painUnitData initUnit = null;
		// The equipped item's data is the baseline for every difference shown.
		if (SearchID2No(m_InitItemID) >= 0)
		{
			initUnit = m_ItemDataArray[SearchID2No(m_InitItemID)];
		}
		m_hpTotalText.text = pccWindow.m_uiLeaderTotalHp.text;
		m_atkTotalText.text = pccWindow.m_uiLeaderTotalAttack.text;
		m_defTotalText.text = pccWindow.m_uiLeaderTotalDefense.text;
		m_matkTotalText.text = pccWindow.m_uiLeaderTotalMagAttack.text;
		m_mdefTotalText.text = pccWindow.m_uiLeaderTotalMagDefense.text;
		m_hitTotalText.text = pccWindow.m_uiLeaderTotalHit.text;
		m_avdTotalText.text = pccWindow.m_uiLeaderTotalAvoid.text;
		m_costMaxText.text = pccWindow.m_uiMaxCost.text;
		
		Debug.Log("InitUnit:" + initUnit);
		if (initUnit != null)
		{
			// Shows the equipped item's stats negated. For example, an equipped hp of 120 is shown
			// as "-120".
			m_hpText.text = (initUnit.hp * -1).ToString();
			m_atkText.text = (initUnit.attack * -1).ToString();
			m_defText.text = (initUnit.defense * -1).ToString();
			m_matkText.text = (initUnit.magAttack * -1).ToString();
			m_mdefText.text = (initUnit.magDefense * -1).ToString();
			m_hitText.text = (initUnit.hit * -1).ToString();
			m_avdText.text = (initUnit.avoid * -1).ToString();
		}
		else
		{
			m_avdText.text = m_hitText.text = m_mdefText.text = m_matkText.text = m_defText.text = m_atkText.text = m_hpText.text = "0";
		}
		// The cost label starts at the customize window's current parts cost. SetTextColor
		// compares it with the maximum.
		m_costText.text = pccWindow.m_uiPartsCostNum.text;
		
		SetTextColor();
		
	}

	/// <summary>
	/// IDから編成位置を検索
	/// </summary>
	/// <returns>編成位置</returns>
	/// <param name="initUnitId">アイテムID</param>
	public int SearchID2No( int initUnitId )
	{
		// Linear scan that returns the first index whose ID matches, or -1 when there is no match
		// or the array is empty. m_ItemDataArray must already be set.
		int i;
		for( i=0; i<m_ItemDataArray.Length; i++)
		{
			if (m_ItemDataArray[i].ID == initUnitId)
			{	// 見つかった.
				return i;
			}
		}
		return -1;
	}
	
	//装備中、または装備なし、アイテムなしのウインドウの切り替え.
	private bool SetDataFunc( int no, GameObject obj )
	{
		// This is the row builder passed to m_List.SetData. It returns false for a missing array
		// or an out-of-range index.
		if (m_ItemDataArray == null)
		{
			return false;
		}
		int cnt = m_ItemDataArray.Length;
		
		if ((no < 0) || (no >= cnt))
		{
			return false;
		}
		
		painUnitData item = m_ItemDataArray[ no ];
		// An item can be equipped, selected or both. The equip marker and the cursor are driven
		// separately.
		bool is_equip = (item.ID == m_InitItemID);
		bool is_item_select = (item.ID == m_SelectUnitID);
		
		Debug.Log("ItemId:" + item.ID);
		Debug.Log("InitItemId" + m_SelectUnitID);
		
		PainItemSlotWindow itemSlotWindow = obj.GetComponent<PainItemSlotWindow>();
		if (itemSlotWindow != null)
		{
			if (cnt > no)
			{
				// The row gets this window's click handler and the caller's detail callback.
				itemSlotWindow.SetData( no, item, is_item_select, true, OnClickItemSlot, m_ClickDetailOK );
			}
			else
			{
				itemSlotWindow.SetData( no, null, is_item_select, false, OnClickItemSlot, m_ClickDetailOK );
			}
			itemSlotWindow.SwitchEquip( is_equip );
			
			// 選択されたスロットのデータを保持しておく.
			if (is_item_select)
			{
				// Remembers the selected row so the next click can clear its cursor and OK can
				// report its index.
				m_SelectWnd = itemSlotWindow;
				m_SelectNo = no;
			}
		}
		
		return true;
	}

	// 装備ユニット.
	/// <summary>
	/// 装備ユニットを取得します.
	/// </summary>
	/// <returns>装備ユニット</returns>
	public painUnitData[] GetUnitDataList()
	{
		return m_ItemDataArray;
	}
	
	/// <summary>
	/// アイテムを選択しました
	/// </summary>
	/// <returns><c>true</c>, if item slot was clicked, <c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	public bool OnClickItemSlot( int no, GameObject obj )
	{
		// The return value controls the slot's cursor: PainItemSlotWindow turns its cursor on only
		// when this returns true. Clicking the row that already shows the cursor sets is_set_item
		// to false, which means deselect.
		bool is_set_item = true;
		if (m_SelectWnd != null)
		{	// ひとつ前の装備外す.
			if ((m_SelectWnd == obj.GetComponent<PainItemSlotWindow>()) && m_SelectWnd.GetCursorEnable())
			{
				//自分を選択中　ユニットをはずす
				is_set_item = false;
			}
			// The previous row's cursor is always turned off before the new row takes over.
			m_SelectWnd.SetCursor( false );
		}
		// 新しいのを選択.
		PainItemSlotWindow itemSlotWindow = obj.GetComponent<PainItemSlotWindow>();
		m_SelectWnd = itemSlotWindow;
		m_SelectNo = no;
		// Indexes by the row number, so the array must not have been reordered since the rows were
		// built.
		painUnitData item = m_ItemDataArray[ no ];
		
		if (m_DecideButton != null)
		{
			m_DecideButton.isEnabled = true;
			if (m_WindowType == EWindowType.Visual)
			{
				// In a Visual window, deselecting when nothing is equipped leaves nothing to
				// confirm, so the button is disabled.
				if((is_set_item == false) && (m_InitItemID < 0))
				{
					m_DecideButton.isEnabled = false;
				}
			}
		}
		
		// 外す場合は0をだす
		if (is_set_item)
		{
			m_SelectUnitID = item.ID;
		}
		else
		{
			// 0 marks that nothing is selected.
			m_SelectUnitID = 0;
		}
		
		// 選択のコールバックを呼ぶ
		if (m_ClickSelectFunc != null)
		{
			// The select callback's return value is not used.
			m_ClickSelectFunc(item);
		}
		
		// Uses the clicked item's ID even when deselecting.
		SwitchDecideLabel(item.ID,is_set_item);
		
		//HPの合計値
		GameObject namelabelobj = GameObject.Find("Panel_cstm");
		// As in SetData: without the customize window there are no values to compare.
		if (namelabelobj == null) return is_set_item || m_WindowType != EWindowType.Visual;
		// The difference labels have three cases. Re-picking the equipped item shows zeros and
		// leaves cost as it was. Deselecting shows the equipped stats negated, with its cost. Any
		// other pick shows item minus equipped: an item with attack 50 against an equipped 30
		// gives "20", which becomes a green "+20". With nothing equipped, the item's raw stats are
		// shown.
		painUnitData initUnit = null;
		if (SearchID2No(m_InitItemID) >= 0)
		{
			initUnit = m_ItemDataArray[SearchID2No(m_InitItemID)];
		}
		PainCustomWindow pccWindow = namelabelobj.GetComponent<PainCustomWindow>();
		if (initUnit != null)
		{
			if (m_InitItemID == item.ID)
			{//選択済みパーツを選択した場合　計算しない
				m_avdText.text = m_hitText.text = m_mdefText.text = m_matkText.text = m_defText.text = m_atkText.text = m_hpText.text = "0";
			}
			else if(m_InitItemID == item.ID || !is_set_item)
			{
				m_hpText.text = (initUnit.hp * -1).ToString();
				m_atkText.text = (initUnit.attack * -1).ToString();
				m_defText.text = (initUnit.defense * -1).ToString();
				m_matkText.text = (initUnit.magAttack * -1).ToString();
				m_mdefText.text = (initUnit.magDefense * -1).ToString();
				m_hitText.text = (initUnit.hit * -1).ToString();
				m_avdText.text = (initUnit.avoid * -1).ToString();
				m_costText.text = initUnit.partsCost.ToString();
			}
			else
			{
				m_hpText.text = (item.hp - initUnit.hp).ToString();
				m_atkText.text = (item.attack - initUnit.attack).ToString();
				m_defText.text = (item.defense - initUnit.defense).ToString();
				m_matkText.text = (item.magAttack - initUnit.magAttack).ToString();
				m_mdefText.text = (item.magDefense - initUnit.magDefense).ToString();
				m_hitText.text = (item.hit - initUnit.hit).ToString();
				m_avdText.text = (item.avoid - initUnit.avoid).ToString();
				m_costText.text = item.partsCost.ToString();
			}
		}
		else
		{
			m_hpText.text = item.hp.ToString();
			m_atkText.text = item.attack.ToString();
			m_defText.text = item.defense.ToString();
			m_matkText.text = item.magAttack.ToString();
			m_mdefText.text = item.magDefense.ToString();
			m_hitText.text = item.hit.ToString();
			m_avdText.text = item.avoid.ToString();
			m_costText.text = item.partsCost.ToString();
		}
		
		// A Visual deselect overrides the values above. It returns false so the clicked slot keeps
		// its cursor off, even though it is stored as m_SelectWnd.
		if (m_WindowType == EWindowType.Visual && !is_set_item)
		{
			if (initUnit != null)
			{
				m_hpText.text = (initUnit.hp * -1).ToString();
				m_atkText.text = (initUnit.attack * -1).ToString();
				m_defText.text = (initUnit.defense * -1).ToString();
				m_matkText.text = (initUnit.magAttack * -1).ToString();
				m_mdefText.text = (initUnit.magDefense * -1).ToString();
				m_hitText.text = (initUnit.hit * -1).ToString();
				m_avdText.text = (initUnit.avoid * -1).ToString();
				m_costText.text = initUnit.partsCost.ToString();
			}
			else
			{
				m_avdText.text = m_hitText.text = m_mdefText.text = m_matkText.text = m_defText.text = m_atkText.text = m_hpText.text = "0";
				m_costText.text = pccWindow.m_uiPartsCostNum.text;
			}
			SetTextColor();
			return false;
		}
		
		SetTextColor();
		return true;
	}
	
	/// <summary>
	/// Sets the color of the text.
	/// </summary>
	private void SetTextColor()
	{
		// This must run after the labels are rewritten, because SetTextColorOne adds the "+"
		// prefix to the text itself.
		SetTextColorOne(m_hpText);
		SetTextColorOne(m_atkText);
		SetTextColorOne(m_defText);
		SetTextColorOne(m_matkText);
		SetTextColorOne(m_mdefText);
		SetTextColorOne(m_hitText);
		SetTextColorOne(m_avdText);
		// Cost turns red only when it is strictly above the maximum. For example, 12 against 10 is
		// red, and 10 against 10 stays white.
		if (int.Parse(m_costText.text) > int.Parse(m_costMaxText.text))
		{
			m_costText.color = Color.red;
		}
		else
		{
			m_costText.color = Color.white;
		}
	}
	
	/// <summary>
	/// Positive values turn green and gain a "+", negative values turn red (their "-" is already
	/// there), and zero stays white.
	/// </summary>
	private void SetTextColorOne(UILabel label)
	{
		if (0 < int.Parse(label.text))
		{
			label.color = Color.green;
			label.text = "+" + label.text;
		}
		else if (0 > int.Parse(label.text))
		{
			label.color = Color.red;
		}
		else
		{
			label.color = Color.white;
		}
	}
	

	/// <summary>
	/// 装備キャンセルボタン選択.
	/// </summary>
	public void OnClickCancel()
	{
		if (m_ClickCancelFunc != null)
		{
			m_ClickCancelFunc();
		}
		else
		{
			Close(false);
		}
		
		// The selection is cleared after the callback or the close.
		m_SelectWnd = null;
		m_SelectNo = -1;
	}

	/// <summary>
	/// 装備変更ボタン選択.
	/// </summary>
	public void OnClickOK()
	{
		// With a selected row, the callback gets its sorted-array index. When no row was ever
		// selected, it gets 0.
		if (m_ClickOKFunc != null)
		{
			if (m_SelectWnd != null)
			{
				if (m_SelectNo >= 0)
				{
					m_ClickOKFunc( m_SelectNo );
				}
			}
			else
			{
				m_ClickOKFunc( 0 );
			}
		}
		else
		{
			Close(false);
		}
	}
	

	/// <summary>
	/// ソートボタン選択.
	/// </summary>
	public void OnClickSort()
	{
		// The sort window is found under the UI actor transform, or created from the prefab under
		// this window's parent. After that it is cached and only reactivated.
		if (m_SortWindow == null)
		{
			GameObject windowObj = CommonUtil.SearchGroupChild( "Panel_sort_type", CommonSys.GetSystem().GetUIActorTransform() );
			if (windowObj == null)
			{	// プレファブからロード.
				windowObj = CommonUtil.InstantiatePrefub( "Prefabs/common/Panel_sort_type",
					"Panel_sort_type", transform.parent );
			}
			
			m_SortWindow = windowObj.GetComponent<PainSortWindow>();
		}
		else
		{
			m_SortWindow.gameObject.SetActive( true );
		}
		m_SortWindow.SetData( m_Sort1, m_Sort2,OnClickSortOK );
		
		// 開く.
		m_SortWindow.Open();
	}

	/// <summary>
	/// ソートウインドウで「OK」が選択された場合.
	/// </summary>
	public bool OnClickSortOK(PainSys.SORT_1 sort1, PainSys.SORT_2 sort2)
	{
		// Stores the new keys and rebuilds with the same array and equipped ID. This re-sorts the
		// list and resets the selection to the equipped item.
		m_Sort1 = sort1;
		m_Sort2 = sort2;
		SetData(m_ItemDataArray,m_InitItemID);
		return true;
	}
	
	/// <summary>
	/// 決定ボタンの文言切り替え
	/// </summary>
	private void SwitchDecideLabel(int unitId,bool cursorEnable)
	{
		// Leader and Catalog always use the default text. Visual switches to the alternate text
		// when unitId is the equipped item or the cursor is off. For example, with item 5
		// equipped, clicking item 5 shows the alternate text.
		string decideText = PainSys.GetText( "Automaton", 131260 );
		switch (m_WindowType)
		{
		case EWindowType.Leader:
			if (m_DecideLabel != null)
			{
				m_DecideLabel.text = decideText;
			}
			break;
		case EWindowType.Catalog:
			if (m_DecideLabel != null)
			{
				m_DecideLabel.text = decideText;
			}
			break;
		case EWindowType.Visual:
			if (m_InitItemID == unitId || !cursorEnable)
			{
				decideText = PainSys.GetText( "Automaton", 131270 );
			}
			
			if (m_DecideLabel != null)
			{
				m_DecideLabel.text = decideText;
			}
			break;
		default:
			break;
		}
		
	}
}
