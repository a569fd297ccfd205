/*
 * One row of the stone shop list: SetData shows the name and yen price, picks a price-tier badge,
 * sets the shared stone icon and routes button clicks to OnClick, which passes the row index to
 * the callback.
 */
using System;

public class PainShopStoneProductPanel : WindowBaseUI
{
    public UILabel m_NameLabel;
    public UILabel m_PriceLabel;
    public UnityEngine.GameObject m_ProductIcon;
    public UIButtonMessage m_Button;
	public UnityEngine.GameObject m_PriceIcon;

    int m_Index;
    Func<int, bool> m_OnClickFunc;

    /// <summary>
    /// 商品の情報をセットする
    /// </summary>
    /// <param name="no">リストの何番目か？</param>
    /// <param name="name">商品の名前</param>
    /// <param name="price">商品の値段</param>
    /// <param name="clickFunc">クリックされたときに呼ぶ関数</param>
    public void SetData(int no, string name, int price, Func<int, bool> clickFunc)
    {
        m_Index = no;
        m_OnClickFunc = clickFunc;

        if (m_NameLabel != null) { m_NameLabel.text = name; }
        if (m_PriceLabel != null) { m_PriceLabel.text = string.Format("￥{0:D}", price); }
		
		if(m_PriceIcon != null)
		{
			// Tiers are checked from the top: 9800 or more uses texture 03, 5000 to 9799 texture
			// 02, 3000 to 4999 texture 01, and lower prices hide the badge; e.g. 6000 gets 02.
			if (price >= 9800)
			{
				CommonSys.GetSystem().ChangeTexture(m_PriceIcon, "Textures/Shop/tx_shopicon_03");
				m_PriceIcon.SetActive(true);
			}
			else if (price >= 5000)
			{
				CommonSys.GetSystem().ChangeTexture(m_PriceIcon, "Textures/Shop/tx_shopicon_02");
				m_PriceIcon.SetActive(true);
			}
			else if (price >= 3000)
			{
				CommonSys.GetSystem().ChangeTexture(m_PriceIcon, "Textures/Shop/tx_shopicon_01");
				m_PriceIcon.SetActive(true);
			}
			else 
			{
				m_PriceIcon.SetActive(false);		
			}
		}

        CommonSys.GetSystem().ChangeTexture(m_ProductIcon, "Textures/common/cmn_item_icon/it_manastone_icon");

        if (m_Button != null)
        {
            m_Button.target = gameObject;
            m_Button.functionName = "OnClick";
        }
    }

    /// <summary>
    /// 商品がクリックされた
    /// </summary>
    public void OnClick()
    {
        if (m_OnClickFunc != null) { m_OnClickFunc(m_Index); }
    }
}
