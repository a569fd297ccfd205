/*
 * A clickable shop-top panel that holds a panel number and data and reports clicks to its owner.
 * Create finds its name and description labels, and SetData stores the number, data and callback
 * that OnClick passes on.
 */
using UnityEngine;

public class PainShopTopPanel : WindowBaseUI
{
    public UILabel      m_uiName            = null;
    public UILabel      m_uiText            = null;
    public UITexture    m_uiProductIcon     = null;

    private System.Func<int, UnityEngine.GameObject, bool> m_ClickSubChara = null;

    private shopTopPanelData m_PanelData = null;
    private PainShopTopWindow.PANEL_NO m_PanelNo = PainShopTopWindow.PANEL_NO.TOP;
    private System.Func<PainShopTopWindow.PANEL_NO, PainShopTopPanel, bool> m_ClickFunc = null;

    public override void Awake()
    {
        Create();
    }

    public void Create()
    {
        GameObject obj;
        obj = CommonUtil.SearchGroupChild("txt_name", transform, 0);
        // The public label fields are overwritten with the children found by name, whatever was
        // assigned in the inspector.
        m_uiName = obj.GetComponent<UILabel>();
        obj = CommonUtil.SearchGroupChild("Label_dis", transform, 0);
        m_uiText = obj.GetComponent<UILabel>();
    }

    public void SetData(PainShopTopWindow.PANEL_NO panelNo, shopTopPanelData panelData, System.Func<PainShopTopWindow.PANEL_NO, PainShopTopPanel, bool> clickFunc)
    {
        // Null data leaves the previous number, data and callback in place.
        if (panelData == null) return;
        m_PanelNo = panelNo;
        m_PanelData = panelData;
        m_ClickFunc = clickFunc;
    }

    public void OnClick()
    {
        // Passes itself along so the owner knows which panel was clicked.
        if (m_ClickFunc == null) return;

        m_ClickFunc(m_PanelNo, this);
    }
}
