/*
 * Shows a screen for removing an accessory by spending one of three items. Awake calls Create,
 * which finds the three item icon and count pairs, the effect, name and message labels, the
 * thumbnail icon and the close button under this object. SetData then stores the accessory and the
 * item array and fills those widgets, indexing the array through ITEM. Each OnClickUse handler
 * either shows a shortage dialog or opens a shared item check window. Confirming that window runs
 * yieldOnDialog1Click_Use, which sends the accessory ID to the server and shows a result dialog
 * whose close button also closes this window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
*	アクセサリ装備外し
*/
public class PainRemoveItemWindow : WindowBaseUI
{
	/// <summary>
	/// アイテム
	/// </summary>
	public enum ITEM
	{
		/// <summary>
		/// The values are array indices in the reverse of the on-screen order: USE1 reads
		/// itemDatas[2] and USE3 reads itemDatas[0], so itemDatas needs at least three entries.
		/// </summary>
		USE1	= 2,
		USE2	= 1,
		USE3	= 0,
	}


	private GameObject		m_uiMagicTex1;			///< アイテム1テクスチャ
	private GameObject		m_uiMagicTex2;			///< アイテム2テクスチャ
	private GameObject		m_uiMagicTex3;			///< アイテム3テクスチャ

	private UILabel			m_uiMagicNum1;			///< アイテム所持数1
	private UILabel			m_uiMagicNum2;			///< アイテム所持数2
	private UILabel			m_uiMagicNum3;			///< アイテム所持数3

	private UILabel			m_uiEfficacy;			///< 効果説明
	private UILabel			m_uiName;				///< 名前
	private UILabel			m_uiMessage;			///< メッセージ
	private painThumbiconWindow	m_Icon;				///< アイコン

	private painCustomInfo	m_CustomInfo;			///< カスタム
	private painUnitData	m_AcceData;				///< アクセサリデータ
	private painItemData[]	m_ItemDatas;			///< アイテムデータ

	private PainItemCheckWindow	m_ItemCheckWindow;	///< アイテム確認ウィンドウ
	private CommonWindow	m_CommonWindow;			///< 共通ウィンドウ

	/** コンストラクタ
	*/
	public PainRemoveItemWindow ()
	{
	}

	/** 初期化
	*/
	public override void Awake ()
	{
		base.Awake();

		Create();
	}

	/** 作成
	*/
	public void Create ()
	{
		GameObject linkObj;
		GameObject groupObj;

		// アイテム1テクスチャ
		groupObj = CommonUtil.SearchGroupChild("objMagictool_1", transform);
		// groupObj is used without a null test, so each objMagictool_n group must be found; only
		// the stock labels beneath it are guarded.
		m_uiMagicTex1 = CommonUtil.SearchGroupChild("objTexture_item", groupObj.transform);

		// アイテム1数
		linkObj = CommonUtil.SearchGroupChild("objLabel_stock_item_1", groupObj.transform);
		if (linkObj != null) {
			m_uiMagicNum1 = linkObj.GetComponent<UILabel>();
		}

		// アイテム2テクスチャ
		groupObj = CommonUtil.SearchGroupChild("objMagictool_2", transform);
		m_uiMagicTex2 = CommonUtil.SearchGroupChild("objTexture_item", groupObj.transform);

		// アイテム2数
		linkObj = CommonUtil.SearchGroupChild("objLabel_stock_item_2", groupObj.transform);
		if (linkObj != null) {
			m_uiMagicNum2 = linkObj.GetComponent<UILabel>();
		}

		// アイテム3テクスチャ
		groupObj = CommonUtil.SearchGroupChild("objMagictool_3", transform);
		m_uiMagicTex3 = CommonUtil.SearchGroupChild("objTexture_item", groupObj.transform);

		// アイテム3数
		linkObj = CommonUtil.SearchGroupChild("objLabel_stock_item_3", groupObj.transform);
		if (linkObj != null) {
			m_uiMagicNum3 = linkObj.GetComponent<UILabel>();
		}

		// 効果説明
		linkObj = CommonUtil.SearchGroupChild("objLabel_effect", transform);
		if (linkObj != null) {
			m_uiEfficacy = linkObj.GetComponent<UILabel>();
		}

		// 名前
		linkObj = CommonUtil.SearchGroupChild("objLabel_name", transform);
		if (linkObj != null) {
			m_uiName = linkObj.GetComponent<UILabel>();
		}

		// メッセージ
		linkObj = CommonUtil.SearchGroupChild("objLabel_message", transform);
		if (linkObj != null) {
			m_uiMessage = linkObj.GetComponent<UILabel>();
		}

		// アイコン
		linkObj = CommonUtil.SearchLinkObject("Thumbicon", "linkThumbicon", transform);
		// Unlike the labels, the thumbnail link is used without a null check, so the Thumbicon
		// link must be present.
		m_Icon = linkObj.GetComponent<painThumbiconWindow>();

		// 閉じる
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, gameObject, "OnClickClose");
	}

	/** データ設定
	*/
	public void SetData (painCustomInfo info, painUnitData acceData, painItemData[] itemDatas)
	{
		// Create (run from Awake) must have filled the widget fields first; itemDatas is kept for
		// the click handlers and acceData for the server call. Each texture path is built from
		// modelID, so a modelID of 5 gives "Textures/common/cmn_item_icon/5_icon".
		m_CustomInfo = info;
		m_AcceData = acceData;
		m_ItemDatas = itemDatas;

		// アイテム1
		CommonSys.GetSystem().ChangeTexture(m_uiMagicTex1, "Textures/common/cmn_item_icon/" + itemDatas[ (int)ITEM.USE1 ].modelID + "_icon");
		// The count labels are written without the null checks used for the other labels, so their
		// children must exist.
		m_uiMagicNum1.text = itemDatas[ (int)ITEM.USE1 ].num.ToString();

		// アイテム2
		CommonSys.GetSystem().ChangeTexture(m_uiMagicTex2, "Textures/common/cmn_item_icon/" + itemDatas[ (int)ITEM.USE2 ].modelID + "_icon");
		m_uiMagicNum2.text = itemDatas[ (int)ITEM.USE2 ].num.ToString();

		// アイテム3
		CommonSys.GetSystem().ChangeTexture(m_uiMagicTex3, "Textures/common/cmn_item_icon/" + itemDatas[ (int)ITEM.USE3 ].modelID + "_icon");
		m_uiMagicNum3.text = itemDatas[ (int)ITEM.USE3 ].num.ToString();

		// 効果説明
		if (m_uiEfficacy != null) {
			// The effect text is formatted using the accessory's own data.
			m_uiEfficacy.text = PainSys.StrFormatUnitData(acceData.efficacyText, acceData);
		}

		// 名前
		if (m_uiName != null) {
			m_uiName.text = acceData.name;
		}

		// メッセージ
		if (m_uiMessage != null) {
			m_uiMessage.text = PainSys.GetText("Automaton", 131220);
		}
		
		m_Icon.SetData(new painIconData(acceData));
	}

	/** 閉じるクリック
	*/
	public void OnClickClose ()
	{
		Close();
	}

	/** 確認ウィンドウ作成
	*/
	public void CreateItemCheckWindow (painItemData itemData, string text, CommonWindow.BTN_TYPE type, Func<GameObject, int, bool> func)
	{
		// The check window is created once under this window's parent and then reactivated and
		// reused. Each call passes its own text, button type and callback to SetData before Open.
		if (m_ItemCheckWindow == null) {
			GameObject checkObj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_cmn_dialogue_item", "Panel_cmn_dialogue_item", transform.parent);
			m_ItemCheckWindow = checkObj.GetComponent<PainItemCheckWindow>();
		}
		else {
			m_ItemCheckWindow.gameObject.SetActive(true);
		}
		m_ItemCheckWindow.SetData(itemData, text, type, func);
		m_ItemCheckWindow.Open();
	}

	/** アイテム1クリック
	*/
	public void OnClickUse1 ()
	{
		// A count of zero or less shows a two-button dialog that can lead to the shop. Items 2 and
		// 3 show a one-button notice with no callback instead.
		if (m_ItemDatas[ (int)ITEM.USE1 ].num <= 0) {
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130710),
															CommonWindow.BTN_TYPE.TWO, OnDialog1Click_JumpShop);
		}
		else {
			// 確認ウィンドウ
			CreateItemCheckWindow(m_ItemDatas[ (int)ITEM.USE1 ], PainSys.GetText("Automaton", 130720), CommonWindow.BTN_TYPE.TWO, OnDialog1Click_Use1);
		}
	}

	/** ダイアログ1クリック　ショップへ移動
	*/
	public bool OnDialog1Click_JumpShop (GameObject obj, int no)
	{
		m_CommonWindow.Close();

		// Any button other than number 1 only closes the dialog; number 1 changes the scene to
		// Shop.
		if (no != 1) {
			return true;
		}

		// ショップへ
		CommonSys.GetSystem().ChangeScene("Shop", null);
		return true;
	}

	/** ダイアログ1クリック　使用１
	*/
	public bool OnDialog1Click_Use1 (GameObject obj, int no)
	{
		// The check window is closed before the button is tested, so both cancel and confirm
		// dismiss it.
		m_ItemCheckWindow.Close();

		if (no != 1) {
			return true;
		}

		StartCoroutine(yieldOnDialog1Click_Use());

		return true;
	}

	/** ダイアログ1クリック　使用２
	*/
	public bool OnDialog1Click_Use2 (GameObject obj, int no)
	{
		m_ItemCheckWindow.Close();

		if (no != 1) {
			return true;
		}

		// All three use handlers start the same coroutine, which takes no argument and sends only
		// the accessory ID.
		StartCoroutine(yieldOnDialog1Click_Use());
		return true;
	}

	/** ダイアログ1クリック　使用３
	*/
	public bool OnDialog1Click_Use3 (GameObject obj, int no)
	{
		m_ItemCheckWindow.Close();

		if (no != 1) {
			return true;
		}

		StartCoroutine(yieldOnDialog1Click_Use());
		return true;
	}

	public IEnumerator yieldOnDialog1Click_Use ()
	{
		PainMainAutomaton main = CommonSys.GetSystem() as PainMainAutomaton;

		// Buttons stay locked and the connecting display stays shown for the whole server round
		// trip. Both are undone at the end on every path, including when rslt is not 1.
		main.LockButton();
		main.OpenConnecting();

		// Yielding the nested coroutine waits for the server read to finish before any result is
		// read.
		yield return StartCoroutine(main.ReadServerData_RemItem(m_AcceData.ID));
		
		// Only rslt 1 shows a dialog and refreshes the custom data from unitOnes. Any other result
		// just unlocks without a message.
		if ((main.GetAutomatonData().rslt == 1)) {
		
			if (main.GetAutomatonData().success) {
				// 成功
				m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130770),
																 CommonWindow.BTN_TYPE.ONE, OnDialogClick_Close);
			}
			else {
				// 失敗
				m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130780),
																 CommonWindow.BTN_TYPE.ONE, OnDialogClick_Close);
			}
			// 再取得
			main.SetDataCustom(main.GetAutomatonData().unitOnes, 0);
		}
		
		main.CloseConnecting();
		main.UnlockButton();
	}

	/** ダイアログクリック　閉じる
	*/
	public bool OnDialogClick_Close (GameObject obj, int no)
	{
		// Closes the result dialog and then this window, so both success and failure end the
		// removal screen.
		m_CommonWindow.Close();

		// 自分も閉じる
		Close();

		return true;
	}

	/** アイテム2クリック
	*/
	public void OnClickUse2 ()
	{
		// With no stock, a one-button notice is shown with a null callback.
		if (m_ItemDatas[ (int)ITEM.USE2 ].num <= 0) {
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent,
															PainSys.GetText("Automaton", 130790),
															CommonWindow.BTN_TYPE.ONE, null);
		}
		else {
			// 確認ウィンドウ
			CreateItemCheckWindow(m_ItemDatas[ (int)ITEM.USE2 ], PainSys.GetText("Automaton", 130800), CommonWindow.BTN_TYPE.TWO, OnDialog1Click_Use2);
		}
	}

	/** アイテム3クリック
	*/
	public void OnClickUse3 ()
	{
		if (m_ItemDatas[ (int)ITEM.USE3 ].num <= 0) {
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 131230),
															CommonWindow.BTN_TYPE.ONE, null);
		}
		else {
			// 確認ウィンドウ
			CreateItemCheckWindow(m_ItemDatas[ (int)ITEM.USE3 ], PainSys.GetText("Automaton", 130810), CommonWindow.BTN_TYPE.TWO, OnDialog1Click_Use3);
		}
	}
}
