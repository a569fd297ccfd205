/*
 * Item shop window: the first SetData fetches shop/ShopList, gives the product count to the scroll
 * list and fills each shown panel through SetDataFunc. Clicking a panel opens a two-button
 * confirmation via OnClickProduct; choosing yes in OnClickDialog posts shop/BuyItem with the saved
 * index and quantity, then stores the returned stone count on the shop and shows the result. Both
 * requests share isAction, so a list fetch and a purchase cannot overlap. m_Base, the system
 * object cast to PainShop, supplies the button lock, the connecting indicator and the stone count.
 */
using System.Collections;

public class PainShopItemWindow : WindowBaseUI
{
    const int PLAY_SE_NO_BUY_SUCCESS = 4;

    public PainListScroll scroll_list;
    PainShop m_Base;
    PainMsgpackSerializer m_Requester;
    
    shopItemProduct[] m_ProductList;


    /// <summary>
    /// 共通ウィンドウ
    /// </summary>
    CommonWindow m_CommonWindow;

    /// <summary>
    /// Quantity saved by OnClickProduct and sent once the dialog answers yes.
    /// </summary>
    int m_BuyNum;

    bool isAction;

    /// <summary>
    /// Create runs here so m_Base and the serializer exist before SetData can start a request.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        Create();
    }

    public void Create()
    {
        {
            m_Base = CommonSys.GetSystem() as PainShop;
        }

        if (m_Requester == null)
        {
            m_Requester = new PainMsgpackSerializer();
        }
     }

    public void OnEnable()
    {
        // Scrolls back to the top whenever the window is shown again after the list has loaded.
        if ((m_ProductList != null) && (scroll_list != null)) { scroll_list.ResetPosition(); }
    }

    /// <summary>
    /// 最初にMenu Windowから呼ばれる
    /// </summary>
    public void SetData()
    {
        if (m_ProductList == null)
        {
            // 最初に開いて商品がなにも設定されてないときは、サーバーに商品リストを取りにいく
            if (!isAction)
            {
                isAction = true;
                StartCoroutine(RequestItemProductList());
            }
        }
        // Opens at once even while the list is still loading; the scroll list is filled when the
        // request returns.
        Open();
    }

    /// <summary>
    /// スクロールリストで、パネルが表示されたときに呼ばれる
    /// </summary>
    /// <param name="no">何番目のパネルが表示されたか？</param>
    /// <param name="obj">表示されたパネル</param>
    /// <returns></returns>
    bool SetDataFunc(int no, UnityEngine.GameObject obj)
    {
        if (obj == null) { return false; }
        if (m_ProductList == null) { return false; }

        int num = m_ProductList.Length;
        // Rejects indexes past the end, e.g. with 5 products no = 5 returns false.
        if ((num <= 0) || (num <= no)) { return false; }

        var window = obj.GetComponent<PainShopItemProductPanel>();

        if (window != null)
        {
            var product = m_ProductList[no];

            window.SetData(no, product.name, product.price, product.resource, OnClickProduct);
        }

        return true;
    }

    /// <summary>
    /// 商品をクリックされたとき (PainShopItemProductPanelから呼ばれるもの)
    /// </summary>
    /// <param name="index">商品のIndex</param>
    /// <returns></returns>
    public bool OnClickProduct(int index, int buyNum)
    {
        m_SelectIndex = index;
        m_BuyNum = buyNum;

        shopItemProduct product = m_ProductList[index];
        // Example: 3 of a 50-stone product gives a total of 150 in the confirmation text.
        int price = buyNum * product.price;

        // x個、xxmana
        string message = CommonUtil.StrFormat(PainSys.GetText("Shop", 220110), product.name, buyNum.ToString(), price.ToString());
        m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, message, CommonWindow.BTN_TYPE.TWO, OnClickDialog);

        return true;
    }

    /// <summary>
    /// Row index saved by OnClickProduct, since the dialog callback only receives the pressed
    /// button number.
    /// </summary>
    int m_SelectIndex;
    public bool OnClickDialog(UnityEngine.GameObject obj, int no)
    {
        m_CommonWindow.Close(false);

        // Button number 1 is yes; any other number cancels without a request.
        if (no == 1)
        {
            // はいを選択したとき
            shopItemProduct product = m_ProductList[m_SelectIndex];

            // Ignored while any request is still running.
            if (!isAction) { isAction = true; StartCoroutine(BuyItemCore(product.productId, m_BuyNum)); }
        }
        else
        {
            // いいえ
        }

        return true;
    }

    #region サーバー通信

    /// <summary>
    /// アイテム商品リストの取得
    /// </summary>
    /// <returns></returns>
    public IEnumerator RequestItemProductList()
    {
        m_Base.LockButton();
		m_Base.OpenConnecting();

        m_Requester.SetServerName(PainSys.GetRequestURL());
        yield return StartCoroutine(m_Requester.GetRequest("shop/ShopList", false));

        shopItemProductList rcvData = m_Requester.GetData<shopItemProductList>();
        if (rcvData == null || rcvData.rslt != 1)
        {
            bool loop = true;

            // On failure it waits a frame, reloads the Shop scene and then yields without end, so
            // the list is never filled from a bad response.
            yield return 1;
            CommonSys.GetSystem().ChangeScene("Shop", null, false, false);
            while (loop) { yield return 0; }
        }
        else
        {
            m_ProductList = rcvData.productList;
        }

        m_Requester.Clear();
		m_Base.CloseConnecting();
        m_Base.UnlockButton();

        // データ数をセットしてスクロールリストを初期化
        scroll_list.dataMaxNum = m_ProductList.Length;
        scroll_list.SetData(SetDataFunc, false);

        isAction = false;

        yield return null;
    }

    /// <summary>
    /// 商品の具体的な購入処理
    /// はいを選んだとき、実行する
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="buyNum"></param>
    /// <returns></returns>
    protected IEnumerator BuyItemCore(int productId, int buyNum)
    {
        string message = string.Empty;

        m_Base.LockButton();
		m_Base.OpenConnecting();

        m_Requester.SetServerName(PainSys.GetRequestURL());

        shopBuyItemRequest sendData = new shopBuyItemRequest();
        // Sends the stone count the client currently holds with the product ID and quantity.
        sendData.manastones = m_Base.HaveStoneNum;
        sendData.productId = productId;
        sendData.buyNum = buyNum;

        yield return StartCoroutine(m_Requester.PostRequest("shop/BuyItem", sendData, false));

        shopBuyItemResponse rcvData = m_Requester.GetData<shopBuyItemResponse>();
        if (rcvData != null && rcvData.rslt == 1)
        {
            // Set through HaveStoneNum, which also refreshes the shop's stock label.
            m_Base.HaveStoneNum = rcvData.manastonesAfter;

            // The sound and result dialog need buyProduct; without it only the count changes.
            if (rcvData.buyProduct != null)
            {
                CommonSys.PlaySE(PLAY_SE_NO_BUY_SUCCESS, 1f, 1f);

                //ユニット名を購入しました！
                //購入個数：○○個
                //消費マナ：○マナ
                //所持マナ：○マナ→○マナ
                message = CommonUtil.StrFormat(PainSys.GetText("Shop", 220120),
                                                    rcvData.buyProduct.name,
                                                    rcvData.buyNum.ToString(),
                                                    rcvData.manastonesBefore.ToString(),
                                                    rcvData.manastonesAfter.ToString());

                m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, message, CommonWindow.BTN_TYPE.ONE, null);
            }
        }
        // A failed purchase shows nothing; the lock, indicator and isAction are released either
        // way.
        m_Requester.Clear();
        
        m_Base.CloseConnecting();
        m_Base.UnlockButton();

        isAction = false;
    }

    #endregion
}
