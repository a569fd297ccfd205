/*
 * Runs the stone shop: it loads the product list from the server, settles pending store purchases,
 * and sells products within an age-based spending limit. SetData records the age type and, on
 * first open, starts RequestStoneProductList. That coroutine fetches the list, verifies each
 * pending purchase the store reports through Restore, consumes the verified ones and loads store
 * product data, and only then fills the scroll list. A product click checks the limit, then shows
 * either a notice or a confirmation whose confirm button calls PurchaseManager.Buy. Static store
 * events reach the static instance, where a completed purchase runs BuyStoneCore to verify the
 * receipt, while isAction and isOpenStore keep these flows from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PainShopStoneWindow : WindowBaseUI
{
    private const int PLAY_SE_NO_BUY_SUCCESS = 4;
    /// <summary>
    /// Spending caps that CheckLimitCharge compares with ChargeAmount plus the price; the eOver20
    /// age type has no cap.
    /// </summary>
    private const int LIMIT_CHARGE_UNDER16 = 5000;
    private const int LIMIT_CHARGE_16TO19 = 20000;

    public PainListScroll   scroll_list                 = null;

    public PainShop         m_Base                      = null;
    public PainMsgpackSerializer   m_Requester          = null;
    public shopStoneProduct[]      m_ProductList        = null;
    public CommonWindow             m_CommonWindow      = null;
    public bool             isOpenStore                 = false;
    /// <summary>
    /// Set while either coroutine runs; SetData and the store event handlers start no new coroutine
    /// while it is set.
    /// </summary>
    public bool             isAction                    = false;
    public int              m_SelectIndex               = 0;
    /// <summary>
    /// Set only by PurchaseLoadProductListResponse; RequestStoneProductList waits on it before
    /// building the list.
    /// </summary>
    private bool            isInit                      = false;
    private EAgeType        m_AgeType;
    private int             m_BuyPrice                  = 0;
    /// <summary>
    /// Completion flags for the two store callbacks that RequestStoneProductList waits on.
    /// </summary>
    bool                    m_isPurchaseLoadCheck       = false;
    bool                    m_isCallConsumeProductCheck = false;

    /// <summary>
    /// Pending purchases reported by LoadProductListAndroid, verified one by one in
    /// RequestStoneProductList.
    /// </summary>
    List<GooglePurchase>    m_GooglePurchase = new List<GooglePurchase>();
    /// <summary>
    /// Product IDs whose receipts the server accepted in Restore; they are consumed at the store
    /// and dropped from the restore table.
    /// </summary>
    List<string>            removeList = new List<string>();



    public PainShopStoneWindow()
        : base()
    {
    }

    //--------------------------------------------------
    private static    PainShopStoneWindow instance = null;

    public override void Awake()
    {
        base.Awake();
        Create();
    }

    //--------------------------------------------------
    public void Create()
    {
        if (instance == null)
        {
            instance = this;
        }

        
        //Payment adds
        isInit = false;
        // A PurchaseManager is added only if this object lacks one, and the handlers are attached
        // before Initialize is called.
        PurchaseManager    pm = gameObject.GetComponent<PurchaseManager>();
        if ( null == pm)
        {
            gameObject.AddComponent< PurchaseManager >();
        }
        
        PurchaseManager.ItemAdded   += PurchaseItemAdded;
        PurchaseManager.ItemRemoved += StorePurchaseCancelled;
        PurchaseManager.StoreFailed += StorePurchaseFailed;
        PurchaseManager.Initialize();
 
        //--------------------------------------------------
        // ベースクラス取得
        m_Base = CommonSys.GetSystem() as PainShop;

        //--------------------------------------------------
        // リクエストクラス生成
        if (m_Requester == null)
        {
            m_Requester = new PainMsgpackSerializer();
        }
    }

    public void OnEnable()
    {
        // Resets the scroll only once the product list has loaded and a scroll list exists.
        if ((m_ProductList != null) && (scroll_list != null))
        {
            scroll_list.ResetPosition();
        }
    }
    public void OnDestroy()
    {
        instance = null;
        // Each += in Create has a matching -= here, so a window created later does not leave
        // duplicate static handlers behind.
        PurchaseManager.ItemAdded -= PurchaseItemAdded;
        PurchaseManager.ItemRemoved -= StorePurchaseCancelled;
        PurchaseManager.StoreFailed -= StorePurchaseFailed;
        PurchaseManager.Stop();
        
    }

    /// <summary>
    /// マナストーン購入画面表
    /// </summary>
    public void SetData(int type)
    {
        // The int comes from the age-check window and is cast straight to EAgeType, which
        // CheckLimitCharge reads.
        m_AgeType = (EAgeType)type;

        // The list is requested once per window: isAction is set while loading and m_ProductList
        // is non-null after success, so a reopen just calls Open.
        if (null == m_ProductList && !isAction)
        {
            isAction = true;
            StartCoroutine(RequestStoneProductList());
        }

        Open();
    }

    /// <summary>
    /// 各オブジェクトにデータをセットする
    /// </summary>
    /// <param name="no"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    private bool SetDataFunc(int no, GameObject obj)
    {
        if (obj == null) return false;
        if (m_ProductList == null) return false;

        int max = m_ProductList.Length;
        // With 4 products only no 0 to 3 pass; an empty list rejects every row.
        if (max <= 0 || max <= no) return false;

        PainShopStoneProductPanel data = obj.GetComponent<PainShopStoneProductPanel>();

        if (data != null )
        {
            shopStoneProduct info = m_ProductList[no];
            Debug.Log("ProductID: " + info.productId);
            data.SetData(no, info.name, info.price, OnClickProduct);
        }

        return true;
    }

    /// <summary>
    /// クリック時処理
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool OnClickProduct(int index)
    {     
        m_SelectIndex = index;

        // m_SelectIndex and m_BuyPrice are kept for the confirm dialog and for BuyStoneCore, which
        // adds m_BuyPrice to ChargeAmount on success.
        shopStoneProduct item = m_ProductList[index];
        string message = string.Empty;
        m_BuyPrice = item.price;

        // Over the limit, a one-button notice is shown and no purchase starts. Example: under-16
        // with ChargeAmount 4000 buying a 1200 item gives 5200 > 5000, so the notice shows 4000;
        // with ChargeAmount 0 it shows the 5000 figure instead.
        if (CheckLimitCharge(item.price))
        {
            if (m_Base.ChargeAmount <= 0)
            {
                int limit = LIMIT_CHARGE_UNDER16;
                message = CommonUtil.StrFormat(PainSys.GetText("Shop", 220180), limit.ToString());
            }
            else
            {
                message = CommonUtil.StrFormat(PainSys.GetText("Shop", 220170), m_Base.ChargeAmount.ToString());
            }
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, message, CommonWindow.BTN_TYPE.ONE);
        }
        else
        {
            message = CommonUtil.StrFormat(PainSys.GetText("Shop", 220130), item.name, item.price.ToString());
            // Two-button confirmation whose result goes to OnClickDialogBuyStoneConfirm.
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, message, CommonWindow.BTN_TYPE.TWO, OnClickDialogBuyStoneConfirm);
        }

        return true;
    }

    /// <summary>
    /// 表示確認ダイアログ
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="no"></param>
    /// <returns></returns>
    public bool OnClickDialogBuyStoneConfirm(GameObject obj, int no)
    {
        m_CommonWindow.Close();

        //実行
        if (no == 1)
        {
            shopStoneProduct info = m_ProductList[m_SelectIndex];

            // isOpenStore blocks a second Buy until a store event or BuyStoneCore clears it.
            if ( ! isOpenStore )
            {
                isOpenStore = true;

                m_Base.LockButton();
                m_Base.OpenConnecting();

                // The product ID is saved to the restore table before Buy, so a purchase whose
                // completion is missed can be found and verified on the next list load;
                // BuyStoneCore removes it after success.
                if ( ! SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(info.productId))
                {
                    SaveDataAccessor<SDPurchase>.Data.restore.Add(info.productId, "1");
                }
                SaveDataAccessor<SDPurchase>.Save();
                string productId = info.productId;
                PurchaseManager.Buy(productId);
            }
        }
        return true;
    }

    /// <summary>
    /// 魔法石リスト購入処理.
    /// </summary>
    /// <returns></returns>
    public IEnumerator RequestStoneProductList()
    {
        m_Base.LockButton();
        m_Base.OpenConnecting();

        //--------------------------------------------------
        // URL + 接続通信規定文字列の作成.
        m_Requester.SetServerName(PainSys.GetRequestURL());

        // 送信データの作成
        shopStoneProductRequest sendData = new shopStoneProductRequest();
        sendData.ageGroup = 1;

        yield return StartCoroutine(m_Requester.PostRequest("shop/StoneList", sendData));

        //--------------------------------------------------
        // 取得データを構造体に展開.
        shopStoneProductList rcvData = m_Requester.GetData<shopStoneProductList >();
        // On failure the coroutine requests the Shop scene and then yields forever, so nothing
        // below runs and isAction stays set.
        if (rcvData == null || rcvData.rslt != 1)
        {
            // 失敗時の処理（Windowの表示は自動的に行われる）
            bool loop = true;

            yield return 1;
            CommonSys.GetSystem().ChangeScene("Shop");
            while(loop)
            {
                yield return 0;
            }
        }
        else
        {
            m_ProductList = rcvData.productList;
        }

        // 送受信クラスを初期化する
        m_Requester.Clear();

        m_isPurchaseLoadCheck = false;
        List<string> listCheck = new List<string>();
        // Every product ID saved before a Buy is passed to the store so it can report matching
        // unfinished purchases.
        foreach(KeyValuePair<string, string> pair in SaveDataAccessor<SDPurchase>.Data.restore)
        {
            listCheck.Add(pair.Key);
        }
        PurchaseManager.LoadProductListAndroid (ConsumeSuccessful, ConsumeFailed, listCheck.ToArray());

        // Set by ConsumeSuccessful or ConsumeFailed; the failure case leaves m_GooglePurchase
        // empty, so the restore loop below does nothing.
        while(!m_isPurchaseLoadCheck)
        {
            yield return null;
        }

        foreach(GooglePurchase gp in m_GooglePurchase)
        {
            // Purchases are verified one at a time because Restore shares m_Requester and clears
            // it after each request.
            yield return StartCoroutine(Restore (gp.productId, PurchaseUtil.GetOrderId(gp), gp.originalJson, gp.signature));
        }

        m_isCallConsumeProductCheck = false;
        if (removeList != null)
        {
            // Consumes the products that Restore accepted, then waits for
            // PurchaseCallConsumeProduct.
            PurchaseManager.CallConsumeProduct(PurchaseCallConsumeProduct, removeList.ToArray());
            while(!m_isCallConsumeProductCheck)
            {
                yield return null;
            }
        }

        // The accepted IDs are then removed from the in-memory restore table.
        foreach(string productid in removeList)
        {
            if( SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(productid))
            {
                SaveDataAccessor<SDPurchase>.Data.restore.Remove(productid);
            }
        }

        if (m_ProductList != null)
        {
            List<string> list = new List<string>();
            int productMax = m_ProductList.Length;
            for( int i = 0 ; i < productMax ; ++ i)
            {
                list.Add(m_ProductList[i].productId);
            }
            PurchaseManager.LoadProductList(PurchaseLoadProductListResponse, list.ToArray () );
        }

        // isInit is set only by PurchaseLoadProductListResponse, so the rows are built only after
        // store product data has loaded.
        while(!isInit)
        {
            yield return null;
        }

        //--------------------------------------------------
        // リスト化処理
        scroll_list.dataMaxNum = m_ProductList.Length;
        scroll_list.SetData(SetDataFunc, false);

        m_Base.CloseConnecting();
        m_Base.UnlockButton();  

        isAction = false;
        yield return null;
    }

    void ConsumeSuccessful(List<GooglePurchase> googlePurchase)
    {
        Debug.Log("ConsumeSuccessful: ");
        m_GooglePurchase = googlePurchase;
        m_isPurchaseLoadCheck = true;
    }

    void ConsumeFailed(bool ret)
    {
        Debug.Log("ConsumeFailed: ");
        m_GooglePurchase = new List<GooglePurchase>();
        m_isPurchaseLoadCheck = true;
    }

    void PurchaseCallConsumeProduct(bool flag)
    {
        Debug.Log ("PurchaseCallConsumeProduct: " + flag);
        m_isCallConsumeProductCheck = true;
    }


    /// <summary>
    /// Sends one pending store purchase to payment/VerifyReceipt. A result of 1 or 112006 counts as
    /// accepted: the ID goes to removeList and the store transaction is finished. Any other result,
    /// or no response, leaves the entry in the restore table for a later load.
    /// </summary>
    protected IEnumerator Restore(string productId, string orderId, string receipt, string signature)
    {
        m_Requester.SetServerName(PainSys.GetRequestURL());

        // 送信データの作成
        shopBuyStoneRequest sendData = new shopBuyStoneRequest();
        sendData.productId = productId;
        sendData.orderId   = orderId;
        sendData.receipt   = receipt;
        // signature stays unset when the store supplied none.
        if (null != signature)
        {
            sendData.signature = signature;
        }
        
        yield return StartCoroutine(m_Requester.PostRequest("payment/VerifyReceipt", sendData));

        //--------------------------------------------------
        // 取得データを構造体に展開.
        shopBuyStoneResponse rcvData = m_Requester.GetData<shopBuyStoneResponse>();

        if (rcvData != null)
        {
            if (1 == rcvData.rslt || 112006 == rcvData.rslt)
            {
                removeList.Add(productId);
                PurchaseManager.FinishPendingTransaction(orderId);
            }
        }
        
        // 送受信クラスを初期化する
        m_Requester.Clear();
    }

    public IEnumerator BuyStoneCore(string productId, string orderId, string receipt, string signature)
    {
        string message = string.Empty;

        //--------------------------------------------------
        // URL + 接続通信規定文字列の作成.
        m_Requester.SetServerName(PainSys.GetRequestURL());

        // 送信データの作成
        shopBuyStoneRequest sendData = new shopBuyStoneRequest();
        sendData.productId = productId;
        sendData.orderId   = orderId;
        sendData.receipt   = receipt;
        sendData.signature = signature;

        yield return StartCoroutine(m_Requester.PostRequest("payment/VerifyReceipt", sendData));

        //--------------------------------------------------
        // 取得データを構造体に展開.
        shopBuyStoneResponse rcvData = m_Requester.GetData<shopBuyStoneResponse >();

        bool result = false;

        // Only result 1 updates state: HaveStoneNum takes the server's after-count, and
        // ChargeAmount grows by m_BuyPrice, the price from the last product click.
        if (rcvData != null && 1 == rcvData.rslt)
        {
            result = true;

            m_Base.HaveStoneNum = rcvData.manastonesAfter;
            m_Base.ChargeAmount += m_BuyPrice;
            if (rcvData.buyProduct != null)
            {
                CommonSys.PlaySE(PLAY_SE_NO_BUY_SUCCESS);
                message = CommonUtil.StrFormat(PainSys.GetText("Shop", 220140), rcvData.buyProduct.name, 
                                                                                 rcvData.manastonesBefore.ToString(), 
                                                                                 rcvData.manastonesAfter.ToString());
                m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, message, CommonWindow.BTN_TYPE.ONE);
            }
        }

        // 送受信クラスを初期化する
        m_Requester.Clear();

        // Only a verified purchase leaves the restore table; otherwise the entry stays for the
        // next restore pass.
        if (result)
        {
            if (SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(productId))
            {
                SaveDataAccessor<SDPurchase>.Data.restore.Remove(productId);
            }
            SaveDataAccessor<SDPurchase>.Save();
        }

        if(1 == m_Base.GetFoxSDK())
        {
        }

        // Runs whatever the result, releasing the UI and both guards so another purchase can
        // start.
        m_Base.CloseConnecting();
        m_Base.UnlockButton();
        isAction = false;
        isOpenStore = false;

        yield return null;

    }

    void PurchaseLoadProductListResponse(bool flag)
    {
        Debug.Log ("PurchaseLoadProductListResponse: " + flag);
        isInit = true;
    }

    /// <summary>
    /// Runs for each purchase the store completes. While isAction is set the purchase is not
    /// processed here, and any saved restore entry for it remains for the next list load.
    /// </summary>
    private static void PurchaseItemAdded ( string productId, string orderId, string receipt, string signature)
    {
        Debug.Log ((string.Format("PurchaseItemAdded productId:{0:S} orderId:{1:S}",
                                productId,
                                orderId)));

        SaveDataAccessor<SDPurchase>.Save();
        if (null != instance && !instance.isAction)
        {
            instance.isAction = true;
            instance.StartCoroutine(instance.BuyStoneCore(productId, orderId, receipt, signature));
        }

    }

    static void StorePurchaseCancelled(string productId)
    {
        Debug.Log ("StorePurchaseCancelled: " + productId);
        // Ignored while a coroutine runs, because that coroutine releases the UI itself when it
        // ends.
        if (null != instance && !instance.isAction)
        {
            instance.m_Base.CloseConnecting();
            instance.m_Base.UnlockButton();
            instance.isOpenStore = false;
        }
    }

    static void StorePurchaseFailed(string productId, string error )
    {
        if (null != instance)
        {
            // The UI is unlocked only if this window opened the store, but isOpenStore is cleared
            // either way.
            if (instance.isOpenStore)
            {
                Debug.Log("ProductId: " + productId);
                Debug.Log ("StorePurchaseFailed: " + error);
                instance.m_Base.CloseConnecting();
                instance.m_Base.UnlockButton();
            }
            instance.isOpenStore = false;
        }
        
    }
    /// <summary>
    /// Returns true when the purchase must be refused. The running total may equal the cap:
    /// under-16 at 4500 + 500 = 5000 passes, while 5001 is refused. eOver20 always passes, and any
    /// other age type is refused.
    /// </summary>
    private bool CheckLimitCharge(int price)
    {
        bool ret = true;

        Debug.Log("ChargeAmount: " + m_Base.ChargeAmount);

        int chargeAmount = m_Base.ChargeAmount + price;

        if (m_AgeType == EAgeType.eUnder16)
        {
            if (chargeAmount <= LIMIT_CHARGE_UNDER16)
            {
                ret = false;
            }
        }
        else if (m_AgeType == EAgeType.e16To19)
        {
            if (chargeAmount <= LIMIT_CHARGE_16TO19)
            {
                ret = false;
            }
        }
        else if (m_AgeType == EAgeType.eOver20)
        {
            ret = false;
        }

        return ret;
    }

}
