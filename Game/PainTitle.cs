/*
 * Title screen. It plays the BGM and a random voice clip, labels the version with a marker chosen
 * by the server base URL, and waits up to five seconds for a push notification device token. It
 * then restores unfinished store purchases: pending products are loaded from the Android store,
 * each receipt is checked with the server, and accepted products are consumed and removed from the
 * saved restore list. A tap starts the user check: with a saved user id the game goes to My Page;
 * otherwise a transfer window asks for an existing id, and an empty answer leads through an ADV
 * script to name entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PainTitle : PainSys
{
    public AudioClip[] m_AudioClips;

    //ユーザーIDによる引き継ぎ
    PainTitleTransferWindow transferWindow = null;

    UILabel m_uiVer;

    /// <summary>
    /// Set before the purchase restore or the user check starts, so a second one cannot start while
    /// the first runs; both coroutines clear it when they finish.
    /// </summary>
    bool isAction = false;

    /// <summary>
    /// Empty until a destination is chosen; CheckUser polls it.
    /// </summary>
    string nextScene = string.Empty;

    PainMsgpackSerializer m_Requester;

    string deviceToken;
    float registerDeviceTime;

    bool m_isPurchaseLoadCheck;
    bool m_isCallConsumeProductCheck;
    /// <summary>
    /// Product ids whose receipts the server accepted; these are consumed and then deleted from the
    /// saved restore list.
    /// </summary>
    List<string> removeList = new List<string>();
    List<GooglePurchase> m_GooglePurchase = new List<GooglePurchase>();

    public virtual void Start()
    {
        BeforeStart();

        //セレクトBGM
        CommonSys.PlayBGM( CommonResources.Load("Sounds/BGM/bgm01", typeof(AudioClip)) as AudioClip, 1.0f, 0.0f, true );

        SetActiveMenu(false, true);

        StartCoroutine(Create());
    }

    public IEnumerator Create()
    {
        if (m_Requester == null)
        {
            m_Requester = new PainMsgpackSerializer();
        }

        nextScene = string.Empty;
        isAction = false;

        GameObject objTemp = CommonUtil.SearchGroupChild("objLabel_version", transform);
        if (objTemp != null)
        {
            m_uiVer = objTemp.GetComponent<UILabel>();
            m_uiVer.text = "ver. 1.0.1";
            // Marker by base URL: "*" for the stage URL, none for one fixed address, "-" for
            // another, and "." for any other.
            if (PainSys.GetBaseURL() == SV_STAGE_APP_URL)
            {
                m_uiVer.text += "*";
            }
            else if (PainSys.GetBaseURL() == "http://app.example/") { }
            else
            {
                if (PainSys.GetBaseURL() == "http://203.0.113.1/")
                {
                    m_uiVer.text += "-";
                }
                else
                {
                    m_uiVer.text += ".";
                }
            }
        }

        //Push通知用のDeviceToken取得
        yield return StartCoroutine(RegisterDevice());

        //adv再生
        yield return StartCoroutine(AfterStart());

        // Parented to the title object so the voice source goes away with it; the clip plays at
        // the voice volume option.
        GameObject titleCall = new GameObject();
        titleCall.transform.parent = this.transform;
        titleCall.AddComponent<AudioSource>();
        titleCall.audio.clip = GetRandClip();
        titleCall.audio.PlayOneShot(titleCall.audio.clip, PainSys.GetOption().voiceVolume);

        // The restore is skipped when a tap has already started the user check.
        if (!isAction)
        {
            isAction = true;
            StartCoroutine(RestorePurchase());
        }
    }

    private IEnumerator RegisterDevice()
    {
        // A token that is already registered skips registration.
        deviceToken = NoticeManager.RegisterId;
        if (string.IsNullOrEmpty(deviceToken))
        {
            //現在の時間を取得
            registerDeviceTime = Time.time;

            //DeviceTokenを取得
            NoticeManager.RegisterDevice(ANDROID_PROJECT_NUMBER, RegisterDeviceCallback);
            // Waits until the callback fills the token or five seconds pass; on timeout the title
            // goes on without a token.
            while (string.IsNullOrEmpty(deviceToken) && (Time.time - registerDeviceTime) < 5.0f)
            {
                yield return null;
            }
        }
        yield return null;
    }

    private void RegisterDeviceCallback(string str)
    {
        deviceToken = str;
    }

    protected override void LoadGlobalMenu() { }

    public AudioClip GetRandClip()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
        // be chosen; the array needs at least one clip.
        int clipNumber = Random.Range(0, m_AudioClips.Length);
        return m_AudioClips[clipNumber];
    }

    public void OnClick()
    {
        if (!isAction)
        {
            isAction = true;
            StartCoroutine(CheckUser());
        }
    }

    IEnumerator CheckUser()
    {
        string user_id = PainSys.GetUserID();
        // With no saved id, the transfer window's ResultTransfer callback decides nextScene.
        if (string.IsNullOrEmpty(user_id))
        {
            OpenTransferWindow();
        }
        else
        {
            nextScene = SCENE_MYPAGE;
        }

        // Waits frame by frame until a destination has been chosen.
        while (string.IsNullOrEmpty(nextScene))
        {
            //リトライ操作をおくと、画面が初期化されるので、操作もおけませぬ
            yield return null;
        }

        //ユーザIDのデバッグ表示
        Debug.Log("your user_id: " + user_id);

        //フレンドコードのデバッグ表示
        string friend_code = PainSys.GetFriendCode();
        Debug.Log("your friend_code: " + friend_code);

        // New users see the ADV script before the name input scene.
        if (nextScene == SCENE_INPUT_NAME)
        {
            if (GetFoxSDK() == 1) { }
            ChangeSceneAdv("ADV/script_ADV_0_1", PainSys.GetUserName(), nextScene, true);
        }
        else
        {
            ChangeScene(nextScene, null, true, false);
        }

        isAction = false;

        yield return null;
    }

    private void OpenTransferWindow()
    {
        if (transferWindow == null)
        {
            //登録ウィンドウを作る
            GameObject dialog = CommonUtil.InstantiatePrefub("Prefabs/Title/Panel_transfer", "Panel_transfer", transform);
            transferWindow = dialog.GetComponent<PainTitleTransferWindow>();

            // Adds the component if the prefab lacks it.
            if (transferWindow == null)
            {
                transferWindow = dialog.AddComponent<PainTitleTransferWindow>();
            }
        }
        else
        {
            transferWindow.gameObject.SetActive(true);
        }
        transferWindow.m_PopupEnable = true;
        transferWindow.SetData(ResultTransfer);
        transferWindow.Open();
    }

    public bool ResultTransfer(string user_id, string friend_code)
    {
        //返り値がなかったらユーザ登録へ飛ばす
        if (string.IsNullOrEmpty(user_id))
        {
            nextScene = SCENE_INPUT_NAME;
        }
        else
        {
            //ユーザIDが来ていたらuser_idに書き換えて
            PainSys.SetUserID(user_id);
            //フレンドコードも受け取る
            PainSys.SetFriendCode(friend_code);
            //ゲームデータ保存
            PainSys.Save();

            nextScene = SCENE_MYPAGE;
        }
        return true;
    }

    protected IEnumerator RestorePurchase()
    {
        // The restore dictionary is keyed by product id, and those keys are the products requested
        // from the store.
        int max = SaveDataAccessor<SDPurchase>.Data.restore.Count;
        if (max > 0)
        {
            Debug.Log("RestorePurchase: " + max);

            //課金システム起動
            PurchaseManager.Initialize();

            //----- 以下、購入処理 -----
            //ボタン押下不可能にする
            LockButton();
            //処理中表示を出す
            OpenConnecting();

            removeList.Clear();

            //消費可能な商品状態を取得
            m_isPurchaseLoadCheck = false;

            List<string> list = new List<string>();
            foreach (var money in SaveDataAccessor<SDPurchase>.Data.restore)
            {
                list.Add(money.Key);
            }

            PurchaseManager.LoadProductListAndroid(ConsumeSuccessful, ConsumeFailed, list.ToArray());
            // Waits until ConsumeSuccessful or ConsumeFailed sets the flag; a failure leaves an
            // empty list, so no receipt is checked.
            while (!m_isPurchaseLoadCheck) { yield return null; }

            foreach (GooglePurchase gp in m_GooglePurchase)
            {
                // Receipts are checked one at a time, each waiting for its server reply.
                yield return StartCoroutine(Restore(gp.productId, PurchaseUtil.GetOrderId(gp), gp.originalJson, gp.signature));
            }

            //消費可能リスト消化処理
            m_isCallConsumeProductCheck = false;
            if (removeList != null)
            {
                // Only the products the server accepted are consumed.
                PurchaseManager.CallConsumeProduct(PurchaseCallConsumeProduct, removeList.ToArray());
                while (!m_isCallConsumeProductCheck) { yield return null; }
            }

            //商品の消化が終わったら購入状態を消す
            foreach (var remove in removeList)
            {
                // ContainsKey allows the same product id to appear in removeList more than once.
                if (SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(remove))
                {
                    SaveDataAccessor<SDPurchase>.Data.restore.Remove(remove);
                }
            }

            // Saved after removal so accepted products are not restored again on the next launch.
            SaveDataAccessor<SDPurchase>.Save();
            PurchaseManager.Stop();

            //処理中表示を消す
            CloseConnecting();
            //ボタン押下可能にする
            UnlockButton();
        }

        // Cleared even when nothing was pending, so a tap can start the user check.
        isAction = false;

        yield return null; 
    }

    private void ConsumeSuccessful(List<GooglePurchase> googlePurchase)
    {
        Debug.Log("ConsumeSuccessful: ");
        m_GooglePurchase = googlePurchase;
        m_isPurchaseLoadCheck = true;
    }
    private void ConsumeFailed(bool ret)
    {
        Debug.Log("ConsumeFailed: ");
        m_GooglePurchase = new List<GooglePurchase>();
        m_isPurchaseLoadCheck = true;
    }

    private void PurchaseCallConsumeProduct(bool flag)
    {
        Debug.Log("PurchaseCallConsumeProduct: " + flag);
        m_isCallConsumeProductCheck = true;
    }

    protected IEnumerator Restore(string productId, string orderId, string receipt, string signature)
    {
        m_Requester.SetServerName(PainSys.GetRequestURL());
        shopBuyStoneRequest sendData = new shopBuyStoneRequest();
        sendData.productId = productId;
        sendData.orderId = orderId;
        sendData.receipt = receipt;

        // Left unset when no signature was given.
        if (signature != null)
        {
            sendData.signature = signature;
        }
        yield return StartCoroutine(m_Requester.PostRequest("payment/VerifyReceipt", sendData, false));

        shopBuyStoneResponse rcvData = m_Requester.GetData<shopBuyStoneResponse>();
        Debug.Log("result =" + (rcvData != null ? rcvData.rslt.ToString() : "null"));

        // A null response leaves the product in the restore list, so it is tried again on a later
        // launch.
        if (rcvData != null)
        {
            // A receipt already done is also treated as received, so that purchase is finished and
            // not sent again.
            if (rcvData.rslt == (int)PAIN_ERR.RESULT.OK ||
                rcvData.rslt == (int)PAIN_ERR.RESULT.ERRCODE_PAYMENT_RECEIPT_STATUS_ALREADY_DONE )
            {
                removeList.Add(productId);
                PurchaseManager.FinishPendingTransaction(orderId);
            }
        }


        // Cleared after each receipt, so the next request starts from an empty requester.
        m_Requester.Clear();
    }

}
