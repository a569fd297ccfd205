/*
 * Shows a two-button confirmation for selling units, with one scroll-list slot per unit and the
 * summed sale price in the message label. SetData stores the units, totals their prices, sizes the
 * list and has it fill each slot through SetDataFunc.
 */
using UnityEngine;
using System;

/// <summary>
/// オートマトン確認画面.
/// </summary>
public class PainCheckWindow : CommonWindow
{
	public UILabel messageLabel;

	private PainListScroll m_List;

	private painUnitData[] m_UnitDatas;

	private int m_No;
	
	private PainCharacterDetailWindow m_DetailWindow;
	
	private int m_TotalSalePrice;
	
	public override void Awake()
	{
		base.Awake();
		Create();
	}
	
	public override void Create()
	{
		base.Create();
		
		CommonUtil.SearchLinkButton("Button_close",	"linkButton_close", base.transform, this.gameObject, "OnClickClose");

		GameObject temp = CommonUtil.SearchGroupChild("objScrollList", this.transform, 0);
		m_List = temp.GetComponent<PainListScroll>();
	}
	
	public void SetData(painUnitData[] unitDatas, string strText, Func<GameObject, int, bool> func)
	{
		base.SetData(strText, CommonWindow.BTN_TYPE.TWO, func);
		m_UnitDatas = unitDatas;
		// Reset before summing so that a repeated SetData call does not add onto the previous
		// total.
		m_TotalSalePrice = 0;
		int count = unitDatas.Length;
		for(int i = 0; i < count; i++)
		{
			m_TotalSalePrice += unitDatas[i].salePrice;
		}
		//ここでは、データの数だけスロットを用意する。
		m_List.dataMaxNum = count;
		m_List.SetData(this.SetDataFunc, false);
		if(messageLabel != null)
		{
			// {0:D} prints the total as a plain integer, for example 1200 gives "1200ルードで売却します。".
			messageLabel.text = string.Format("{0:D}ルードで売却します。\nよろしいですか？", m_TotalSalePrice);
		}
	}
	
	private bool SetDataFunc(int no, GameObject obj)
	{
		PainUnitSlotWindow slot = obj.GetComponent<PainUnitSlotWindow>();
		
		// An index past the end of the unit array clears its slot, but only if that slot object is
		// active.
		if(m_UnitDatas.Length > no)
		{
			slot.SetData(m_UnitDatas[no], true, null);
		}
		else if(obj.activeSelf)
		{
			slot.SetData(null, false, null);
		}
		
		return true;
	}
	
	public void OnClickClose()
	{
		Close(false);
	}
}
