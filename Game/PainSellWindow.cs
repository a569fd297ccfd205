/*
 * Provides a sell screen for units. SetData hands the unit list to the PainStockListWindow on the
 * same object, and each selection change re-sums the salePrice of the selected IDs into
 * m_SellMoney and the total label. Selling passes through up to two warning dialogs, custom first
 * and then rarity, before a check window lists the chosen units. Confirming runs a coroutine that
 * sends the selected IDs to the server, reloads the list, and on rslt 1 adds the stored total to
 * the local ether and game money. m_Base is fetched in Awake and handles locking, the connecting
 * display and the server calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
*	売却
*/
public class PainSellWindow : WindowBaseUI
{
    /**
	* SE再生
	*/
    private const int PLAY_SE_NO_SALE_SUCCESS = 4;

    /// <summary>
    /// These are public, but Create overwrites m_TotalEther and m_Tips by lookup. m_SellButton is
    /// only used if it has been assigned, since every use is null-checked.
    /// </summary>
    public UILabel				m_TotalEther;		///< 売却合計額
	public UILabel				m_Tips;				///< 人形数
	public UIImageButton		m_SellButton;		///< 売却

	private PainMainAutomaton	m_Base;				///< メイン

	private painUnitData[]		m_UnitDatas;		///< ユニット一覧
	private PainStockListWindow		m_StockList;		///< ストックリスト
	private CommonWindow		m_CommonWindow;		///< 共通ウィンドウ
	private PainCheckWindow			m_CheckWindow;		///< 確認ウィンドウ

	private int					m_SellMoney;		///< 売却金額

	/// <summary>
	/// The value is copied into the stock list's MaxSelectNum in Create, so changing it after Awake
	/// does not reach the list.
	/// </summary>
	public int		m_SelectMax			= 10;		///< 人形選択数
	private GameObject m_objCompleteTaskPanel = null;       // カリキュラムタスク達成表示パネル

    /** コンストラクタ
	*/
    public PainSellWindow ()
	{
	}

	/** 初期化
	*/
	public override void Awake ()
	{
		base.Awake();

		m_Base = CommonSys.GetSystem() as PainMainAutomaton;
		Create();
	}

	/** 作成
	*/
	public void Create ()
	{
		GameObject linkObj;

		// 戻る
		CommonUtil.SearchLinkButton("Button_back", "linkButton_back", transform, this.gameObject, "OnClickBack");
		CommonUtil.SearchLinkButton("Button_back_none", "linkButton_back_none", transform, this.gameObject, "OnClickBack");

		// 売却合計額
		linkObj = CommonUtil.SearchLinkObject("Stock_ether", "linkStock_ether", transform);
		// The lookups are chained without null checks, so the Stock_ether link and its label must
		// exist.
		m_TotalEther = CommonUtil.SearchGroupChild("objLabel_stock", linkObj.transform).GetComponent<UILabel>();

		// Info
		linkObj = CommonUtil.SearchLinkObject("Panel_tips_bar", "linkTips", transform);
		m_Tips = CommonUtil.SearchGroupChild("objLabel_tips", linkObj.transform).GetComponent<UILabel>();

		// If the component is missing, only this setup is skipped; SetData and the selection
		// handler still use m_StockList unchecked.
		m_StockList = GetComponent<PainStockListWindow>();

		if (m_StockList != null) {
			m_StockList.SetCheckBoxViewType(PainStockListWindow.ECheckBoxViewType.eFavorite);
			m_StockList.MaxSelectNum	= m_SelectMax;
		}

		m_SellMoney = 0;
	}

	/** データ設定
	*/
	public void SetData (painUnitData[] unitDatas, int maxNum)
	{
		if (m_SellButton != null) {
			// The sell button stays disabled after each SetData until OnClickSelect sees at least
			// one selection.
			m_SellButton.isEnabled = false;
		}

		m_UnitDatas	= unitDatas;

		// OnClickSell is registered as the sell callback and OnClickSelect as the per-selection
		// callback.
		m_StockList.SetData(m_UnitDatas, maxNum, 0, OnClickSell, null, OnClickSelect, true);

		// This looks up objLabel_tips directly under this object rather than through linkTips, and
		// replaces the label found in Create.
		GameObject groupObj = CommonUtil.SearchGroupChild("objLabel_tips", transform);
		m_Tips = groupObj.GetComponent<UILabel>();
		m_Tips.text = PainSys.GetText("Automaton", 131280);
	}

	/** 選択時
	*/
	public bool OnClickSelect (int no, bool selectEnable)
	{
		List<int> noList = m_StockList.GetSelectNoList();
		int count = noList.Count;

		if (m_SellButton != null) {
			if (count > 0) {
				m_SellButton.isEnabled = true;
			}
			else {
				m_SellButton.isEnabled = false;
			}
		}

		if (m_TotalEther != null) {

			int sum = 0;
			if (noList != null) {
				int num = m_UnitDatas.Length;
				// For each selected ID, the unit array is searched linearly and the first match's
				// salePrice is added; an ID with no match adds nothing. For example, selected IDs
				// 7 and 9 priced 100 and 250 give a sum of 350.
				for (int i = 0; i < count; i++) {
					int selectNo = noList[i];
					for (int j = 0; j < num; j++) {
						if (selectNo == m_UnitDatas[j].ID) {
							sum += m_UnitDatas[j].salePrice;
							break;
						}
					}
				}
			}

			// m_SellMoney is updated only when the total label exists, and the sell coroutine
			// credits this value.
			m_SellMoney = sum;

			m_TotalEther.text = sum.ToString();
		}

		return true;
	}

	/** 戻るクリック
	*/
	public void OnClickBack ()
	{
		// Closes this screen, then reactivates, refreshes and opens the main automaton window,
		// moves the character back to its default position and restores control view 1.
		Close();

		PainMainAutomaton base1 = CommonSys.GetSystem() as PainMainAutomaton;

		base1.m_AutomatonWindow.gameObject.SetActive(true);
		base1.m_AutomatonWindow.SetData();
		base1.m_AutomatonWindow.Open();
		base1.SetCharacterMove(PainMainAutomaton.DEFAULT_POS_CHARA, 1.0f);

		m_Base.SetPlayerControlView(1);
	}

	/** 売却クリック
	*/
	public bool OnClickSell (List<int> list)
	{
		// An empty selection does nothing.
		if (list.Count < 1) {
			return true;
		}

		// The custom warning comes first. If the selection is also rare, OnDialogClickCheckCustom
		// shows the rarity warning after confirmation, so both warnings are accepted before the
		// check window appears.
		if (m_StockList.CheckSelectCustom()) {
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130930),
															CommonWindow.BTN_TYPE.TWO, OnDialogClickCheckCustom);
		}
		else if (m_StockList.CheckSelectRarity()) {
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130900),
															CommonWindow.BTN_TYPE.TWO, OnDialogClickCheck);
		}
		else {
			CreateCheckWindow();
		}
		return true;
	}

	public bool OnDialogClickCheckCustom (GameObject obj, int no)
	{
		m_CommonWindow.Close();

		// Only button 1 continues; any other button just closes the warning.
		if (no == 1) {

			if (m_StockList.CheckSelectRarity()) {
				m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130900),
																CommonWindow.BTN_TYPE.TWO, OnDialogClickCheck);
			}
			else {
				CreateCheckWindow();
			}
		}

		return true;
	}

	public bool OnDialogClickCheck (GameObject obj, int no)
	{
		m_CommonWindow.Close();

		if (no == 1) {
			CreateCheckWindow();
		}

		return true;
	}

	public void CreateCheckWindow ()
	{
		// The check window is created once under the parent and reused after that.
		if (m_CheckWindow == null) {
			GameObject informationObj = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_check", "Panel_check", transform.parent);
			m_CheckWindow = informationObj.GetComponent<PainCheckWindow>();
		}
		else {
			m_CheckWindow.gameObject.SetActive(true);
		}

		// 選ばれたもの
		List<int> no = m_StockList.GetSelectNoList();
		int num = no.Count;
		painUnitData[] datas = new painUnitData[num];
		for (int i = 0; i < num; i++) {
			// Units are taken by selection index, not by ID, in the same order as the selection
			// list.
			datas[i] = m_StockList.GetSelectUnit(i);
		}

		m_CheckWindow.SetData(datas, PainSys.GetText("Automaton", 130910), OnClickCheckSell);
		m_CheckWindow.Open();
	}

	/** クリック　確認
	*/
	public bool OnClickCheckSell (GameObject obj, int no)
	{
		// The sell coroutine runs on m_Base, and the check window stays open until the coroutine
		// closes it. Any other button closes it at once.
		if (no == 1) {
			// 売却
			m_Base.StartCoroutine(yieldOnClickCheckSell());
		}
		else {
			m_CheckWindow.Close();
		}
		return true;
	}

	public IEnumerator yieldOnClickCheckSell ()
	{
		m_Base.LockButton();
		m_Base.OpenConnecting();

		List<int> list = m_StockList.GetSelectNoList();
		int[] sellIDs = list.ToArray();
		// The total is captured before the server wait, and this captured value, not m_SellMoney,
		// is credited afterwards.
		int sellMoney = m_SellMoney;
		yield return m_Base.StartCoroutine(m_Base.ReadServerData_Sell(sellIDs));

		// The list is reloaded from the server data whatever rslt is, before buttons are unlocked.
		SetData(m_Base.GetAllUnitData(true, 0), m_Base.GetAutomatonData().maxUnitNum);

		m_Base.CloseConnecting();
		m_Base.UnlockButton();
		m_CheckWindow.Close();

		if (m_Base.GetAutomatonData().rslt == 1) {
            Func<GameObject, int, bool> funcComplete = null;
            // When the server reports a completed task, closing the success dialog opens the
            // unlock panel; otherwise the dialog has no callback.
            if (m_Base.GetAutomatonData().isCompleteTask) {
                funcComplete = CompleteTaskPanel;
            }
            // 成功SE再生　仕様にはSEがなかったが、だいぶ寂しかったので
            CommonSys.PlaySE(PLAY_SE_NO_SALE_SUCCESS, 1f, 1f);
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130920), 
                                                            CommonWindow.BTN_TYPE.ONE, funcComplete);

            // 所持金を更新
            if (m_Base.GetAutomatonData().mixInfo != null)
            {
                // The local balance is updated without a new server read. For example, ether 1000
                // plus a sale of 350 gives 1350, and gameMoney is then set to the same 1350.
                m_Base.GetAutomatonData().mixInfo.ether += sellMoney;
            }
            if (m_Base.GetAutomatonData().userData != null && m_Base.GetAutomatonData().mixInfo != null)
            {
                m_Base.GetAutomatonData().userData.gameMoney = m_Base.GetAutomatonData().mixInfo.ether;
            }
        }

		yield return null;
    }
    /// <summary>
    /// カリキュラム完了通知ウィンドウ作成
    /// </summary>
    private bool CompleteTaskPanel(GameObject o, int type)
    {
        // ダイアログの表示
        m_objCompleteTaskPanel = CommonUtil.InstantiatePrefub(
                    "Prefabs/Automaton/Panel_unlock",
                    "Panel_unlock", transform.parent);
        // ボタンパネルと同じPositionに配置するために、zで少し前に出しておく。
        float z = -150f;
        // Keeps x and y and sets the world z to -150 so the panel sits in front of the button
        // panel.
        m_objCompleteTaskPanel.transform.position = new Vector3(
            m_objCompleteTaskPanel.transform.position.x,
            m_objCompleteTaskPanel.transform.position.y,
            z);

        UIButtonMessage buttonClose = CommonUtil.SearchGroupChild("objButton",
                    CommonUtil.SearchLinkObject(
                    "Button_type1", "linkButton_type1",
                    m_objCompleteTaskPanel.transform).transform).GetComponent<UIButtonMessage>();
        if (buttonClose != null)
        {
            // Routes the panel's close button to OnClickCloseCompleteTaskPanel on this object.
            buttonClose.target = gameObject;
            buttonClose.functionName = "OnClickCloseCompleteTaskPanel";
        }
        // 内容
        UILabel label = CommonUtil.SearchGroupChild(
            "objLabel_message", m_objCompleteTaskPanel.transform).GetComponent<UILabel>();
        if (label != null)
        {
            label.text = CommonUtil.StrFormat(PainSys.GetText("Curriculum", 280140));
        }
        return true;
    }

    /// <summary>
    /// 完了パネルを閉じるボタン
    /// </summary>
    public void OnClickCloseCompleteTaskPanel()
    {
        if (m_objCompleteTaskPanel)
        {
            UnityEngine.GameObject.Destroy(m_objCompleteTaskPanel);
        }
        // The success dialog is still open at this point, because CompleteTaskPanel was its
        // callback and did not close it, so it is closed here after the panel is destroyed.
        m_CommonWindow.Close();
    }
}
