/*
 * Shows the locker's list of unit data and handles locker expansion. Awake links the back buttons
 * and caches the stock list component, and SetData stores the unit data that the list shows and
 * that the refresh after expansion reuses. An expand click compares the expansion item count with
 * its price and opens a two-button dialog leading to the shop scene or the expansion coroutine.
 * The coroutine waits on the server call, reports the capacity change when rslt is 1, and reloads
 * the list with the new maxUnitNum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ロッカー画面
/// </summary>
public class PainLockerWindow : WindowBaseUI
{
	private PainMainAutomaton	m_Base;
	private painUnitData[]		m_UnitDatas;
    private PainStockListWindow m_StockList = null;
	private CommonWindow			m_CommonWindow = null;
	
    /// <summary>
    /// コンストラクタ
    /// </summary>
	public PainLockerWindow() : base()
    {
    }

    /// <summary>
    /// 起こされた時の処理
    /// </summary>
    public override void Awake()
    {
		base.Awake();
		// The expansion steps read item, result and capacity values from this object's
		// GetAutomatonData.
		this.m_Base = (CommonSys.GetSystem() as PainMainAutomaton);
		this.Create();
    }
    /// <summary>
    /// コンポーネント作成
    /// </summary>
    public void Create()
    {
		//ボタン
		CommonUtil.SearchLinkButton("Button_back", "linkButton_back", this.transform, this.gameObject, "OnClickBack");
		// Both back buttons call the same handler.
		CommonUtil.SearchLinkButton("Button_back_none", "linkButton_back_none", this.transform, this.gameObject, "OnClickBack");

		// The stock list is taken from this same GameObject; SetData and the detail-window check
		// use it.
		this.m_StockList = this.GetComponent <PainStockListWindow>();
    }

    /// <summary>
    /// データセット
    /// </summary>
    /// <param name="unitDatas"> 搭乗データ</param>
    public void SetData(painUnitData[] unitDatas, int maxNum)
    {
		// Kept so the refresh after expansion can pass the same array again.
		this.m_UnitDatas = unitDatas;
		this.m_StockList.SetData(
			this.m_UnitDatas,
			maxNum,
			0,
			null,
			null,
			null,
			true,
			false
			);
    }

	// ================ ボタンコールバック ================
	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnClickBack()
	{
		this.Close(false);
		// Returning re-enables, refills and opens the automaton window, then moves the character
		// back to its default position.
		this.m_Base.m_AutomatonWindow.gameObject.SetActive(true);
		this.m_Base.m_AutomatonWindow.SetData();
		this.m_Base.m_AutomatonWindow.Open();
		this.m_Base.SetCharacterMove(PainMainAutomaton.DEFAULT_POS_CHARA, 1f);
		this.m_Base.SetPlayerControlView(1);
	}


	/// <summary>
	/// ロッカー拡張アイテムをクリック
	/// </summary>
	public void OnClickLockerExpand()
	{
		// Clicks are ignored while the stock list's detail window is open.
		if(this.m_StockList != null && this.m_StockList.isOpenDetailWindow == true){ return; }

		// With num 2 and price 3, the shortage dialog is shown and its confirm button leads to the
		// shop.
		if(this.m_Base.GetAutomatonData().lockerExpandItem.num < this.m_Base.GetAutomatonData().lockerExpandItem.price)
		{
			this.m_CommonWindow = CommonUtil.CreateCommonWindow(	this.m_CommonWindow,
																	this.transform.parent,
																	PainSys.GetText("Automaton",130520),	//アイテム数が足りません
																    CommonWindow.BTN_TYPE.TWO,
															        new System.Func<GameObject, int, bool>(this.OnClickShop));
		}
		else
		{
			string message = CommonUtil.StrFormat(PainSys.GetText("Automaton",131240),	//{0}を{1}個使いますか?　※現在{2}個持っています。
																	new string[]{	this.m_Base.GetAutomatonData().lockerExpandItem.name,
																					(this.m_Base.GetAutomatonData().lockerExpandItem.price > 0) ? this.m_Base.GetAutomatonData().lockerExpandItem.price.ToString():"1",
																					this.m_Base.GetAutomatonData().lockerExpandItem.num.ToString()});

			this.m_CommonWindow = CommonUtil.CreateCommonWindow(this.m_CommonWindow,
																this.transform.parent,
																message,
															    CommonWindow.BTN_TYPE.TWO,
														        new System.Func<GameObject, int, bool>(this.OnClickUse));
		}
	}
	public bool OnClickShop(GameObject aGameObject, int no)
	{
		switch(no)
		{
			// Button 2 only closes the dialog; numbers other than 1 and 2 do nothing, and the
			// method still returns true.
			case 2:
				this.m_CommonWindow.Close(false);
				break;
				
			case 1:
				this.m_CommonWindow.Close(false);
				CommonSys.GetSystem().ChangeScene("Shop", null, true, false);
				break;
		}
		
		return true;	
	}
	public bool OnClickUse(GameObject aGameObject, int no)
	{
		switch(no)
		{
		case 2:
			this.m_CommonWindow.Close(false);
			break;
			
		case 1:
			this.m_CommonWindow.Close(false);
			// The dialog closes before the expansion starts, so no dialog stays open during the
			// server call.
			this.StartCoroutine(this.yieldExtendLockerCore());
			break;
		}
		
		return true;	
	}
	public System.Collections.IEnumerator yieldExtendLockerCore()
	{
		// Buttons stay locked and the connecting indicator stays up until the server call
		// finishes, whatever its result.
		this.m_Base.LockButton();
		this.m_Base.OpenConnecting();
		{
			yield return this.StartCoroutine(this.m_Base.ExtendLockerCore(	this.m_Base.GetAutomatonData().lockerExpandItem.productID,
																			this.m_Base.GetAutomatonData().lockerExpandItem.num));
		}
		this.m_Base.CloseConnecting();
		this.m_Base.UnlockButton();

		//成功した場合
		if(this.m_Base.GetAutomatonData().rslt == 1)
		{
			string message = CommonUtil.StrFormat(PainSys.GetText("Automaton",131250),	//ロッカー容量が{0}から{1}へ拡張されました
																	new string[]{	this.m_Base.GetAutomatonData().lockerResponse.lockerNumLimitBefore.ToString(),
																					this.m_Base.GetAutomatonData().lockerResponse.lockerNumLimitAfter.ToString()});

			this.m_CommonWindow = CommonUtil.CreateCommonWindow(this.m_CommonWindow,
																this.transform.parent,
																message,
															    CommonWindow.BTN_TYPE.ONE,
														        null);
		}

		// The list is rebuilt with maxUnitNum even when the expansion did not succeed.
		this.SetData(this.m_UnitDatas, this.m_Base.GetAutomatonData().maxUnitNum);
	}

}
