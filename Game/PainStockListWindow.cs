/*
 * Runs a scrollable list window in which the player ticks units and accessories, filters them by
 * category and re-sorts them. SetData sorts the array with the current sort keys, updates the
 * tabs, sort label, counts and empty message, then gives SetDataFunc to the scroll list, which
 * calls it once per row to fill each PainStockWindow with its data, tick state and the
 * OnClickSelect/OnClickDetail callbacks. Ticks are kept as data IDs in m_SelectNoList, so they
 * survive re-sorting and filtering. A copy of the ticks taken when SetData is called from outside
 * lets the back button restore them. Filter tabs, sort confirmation and detail-window changes all
 * go through ReView, which replays SetData with the stored arguments and keeps the selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// オートマトン一覧ウィンドウ.
/// </summary>
public class PainStockListWindow : WindowBaseUI
{
	/// <summary>
	/// 戻るボタン作成.
	/// </summary>
	public bool m_BackButtonEnable = false;

	/// <summary>
	/// MAXテキスト.
	/// </summary>
	public UILabel m_uiUnitMax = null;

	/// <summary>
	/// NUMテキスト.
	/// </summary>
	public UILabel m_uiUnitNum = null;

	/// <summary>
	/// ソートウィンドウ.
	/// </summary>
	public PainSortWindow m_SortWindow = null;

	/// <summary>
	/// うろこバー説明テキスト.
	/// </summary>
	public UILabel m_Tips = null;

	/// <summary>
	/// 空テキスト表示オブジェクト.
	/// </summary>
	private GameObject m_objEmpty = null;

	/// <summary>
	/// ソートボタン.
	/// </summary>
	private GameObject m_uiSort = null;

	/// <summary>
	/// 空テキスト.
	/// </summary>
	private UILabel m_EmptyText = null;

	/// <summary>
	/// 全て見るボタン.
	/// </summary>
	private UIImageButton m_uiAllButton = null;

	/// <summary>
	/// オートマトンのみ見るボタン.
	/// </summary>
	private UIImageButton m_uiAutomatonButton = null;

	/// <summary>
	/// アクセサリーのみ見るボタン.
	/// </summary>
	private UIImageButton m_uiItemButton = null;

	/// <summary>
	/// ユニットリスト.
	/// </summary>
	private PainListScroll m_List = null;

	/// <summary>
	/// ソートタイプ3.
	/// </summary>
	private PainSys.SORT_3 m_Sort3;

	/// <summary>
	/// ソートタイプ1.
	/// </summary>
	private PainSys.SORT_1 m_Sort1 = PainSys.SORT_1.ATTRIBUTE;

	/// <summary>
	/// ソートタイプ2.
	/// </summary>
	private PainSys.SORT_2 m_Sort2 = PainSys.SORT_2.DOWN;

	/// <summary>
	/// 表示タイプ.
	/// </summary>
	private VIEW_TYPE m_ViewType = VIEW_TYPE.ALL;

	/// <summary>
	/// リストの切り替え時の表示タイプ.
	/// </summary>
	private VIEW_TYPE m_PreViewType = VIEW_TYPE.NONE;

	/// <summary>
	/// 選択データ.
	/// </summary>
	private List<int> m_SelectNoList  = new List<int>();

	/// <summary>
	/// 表示データ.
	/// </summary>
	private painUnitData[] m_UnitDatas = null;

	/// <summary>
	/// 戻る安全用.
	/// </summary>
	private List<int> m_BackNoList = null;

	/// <summary>
	/// MAX数.
	/// </summary>
	private int m_MaxUnitNum = 0;

	/// <summary>
	/// 再描画フラグ.
	/// </summary>
	private bool m_ReViewEnable = false;

	/// <summary>
	/// 決定ボタンコールバック.
	/// </summary>
	private Func<List<int>, bool> m_ClickOKFunc = null;

	/// <summary>
	/// 閉じるボタンコールバック.
	/// </summary>
	private Func<bool> m_ClickCancelFunc = null;

	/// <summary>
	/// 選択ボタンコールバック.
	/// </summary>
	private Func<int, bool, bool> m_ClickSelectFunc = null;

	/// <summary>
	/// オートマ詳細ウィンドウ.
	/// </summary>
	private PainCharacterDetailWindow m_UnitDetailWindow = null;

	/// <summary>
	/// アイテム詳細ウィンドウ.
	/// </summary>
	private PainItemDetailWindow m_ItemDetailWindow = null;

	/// <summary>
	/// 詳細ウィンドウ開いてる中フラグ.
	/// </summary>
	private bool _isOpenDetailWindow = false;

	/// <summary>
	/// 詳細ボタンコールバック.
	/// </summary>
	private Func<bool> m_ClickDetailFunc = null;

	/// <summary>
	/// チェックボックス表示タイプ.
	/// </summary>
	private ECheckBoxViewType m_CheckBoxViewType = ECheckBoxViewType.eNormal;

	/// <summary>
	/// 最大選択数.
	/// </summary>
	private int m_MaxSelectNum = 0;

	/// <summary>
	/// 選択前のオブジェクト.
	/// </summary>
	private GameObject m_PreSelectObject = null;

	/// <summary>
	/// 選択中のオブジェクト.
	/// </summary>
	private GameObject m_NowSelectObject = null;

	/// <summary>
	/// 合成素材フレーム追加フラグ.
	/// </summary>
	private bool m_CheckBoxFavoriteEnable = false;

	/// <summary>
	/// 詳細ウィンドウ開いてる中フラグ.
	/// </summary>
	public bool isOpenDetailWindow
	{
		// OnClickDetail sets this and OnClickDetailOK clears it, so callers can tell while a
		// detail window is showing.
		get{return _isOpenDetailWindow;}
	}

	/// <summary>
	/// 最大選択数（MaxUnitNum と区別する）.
	/// ReView を跨いで値を保持したい場合は、MaxSelectNum に値をセット
	/// </summary>
	public int MaxSelectNum {get { return m_MaxSelectNum; } set { m_MaxSelectNum = value; }}

	/// <summary>
	/// 表示タイプ変更.
	/// </summary>
	/// <param name="view_type">表示タイプ.</param>
	private void ChangeViewType(VIEW_TYPE view_type)
	{
		// SetData compares the two values to decide whether to reset the scroll position. Calling
		// this twice with the same type makes them equal, so the second time gives no reset.
		m_PreViewType = m_ViewType;
		m_ViewType = view_type;
	}

	/// <summary>
	/// 初期化.
	/// <summary>
	public override void Awake()
	{
		base.Awake();
		// Sort keys 1 and 2 come from PainSys before Create runs, replacing the field
		// initializers. m_Sort3 keeps its default enum value until a filter tab is clicked.
		m_Sort1 = PainSys.GetSortType1();
		m_Sort2 = PainSys.GetSortType2();
		Create();
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public void Create()
	{
		GameObject obj;

		// The scroll list is taken without a null check, so the prefab needs objScrollList. The
		// labels and tab buttons are checked when looked up, but SetData later writes to them
		// without checks.
		obj = CommonUtil.SearchGroupChild("objScrollList", transform, 0);
		m_List = obj.GetComponent<PainListScroll>();

		obj = CommonUtil.SearchGroupChild("objLabel_max", transform, 0);
		if(obj != null)
		{
			m_uiUnitMax = obj.GetComponent<UILabel>();
		}
		obj = CommonUtil.SearchGroupChild("objLabel_present", transform, 0);
		if(obj != null)
		{
			m_uiUnitNum = obj.GetComponent<UILabel>();
		}

		obj = CommonUtil.SearchLinkObject("Panel_tips_bar", "linkTips", transform);
		if(obj != null)
		{
			// The tips label is only looked up when the linked tips bar exists, and its text is
			// filled once, here.
			m_Tips = CommonUtil.SearchGroupChild("objLabel_tips", obj.transform, 0).GetComponent<UILabel>();
			m_Tips.text = PainSys.GetText("Automaton", 131280);
		}

		m_objEmpty = CommonUtil.SearchLinkObject("ListEmpty", "linkListEmpty", transform);

		obj = CommonUtil.SearchGroupChild("objLabel_empty", transform, 0);
		m_EmptyText = obj.GetComponent<UILabel>();

		m_uiSort = CommonUtil.SearchGroupChild("objTexture_sort_type_text", transform, 0);

		obj = CommonUtil.SearchGroupChild("objButton_all", transform, 0);
		if(obj != null)
		{
			m_uiAllButton = obj.GetComponent<UIImageButton>();
		}
		obj = CommonUtil.SearchGroupChild("objButton_automaton", transform, 0);
		if(obj != null)
		{
			m_uiAutomatonButton = obj.GetComponent<UIImageButton>();
		}
		obj = CommonUtil.SearchGroupChild("objButton_item", transform, 0);
		if(obj != null)
		{
			m_uiItemButton = obj.GetComponent<UIImageButton>();
		}

		if(m_BackButtonEnable == true)
		{
			// This wires the back button to OnClickBack by method name. m_BackButtonEnable must
			// already be true when Create runs, or no back button is linked.
			CommonUtil.SearchLinkButton("Button_back", "linkButton_back", transform, gameObject, "OnClickBack");
		}
		m_SelectNoList.Clear();
		// With the initial values, both m_PreViewType and m_ViewType end up as ALL, so the first
		// SetData does not ask the list to reset its position.
		ChangeViewType(VIEW_TYPE.ALL);
	}

	/// <summary>
	/// データ設定.
	/// </summary>
	/// <param name="unitDatas">表示データ.</param>
	/// <param name="maxNum">MAX数.</param>
	/// <param name="num">現在数.</param>
	/// <param name="funcOK">決定ボタンコールバック.</param>
	/// <param name="funcCancel">キャンセルボタンコールバック.</param>
	/// <param name="funcSelect">選択ボタンコールバック.</param>
	/// <param name="clearList">選択中リストクリア.</param>
	/// <param name="isFaboriteCheckBox">合成素材フレーム追加フラグ.</param>
	public void SetData
		(painUnitData[] unitDatas,
		 int maxNum,
		 int num = 0,
		 Func<List<int>, bool> funcOK = null,
		 Func<bool> funcCancel = null,
		 Func<int, bool, bool> funcSelect = null,
		 bool clearList = true,
		 bool isFaboriteCheckBox = false)
	{
		// The array itself is kept, not a copy, so the in-place Array.Sort below also reorders the
		// caller's array.
		m_UnitDatas = unitDatas;
		m_ClickOKFunc = funcOK;
		m_ClickCancelFunc = funcCancel;
		m_ClickSelectFunc = funcSelect;
		m_MaxUnitNum = maxNum;
		m_CheckBoxFavoriteEnable = isFaboriteCheckBox;
		gameObject.SetActive(true);

		//戻る安全用.
		m_BackNoList = new List<int>(m_SelectNoList);

		// ReView passes false here, so filtering or re-sorting keeps the ticks. An outside call
		// with the default true drops them, after the back snapshot has been taken.
		if(clearList == true)
		{
			m_SelectNoList.Clear();
		}

		// The three sort keys are handed to painUnitData through a static call right before
		// Array.Sort, which then orders the array in place using painUnitData's comparison.
		painUnitData.SetSortType(m_Sort1, m_Sort2, m_Sort3);
		Array.Sort<painUnitData>(m_UnitDatas);

		m_uiUnitMax.text = maxNum.ToString();
		switch(m_ViewType)
		{
		case VIEW_TYPE.ALL:
			m_uiAllButton.normalSprite = "ui_sell_tab_bace_active";
			m_uiAutomatonButton.normalSprite = "ui_sell_tab_bace_idle";
			m_uiItemButton.normalSprite = "ui_sell_tab_bace_idle";
			break;
		case VIEW_TYPE.AUTOMATON:
			m_uiAllButton.normalSprite = "ui_sell_tab_bace_idle";
			m_uiAutomatonButton.normalSprite = "ui_sell_tab_bace_active";
			m_uiItemButton.normalSprite = "ui_sell_tab_bace_idle";
			break;
		case VIEW_TYPE.ITEM:
			m_uiAllButton.normalSprite = "ui_sell_tab_bace_idle";
			m_uiAutomatonButton.normalSprite = "ui_sell_tab_bace_idle";
			m_uiItemButton.normalSprite = "ui_sell_tab_bace_active";
			break;
		}
		//Spriteのチェックサムを変更する都合上、毎回Spriteの色が白くなってしまい
		//色が変わってしまうため、一旦クリックの当たり判定を無くし、isEnabledを呼び出して
		//その後当たり判定を戻すことにより、表示が変わらないようにする
		m_uiAllButton.isEnabled = false;
		m_uiAllButton.isEnabled = true;
		m_uiAutomatonButton.isEnabled = false;
		m_uiAutomatonButton.isEnabled = true;
		m_uiItemButton.isEnabled = false;
		m_uiItemButton.isEnabled = true;

		// Only the primary sort key selects the label texture. A key without a case leaves the
		// texture shown before.
		switch(m_Sort1)
		{
		case PainSys.SORT_1.RARITY:
			CommonSys.GetSystem().ChangeTexture(m_uiSort, "Textures/common/sort_type_text/tx_sort_type_rarity");
			break;
		case PainSys.SORT_1.GET:
			CommonSys.GetSystem().ChangeTexture(m_uiSort, "Textures/common/sort_type_text/tx_sort_type_get");
			break;
		case PainSys.SORT_1.LEVEL:
			CommonSys.GetSystem().ChangeTexture(m_uiSort, "Textures/common/sort_type_text/tx_sort_type_level");
			break;
		case PainSys.SORT_1.TYPE:
			CommonSys.GetSystem().ChangeTexture(m_uiSort, "Textures/common/sort_type_text/tx_sort_type_type");
			break;
		case PainSys.SORT_1.COST:
			CommonSys.GetSystem().ChangeTexture(m_uiSort, "Textures/common/sort_type_text/tx_sort_type_cost");
			break;
		case PainSys.SORT_1.ATTRIBUTE:
			CommonSys.GetSystem().ChangeTexture(m_uiSort, "Textures/common/sort_type_text/tx_sort_type_attribute");
			break;
		}

		// A count of zero or less is replaced by the count for the current filter. For example,
		// with 10 entries of which 4 are units and the AUTOMATON tab active, num becomes 4.
		if(num <= 0)
		{
			num = GetUnitDataNum();
		}
		// A count of zero shows the empty-list object with its message; any positive count hides
		// it.
		if(num > 0)
		{
			m_objEmpty.SetActive(false);
		}
		else
		{
			m_objEmpty.SetActive(true);
			m_EmptyText.text = PainSys.GetText("Automaton", 131010);
		}
		m_uiUnitNum.text = num.ToString();

		//前回と表示タイプが違う=リストを切り替えたらpositionをリセットするよ
		bool reset = !(m_PreViewType == m_ViewType);

		// dataMaxNum sets how many rows the list asks SetDataFunc for. reset is true only when the
		// last ChangeViewType switched to a different tab.
		m_List.dataMaxNum = num;
		m_List.SetData(SetDataFunc, reset);
	}

	/// <summary>
	/// スクロールリストの中身の処理.
	/// <param name="no">表示番号.</param>
	/// <param name="obj">ゲームオブジェクト.</param>
	/// <returns>成功or失敗.</returns>
	private bool SetDataFunc(int no, GameObject obj)
	{
		//全ての中身が一つになった状態での配列数.
		int all = m_UnitDatas.Length;

		// Rows past the end of the array keep null data. PainStockWindow then leaves its icon as
		// it was.
		painUnitData data = null;
		bool parts = false;

		//お気に入りチェックボックスフラグ.初期値はtrue（ラベルを表示）.
		bool isFaboriteFrame = true;

		//全配列数の方が
		if(all > no)
		{
			data = m_UnitDatas[no];
			// The tick state is looked up by the entry's ID rather than its row, so it follows the
			// entry after sorting.
			parts = SearchSelectNoList(data.ID);
			//チェックボックスがお気に入りタイプの場合.
			if(m_CheckBoxViewType == ECheckBoxViewType.eFavorite)
			{
				//お気に入りフラグの場合.
				if(data.IsFavorite == true)
				{
					//ラベルを非表示.
					isFaboriteFrame = false;
				}
			}
		}
		//オートマトンリストのオブジェクトがいる
		PainStockWindow comp = obj.GetComponent<PainStockWindow>();
		if(comp != null)
		{
			// isFaboriteFrame is passed as the row's checkbox visibility. In eFavorite mode
			// favourite entries show no checkbox; in eNormal every row shows one.
			comp.SetData(data, no, parts, OnClickSelect, OnClickDetail, isFaboriteFrame, m_CheckBoxFavoriteEnable);
		}
		// Reports success even when the row object has no PainStockWindow.
		return true;
	}

	/// <summary>
	/// 所持リストを取得.
	/// </summary>
	public painUnitData[] GetUnitDataList()
	{
		// Returns the live array, in the order of the last SetData sort.
		return m_UnitDatas;
	}

	/// <summary>
	/// 選択数クリア.
	/// </summary>
	public void ClearStockList()
	{
		// Only empties the ID list. Rows keep their shown ticks until the next SetData or ReView
		// redraws them.
		m_SelectNoList.Clear();
	}

	/// <summary>
	/// 現在表示している個数を取得.
	/// </summary>
	/// <returns>個数.</returns>
	public int GetUnitDataNum()
	{
		// ALL counts every entry, and the other tabs count entries of the matching category. For
		// example, 3 units and 2 accessories give 5, 3 and 2. NONE falls through the switch and
		// gives 0.
		int num = 0;
		switch(m_ViewType)
		{
		case VIEW_TYPE.ALL:
			num = m_UnitDatas.Length;
			break;
		case VIEW_TYPE.AUTOMATON:
			foreach(painUnitData data in m_UnitDatas)
			{
				//オートマトンなら数を追加.
				if(data.category == (int)PainSys.CATEGORY.UNIT)
				{
					num ++;
				}
			}
			break;
		case VIEW_TYPE.ITEM:
			foreach(painUnitData data in m_UnitDatas)
			{
				//オートマトンのアクセサリーなら数を追加.
				if(data.category == (int)PainSys.CATEGORY.ACCESSORY)
				{
					num ++;
				}
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// 選択ボタン押下.
	/// </summary>
	/// <param name="no">表示番号.</param>
	/// <param name="selectEnable">選択可否.</param>
	/// <param name="gmo">選択したオブジェクト.</param>
	public bool OnClickSelect(int no, bool selectEnable, GameObject gmo)
	{
		//全ての中身が一つになった状態での配列数.
		if(m_UnitDatas == null)
		{
			return false;
		}
		int all = m_UnitDatas.Length;
		// An index outside the array returns false; PainStockWindow then clears that row's tick.
		if((no < 0) || (no >= all))
		{
			return false;
		}

		painUnitData data = m_UnitDatas[no];
		if(selectEnable == true)
		{
			if(m_MaxSelectNum > 0)
			{//最大数」が存在している＝複数選択モード
                // With a positive MaxSelectNum, a tick beyond the limit is refused. With a limit
                // of 5 and 5 IDs held, the sixth tick returns false and the row is unticked by its
                // caller.
                if(m_SelectNoList.Count >= m_MaxSelectNum)
				{
					return false;
				}
			}
			else
			{//最大数」が存在しない＝単数選択モード
				// In single-select mode the previously ticked row object is remembered, so
				// RemoveSelectNoList can untick it later.
				m_PreSelectObject = m_NowSelectObject;
				m_NowSelectObject = gmo;
			}
			// IDs are never added twice, so ticking the same row again leaves the list unchanged.
			if(m_SelectNoList.Contains(data.ID) == false)
			{//リストの中になければ登録.
				m_SelectNoList.Add(data.ID);
			}
		}
		else
		{
			//スタックリストから消す.
			RemoveSelectNoList(data.ID);
		}

		if(m_ClickSelectFunc != null)
		{
			// The owner's callback runs after the list is already updated, with the entry's ID and
			// the new tick state.
			m_ClickSelectFunc(data.ID, selectEnable);
		}

		if(m_ReViewEnable == true)
		{
			// A redraw requested through SetReView is carried out here, after the click, and only
			// once.
			ReView();
		}

		//チュートリアル
		if ( PainSys.GetTutorialNo() == 700 && selectEnable == true )
        {
            // While the tutorial number is 700, ticking an entry calls OnClickTutorialForEnhance5
            // on the main system cast to PainMainAutomaton.
            PainMainAutomaton mainAutomaton = CommonSys.GetSystem () as PainMainAutomaton;
            mainAutomaton.OnClickTutorialForEnhance5 ();
        }

		return true;
	}

	/// <summary>
	/// 要素をリストから削除.
	/// </summary>
	/// <param name="no">リストのno.</param>
	public void RemoveSelectNoList(int no)
	{
		// List.Remove removes the first match, and since IDs are never added twice that clears the
		// ID entirely. The remembered previous row object is then unticked and forgotten.
		m_SelectNoList.Remove(no);

		//前回選択していた箇所を解除する.
		if(m_PreSelectObject != null)
		{
			PainStockWindow icon = m_PreSelectObject.GetComponent<PainStockWindow>();
			if(icon != null)
			{//前回選択中を解除。
				icon.SwitchCheckBox(false);
			}
			m_PreSelectObject = null;
		}
	}

	/// <summary>
	/// リビュー要求.
	/// </summary>
	public void SetReView()
	{
		// This only sets a flag; the redraw happens at the next OnClickSelect.
		m_ReViewEnable = true;
	}

	/// <summary>
	/// リビュー.
	/// </summary>
	public void ReView()
	{
		// The position is reset before SetData, so every redraw starts the list from the top.
		m_List.ResetPosition();
		//チェックボックスのタイプによって、ラベルのオンオフを切り替える.
		// The back snapshot stays the one taken when the window was opened.
		List<int> backNoList = m_BackNoList;
		// Replays the stored arguments with clearList false and the count for the current filter.
		SetData(m_UnitDatas, m_MaxUnitNum, GetUnitDataNum(), m_ClickOKFunc, m_ClickCancelFunc, m_ClickSelectFunc, false, m_CheckBoxFavoriteEnable);
		m_BackNoList = backNoList;
		// Clearing the request here means a SetReView made before this redraw does not cause a
		// second one.
		m_ReViewEnable = false;
	}

	/// <summary>
	/// 選択中のリストにnoが含まれているか探す.
	/// </summary>
	/// <param name="no">管理情報のno.</param>
	public bool SearchSelectNoList(int no)
	{
		// A linear scan over the IDs that gives the same result as Contains.
		foreach(int stockNo in m_SelectNoList)
		{
			if(stockNo == no)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 選択済みのリスト.
	/// </summary>
	public List<int> GetSelectNoList()
	{
		// Returns the live list. OnClickBack replaces the field with a new list, so a reference
		// fetched before then no longer follows the selection.
		return m_SelectNoList;
	}

	/// <summary>
	/// 戻るボタン押下.
	/// </summary>
	public void OnClickBack()
	{
		Close(false);
		// Restores the ticks held when SetData was last called from outside, discarding any
		// changes made since.
		m_SelectNoList = new List<int>(m_BackNoList);
	}

	/// <summary>
	/// キャンセルボタン押下.
	/// </summary>
	public void OnClickCancel()
	{
		if(m_ClickCancelFunc != null)
		{
			// When a cancel callback is set, it replaces the default close, and the window stays
			// open unless the callback closes it.
			m_ClickCancelFunc();
			return;
		}
		Close(false);
	}

	/// <summary>
	/// 決定ボタン押下.
	/// </summary>
	public void OnClickOK()
	{
		if(m_ClickOKFunc != null)
		{
			// The OK callback gets the live selection list, and its return value is ignored.
			// Without a callback the window just closes.
			m_ClickOKFunc(m_SelectNoList);
		}
		else
		{
			Close(false);
		}

		//チュートリアル
		if ( PainSys.GetTutorialNo() == 700 )
        {
            // The tutorial step runs whether or not an OK callback was set.
            PainMainAutomaton mainAutomaton = CommonSys.GetSystem () as PainMainAutomaton;
            mainAutomaton.OnClickTutorialForEnhance6 ();
        }
	}

	/// <summary>
	/// すべて表示.
	/// </summary>
	public void OnClickViewAll()
	{
		ChangeViewType(VIEW_TYPE.ALL);
		// Each tab sets both the view type used for counting and the third sort key used by the
		// comparison, then ReView redraws the list.
		m_Sort3 = PainSys.SORT_3.ALL;
		ReView();
	}

	/// <summary>
	/// オートマトンみ表示.
	/// </summary>
	public void OnClickViewAutomaton()
	{
		ChangeViewType(VIEW_TYPE.AUTOMATON);
		m_Sort3 = PainSys.SORT_3.UNIT;
		ReView();
	}

	/// <summary>
	/// アクセサリー表示.
	/// </summary>
	public void OnClickViewItem()
	{
		ChangeViewType(VIEW_TYPE.ITEM);
		m_Sort3 = PainSys.SORT_3.ACCESSORY;
		ReView();
	}

	/// <summary>
	/// ソートボタン押下.
	/// </summary>
	public void OnClickSort()
	{
		if(m_SortWindow == null)
		{
			// An existing sort panel under the UI actor root is reused; otherwise one is
			// instantiated under this window's parent. Later opens reactivate the cached panel.
			GameObject obj = CommonUtil.SearchGroupChild("Panel_sort_type", CommonSys.GetSystem().GetUIActorTransform(), 0);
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
		// The panel opens showing the current keys, and calls OnClickSortOK when confirmed.
		m_SortWindow.SetData(m_Sort1, m_Sort2, OnClickSortOK);
		m_SortWindow.Open();
	}

	/// <summary>
	/// ソートボタン押下確定.
	/// </summary>
	/// <param name="sort1">ソートタイプ1.</param>
	/// <param name="sort2">ソートタイプ2.</param>
	public bool OnClickSortOK(PainSys.SORT_1 sort1, PainSys.SORT_2 sort2)
	{
		m_Sort1 = sort1;
		m_Sort2 = sort2;
		// ReView's SetData re-sorts with the new keys and swaps the sort label texture.
		ReView();
		return true;
	}

	/// <summary>
	/// ユニット詳細ボタンコールバック.
	/// </summary>
	/// <param name="no">表示番号.</param>
	/// <param name="func">詳細OK時のコールバック.</param>
	public bool OnClickDetail(int no, Func<bool> func)
	{
		if(_isOpenDetailWindow == true)
		{
			// Only one detail window at a time: a second click while one is open returns false.
			// OnClickDetailOK clears the flag.
			return false;
		}
		_isOpenDetailWindow = true;

		// func is the row's UpdateDisplay. It is called when the detail closes, so the row
		// reflects any favourite change.
		m_ClickDetailFunc = func;

		//オートマトン詳細画面表示.
		if(m_UnitDatas[no].category == 1)
		{
			// Category value 1 opens the character detail; any other category opens the accessory
			// detail.
			CreateUnitDetail(m_UnitDatas[no]);
		}
		//アイテム詳細画面表示.
		else
		{
			CreateAccessoryDetail(m_UnitDatas[no]);
		}
		return true;
	}

	/// <summary>
	/// ユニット詳細生成.
	/// </summary>
	/// <param name="data">データ.</param>
	private void CreateUnitDetail(painUnitData data)
	{
		if(m_UnitDetailWindow == null)
		{
			GameObject obj;
			// An existing panel found by name under the UI actor root is reused before the prefab
			// is instantiated, so PainSubSlotWindow, which looks up the same name, shares the same
			// panel.
			obj = CommonUtil.SearchGroupChild("Panel_detail_automaton", CommonSys.GetSystem().GetUIActorTransform(), 0);
			if(obj == null)
			{
				obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_detail_automaton", "Panel_detail_automaton", CommonSys.GetSystem().GetUIActorTransform());
			}
			m_UnitDetailWindow = obj.GetComponent<PainCharacterDetailWindow>();
		}
		else
		{
			m_UnitDetailWindow.gameObject.SetActive(true);
		}
		m_UnitDetailWindow.SetData(data, OnClickDetailOK);
		m_UnitDetailWindow.Open();
	}

	/// <summary>
	/// アクセサリー詳細生成.
	/// </summary>
	/// <param name="data">データ.</param>
	private void CreateAccessoryDetail(painUnitData data)
	{
		if(m_ItemDetailWindow == null)
		{
			GameObject obj;
			obj = CommonUtil.SearchGroupChild("Panel_detail_item", CommonSys.GetSystem().GetUIActorTransform(), 0);
			if(obj == null)
			{
				obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_detail_item", "Panel_detail_item", CommonSys.GetSystem().GetUIActorTransform());
			}
			m_ItemDetailWindow = obj.GetComponent<PainItemDetailWindow>();
		}
		else
		{
			m_ItemDetailWindow.gameObject.SetActive(true);
		}
		// Unlike the character detail, the accessory detail also receives a text from PainSys as
		// its second argument.
		m_ItemDetailWindow.SetData(data, PainSys.GetText("Automaton", 131020), OnClickDetailOK);
		m_ItemDetailWindow.Open();
	}

	/// <summary>
	/// ユニット詳細表示OKボタンコールバック.
	/// </summary>
	/// <param name="unit">表示していたユニットデータ.</param>
	/// <returns>処理成功可否.</returns>
	public bool OnClickDetailOK(painUnitData unit)
	{
		if(m_ClickDetailFunc != null)
		{
			// The row is refreshed first. If the entry is now a favourite and was ticked, it is
			// then unticked, the select callback is told, and the list is redrawn, so a favourite
			// does not stay selected.
			m_ClickDetailFunc();
		}

		// 詳細画面でお気に入りチェック状態にしたオートマは選択中リストから外す.
		if(unit != null && unit.IsFavorite == true)
		{
			if(m_SelectNoList.Contains(unit.ID) == true)
			{
				RemoveSelectNoList(unit.ID);
				if(m_ClickSelectFunc != null)
				{
					m_ClickSelectFunc(unit.ID, false);
				}
				ReView();
			}
		}

		// The flag is cleared last, so the next detail click goes through.
		_isOpenDetailWindow = false;
		return true;
	}

	/// <summary>
	/// プレイヤーのオートマトンリストから、指定index番選択済みデータを取得する.
	/// </summary>
	/// <param name="index"></param>
	public painUnitData GetSelectUnit(int index)
	{
		painUnitData sdata = null;
		// index is a position in the selection list, not in the data array. The ID found there is
		// matched against the array, and null comes back when no entry has that ID. An empty
		// selection returns null without reading index.
		if (m_SelectNoList.Count > 0)
		{
			int dataNo = m_SelectNoList[index];
			for (int i = 0, im = m_UnitDatas.Length; i < im; ++i )
			{
				if (dataNo == m_UnitDatas[i].ID)
				{
					sdata = m_UnitDatas[i];
					break;
				}
			}
		}
		return sdata;
	}

	/// <summary>
	/// 選択済みユニットの中にレアリティが緑以上のものが含まれるかどうかをチェックする.
	/// </summary>
	/// <returns></returns>
	public bool CheckSelectRarity()
	{
		for (int i = 0, im = m_SelectNoList.Count; i < im; ++i)
		{
			painUnitData data = GetSelectUnit(i);
			if (data != null)
			{
				// Returns true as soon as any selected entry has a rarity at or above STAR_2.
				if (data.rarity >= (int)PainSys.RARITY.STAR_2)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 選択済みユニットの中に既にカスタムオートマのものが含まれるかどうかをチェックする.
	/// </summary>
	/// <returns></returns>
	public bool CheckSelectCustom()
	{
		for (int i = 0, im = m_SelectNoList.Count; i < im; ++i)
		{
			painUnitData data = GetSelectUnit(i);
			if (data != null)
			{
				//カスタムオートマ.
				if (data.category == (int)PainSys.CATEGORY.UNIT)
				{
					for (int j = 0; j < data.itemIndexs.Length; ++j)
					{
						//カスタムオートマで装着アクセサリ枠に何か装着したオートマなら削除不可.
						if (data.itemIndexs[j] != 0)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// チュートリアル用に、チェックボックスをデフォルトの形態から変える場合.
	/// </summary>
	public void SetCheckBoxViewType(ECheckBoxViewType type)
	{
		// Takes effect when rows are next filled by SetDataFunc, not on rows already shown.
		m_CheckBoxViewType = type;
	}
	
	/// <summary>
	/// チュートリアル用に、チェックボックスをデフォルトの形態から変える場合、使用するenum
	/// </summary>
	public enum ECheckBoxViewType
	{
		eNormal,
		eFavorite,

	}

	/// <summary>
	/// 表示タイプ.
	/// </summary>
	private enum VIEW_TYPE
	{
		NONE,
		ALL,
		AUTOMATON,
		ITEM,
	}
}
