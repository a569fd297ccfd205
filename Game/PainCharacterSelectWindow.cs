/*
 * Runs a scroll list for choosing one unit, measured against the unit that was equipped when the
 * list opened. SetData sorts the given array in place with the current sort keys and builds rows
 * through SetDataFunc. It then sets the decide button and sort texture and fills the status rows
 * from whichever of Panel_frm or Panel_cstm exists. OnClickSubSlot moves the cursor, and a second
 * click on the cursor row toggles it off. It then recomputes each stat change against the equipped
 * unit, and SetTextColor colors the results. OK, cancel and select go to callbacks registered by
 * SetFunc. The sort window feeds new keys back into SetData.
 */
using UnityEngine;
using System;

public class PainCharacterSelectWindow : WindowBaseUI
{
	/// <summary>
	/// Sub enables the remove behaviour in OnClickSubSlot and SwitchDecideLabel. Catalog keeps the
	/// default decide text and never sets m_RemoveEnable.
	/// </summary>
	public enum EWindowType
	{
		Sub,
		Catalog,
	}
	
	public GameObject PrefabStock;
	private EWindowType m_WindowType;
	private PainListScroll m_List;
	private GameObject m_objEmpty;
	private GameObject m_uiSort;			///ソートボタン
	private UILabel m_EmptyText;
	private GameObject m_ObjOK;
	private GameObject m_ObjOKDisable;
	private UILabel m_hpTotalText;
	private UILabel m_atkTotalText;
	private UILabel m_defTotalText;
	private UILabel m_matkTotalText;
	private UILabel m_mdefTotalText;
	private UILabel m_hitTotalText;
	private UILabel m_avdTotalText;
	private UILabel m_costMaxText;
	private UILabel m_hpText;
	private UILabel m_atkText;
	private UILabel m_defText;
	private UILabel m_matkText;
	private UILabel m_mdefText;
	private UILabel m_hitText;
	private UILabel m_avdText;
	private UILabel m_costText;
	private UIImageButton m_DecideButton;
	/// <summary>
	/// Holds the caller's array, which SetData sorts in place. Indices such as m_SelectNo refer to
	/// this sorted order.
	/// </summary>
	private painUnitData[] m_UnitDataArray;
	/// <summary>
	/// Index of the cursor row in m_UnitDataArray, or -1 when there is none.
	/// </summary>
	private int m_SelectNo;
	private PainSys.SORT_1 m_Sort1 = PainSys.SORT_1.ATTRIBUTE;
	private PainSys.SORT_2 m_Sort2 = PainSys.SORT_2.DOWN;
	/// <summary>
	/// ID of the unit equipped when SetData ran. Stat changes are measured against it, and -1 means
	/// none.
	/// </summary>
	private int m_InitUnitID = -1;
	private PainSubSlotWindow m_SelectWnd;
	private PainSortWindow m_SortWindow;
	/// <summary>
	/// Called with the row index, unit ID and m_RemoveEnable when OK is pressed.
	/// </summary>
	private Func<int, int, bool, bool> m_ClickOKFunc;
	private Func<bool> m_ClickCancelFunc;
	private Func<painUnitData, bool> m_ClickSelectFunc;
	private Func<int, bool> m_ClickDetailOK;
	/// <summary>
	/// ID of the unit holding the cursor. It becomes 0 after the cursor is toggled off in
	/// OnClickSubSlot.
	/// </summary>
	private int m_SelectUnitID;
	private bool m_ScrollEnable;
	private UILabel m_DecideLabel;
	/// <summary>
	/// Only SwitchDecideLabel sets this, and its value is passed to the OK callback.
	/// </summary>
	private bool m_RemoveEnable;
	
	public EWindowType WindowType{
		get{ return m_WindowType; }
		set{ m_WindowType = value; }
	}
	
	public override void Awake()
	{
		base.Awake();
		
		// The saved sort keys are loaded before any SetData, so the first listing already uses
		// them.
		m_Sort1 = PainSys.GetSortType1();
		m_Sort2 = PainSys.GetSortType2();
		
		Create();
	}
	
	public void Create()
	{
		// 決定ボタン文字あるやつ
		GameObject groupObj = CommonUtil.SearchGroupChild("objButton_ok", transform, 0);
		if( groupObj != null )
		{
			m_DecideButton = groupObj.GetComponentInChildren<UIImageButton>();
			m_DecideLabel = groupObj.GetComponentInChildren<UILabel>();
		}
		// 決定ボタン文字ないやつ
		m_ObjOKDisable = CommonUtil.SearchGroupChild("objButton_ok_disable", transform, 0);
		if( m_ObjOKDisable != null )
		{
		
		}
		groupObj = CommonUtil.SearchGroupChild("objScrollList", transform, 0);
		m_List = groupObj.GetComponent<PainListScroll>();

		m_objEmpty = CommonUtil.SearchLinkObject("ListEmpty", "linkListEmpty", transform);
		
		groupObj = CommonUtil.SearchGroupChild("objLabel_empty", transform, 0);
		m_EmptyText = groupObj.GetComponent<UILabel>();
		
		//ソートボタン
		m_uiSort = CommonUtil.SearchGroupChild("objTexture_sort_type_text",transform,0);

		// Each label is looked up by child name under this window. Total labels show team or unit
		// figures, and sub labels show the change a selection would make.
		groupObj = CommonUtil.SearchGroupChild("Label_hptotal", transform, 0);
		m_hpTotalText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_atktotal", transform, 0);
		m_atkTotalText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_deftotal", transform, 0);
		m_defTotalText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_matktotal", transform, 0);
		m_matkTotalText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_mdeftotal", transform, 0);
		m_mdefTotalText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_hittotal", transform, 0);
		m_hitTotalText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_avdtotal", transform, 0);
		m_avdTotalText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_costmax", transform, 0);
		m_costMaxText = groupObj.GetComponent<UILabel>();

		groupObj = CommonUtil.SearchGroupChild("Label_hpsub", transform, 0);
		m_hpText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_atksub", transform, 0);
		m_atkText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_defsub", transform, 0);
		m_defText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_matksub", transform, 0);
		m_matkText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_mdefsub", transform, 0);
		m_mdefText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_hitsub", transform, 0);
		m_hitText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_avdsub", transform, 0);
		m_avdText = groupObj.GetComponent<UILabel>();
		groupObj = CommonUtil.SearchGroupChild("Label_costtotal", transform, 0);
		m_costText = groupObj.GetComponent<UILabel>();
	}
		
	/// <summary>
	/// Any callback may be null. OK and Cancel then fall back to Close(false), and a selection just
	/// skips the notification.
	/// </summary>
	public void SetFunc( Func<int,int,bool, bool> funcOK, Func<bool> funcCancel, Func<painUnitData, bool> funcSelect , Func<int, bool> funcDetailOK = null)
	{		
		m_ClickOKFunc = funcOK;
		m_ClickCancelFunc = funcCancel;
		m_ClickSelectFunc = funcSelect;
		m_ClickDetailOK = funcDetailOK;
	}

	public void SetData( painUnitData[] unitDatas , int initUnitId , bool scrollEnable)
	{
		Debug.Log("InitUnitId: " + initUnitId);
		
		m_UnitDataArray = unitDatas;
		
		m_ScrollEnable = scrollEnable;

		gameObject.SetActive(true);	
		m_InitUnitID = initUnitId;
		m_SelectUnitID = initUnitId;
		// The sort type is set just before Array.Sort, which reorders unitDatas in place, so the
		// caller's array is reordered too.
		painUnitData.SetSortType(m_Sort1,m_Sort2,PainSys.SORT_3.ALL);
		Array.Sort(m_UnitDataArray);
		int num = unitDatas.Length;
		
		// The selection is cleared here because SetDataFunc sets it again when it builds the row
		// whose ID equals m_SelectUnitID.
		m_SelectWnd = null;
		m_SelectNo = -1;
		
		m_List.dataMaxNum = num;
		m_List.createListNum = num;
		m_List.SetData(SetDataFunc , false);
		
		int selectNo = SearchID2No(initUnitId);
		
		if( m_DecideButton != null ) 
		{
			// The decide button starts enabled only when the initial ID is in the list. For
			// example, an initUnitId of -1 with no unit of that ID gives -1 and disables it.
			if( selectNo >= 0 )
			{
				m_DecideButton.isEnabled = true;
			}
			else
			{
				m_DecideButton.isEnabled = false;
			}
		}
		
		if( num > 0 )
		{
			m_objEmpty.SetActive(false);
		} 
		else 
		{
			m_objEmpty.SetActive(true);
			m_EmptyText.text = PainSys.GetText("Automaton", 131210);
		}

		
		//ソートボタンのテキスト変更
		switch(m_Sort1)
		{
		case PainSys.SORT_1.RARITY:
			CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_rarity");
			break;
		case PainSys.SORT_1.GET:
			CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_get");
			break;
		case PainSys.SORT_1.LEVEL:
			CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_level");
			break;
		case PainSys.SORT_1.TYPE:
			CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_type");
			break;
		case PainSys.SORT_1.COST:
			CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_cost");
			break;
		case PainSys.SORT_1.ATTRIBUTE:
			CommonSys.GetSystem().ChangeTexture(m_uiSort,"Textures/common/sort_type_text/tx_sort_type_attribute");
			break;
		}

		SwitchDecideLabel(m_InitUnitID, (selectNo >= 0) ? true : false);
		
		// Which status panel gets filled depends on which window exists in the scene. Panel_frm
		// supplies team totals, and otherwise Panel_cstm is assumed to be present.
		GameObject work_Wnd = GameObject.Find("Panel_frm");
		
		if (work_Wnd != null)
		{
			PainFormationWindow pfw = work_Wnd.GetComponent<PainFormationWindow>();
			TeamStatusSet(pfw);
		}
		else
		{
			work_Wnd = GameObject.Find("Panel_cstm");
			PainCustomWindow pfw = work_Wnd.GetComponent<PainCustomWindow>();
			UnitStatusSet(pfw);
		}

		//強制スクロール無効時、ビューパネル無効化処理
		//相性ウィンドウでの問題解決対策
		if(scrollEnable == false)
		{
			// With scrolling off, the draggable panel is disabled, and nothing here enables it
			// again when a later call passes true.
			var panelObj = m_List.GetComponent<UIDraggablePanel>();
			if(panelObj != null)
			{
				panelObj.enabled = false;
			}
		}

	}

	/// <summary>
	/// A linear search that returns the first index in the current sorted order with a matching ID,
	/// or -1. Indices change after each re-sort.
	/// </summary>
	public int SearchID2No(int initUnitId)
	{
		for (int i = 0; i < m_UnitDataArray.Length; i++)
		{
			if (m_UnitDataArray[i].ID == initUnitId)
				return i;
		}

		return -1;
	}
	
	private void TeamStatusSet(PainFormationWindow pfw)
	{
		GameObject work_pfw = CommonUtil.SearchGroupChild("status_txtsub",transform,0);
		work_pfw.SetActive(true);
		// Totals are copied as text from the formation window rather than recomputed.
		m_hpTotalText.text = pfw.m_uiLeaderTotalHp.text;
		m_atkTotalText.text = pfw.m_uiLeaderTotalAttack.text;
		m_defTotalText.text = pfw.m_uiLeaderTotalDefense.text;
		m_matkTotalText.text = pfw.m_uiLeaderTotalMagAttack.text;
		m_mdefTotalText.text = pfw.m_uiLeaderTotalMagDefense.text;
		m_hitTotalText.text = pfw.m_uiLeaderTotalHit.text;
		m_avdTotalText.text = pfw.m_uiLeaderTotalAvoid.text;
		m_costMaxText.text = pfw.m_uiMaxCost.text;
		
		painUnitData work_data = null;
		if(SearchID2No(m_InitUnitID) >= 0)
		{
			work_data = m_UnitDataArray[SearchID2No(m_InitUnitID)];
		}
		
		// For the leader chooser the sub values stay zero. Otherwise they show the loss from
		// removing the equipped unit, e.g. hp 120 gives -120, which SetTextColor turns red.
		if(gameObject.name == "Panel_choice_left_leader")
		{
			m_hpText.text = "0";
			m_avdText.text = "0";
			m_hitText.text = "0";
			m_mdefText.text = "0";
			m_matkText.text = "0";
			m_defText.text = "0";
			m_atkText.text = "0";
		}
		else if(work_data != null)
		{
			m_hpText.text = (work_data.hp * -1).ToString();
			m_atkText.text = (work_data.attack * -1).ToString();
			m_defText.text = (work_data.defense * -1).ToString();
			m_matkText.text = (work_data.magAttack * -1).ToString();
			m_mdefText.text = (work_data.magDefense * -1).ToString();
			m_hitText.text = (work_data.hit * -1).ToString();
			m_avdText.text = (work_data.avoid * -1).ToString();
		}
		else
		{
			m_hpText.text = "0";
			m_avdText.text = "0";
			m_hitText.text = "0";
			m_mdefText.text = "0";
			m_matkText.text = "0";
			m_defText.text = "0";
			m_atkText.text = "0";
		}
		
		// Cost starts as the formation's current total, and SetTextColor compares it with the max
		// cost copied above.
		m_costText.text = pfw.m_uiTotalCost.text;
		SetTextColor();
	}
	
	private void UnitStatusSet(PainCustomWindow pcw)
	{
		GameObject work_pfw = CommonUtil.SearchGroupChild("status_txtsub",transform,0);
		// The custom window has no sub-value row, so it is hidden and only the leader totals and
		// leader cost are copied.
		work_pfw.SetActive(false);
		
		painUnitData work_data = null;
		if(SearchID2No(m_InitUnitID) >= 0)
		{
			work_data = m_UnitDataArray[SearchID2No(m_InitUnitID)];
		}
		
		m_hpTotalText.text = pcw.m_uiLeaderTotalHp.text;
		m_atkTotalText.text = pcw.m_uiLeaderTotalAttack.text;
		m_defTotalText.text = pcw.m_uiLeaderTotalDefense.text;
		m_matkTotalText.text = pcw.m_uiLeaderTotalMagAttack.text;
		m_mdefTotalText.text = pcw.m_uiLeaderTotalMagDefense.text;
		m_hitTotalText.text = pcw.m_uiLeaderTotalHit.text;
		m_avdTotalText.text = pcw.m_uiLeaderTotalAvoid.text;
		
		m_costText.text = pcw.m_uiLeaderCost.text;
	}
		
	/// <summary>
	/// Row callback for the list. It rejects indexes outside the array, marks the equipped unit and
	/// the cursor unit, and remembers the cursor row so a later click can clear its cursor.
	/// </summary>
	private bool SetDataFunc(int no, GameObject obj)
	{
		if(m_UnitDataArray == null) return false;
		int num = m_UnitDataArray.Length;
		if (no < 0 || no >= num) return false;
		
		painUnitData data = m_UnitDataArray[no];
		
		bool equiped = ( data.ID == m_InitUnitID );
		bool selected = ( data.ID == m_SelectUnitID );
		PainSubSlotWindow subSlot = obj.GetComponent<PainSubSlotWindow>();
		if( subSlot != null )
		{
			//サブスロットウィンド情報のセット
			subSlot.SetData(no, data, selected ,true,OnClickSubSlot,m_ClickDetailOK);
			subSlot.SwitchEquip(equiped);
			
			if( selected )
			{
				m_SelectWnd = subSlot;
				m_SelectNo = no;
			}
		}
				
		return true;
	}
	
	public painUnitData[] GetUnitDataList()
	{
		return m_UnitDataArray;
	}
	
	public painUnitData GetSelectUnitData( int index )
	{
		return m_UnitDataArray[index];
	}
	
	public bool OnClickSubSlot( int no, GameObject obj )
	{
		// Only the upper bound is checked, since the index comes from a row built by SetDataFunc.
		if ( m_UnitDataArray.Length <= no) return false;
		
		bool cursor_enabel = true;
		
		if( m_SelectWnd != null )
		{
			// Clicking the row that already shows the cursor turns the selection off instead of
			// selecting it again.
			if ( m_SelectWnd == obj.GetComponent<PainSubSlotWindow>() && m_SelectWnd.GetCursorEnable())
			{
				cursor_enabel = false;
			}

			m_SelectWnd.SetCursor(false);
		}
		
		PainSubSlotWindow subSlot = obj.GetComponent<PainSubSlotWindow>();
		m_SelectWnd = subSlot;
		m_SelectNo = no;
		
		painUnitData data = m_UnitDataArray[no];
		
		if( m_DecideButton != null ) 
		{
			m_DecideButton.isEnabled = true;
			
			// In a Sub window, when the cursor is toggled off and m_InitUnitID is 0 or below, OK
			// is disabled.
			if ( m_WindowType == EWindowType.Sub && cursor_enabel == false && m_InitUnitID <= 0 )
			{
				m_DecideButton.isEnabled = false;
			}
		}
		
		if (cursor_enabel == true) {
			m_SelectUnitID = data.ID;
		} else {
			m_SelectUnitID = 0;
		}
		

		if (m_ClickSelectFunc != null) {
			m_ClickSelectFunc(data);
		}

		SwitchDecideLabel(data.ID, (cursor_enabel) ? true : false);
		
		// Sub rows are written only when the formation window exists. With the custom window, the
		// total labels show the clicked unit's raw stats instead.
		GameObject work_Wnd = GameObject.Find("Panel_frm");
		painUnitData data_inInitID = null;
		
		if(SearchID2No(m_InitUnitID) >= 0)
		{
			data_inInitID = m_UnitDataArray[SearchID2No(m_InitUnitID)];
		}
		
		if (work_Wnd != null)
		{
			PainFormationWindow pfw = work_Wnd.GetComponent<PainFormationWindow>();
			
			if (data_inInitID != null)
			{
				//変更なし
				if (m_InitUnitID == data.ID && gameObject.name == "Panel_choice_left_leader")
				{
					m_hpText.text = "0";
					m_avdText.text = "0";
					m_hitText.text = "0";
					m_mdefText.text = "0";
					m_matkText.text = "0";
					m_defText.text = "0";
					m_atkText.text = "0";
					m_costText.text = pfw.m_uiTotalCost.text;
				}
				//装備のみ
				else if(m_InitUnitID == data.ID || (! cursor_enabel && gameObject.name != "Panel_choice_left_leader"))
				{
					m_hpText.text = (data_inInitID.hp * -1).ToString();
					m_atkText.text = (data_inInitID.attack * -1).ToString();
					m_defText.text = (data_inInitID.defense * -1).ToString();
					m_matkText.text = (data_inInitID.magAttack * -1).ToString();
					m_mdefText.text = (data_inInitID.magDefense * -1).ToString();
					m_hitText.text = (data_inInitID.hit * -1).ToString();
					m_avdText.text = (data_inInitID.avoid * -1).ToString();
					
					m_costText.text = (int.Parse(pfw.m_uiTotalCost.text) - data_inInitID.cost).ToString();
				}
				else
				{
					//装備キャラが違う場合のステータス差異表示
					m_hpText.text = (data.hp - data_inInitID.hp).ToString();
					m_atkText.text = (data.attack - data_inInitID.attack).ToString();
					m_defText.text = (data.defense - data_inInitID.defense).ToString();
					m_matkText.text = (data.magAttack - data_inInitID.magAttack).ToString();
					m_mdefText.text = (data.magDefense - data_inInitID.magDefense).ToString();
					m_hitText.text = (data.hit - data_inInitID.hit).ToString();
					m_avdText.text = (data.avoid - data_inInitID.avoid).ToString();
					
					// The rows above hold clicked minus equipped, e.g. hp 130 against 100 gives
					// 30, shown as +30 in green. Cost is the total after the swap: with total 20,
					// equipped cost 5 and clicked cost 8, it is 20 + 3 = 23.
					m_costText.text = (int.Parse(pfw.m_uiTotalCost.text) + (data.cost - data_inInitID.cost)).ToString();
				}
			}
			else
			{
				// With nothing equipped, the clicked unit's stats are pure gains and its cost is
				// added to the total.
				m_hpText.text = data.hp.ToString();
				m_atkText.text = data.attack.ToString();
				m_defText.text = data.defense.ToString();
				m_matkText.text = data.magAttack.ToString();
				m_mdefText.text = data.magDefense.ToString();
				m_hitText.text = data.hit.ToString();
				m_avdText.text = data.avoid.ToString();
				
				m_costText.text = (int.Parse(pfw.m_uiTotalCost.text) + data.cost).ToString(); 
			}
			
			// Toggling off in a Sub window overwrites the rows written above, and the method
			// returns false after coloring.
			if (m_WindowType == EWindowType.Sub && cursor_enabel == false)
			{
				//装備OFFの状態
				if (data_inInitID != null && gameObject.name != "Panel_choice_left_leader")
				{
					m_hpText.text = (data_inInitID.hp * -1).ToString();
					m_atkText.text = (data_inInitID.attack * -1).ToString();
					m_defText.text = (data_inInitID.defense * -1).ToString();
					m_matkText.text = (data_inInitID.magAttack * -1).ToString();
					m_mdefText.text = (data_inInitID.magDefense * -1).ToString();
					m_hitText.text = (data_inInitID.hit * -1).ToString();
					m_avdText.text = (data_inInitID.avoid * -1).ToString();
					
					m_costText.text = (int.Parse(pfw.m_uiTotalCost.text) - data_inInitID.cost).ToString();
				}else{
					m_hpText.text = "0";
					m_avdText.text = "0";
					m_hitText.text = "0";
					m_mdefText.text = "0";
					m_matkText.text = "0";
					m_defText.text = "0";
					m_atkText.text = "0";
					m_costText.text = pfw.m_uiTotalCost.text;
				}
				
				SetTextColor();
				return false;
				
			}
			SetTextColor();
		}
		else
		{
			// These total labels are overwritten with the clicked unit's values and are not
			// colored.
			m_hpTotalText.text = data.hp.ToString();
			m_atkTotalText.text = data.attack.ToString();
			m_defTotalText.text = data.defense.ToString();
			m_matkTotalText.text = data.magAttack.ToString();
			m_mdefTotalText.text = data.magDefense.ToString();
			m_hitTotalText.text = data.hit.ToString();
			m_avdTotalText.text = data.avoid.ToString();
			m_costText.text = data.cost.ToString();
		}
			
		return true;
	}
	
	//ステータスの色変更メソッド
	private void SetTextColor()
	{	
		SetTextColorOne(m_hpText);
		SetTextColorOne(m_atkText);
		SetTextColorOne(m_defText);
		SetTextColorOne(m_matkText);
		SetTextColorOne(m_mdefText);
		SetTextColorOne(m_hitText);
		SetTextColorOne(m_avdText);
		
		//コストだけ色が逆です、超過したら赤
		if( int.Parse(m_costText.text) > int.Parse(m_costMaxText.text) )
		{
			// Cost uses the reverse rule: above the max, e.g. 23 against 22, it turns red, and
			// equal or below stays white.
			m_costText.color = Color.red;
		}
		else
		{
			m_costText.color = Color.white;
		}
	}
	
	private void SetTextColorOne(UILabel label)
	{
		//色変更と記号の追加
		if( 0 < int.Parse(label.text) )//ゼロより大きい
		{
			// Positive changes turn green and get a leading plus. Negative ones already carry a
			// minus from ToString and turn red, and zero stays white. The text is parsed, so it
			// must be an integer.
			label.color = Color.green;
			label.text = "+" + label.text;
		}
		else if( 0 > int.Parse(label.text) )//ゼロより小さい
		{
			label.color = Color.red;
		}
		else//それ以外
		{
			label.color = Color.white;
		}
	}

	public void OnClickCancel()
	{
		// The selection is cleared on either path, so a later OK sees no row.
		if (m_ClickCancelFunc != null) {
			m_ClickCancelFunc();
		}else{
			Close(false);			
		}
		
		m_SelectWnd = null;
		m_SelectNo = -1;
	}
		
	public void OnClickOK()
	{	
		Debug.Log("OnClickOk.UnitNo:" + m_SelectNo);
		Debug.Log("OnClickOk.InitUnitNo:" + m_InitUnitID);
		
		if (m_ClickOKFunc != null) {
			// A selected row is reported together with the remove flag set by SwitchDecideLabel.
			if (m_SelectWnd != null)
			{
				int no = m_SelectNo;
				
				if( no >= 0 ) {

					painUnitData data = m_UnitDataArray[no];
					m_ClickOKFunc(no, data.ID, m_RemoveEnable);
				}
			}
			
			// When no row is selected but the initial unit ID is above -1, the equipped unit is
			// reported with remove set to true.
			if (m_SelectNo < 0 && m_InitUnitID > -1)
				m_ClickOKFunc(SearchID2No(m_InitUnitID), m_InitUnitID, true);

		} else {
			Close(false);			
		}
	}
	
	public void OnClickSort()
	{	
		if( m_SortWindow == null )
		{
			// An existing Panel_sort_type under the UI actor is reused before a new one is
			// instantiated.
			GameObject obj = CommonUtil.SearchGroupChild("Panel_sort_type", CommonSys.GetSystem().GetUIActorTransform() , 0);
			if(obj == null)
			{
				obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_sort_type", "Panel_sort_type", transform.parent);
			}
			m_SortWindow = obj.GetComponent<PainSortWindow>();	
		}
		else
		{
			m_SortWindow.gameObject.SetActive(true);
		}
		
		// OnClickSortOK is passed in as the callback for the chosen keys.
		m_SortWindow.SetData(m_Sort1 , m_Sort2 , OnClickSortOK);
		m_SortWindow.Open();
	}
	
	public bool OnClickSortOK(PainSys.SORT_1 sort1 , PainSys.SORT_2 sort2)
	{	
		m_Sort1 = sort1;
		m_Sort2 = sort2;
		
		// Running SetData again re-sorts the same array and rebuilds the list. The cursor returns
		// to the initial unit because SetData resets m_SelectUnitID, and the new keys are kept
		// only in this window's fields.
		SetData(m_UnitDataArray, m_InitUnitID,m_ScrollEnable);
		return true;
	}

	void SwitchDecideLabel(int unitId, bool cursorEnable)
	{
		// m_RemoveEnable is reset on every call, so only the Sub branch can set it. Text 131260 is
		// the default, and 131270 replaces it when the equipped unit is chosen or the cursor is
		// toggled off.
		m_RemoveEnable = false;
		string text = PainSys.GetText("Automaton", 131260);

		if (m_WindowType == EWindowType.Sub)
		{
			if (m_InitUnitID == unitId || cursorEnable == false)
			{
				text = PainSys.GetText("Automaton", 131270);
				m_RemoveEnable = true;
			}

			if (m_DecideLabel != null) m_DecideLabel.text = text;
		}
		else if (m_WindowType == EWindowType.Catalog) 
		{
			if (m_DecideLabel != null) m_DecideLabel.text = text;
		}
	}
}
