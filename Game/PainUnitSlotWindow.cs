//----------------------------------------------
// 自動人形装備画面
//
// @date	2014/06/02
//----------------------------------------------
using UnityEngine;
using System;


/// <summary>
/// 自動人形装備画面.
/// </summary>
public class PainUnitSlotWindow : WindowBaseUI
{
	// アイテム
	public GameObject	m_uiData;
	// アイテム開放
	public GameObject	m_uiEmpty;
	// 自動人形テキスト
	public GameObject	m_CheckAutomaton;
	// アイテムテキスト
	public GameObject	m_CheckItem;

	/// <summary>
	/// Create fills these labels from children of the detail groups, and they stay unassigned when
	/// their group is absent.
	/// </summary>
	public UILabel		m_uiAutoName;
	public UILabel		m_uiItemEfficacy;
	public UILabel		m_uiItemName;
	/// <summary>
	/// Create assigns this only when it finds the linked thumbnail object, so every use checks it
	/// for null.
	/// </summary>
	public painThumbiconWindow		m_Icon;				// サムネ画像情報のスクリプト

	/// <summary>
	/// Obtained on the first detail click and reused on later clicks.
	/// </summary>
	public PainItemDetailWindow		m_ItemDetailWindow;	// 兵器画像情報のスクリプト

	// アイテムスロットをクリックした時のデリゲート
	System.Func<GameObject, bool> 	m_ClickItemSlot;
	// このスロットデータ
	painUnitData					m_ItemData;

	/**
	 * コンストラクタ.
	 */
	public PainUnitSlotWindow()
	{
	}

	/**
	 * AWAKE.
	 */
	public override void Awake()
	{
		base.Awake ();
		// Create runs after the base Awake so the child references exist before any SetData call.
		Create ();
	}

	/**
	 * 初期生成.
	 */
	public void Create()
	{
		// 詳細テキストグループ
		m_CheckAutomaton	= CommonUtil.SearchGroupChild("objCheckAutomaton", transform);
		m_CheckItem			= CommonUtil.SearchGroupChild("objCheckItem", transform);

		GameObject obj;
		// 自動人形系の詳細回路
		if (m_CheckAutomaton != null) {
			// テキスト名
			obj				= CommonUtil.SearchGroupChild("objLabel_name", m_CheckAutomaton.transform);
			m_uiAutoName	= obj.GetComponent<UILabel>();
		}
		// アイテム系の詳細回路
		if (m_CheckItem != null) {
			// 効果
			obj				= CommonUtil.SearchGroupChild("objLabel_effect", m_CheckItem.transform);
			m_uiItemEfficacy= obj.GetComponent<UILabel>();
			// テキスト名
			obj				= CommonUtil.SearchGroupChild("objLabel_name", m_CheckItem.transform);
			m_uiItemName	= obj.GetComponent<UILabel>();
		}

		// SetData shows exactly one of these two: the filled slot when enabled and the empty slot
		// otherwise.
		m_uiData		= CommonUtil.SearchGroupChild("objButton", transform);
		m_uiEmpty		= CommonUtil.SearchGroupChild("objButton_empty", transform);

		// サムネイル画像
		obj				= CommonUtil.SearchLinkObject("Thumbicon", "linkThumbicon", transform);
		if (obj != null) {
			m_Icon		= obj.GetComponent<painThumbiconWindow>();
		}
	}

	/**
	 * データをセットして表示を切り替える.
	 */
	public void SetData(painUnitData itemData, bool enable, System.Func<GameObject, bool> funcItemSlot)
	{
		// Stored in both branches, so clicks and the detail window still have the callback and
		// data while the slot shows as empty.
		m_ClickItemSlot	= funcItemSlot;
		m_ItemData		= itemData;

		// itemData is read in both branches, so it must not be null even when disabled. Category 1
		// shows the automaton group, and any other value shows the item group.
		if (enable) {
			// ON
			if (m_uiData != null) {
				m_uiData.SetActive(true);
			}
			if (m_uiEmpty != null) {
				m_uiEmpty.SetActive(false);
			}
			// 詳細回路
			if (itemData.category == 1) {
				// 自動人形
				if (m_CheckAutomaton != null) {
					m_CheckAutomaton.SetActive(true);
				}
				if (m_CheckItem != null) {
					m_CheckItem.SetActive(false);
				}
			} else {
				// アイテム
				if (m_CheckAutomaton != null) {
					m_CheckAutomaton.SetActive(false);
				}
				if (m_CheckItem != null) {
					m_CheckItem.SetActive(true);
				}
			}
			// 詳細回路: 自動人形
			if (m_CheckAutomaton != null) {
				// Each group's labels are written whenever that group exists, whatever the
				// category, so the hidden group also holds the current name.
				m_uiAutoName.text		= itemData.name;
			}
			// 詳細回路: アイテム
			if (m_CheckItem != null) {
				m_uiItemEfficacy.text	= PainSys.StrFormatUnitData(itemData.efficacyText, itemData);
				m_uiItemName.text		= itemData.name;
			}
			if (m_Icon != null) {
				m_Icon.SetData(new painIconData(itemData));
			}
		} else {
			// OFF
			if (m_uiData != null) {
				// The disabled branch switches groups but leaves the labels and icon untouched, so
				// they keep what the previous enabled call wrote.
				m_uiData.SetActive(false);
			}
			if (m_uiEmpty != null) {
				m_uiEmpty.SetActive(true);
			}
			// 詳細回路
			if (itemData.category == 1) {
				// 自動人形
				if (m_CheckAutomaton != null) {
					m_CheckAutomaton.SetActive(true);
				}
				if (m_CheckItem != null) {
					m_CheckItem.SetActive(false);
				}
			} else {
				// アイテム
				if (m_CheckAutomaton != null) {
					m_CheckAutomaton.SetActive(false);
				}
				if (m_CheckItem != null) {
					m_CheckItem.SetActive(true);
				}
			}
		}
	}

	/**
	 * アイテムスロットをクリックした時に呼ばれる.
	 */
	public void OnClickItemSlot()
	{
		if (m_ClickItemSlot != null) {
			// Passes this slot's own GameObject so one shared handler can tell which slot was
			// clicked, and the returned bool is ignored.
			m_ClickItemSlot(gameObject);
		}
	}

	/**
	 * アイテム詳細をクリックした時に呼ばれる.
	 */
	public void OnClickDetail()
	{
		// アイテム詳細のウィンドウを生成する
		if (m_ItemDetailWindow == null) {
			// @変更 2014/07/04 もし存在していたら、それを使う
			GameObject obj	= CommonUtil.SearchGroupChild("Panel_detail_item", CommonSys.GetSystem().GetUIActorTransform());
			// A detail panel already under the UI root is reused before a new one is made from the
			// prefab, so repeated slots share one panel.
			if (obj == null) {
				obj				= CommonUtil.InstantiatePrefub("Prefabs/common/Panel_detail_item", "Panel_detail_item", CommonSys.GetSystem().GetUIActorTransform());	// Local座標還元
			}
			m_ItemDetailWindow	= obj.GetComponent<PainItemDetailWindow>();
		} else {
			// On later clicks the cached window may have been hidden, so it is made active again
			// before new data is set.
			m_ItemDetailWindow.gameObject.SetActive(true);
		}

		// データをセット
		m_ItemDetailWindow.SetData(m_ItemData, PainSys.GetText("Automaton", 131110), OnClickDetailOK);
		// ダイアログ表示!!
		m_ItemDetailWindow.Open();
	}

	/**
	 * アイテム詳細ウィンドウで「OK」を選択した時に呼ばれる.
	 */
	public bool OnClickDetailOK(painUnitData unit)
	{
		// アイテムのサムネ画像を差し替える
		if (m_Icon != null) {
			// The icon is rebuilt from the slot's stored data, not from the unit the window passes
			// back.
			m_Icon.SetData(new painIconData(m_ItemData));
		}

		// Always reports success to the detail window.
		return true;
	}
}
