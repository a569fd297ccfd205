/*
 * One row of the item shop list: SetData fills the name, icon and price, points the button's
 * message at OnClick, and resets the quantity to 1 so a reused row drops the old count. OnClick
 * reports the row index and current quantity to the callback. The increase and decrease handlers
 * keep the quantity between 1 and 99 and redraw the total.
 */
using System;

public class PainShopItemProductPanel : WindowBaseUI
{
    public UILabel m_NameLabel;
    public UILabel m_PriceLabel;
    public UILabel m_CountLabel;
    public UnityEngine.GameObject m_ProductIcon;
    public UIButtonMessage m_Button;

    int m_Index;
    Func<int, int, bool> m_OnClickFunc;

    int m_UnitPrice;
    int m_BuyNum;

    /// <summary>
    /// 商品の情報をセットする
    /// </summary>
    /// <param name="no">リストの何番目か？</param>
    /// <param name="name">商品の名前</param>
    /// <param name="price">商品の値段</param>
    /// <param name="resoruce">商品アイコンのリソース名</param>
    /// <param name="clickFunc">クリックされたときに呼ぶ関数</param>
    public void SetData(int no, string name, int price, string resoruce, Func<int, int, bool> clickFunc)
    {
        m_BuyNum = 1;
        m_Index = no;
        m_OnClickFunc = clickFunc;

        if (m_NameLabel != null) { m_NameLabel.text = name; }

        m_UnitPrice = price;
        UpdatePrice();

        CommonSys.GetSystem().ChangeTexture(m_ProductIcon, "Textures/common/cmn_item_icon/" + resoruce +"_icon");

        if (m_Button!= null)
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
        if (m_OnClickFunc != null) { m_OnClickFunc(m_Index, m_BuyNum); }
    }

    public void UpdatePrice()
    {
        // Example: unit price 30 with quantity 4 shows count 4 and price 120; the D format prints
        // it without separators.
        int price = m_UnitPrice * m_BuyNum;
        if (m_CountLabel != null) { m_CountLabel.text = m_BuyNum.ToString(); }
        if (m_PriceLabel != null) { m_PriceLabel.text = string.Format("{0:D}", price); }
    }
    /// <summary>
    /// 購入個数を増やす
    /// </summary>
    public bool OnClickIncrease()
    {
        if (m_BuyNum < 99)
        {
            ++m_BuyNum;
            UpdatePrice();
        }

        // Returns true even when the count is already at 99.
        return true;
    }

    /// <summary>
    /// 購入個数を減らす
    /// </summary>
    public bool OnClickDecrease()
    {
        if (m_BuyNum > 1) 
        {
            --m_BuyNum;
            UpdatePrice();
        }

        return true;
    }
}
