/*
 * Registers the device for push notifications and replays unfinished Android purchases that are
 * recorded in the saved SDPurchase restore map. RestorePurchase waits for save data and asks
 * PurchaseManager for the Google purchases of the saved product IDs. It sends each purchase to the
 * server's receipt check through Restore, then consumes the IDs the server accepted and deletes
 * them from the save. The PurchaseManager callbacks only store results and set flags that the
 * coroutine polls, so each step waits for the one before it. PurchaseItemAdded reaches
 * BuyStoneCore through the static instance, which Start sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AndroidPurchaseInitialize : MonoBehaviour
{
    /// <summary>
    /// Set in Start to the most recently started instance; the static handlers start coroutines on
    /// it, so it is null until some Start has run.
    /// </summary>
    static AndroidPurchaseInitialize mInstalce;

    /// <summary>
    /// One requester shared by Restore and BuyStoneCore; each call posts, reads the reply with
    /// GetData and then calls Clear.
    /// </summary>
    private PainMsgpackSerializer m_Requester;

    // 通知用
    private string deviceToken;
    /// <summary>
    /// Time.time when registration began; RegisterDevice stops waiting 5 seconds after it.
    /// </summary>
    private float registerDeviceTime;

    private PurchaseManager mPurchaseManager;
    /// <summary>
    /// Set by ConsumeSuccessful or ConsumeFailed; RestorePurchase spins until it is true.
    /// </summary>
    private bool m_isPurchaseLoadCheck;
    /// <summary>
    /// Set by PurchaseCallConsumeProduct once the consume call has answered.
    /// </summary>
    private bool m_isCallConsumeProductCheck;

    /// <summary>
    /// Product IDs the server accepted during this restore; they are consumed and then removed from
    /// the saved restore map.
    /// </summary>
    private List<string> removeList = new List<string>();

    /// <summary>
    /// Purchases returned by LoadProductListAndroid; ConsumeFailed replaces it with an empty list,
    /// so the verify loop does nothing.
    /// </summary>
    private List<GooglePurchase> m_GooglePurchase = new List<GooglePurchase>();


	// Use this for initialization
	void Start()
    {
        mInstalce = this;

        if (m_Requester == null) m_Requester = new PainMsgpackSerializer();

        StartCoroutine(RegisterDevice());
        StartCoroutine(RestorePurchase());

    }

    /// <summary>
    /// プッシュ通知デバイスとして登録
    /// </summary>
    IEnumerator RegisterDevice()
    {
        // すでに取得していたpushnotificationIDを使用する（2回目以降）
        deviceToken = NoticeManager.RegisterId;

        // pushnotificationIDを受け取っていない（初回）
        if (string.IsNullOrEmpty(deviceToken))
        {
            // The wait uses scaled game time, so with Time.timeScale at 0 the 5 second limit never
            // passes; if no token arrives in time, deviceToken stays empty.
            registerDeviceTime = Time.time;
            NoticeManager.RegisterDevice("YOUR_GCM_SENDER_ID", RegisterDeviceCallback);
            // デバイストークンが受け取れるかタイムアウトまで待つ
            while (string.IsNullOrEmpty(deviceToken) && (Time.time - registerDeviceTime) < 5f)
                yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Callback for NoticeManager.RegisterDevice; setting deviceToken ends the wait loop in
    /// RegisterDevice.
    /// </summary>
    void RegisterDeviceCallback(string str)
    {
        deviceToken = str;
    }

    protected IEnumerator RestorePurchase()
    {
        // No timeout: the restore waits for as long as the save data or its restore map is
        // missing.
        while (SaveDataAccessor<SDPurchase>.Data == null)
        {
            yield return null;
        }

        while (SaveDataAccessor<SDPurchase>.Data.restore == null)
        {
            yield return null;
        }

        int max = SaveDataAccessor<SDPurchase>.Data.restore.Count;

        // With an empty restore map nothing else runs and no PurchaseManager is created.
        if (max > 0)
        {
            //回復リストを一つずつ読み込み
            Debug.Log("IAB RestorePurchase: " + max);

            // 購入情報
            if (mPurchaseManager == null)
            {
                // Added only for this restore and destroyed at the end of it.
                mPurchaseManager = gameObject.AddComponent<PurchaseManager>();
            }

            PurchaseManager.Initialize();
            removeList.Clear();

            m_isPurchaseLoadCheck = false;

            // listにProductIDを格納
            List<string> l = new List<string>();

            // Only the keys, the product IDs, are sent; the map values are not read here.
            foreach (KeyValuePair<string, string> p in SaveDataAccessor<SDPurchase>.Data.restore)
            {
                l.Add(p.Key);

                Debug.Log("IAB list : " + p.Key);
            }

            // 格納したLitsを
            PurchaseManager.LoadProductListAndroid(ConsumeSuccessful, ConsumeFailed, l.ToArray() );

            // Waits without a time limit for one of the two load callbacks.
            while (m_isPurchaseLoadCheck == false)
            {
                yield return null;
            }
            
            // GooglePurchase情報を見てリクエスト
            foreach (GooglePurchase gp in m_GooglePurchase)
            {
                Debug.Log ("IAB googleProductID : " + gp.productId);

                // Each receipt check finishes before the next starts, because yielding a started
                // coroutine waits for it to end.
                yield return StartCoroutine(Restore(gp.productId, PurchaseUtil.GetOrderId(gp), gp.originalJson, gp.signature));
            }

            m_isCallConsumeProductCheck = false;

            // removeList is created with the field, so the consume call is made even when the list
            // is empty, and the coroutine waits for its callback before editing the save.
            if (removeList != null)
            {
                PurchaseManager.CallConsumeProduct(PurchaseCallConsumeProduct, removeList.ToArray());
                Debug.Log("IAB CallConsumeProduct : Start");

                while ( m_isCallConsumeProductCheck == false)
                {
                    yield return null;
                }
                Debug.Log("IAB CallConsumeProduct : End");
            }

            // Entries the server did not accept stay in the map and are tried again on the next
            // start.
            foreach (string s in removeList)
            {
                if (SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(s))
                {
                    Debug.Log("IAB DeleteKey : " + s);
                    SaveDataAccessor<SDPurchase>.Data.restore.Remove(s);
                }
            }

            // 回復情報は最後にまとめて保存する
            SaveDataAccessor<SDPurchase>.Save();


            PurchaseManager.Stop();

            Destroy(mPurchaseManager);
        }

        yield return null;
    }


    /// <summary>
    /// 少し使えるようにしてみたよ 20160707追加
    /// </summary>
    void ConsumeSuccessful(List<GooglePurchase> googlePurchase)
    {
        Debug.Log("IAB ConsumeSuccessful: ");

        m_GooglePurchase = googlePurchase;
        m_isPurchaseLoadCheck = true;
    }

    void ConsumeFailed(bool ret)
    {
        Debug.Log("IAB ConsumeFailed: ");
        m_GooglePurchase = new List<GooglePurchase>();
        m_isPurchaseLoadCheck = true;
    }

    void PurchaseCallConsumeProduct(bool flag)
    {
        Debug.Log("IAB PurchaseCallConsumeProduct: " + flag );
        m_isCallConsumeProductCheck = true;
    }

    /// <summary>
    /// Verifies one restored purchase: it waits until PainSys returns a non-empty request URL, then
    /// posts the receipt to payment/VerifyReceipt.
    /// </summary>
    protected IEnumerator Restore(string productId, string orderId, string receipt, string signature)
    {
        while( PainSys.GetRequestURL() == string.Empty )
        {
            yield return null;
            continue;
        }

        m_Requester.SetServerName( PainSys.GetRequestURL() );

        shopBuyStoneRequest sendData = new shopBuyStoneRequest();

        Debug.Log("IAB productId =" + productId);
        Debug.Log("IAB orderId   =" + orderId);
        Debug.Log("IAB receipt   =" + receipt);

        sendData.productId = productId;
        sendData.orderId = orderId;
        sendData.receipt = receipt;
        // A null signature leaves the request field at its default.
        if (signature != null)
        {
            sendData.signature = signature;
        }
        yield return StartCoroutine(m_Requester.PostRequest("payment/VerifyReceipt", sendData, false ));

        shopBuyStoneResponse rcvData = m_Requester.GetData<shopBuyStoneResponse>();

        Debug.Log("IAB result =" + (rcvData != null ? rcvData.rslt.ToString() : "null") );

        if (rcvData != null)
        {
            // Result 1 or 112006 marks the product done: it is queued for consume and its pending
            // transaction is finished. Any other result, or no reply, leaves the entry for a later
            // launch.
            if (rcvData.rslt == 1 || rcvData.rslt == 112006)
            {
                removeList.Add(productId);
                PurchaseManager.FinishPendingTransaction(orderId);
            }
        }

        // Clears the shared requester so the next post starts fresh.
        m_Requester.Clear();
    }

    /// <summary>
    /// Saves first, then starts the receipt check on the static instance, which must already exist.
    /// </summary>
    static void PurchaseItemAdded(string productId, string orderId, string receipt, string signature)
    {
        Debug.Log(string.Format("IAB PurchaseItemAdded productId:{0:S} orderId:{1:S}", productId, orderId));

        SaveDataAccessor<SDPurchase>.Save();
        mInstalce.StartCoroutine(mInstalce.BuyStoneCore(productId, orderId, receipt, signature));
    }



    //宝石購入通信処理（ AndroidBillingのコールバック内で処理をすると他の通信アクセスが失敗するのでこっちでやる）

    public IEnumerator BuyStoneCore(string productId, string orderId, string receipt, string signature)
    {

        // Unlike Restore, this does not wait for the request URL to be set.
        m_Requester.SetServerName(PainSys.GetRequestURL());

        shopBuyStoneRequest sendData = new shopBuyStoneRequest();

        sendData.productId = productId;
        sendData.orderId = orderId;
        sendData.receipt = receipt;
        sendData.signature = signature;

        yield return StartCoroutine(m_Requester.PostRequest("payment/VerifyReceipt", sendData, false));

        shopBuyStoneResponse rcvData = m_Requester.GetData<shopBuyStoneResponse>();
        bool result = false;

        if (rcvData != null)
        {
            // Only result 1 counts here; 112006, which Restore accepts, leaves the saved entry in
            // place.
            if (rcvData.rslt == 1)
            {
                result = true;
            }
        }
        m_Requester.Clear();

        // On success the product is dropped from the restore map if present and the save is
        // written; otherwise the entry stays for RestorePurchase on a later launch.
        if (result == true)
        {
            if (SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(productId))
            {
                SaveDataAccessor<SDPurchase>.Data.restore.Remove(productId);
            }
            SaveDataAccessor<SDPurchase>.Save();
        }
        yield return null;
    }


    /// <summary>
    /// Only logs; no saved state changes.
    /// </summary>
    static void StorePurchaseCancelled(string productId)
    {
        Debug.Log("IAB StorePurchaseCancelled: " + productId);
    }

	static void StorePurchaseFailed(string productId, string error)
	{

        Debug.Log("IAB ProductId: " + productId);
        Debug.Log("IAB StorePurchaseFailed: " + error);
    }
}
