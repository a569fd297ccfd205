/*
 * Lets the player view and change one unit's sub-equipment. SetData shows the unit's base stats
 * plus the positive stats of each equipped item, and fills the five item slots. Clicking a slot
 * removes any equipped item on the server and then opens the item selector. A chosen item is
 * checked against the parts cost limit, sent to the server, and the window is redrawn and the
 * character model updated. The callbacks set m_SelectNo, m_ItemSlotNo and m_ItemNo before the
 * coroutines read them. Back restores the unit shown on entry and reopens the main automaton
 * window.
 */
using UnityEngine;
using System.Collections;

public class PainCustomWindow : WindowBaseUI
{
	//--- Const ---
	private const int MAX_SUB_SLOT		= 5;

	//--- Variable ---
	public UILabel					m_uiLeaderLevel;
	public UILabel					m_uiLeaderName;

	public UILabel					m_uiLeaderCost;

	public UILabel					m_uiLeaderPassiveSkillName;
	public UILabel					m_uiLeaderSuperSkillName;

	public UILabel					m_uiLeaderTotalHp;
	public UILabel					m_uiLeaderTotalAttack;
	public UILabel					m_uiLeaderTotalDefense;
	public UILabel					m_uiLeaderTotalMagAttack;
	public UILabel					m_uiLeaderTotalMagDefense;
	public UILabel					m_uiLeaderTotalAvoid;
	public UILabel					m_uiLeaderTotalHit;

	public UILabel					m_uiPartsCostNum;
	public UILabel					m_uiMaxCost;
	public UILabel					m_uiTotalCost;

	public PainItemSlotWindow[]		m_ItemSlotWindows;

	/// <summary>
	/// Stays -1 until the first SetData. It preselects the unit in the character selector and
	/// locates the backup unit.
	/// </summary>
	private int						m_SelectUnitID					= -1;

	private PainMainAutomaton		m_Base;

	private painUnitData[]			m_UnitDatas;
	/// <summary>
	/// Lookup table indexed by the values in a unit's itemIndexs. SetData falls back to m_UnitDatas
	/// when no table is given.
	/// </summary>
	private painUnitData[]			m_ItemDatas;
	private int						m_SelectNo;

	/// <summary>
	/// Zero-based index of the clicked slot. m_ItemNo indexes the item selector's current list.
	/// </summary>
	private int						m_ItemSlotNo;
	private int						m_ItemNo;

	/// <summary>
	/// The unit shown when the character selector opened. If it is still set on cancel, the model
	/// reverts to it; OK clears it.
	/// </summary>
	private painUnitData			m_BackupUnitData;
	/// <summary>
	/// The first unit set after entering the window. Back restores it and then clears it, so the
	/// next entry records a new one.
	/// </summary>
	private painUnitData			m_InitUnitData;

	private PainCharacterSelectWindow m_CharacterSelectWindow;
	private PainItemSelectWindow	m_ItemSelectWindow;
	private PainRemoveItemWindow	m_RemoveItemWindow;
    private CommonWindow            m_CommonWindow;

	private GameObject	m_BackButton;
	private GameObject	m_BackButtonNone;

	/// <summary>
	/// Sum of equipped partsCost from the last SetData, read by CheckCostOver.
	/// </summary>
	private int 		m_totalPartsCost;

	//--- Function ---
	public override void Awake()
	{
		base.Awake();
		m_Base = CommonSys.GetSystem() as PainMainAutomaton;
		Create();
	}

	public void Create()
	{
		// Label取得.
		GameObject obj = CommonUtil.SearchGroupChild("objLabel_leaderlevel", this.transform, 0);
		m_uiLeaderLevel = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_leadername", this.transform, 0);
		m_uiLeaderName = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_leadercost", this.transform, 0);
		m_uiLeaderCost = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_passiveskillname", this.transform, 0);
		m_uiLeaderPassiveSkillName = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_superskillname", this.transform, 0);
		m_uiLeaderSuperSkillName = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_total_hp", this.transform, 0);
		m_uiLeaderTotalHp = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_total_atk", this.transform, 0);
		m_uiLeaderTotalAttack = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_total_def", this.transform, 0);
		m_uiLeaderTotalDefense = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_total_matk", this.transform, 0);
		m_uiLeaderTotalMagAttack = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_total_mdef", this.transform, 0);
		m_uiLeaderTotalMagDefense = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_total_avd", this.transform, 0);
		m_uiLeaderTotalAvoid = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_total_hit", this.transform, 0);
		m_uiLeaderTotalHit = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_parts_cost_num", this.transform, 0);
		m_uiPartsCostNum = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild("objLabel_parts_cost_max", this.transform, 0);
		m_uiMaxCost = obj.GetComponent<UILabel>();

		// アイテムスロット作る.
		m_ItemSlotWindows = new PainItemSlotWindow[MAX_SUB_SLOT];
		// Slot objects are named objSlot_item_1 to objSlot_item_5, so array index i uses the name
		// i+1.
		for(int i=0; i<MAX_SUB_SLOT; i++)
		{
			obj = CommonUtil.SearchGroupChild("objSlot_item_" + (i+1).ToString(), this.transform, 0);
			m_ItemSlotWindows[i] = obj.GetComponent<PainItemSlotWindow>();
		}

		// 戻るボタンを取っておく
		UIButtonMessage tempBackButton = CommonUtil.SearchLinkButton("Button_back", "linkButton_back", base.transform, this.gameObject, "OnClickBack");
		// Either back button may be missing, hence the null checks here and in HideBackButton.
		if(tempBackButton != null)
		{
			m_BackButton = tempBackButton.gameObject;
		}
		tempBackButton = CommonUtil.SearchLinkButton("Button_back_none", "linkButton_back_none", base.transform, this.gameObject, "OnClickBack");
		if(tempBackButton != null)
		{
			m_BackButtonNone = tempBackButton.gameObject;
		}
	}

	public void SetData(painUnitData[] unitDatas, int no, painUnitData[] itemDatas = null)
	{
		// The unit is read before any field is stored, so no must be a valid index into unitDatas.
		painUnitData unit = unitDatas[no];
		m_UnitDatas = unitDatas;
		m_SelectNo = no;
		m_ItemDatas = itemDatas;

		// アイテム情報を持っていない場合は、ユニット情報を仮用する.
		if(m_ItemDatas == null)
			m_ItemDatas = m_UnitDatas;

		// Only the first call while m_InitUnitData is null records it. Later redraws from
		// selection changes keep the original unit for Back.
		if(m_InitUnitData == null)
		{
			m_InitUnitData = unit;
			Debug.Log("InitUnitName: " + m_InitUnitData.name);
		}

		m_SelectUnitID = unit.ID;

		// 基本情報を表示する.
		painUnitData itemUnit;
		bool isSlotActive;
		int advHp = 0;
		int advAttack = 0;
		int advDefense = 0;
		int advMagAttack = 0;
		int advMagDefense = 0;
		int advAvoid = 0;
		int advHit = 0;

		int partsCostTotal = 0;

		// An active slot counts as equipped only when itemIndexs[i] > 0, so 0 means empty. Only
		// positive item stats are added: base attack 20 with items of attack 5 and 3 shows 28,
		// while an item hp of -3 is ignored.
		for(int i=0; i<MAX_SUB_SLOT; i++)
		{
			if(i < unit.slotNum)
			{
				if(unit.itemIndexs != null && unit.itemIndexs.Length > i && unit.itemIndexs[i] > 0)
				{
					// The stored index is used directly into m_ItemDatas, so it must lie within
					// that array.
					itemUnit = m_ItemDatas[ unit.itemIndexs[i] ];
					if(itemUnit.attack > 0)		advAttack += itemUnit.attack;
					if(itemUnit.defense > 0)	advDefense += itemUnit.defense;
					if(itemUnit.magAttack > 0)	advMagAttack += itemUnit.magAttack;
					if(itemUnit.magDefense > 0)	advMagDefense += itemUnit.magDefense;
					if(itemUnit.avoid > 0)		advAvoid += itemUnit.avoid;
					if(itemUnit.hit > 0)		advHit += itemUnit.hit;
					if(itemUnit.hp > 0)			advHp += itemUnit.hp;
					if(itemUnit.partsCost > 0)	partsCostTotal += itemUnit.partsCost;
				}
				else
				{
					itemUnit = null;
				}
				isSlotActive = true;
			}
			else
			{
				itemUnit = null;
				isSlotActive = false;
			}
			m_ItemSlotWindows[i].SetData(i, itemUnit, false, isSlotActive, OnClickItemSlot);
		}

		m_uiLeaderLevel.text				= unit.level.ToString();
		m_uiLeaderName.text					= unit.name;

		m_uiLeaderPassiveSkillName.text		= unit.passiveName;
		m_uiLeaderSuperSkillName.text		= unit.specialName;

		// Overwrites the plain assignments above, using fallback text when a skill name is null or
		// empty.
		m_uiLeaderPassiveSkillName.text		= !string.IsNullOrEmpty(unit.passiveName) ? unit.passiveName : PainSys.GetText("Automaton", 130004);
		m_uiLeaderSuperSkillName.text		= !string.IsNullOrEmpty(unit.specialName) ? unit.specialName : PainSys.GetText("Automaton", 130002);

		m_uiLeaderTotalHp.text				= (unit.hp + advHp).ToString();
		m_uiLeaderTotalAttack.text			= (unit.attack + advAttack).ToString();
		m_uiLeaderTotalDefense.text			= (unit.defense + advDefense).ToString();

		m_uiLeaderTotalMagAttack.text		= (unit.magAttack + advMagAttack).ToString();
		m_uiLeaderTotalMagDefense.text		= (unit.magDefense + advMagDefense).ToString();
		m_uiLeaderTotalAvoid.text			= (unit.avoid + advAvoid).ToString();

		m_uiLeaderTotalHit.text				= (unit.hit + advHit).ToString();

		// Cost関係.
		m_uiPartsCostNum.text				= partsCostTotal.ToString();
		m_uiMaxCost.text					= unit.partsCostNum.ToString();
		m_totalPartsCost					= partsCostTotal;

		if(m_uiLeaderCost != null)
		{
			m_uiLeaderCost.text					= unit.cost.ToString();
		}
	}

	// スロットクリック処理.
	public bool OnClickItemSlot(int no, GameObject obj)
	{
		m_ItemSlotNo = no;
		// An equipped slot is first emptied on the server and then the selector opens. An empty
		// slot opens the selector directly.
		if(m_UnitDatas[m_SelectNo].itemIndexs != null && m_UnitDatas[m_SelectNo].itemIndexs.Length > no && m_UnitDatas[m_SelectNo].itemIndexs[no] > 0)
		{
			StartCoroutine( yieldOnDialog1Click_Use(m_ItemDatas[m_UnitDatas[m_SelectNo].itemIndexs[no]].ID) );
		}
		else
		{
			StartCoroutine( yieldOnClickItemSlot() );
		}
		return true;
	}

	//--- Yield Function ---
	public IEnumerator yieldOnDialog1Click_Use( int iTargetItemID )
	{
		PainMainAutomaton m = CommonSys.GetSystem() as PainMainAutomaton;

		// Lock and connecting indicator stay on here. yieldOnClickItemSlot closes them once the
		// unit list has reloaded.
		m.LockButton();
		m.OpenConnecting();

		yield return StartCoroutine(m.ReadServerData_RemItem( iTargetItemID ));
		
		// Only result 1 passes the returned unitOnes, with index 0, to SetDataCustom.
		if( m.GetAutomatonData().rslt == 1 )
		{
			m.SetDataCustom( m.GetAutomatonData().unitOnes, 0 );
		}

		StartCoroutine( yieldOnClickItemSlot() );
	}

	public bool OnDialogClick_Close(GameObject obj, int no)
	{
		m_CommonWindow.Close(false);
		
		return true;
	}

	public IEnumerator yieldOnClickItemSlot()
	{
		m_Base.LockButton();
		m_Base.OpenConnecting();
		// The unit list is reloaded before the selector is built, so the selector lists current
		// data.
		yield return StartCoroutine(m_Base.ReadServerData_UnitList());

		CreateItemSelectWindow();

		m_Base.CloseConnecting();
		m_Base.UnlockButton();
	}

	public void CreateRemoveItemWindow(int no)
	{
		// The panel is instantiated once and then reactivated. It expects slot no to hold an
		// equipped item.
		if(m_RemoveItemWindow == null)
		{
			GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_remove_item", "Panel_remove_item", this.transform.parent);
			m_RemoveItemWindow = obj.GetComponent<PainRemoveItemWindow>();
		}
		else
		{
			m_RemoveItemWindow.gameObject.SetActive(true);
		}
		m_RemoveItemWindow.SetData(m_Base.GetAutomatonData().customInfo, m_ItemDatas[m_UnitDatas[m_SelectNo].itemIndexs[no]], m_Base.GetAutomatonData().itemDatas);
		m_RemoveItemWindow.Open();
	}

	public void CreateItemSelectWindow()
	{
		// An existing panel under the UI actor is reused before a new one is instantiated.
		// Callbacks are registered only when m_ItemSelectWindow is first found.
		if(m_ItemSelectWindow == null)
		{
			// ベースとなるプレハブを検索する.
			GameObject baseTemp = CommonUtil.SearchGroupChild("Panel_choice_right_item", CommonSys.GetSystem().GetUIActorTransform(), 0);
			if(baseTemp == null)
			{
				baseTemp = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_choice_right_item", "Panel_choice_right_item", CommonSys.GetSystem().GetUIActorTransform());
			}
			if(baseTemp != null)
			{
				m_ItemSelectWindow = baseTemp.GetComponent<PainItemSelectWindow>();
			}

			if(m_ItemSelectWindow != null)
			{
				m_ItemSelectWindow.SetFunc(OnClickIS_OK, OnClickIS_Cancel, OnClickIS_Select, OnClickDetailOK);
			}
		}
		if(m_ItemSelectWindow != null)
		{
			// The selector is given m_ItemSlotNo + 1, one-based, while the server call in
			// yieldOnClickLS_OK gets the zero-based number.
			m_ItemSelectWindow.SetData(m_Base.GetOnlyItemData(true, m_ItemSlotNo+1), -1);
			m_ItemSelectWindow.Open();
		}

		HideBackButton(true);
	}

	public bool OnClickDetailOK(int favoriteEnable)
	{
		return m_ItemSlotWindows[m_ItemSlotNo].OnClickDetailChange(favoriteEnable);
	}

	public void OnClickBack()
	{
		Close(false);

		// The coroutine runs on m_Base rather than on this window, so it does not depend on this
		// window staying active after Close.
		m_Base.StartCoroutine( yieldClickBack( m_InitUnitData ) );
	}

	public IEnumerator yieldClickBack(painUnitData unit)
	{
		if(unit != null)
		{
			m_Base.LockButton();
			m_Base.OpenNowLoading();

			yield return m_Base.StartCoroutine(m_Base.ChangeCharacter(unit));

			m_Base.CloseNowLoading();
			m_Base.UnlockButton();
		}
		// Cleared even when null, so the next SetData records a fresh initial unit.
		m_InitUnitData = null;

		PainMainAutomaton m = (CommonSys.GetSystem() as PainMainAutomaton);
		m.m_AutomatonWindow.gameObject.SetActive(true);
		m.m_AutomatonWindow.SetData();
		m.m_AutomatonWindow.Open();
		m.SetCharacterMove(PainMainAutomaton.DEFAULT_POS_CHARA, 1f);

		m_Base.SetPlayerControlView( (int)CommonDefine.PLAYER_CONTROL_VIEW_TYPE.MAIN_WINDOW );
	}

	// 先頭キャラ選択処理.
	public void OnClickChange()
	{
		m_Base.StartCoroutine( yieldOnClickLeader() );
	}

	public IEnumerator yieldOnClickLeader()
	{
		m_Base.LockButton();
		m_Base.OpenConnecting();

		yield return m_Base.StartCoroutine(m_Base.ReadServerData_UnitList());

		CreateCharacterSelectWindow();

		m_Base.CloseConnecting();
		m_Base.UnlockButton();
	}

	public bool CreateCharacterSelectWindow()
	{
		if(m_CharacterSelectWindow == null)
		{
			// ベースとなるプレハブを検索する.
			GameObject baseTemp = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_choice_left_leader", "Panel_choice_left_leader", this.transform.parent);
			if(baseTemp != null)
			{
				m_CharacterSelectWindow = baseTemp.GetComponent<PainCharacterSelectWindow>();
			}

			if(m_CharacterSelectWindow != null)
			{
				m_CharacterSelectWindow.WindowType = PainCharacterSelectWindow.EWindowType.Catalog;
				m_CharacterSelectWindow.SetFunc(OnClickCS_OK, OnClickCS_Cancel, OnClickCS_Select);
			}
		}

		if(m_CharacterSelectWindow != null)
		{
			m_CharacterSelectWindow.SetData(m_Base.GetOnlyUnitData(), m_SelectUnitID, true);
			m_CharacterSelectWindow.Open();
		}

		// Records the currently shown unit so that Cancel can revert a preview made by
		// OnClickCS_Select.
		m_BackupUnitData = m_Base.GetOnlyUnitData()[SearchUnitID(m_SelectUnitID)];

		HideBackButton(true);

		return true;
	}

	public int	SearchUnitID(int ID)
	{
		// A linear scan that falls back to 0 when the ID is missing, so the backup then becomes
		// the first unit in the list.
		for(int i=0; i<m_Base.GetOnlyUnitData().Length; i++)
		{
			if(m_Base.GetOnlyUnitData()[i].ID == ID)
				return i;
		}
		return 0;
	}
	
	public bool OnClickCS_OK(int no, int unitId, bool isRemove)
	{
		m_SelectNo = no;
		m_BackupUnitData = null;

		m_CharacterSelectWindow.Close();
		// Redraws from the selector's list, with the server's units as the item table. Clearing
		// the backup above keeps the new model.
		SetData(m_CharacterSelectWindow.GetUnitDataList(), m_SelectNo, m_Base.GetAutomatonData().units);
		HideBackButton(false);

		return true;
	}

	public bool OnClickCS_Cancel()
	{
		// A backup means the model may have been previewed, so the old unit is reloaded before the
		// selector closes.
		if(m_BackupUnitData != null)
		{
			m_Base.StartCoroutine( yieldOnClickCS_Cancel() );
		}
		else
		{
			m_CharacterSelectWindow.Close();
			HideBackButton(false);
		}
		return true;
	}

	public IEnumerator yieldOnClickCS_Cancel()
	{
		m_Base.LockButton();
		m_Base.OpenNowLoading();

		yield return m_Base.StartCoroutine(m_Base.ChangeCharacter(m_BackupUnitData));

		m_BackupUnitData = null;

		m_Base.CloseNowLoading();
		m_Base.UnlockButton();

		m_CharacterSelectWindow.Close();
		HideBackButton(false);
	}

	public bool OnClickCS_Select(painUnitData unit)
	{
		// Changes only the displayed model while browsing. m_SelectNo changes on OK.
		m_Base.StartCoroutine( yieldOnClickCS_Select( unit ) );

		return true;
	}

	public IEnumerator yieldOnClickCS_Select(painUnitData unit)
	{
		m_Base.LockButton();
		m_Base.OpenNowLoading();

		yield return m_Base.StartCoroutine(m_Base.ChangeCharacter(unit));

		m_Base.CloseNowLoading();
		m_Base.UnlockButton();
	}

	public bool OnClickIS_OK(int no)
	{
		m_ItemNo = no;

		// 同じ装備のスロットは、設定できない.
		if( CheckSameItemSlot() )
		{
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, this.transform.parent, PainSys.GetText("Automaton", 130110), CommonWindow.BTN_TYPE.ONE);
		}
		// コスト以上には副装備を付けることはできない.
		else if( CheckCostOver() )
		{
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, this.transform.parent, PainSys.GetText("Automaton", 130130), CommonWindow.BTN_TYPE.ONE);
		}
		else
		{
			// Unity runs a coroutine up to its first yield inside StartCoroutine, so the selected
			// item's ID is read before the selector closes below.
			m_Base.StartCoroutine( yieldOnClickLS_OK() );
			
			m_ItemSelectWindow.Close();
			HideBackButton(false);
		}
		
		
		return true;
	}

	public bool CheckSameItemSlot()
	{
		return false;
	}

	public bool CheckCostOver()
	{
		bool retRet = false;

		// Over means strictly above the limit. With max 10 and 6 equipped, a cost-5 item gives 11
		// and is rejected, while cost 4 gives 10 and is allowed.
		retRet = m_UnitDatas[m_SelectNo].partsCostNum < (m_totalPartsCost + m_ItemSelectWindow.GetUnitDataList()[m_ItemNo].partsCost);

		return retRet;
	}
	
	public bool OnClickIS_Cancel()
	{
		m_ItemSelectWindow.Close();
		HideBackButton(false);
		
		return true;
	}
	
	public bool OnClickIS_Select(painUnitData item)
	{
		return true;
	}

	public bool OnDialogClickIS(GameObject obj, int no)
	{
		// Button 1 confirms and sends the item. Any other button only closes the dialog.
		if(no == 1)
		{
            m_CommonWindow.Close();
			
			m_ItemSelectWindow.Close();
			HideBackButton(false);
			m_Base.StartCoroutine( yieldOnClickLS_OK() );
		}
		else
		{
            m_CommonWindow.Close();
		}

		return true;
	}

	public System.Collections.IEnumerator yieldOnClickLS_OK()
	{
		m_Base.LockButton();
		m_Base.OpenConnecting();

		// Sends the item ID, the target unit ID and the zero-based slot number.
		yield return StartCoroutine(m_Base.ReadServerData_SetItem(m_ItemSelectWindow.GetUnitDataList()[m_ItemNo].ID, m_UnitDatas[m_SelectNo].ID, m_ItemSlotNo));

		if(m_Base.GetAutomatonData().unitOnes != null)
		{
			// Redrawing replaces m_UnitDatas and m_SelectNo with unitOnes and 0. With no item
			// table, unitOnes also becomes m_ItemDatas, so ChangeCharacter below uses unitOnes[0].
			SetData(m_Base.GetAutomatonData().unitOnes, 0);
		}
		string[] aParts = GetVisualPartStrs(m_Base.GetAutomatonData().unitOnes);
        yield return StartCoroutine(m_Base.ChangeCharacter(m_UnitDatas[m_SelectNo], aParts));

		m_Base.CloseConnecting();
		m_Base.UnlockButton();
	}

	private string[] GetVisualPartStrs(painUnitData[] iUnits)
	{
		// Index 0 is skipped as the body. Each later unit with partsSlotNo from 1 to the array
		// length writes its modelID at partsSlotNo - 1. For 3 units, one with partsSlotNo 1 fills
		// results[0].
		if(iUnits == null)		{ return null; }

		string[] results = new string[iUnits.Length];
		painUnitData iBody = iUnits[0];
		// レッグ以外で調べる
		for(int i=1; i<iUnits.Length; ++i)
		{
			// 位置と一致すれば、そのパーツIDを入力
			if(0 < iUnits[i].partsSlotNo && (iUnits[i].partsSlotNo - 1) < results.Length)
			{
				results[iUnits[i].partsSlotNo - 1] = iUnits[i].modelID;
			}
		}
		return results;
	}

	private void HideBackButton(bool isHidden)
	{
		// Both back buttons are hidden while a selector is open and shown again when it closes.
		if(m_BackButton != null)
			m_BackButton.SetActive(!isHidden);
		if(m_BackButtonNone != null)
			m_BackButtonNone.SetActive(!isHidden);
	}
}
