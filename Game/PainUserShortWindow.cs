/*
 * Currency display that locates five stock labels through linked objects in Create and writes the
 * given amounts into them in SetData.
 */
using UnityEngine;

/// <summary>
/// 通貨表示
/// </summary>
public class PainUserShortWindow : WindowBaseUI
{
	public UILabel m_Stock_ether = null;
	public UILabel m_Stock_friend = null;
	public UILabel m_Stock_key = null;
	public UILabel m_Stock_eve = null;
	public UILabel m_Stock_magicstone = null;

	public override void	Awake()
	{
		base.Awake();
		Create();
	}

	public void Create()
	{
		GameObject tg = null;

		tg = CommonUtil.SearchLinkObject("Stock_ether", "linkStock_ether", transform);
		if( tg != null )
		{
			// Each linked object must hold a child objLabel_stock with a UILabel. A missing link
			// leaves that label null, and SetData skips it.
			m_Stock_ether = CommonUtil.SearchGroupChild( "objLabel_stock", tg.transform).GetComponent<UILabel>();
		}
		tg = CommonUtil.SearchLinkObject("Stock_friend", "linkStock_friend", transform);
		if( tg != null )
		{
			m_Stock_friend = CommonUtil.SearchGroupChild( "objLabel_stock", tg.transform).GetComponent<UILabel>();
		}
		tg = CommonUtil.SearchLinkObject("Stock_key", "linkStock_key", transform);
		if( tg != null )
		{
			m_Stock_key = CommonUtil.SearchGroupChild( "objLabel_stock", tg.transform).GetComponent<UILabel>();
		}
		tg = CommonUtil.SearchLinkObject("Stock_eve", "linkStock_eve", transform);
		if( tg != null )
		{
			m_Stock_eve = CommonUtil.SearchGroupChild( "objLabel_stock", tg.transform).GetComponent<UILabel>();
		}
		tg = CommonUtil.SearchLinkObject("Stock_magicstone", "linkStock_magicstone", transform);
		if( tg != null )
		{
			m_Stock_magicstone = CommonUtil.SearchGroupChild( "objLabel_stock", tg.transform).GetComponent<UILabel>();
		}
	}

	public void SetData( painUserShortData userShortData, int gachaRoyalKeyNum = 0, int gachaEventPoint = 0 )
	{
		// Money, friend points and magic money are written only when non-zero, so a zero keeps
		// whatever text the label already had. Key and event counts are written whenever they are
		// not negative, so their default 0 shows as 0.
		if(userShortData.gameMoney != 0 && m_Stock_ether != null)
		{
			m_Stock_ether.text = userShortData.gameMoney.ToString();
		}
		if(userShortData.frendPoint != 0 && m_Stock_friend != null)
		{
			m_Stock_friend.text = userShortData.frendPoint.ToString();
		}
		if(gachaRoyalKeyNum >= 0 && m_Stock_key != null)
		{
			m_Stock_key.text = gachaRoyalKeyNum.ToString();
		}
		if(gachaEventPoint >= 0 && m_Stock_eve != null)
		{
			m_Stock_eve.text = gachaEventPoint.ToString();
		}
		if(userShortData.magicMoney != 0 && m_Stock_magicstone != null)
		{
			m_Stock_magicstone.text = userShortData.magicMoney.ToString();
		}
	}
}
