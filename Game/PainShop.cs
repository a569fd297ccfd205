/*
 * Sets up the shop scene: Start plays background music, loads the saved purchase record and starts
 * Create. Create finds the back button, the stone-count label and the top panel under this object,
 * fetches shop/Init once, copies the figures into a fresh ShopStatus and hands the raw response to
 * the top panel. Create allocates both m_Requester and m_ShopStatus, so the server calls and the
 * HaveStoneNum and ChargeAmount properties depend on it having run first. Changing HaveStoneNum
 * keeps the on-screen stone count in step.
 */
using UnityEngine;

using System.Collections;

/// <summary>
/// Save record whose restore map pairs strings with strings.
/// </summary>
public class SDPurchase : SaveDataBase
{
    public System.Collections.Generic.Dictionary<string, string> restore = new System.Collections.Generic.Dictionary<string, string>();
}

/// <summary>
/// Client copy of the shop/Init figures, filled in ReceiveInitData; shopKey starts empty, not null,
/// and every number starts at zero.
/// </summary>
public class ShopStatus
{
    public int manastones;                              // 所持マナ・ストーン数
    public int chargeAmountOfMonth;                     // 課金合計額(月間)
    public int friendNumLimit;                          //友達上限
    public int friendNumLimitMax;                       //友達上限の上限
    public int lockerNumLimit;                          //アイテム所持上限
    public int lockerNumLimitMax;                       //アイテム所持上限の上限
    public string shopKey = string.Empty;
}


public class PainShop : PainSys
{
    PainMsgpackSerializer m_Requester;

    // TOP画面のパネル
    PainShopTopWindow m_TopWindow;

    /// <summary>
    /// Stops a second shop/Init request while one is in flight; ReceiveInitData clears it after a
    /// successful response.
    /// </summary>
    bool isAction = false;
    UnityEngine.GameObject m_BackButton;

    shopInitData m_ShopData;

    // マナ・ストーンの所持数
    UnityEngine.GameObject m_Stock;
    UILabel m_StockLabel;

    // マナ・ストーンの数
    ShopStatus m_ShopStatus;

	manastoneDetailData m_ManaStoneDetail;
	public manastoneDetailData manaStoneDetail { get {return m_ManaStoneDetail;} }
	
    /// <summary>
    /// Writing, e.g. HaveStoneNum = 120, stores 120 and shows "120" on the stock label;
    /// ChargeAmount below, by contrast, updates no UI.
    /// </summary>
    public int HaveStoneNum
    {
        get { return m_ShopStatus.manastones; }
        set { m_ShopStatus.manastones = value; UpdateStock(m_ShopStatus.manastones); }
    }

    public int ChargeAmount
    {
        get { return m_ShopStatus.chargeAmountOfMonth; }
        set { m_ShopStatus.chargeAmountOfMonth = value; }
    }

	public virtual void Start()
	{
		BeforeStart();

        // BGMを再生
        CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm02", typeof(AudioClip)) as AudioClip, 1f, 0f,true);

        SetActiveMenu(true, true);

        // 購入したプロダクトを復元するため、先にロードしておく
        SaveDataAccessor<SDPurchase>.Load();

		StartCoroutine(Create());
	}

    public IEnumerator Create()
    {
        UnityEngine.GameObject gmo = null;

        if (m_Requester == null)
        {
            m_Requester = new PainMsgpackSerializer();
        }

        // 戻るボタンの設定
        var button = CommonUtil.SearchLinkButton("Button_Back", "linkButton_back", transform, gameObject, "OnClickBack");
        if (button != null)
        {
            m_BackButton = button.gameObject;
            HideButton(true);
        }

        // マナ・ストーン所持数
        gmo = CommonUtil.SearchLinkObject("Stock_magicstone", "linkStock_magicstone", transform);
        if (gmo != null)
        {
            m_Stock = gmo;
            m_StockLabel = gmo.GetComponentInChildren<UILabel>();
        }
        // TOP画面パネル
        gmo = CommonUtil.SearchLinkObject("Panel_shop_top", "linkPanel_shop_top", transform);
        if (gmo != null)
        {
            m_TopWindow = gmo.GetComponent<PainShopTopWindow>();
        }

        // Replaced on every Create, so all figures read zero until shop/Init answers.
        m_ShopStatus = new ShopStatus();

        // If a request is already running, Create skips it and fills the panel with whatever
        // m_ShopData holds.
        if (!isAction)
        {
            isAction = true;

            // 初回接続
            yield return StartCoroutine(ReceiveInitData());
        }

        if (m_TopWindow != null)
        {
            m_TopWindow.SetData(m_ShopData);
        }

        UpdateStock(m_ShopStatus.manastones);

        yield return StartCoroutine(AfterStart());
    }

    /// <summary>
    /// 初回 /shop/Init 情報取得
    /// </summary>
    /// <returns></returns>
	public IEnumerator ReceiveInitData()
	{
        LockButton();
		OpenConnecting();

        m_Requester.SetServerName(PainSys.GetRequestURL());
        yield return StartCoroutine(m_Requester.GetRequest("shop/Init", false));

        shopInitData rcvData = m_Requester.GetData<shopInitData>();
        // rslt must equal 1; a null response or any other value is treated as failure.
        if (rcvData == null || rcvData.rslt != 1)
        {
            // On failure it waits a frame, asks for the my-page scene and then yields every frame
            // without end, so nothing below runs and m_ShopData keeps its old value.
            bool loop = true;

            yield return 1;
            CommonSys.GetSystem().ChangeScene(SCENE_MYPAGE, null, false, false);
            while (loop){ yield return 0; }
        }
        else
        {
            m_ShopStatus.shopKey = rcvData.shopKey;
            m_ShopStatus.manastones = rcvData.manastones;
            m_ShopStatus.chargeAmountOfMonth = rcvData.chargeAmountOfMonth;
            m_ShopStatus.friendNumLimit = rcvData.friendNumLimit;
            m_ShopStatus.friendNumLimitMax = rcvData.friendNumLimitMax;
            m_ShopStatus.lockerNumLimit = rcvData.lockerNumLimit;
            m_ShopStatus.lockerNumLimitMax = rcvData.lockerNumLimitMax;
        }
        m_ShopData = rcvData;
        m_Requester.Clear();

		CloseConnecting();
        UnlockButton();

		isAction = false;

        yield return null;
	}

    public void HideButton(bool isHidden)
    {
        if (m_BackButton != null)
        {
            m_BackButton.SetActive(!isHidden);
        }
    }

    /// <summary>
    /// Does nothing before Create finds the label, so a value set earlier only appears on the next
    /// call.
    /// </summary>
    public void UpdateStock(int stock)
    {
        if (m_StockLabel != null)
        {
            m_StockLabel.text = stock.ToString();
        }
    }


    public void OnClickBack()
    {
        if (m_TopWindow != null) { m_TopWindow.OnClickBack(); }
    }

	/// <summary>
	/// Unlike ReceiveInitData, this neither locks buttons nor checks rslt; m_ManaStoneDetail gets
	/// whatever GetData returns.
	/// </summary>
	public IEnumerator ReadServerData_ManastoneDetail()
	{
        m_Requester.SetServerName(PainSys.GetRequestURL());
        yield return StartCoroutine(m_Requester.GetRequest("shop/ManastoneDetail", false));

        m_ManaStoneDetail = m_Requester.GetData<manastoneDetailData>();
        m_Requester.Clear();
	}
}
