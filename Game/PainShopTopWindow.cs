/*
 * Shop top screen that routes panel clicks to sub-windows and shows itself again on Back. Create
 * runs from Start and finds the stone and item panels and their status labels, and SetData then
 * registers OnClickPanel on each panel. A click closes this window and opens the chosen
 * sub-window, which is instantiated once beside this window and reused. m_OpenPanel records that
 * sub-window so OnClickBack knows which one to close before reopening the top. The stone shop is
 * reached through the age-check window, whose callback OpenStoneShopWindow passes the chosen age
 * type on to PainShopStoneWindow.
 */
using UnityEngine;
using System.Collections;

public class PainShopTopWindow : WindowBaseUI
{
    /// <summary>
    /// Panel numbers carried by each PainShopTopPanel and held in m_OpenPanel; TOP means no
    /// sub-window is open.
    /// </summary>
    public enum PANEL_NO
    {
        TOP = 0,
        AGE_CHECK,
        MANASTONE_SHOP,
        ITEM_SHOP,
        FRIEND_EXTEND,
        LOCKER_EXTEND,
    };


    private PainShopTopPanel            m_PanelManastoneShop         = null;
    private PainShopTopPanel            m_PanelItemShop              = null;
    private PainShopTopPanel            m_PanelFriendExtend          = null;
    private PainShopTopPanel            m_PanelLockerExtend          = null;
    private PainShop                    m_Base                  = null;
    private PainMsgpackSerializer       m_Requester             = null;
    private PainAgeCheckWindow          m_AgeCheckWindow        = null;
    private PainShopStoneWindow         m_StoneWindow           = null;
    private PainShopItemWindow          m_ItemWindow            = null;
    private CommonWindow                m_CommonWindow          = null;

    private UILabel                     m_StoneStatusLabel      = null;
    private UILabel                     m_ItemStatusLabel       = null;

    private shopInitData                m_ShopData              = null;
    private bool                        isAction                = false;
    /// <summary>
    /// The sub-window currently shown; OnClickBack closes it and resets this to TOP.
    /// </summary>
    private PANEL_NO                    m_OpenPanel             = PANEL_NO.TOP;  



    public PainShopTopWindow()
        : base()
    {
    }

    //-----------------------------------------------------
    public override void Start()
    {
        base.Start();
        Create();
    }

    //-----------------------------------------------------
    public void Create()
    {
        // ベースクラス取得
        m_Base = CommonSys.GetSystem() as PainShop;

        // リクエストクラス生成
        if (m_Requester == null)
        {
             m_Requester = new PainMsgpackSerializer();
        }

        GameObject obj = CommonUtil.SearchGroupChild ("Button_magicstone",  transform, 0);
        m_PanelManastoneShop = obj.GetComponent<PainShopTopPanel>();
        obj = CommonUtil.SearchGroupChild ("Button_item",  transform, 0);
        m_PanelItemShop = obj.GetComponent<PainShopTopPanel>();

        // The status label sits under a status child of each panel; a missing Label_dis leaves the
        // field null, and SetData then skips it.
        obj = CommonUtil.SearchGroupChild ("Label_dis",CommonUtil.SearchGroupChild ("status", m_PanelManastoneShop .transform, 0).transform, 0);
        if ( null != obj)
        {
            m_StoneStatusLabel = obj.GetComponent<UILabel>();
        }
        obj = CommonUtil.SearchGroupChild ("Label_dis",CommonUtil.SearchGroupChild ("status", m_PanelItemShop.transform, 0).transform, 0);
        if ( null != obj)
        {
            m_ItemStatusLabel = obj.GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// 真・ショップトップ設定
    /// </summary>
    /// <param name="initData"></param>
    public void SetData(shopInitData initData)
    {
        // The stone panel is registered as AGE_CHECK, so its click opens the age check first
        // rather than the stone shop.
        m_PanelManastoneShop.SetData(PANEL_NO.AGE_CHECK, initData.stonePanel, OnClickPanel);
        m_PanelItemShop.SetData (PANEL_NO.ITEM_SHOP, initData.itemPanel, OnClickPanel);
        if (m_PanelFriendExtend != null)
        {
            m_PanelFriendExtend.SetData(PANEL_NO.FRIEND_EXTEND, initData.friendPanel, OnClickPanel);
        }
        if (m_PanelLockerExtend != null)
        {
            m_PanelLockerExtend.SetData(PANEL_NO.LOCKER_EXTEND, initData.lockerPanel, OnClickPanel);
        }
        if ( null != m_StoneStatusLabel)
        {
            m_StoneStatusLabel.text = PainSys.GetText("Shop" , 220150);
        }
        if ( null != m_ItemStatusLabel)
        {
            m_ItemStatusLabel.text = PainSys.GetText("Shop" , 220160);
        }
    }

    /// <summary>
    /// クリック処理
    /// </summary>
    /// <param name="panelNo"></param>
    public bool OnClickPanel(PANEL_NO panelNo, PainShopTopPanel clickObj)
    {
        // The top is closed and the base buttons hidden before the sub-window opens; OnClickBack
        // reverses both.
        Close();

        m_Base.HideButton(false);
        m_OpenPanel = panelNo;

        switch( panelNo )
        {
            // Both numbers lead to the age check, while FRIEND_EXTEND and LOCKER_EXTEND open
            // nothing.
            case PANEL_NO.AGE_CHECK:
            case PANEL_NO.MANASTONE_SHOP:
                OpenAgeCheckWindow();
                break;
            case PANEL_NO.ITEM_SHOP:
                OpenItemShopWindow();
                break;
            case PANEL_NO.FRIEND_EXTEND:
                break;
            case PANEL_NO.LOCKER_EXTEND:
                break;
        }

        return true;
    }

    private void OpenAgeCheckWindow()
    {
        GameObject go = null;
        if( null == m_AgeCheckWindow )
        {
            go = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_agecheck", "Panel_agecheck", transform.parent);
            m_AgeCheckWindow = go.GetComponent<PainAgeCheckWindow>();
        }
        // OpenStoneShopWindow is the callback and receives the age type as an int.
        m_AgeCheckWindow.SetData(OpenStoneShopWindow);
    }

    public bool OpenStoneShopWindow(int type)
    {
        // Switching to MANASTONE_SHOP makes Back close the stone window instead of the age-check
        // window.
        m_OpenPanel = PANEL_NO.MANASTONE_SHOP;
        
        GameObject go = null;
        if( null == m_StoneWindow )
        {
            go = CommonUtil.InstantiatePrefub("Prefabs/Shop/Panel_shop_magicstone", "Panel_shop_magicstone", transform.parent);
            m_StoneWindow = go.GetComponent<PainShopStoneWindow>();
        }
        // PainShopStoneWindow.SetData requests the product list only the first time; later calls
        // just reopen the window.
        m_StoneWindow.SetData(type);
        
        return true;
    }

    private void OpenItemShopWindow()
    {
        GameObject go = null;
        if( null == m_ItemWindow )
        {
            go = CommonUtil.InstantiatePrefub("Prefabs/Shop/Panel_shop_item", "Panel_shop_item", transform.parent);
            m_ItemWindow = go.GetComponent<PainShopItemWindow>();
        }
        m_ItemWindow.SetData();
    }


    /// <summary>
    /// 戻るボタンのクリック処理
    /// </summary>
    public void OnClickBack()
    {
       // Closes only the window recorded in m_OpenPanel, and skips it if it was never created.
       switch(m_OpenPanel)
        {
            case PANEL_NO.AGE_CHECK:
                if (m_AgeCheckWindow != null)
                {
                    m_AgeCheckWindow.Close();
                }
                break;
            case PANEL_NO.MANASTONE_SHOP:
                if (m_StoneWindow != null)
                {
                    m_StoneWindow.Close();
                }
                break;
            case PANEL_NO.ITEM_SHOP:
                if( null != m_ItemWindow)
                {
                    m_ItemWindow.Close();
                }
                break;
            case PANEL_NO.FRIEND_EXTEND:
                break;
            case PANEL_NO.LOCKER_EXTEND:
                break;
       }
        m_OpenPanel = PANEL_NO.TOP;

        m_Base.HideButton(true);
        Open();
    }




    public void ExtendLockerConfirm()
    {
    }

    public bool OnClickDialogLockerConfirm(GameObject obj, int no)
    {
        return true;
    }

    public void ExtendFriendConfirm()
    {
    }

    public bool OnClickDialogFriendConfirm(GameObject obj, int no)
    {
        return true;
    }

    public void OnClickManastoneDetail()
    {
        // Started on m_Base, so the coroutine belongs to that object rather than to this window.
        m_Base.StartCoroutine(yieldOnClickManastoneDetail());
    }

    public IEnumerator yieldOnClickManastoneDetail()
    {
        m_Base.LockButton();
        m_Base.OpenConnecting();

        // m_Base.manaStoneDetail is read after the request; rslt 1 shows the bought and obtained
        // counts, and any other value shows a common error text.
        yield return m_Base.StartCoroutine(m_Base.ReadServerData_ManastoneDetail());

        // 成功
        if (m_Base.manaStoneDetail.rslt == 1)
        {
            string message = CommonUtil.StrFormat(PainSys.GetText("Shop",220190), m_Base.manaStoneDetail.bought.ToString(),
                                                                                    m_Base.manaStoneDetail.obtained.ToString() );
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, message, CommonWindow.BTN_TYPE.ONE);
        }
        else
        {
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("common", 110180),  CommonWindow.BTN_TYPE.ONE);
        }
        // The UI is released on both paths.
        m_Base.CloseConnecting();
        m_Base.UnlockButton();
    }

    public void OnClickSctl()
    {
        ShowHtml(PainSys.GetSctlURL());
    }

    /// <summary>
    /// Static, so all instances share one web window; it is first looked up in the scene and
    /// instantiated only if absent.
    /// </summary>
    public static PainHtmlWindow    g_HtmlWindow = null;
    public void ShowHtml(string urlData)
    {
        if( null == g_HtmlWindow )
        {
            string objName = "Panel_cmn_dialogue_web";
            GameObject obj = CommonUtil.SearchGroupChild(objName, CommonSys.GetSystem().GetSceneTransform(), 0);
            if( null == obj)
            {
                obj = CommonUtil.InstantiatePrefub("Prefabs/common/"+objName,
                                                    objName, 
                                                    CommonSys.GetSystem().GetSceneTransform());
                
            }
            g_HtmlWindow = obj.GetComponent<PainHtmlWindow>();
        }
        else
        {
            // Later calls reactivate the cached window before loading the new URL.
            g_HtmlWindow.gameObject.SetActive(true);
        }
        
        g_HtmlWindow.SetUrl( urlData );
        g_HtmlWindow.Open();
    }
}
