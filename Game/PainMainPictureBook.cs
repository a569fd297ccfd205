/*
 * Runs a picture-book screen. It fetches one category of entries from the server, shows them as
 * icons in a paged scroll list, and opens a detail window with a 3D model when an owned entry is
 * clicked. Start sets up the serializer and data holder, then runs Create. Create requests and
 * builds the list, instantiates and closes the detail window, and only then swaps the scene-change
 * hook to FinishFunc. IDs of opened entries collect in mReadList and are posted to the same
 * endpoint when the scene is left. Page buttons re-run SettingList on the cached data without a
 * new request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PainMainPictureBook : PainSys
{
    const int PAGE_MAX_AMOUNT = 50;	// ページの最大表示数
    /// <summary>
    /// Zoom limits handed to mPlayerControlView for the model shown in the detail view.
    /// </summary>
    const float SCALE_LIMIT_MIN = 30.0f;
    const float SCALE_LIMIT_MAX = 40.0f;

    public PainListScroll ScrollList;       // スクロールリスト
    public UILabel NowAmount;               // 現在の取得数
    public UILabel MaxAmount;               // 自緒の取得数
    public UILabel AllLabel;                // 一括受け取りレベル

    public GameObject PrefabStock;          // 1個のアイコンのプレハブ情報（ストック保持用）
    public UILabel NowPageAmount;           // 現在のページ
    public UILabel MaxPageAmount;           // ページの最大数

    public UILabel EmptyLabel;              // ユニットが一体もいない時の説明文

    public PainCharacterCore CharacterModel;	// キャラクター選択時に表示するモデル情報
    public GameObject[] ChangeButtons;

    /// <summary>
    /// Full-size scale of the model, read in Awake before any tween has zeroed it; both scale
    /// tweens use it as the "shown" size.
    /// </summary>
    private Vector3 mCharacterScale;

    private PainMsgpackSerializer mRequester;   // 通信用
    private PictureBookData mBookData;         // 取得したユニット情報群
    private PainPictureBookDetailWindow mDetailWindow;  // 詳細ウインドウ情報

    private PainPlayerControlView mPlayerControlView;

    /// <summary>
    /// Sent as unitCategory and also used as ChangeButtons[mGetCategory - 1], so it must be at
    /// least 1 whenever a toggle button is indexed.
    /// </summary>
    private int mGetCategory;

    /// <summary>
    /// pictureBookID of each entry opened through OnClickDetail, in click order; reopening an entry
    /// adds it again.
    /// </summary>
    private List<int> mReadList;

    public override void Awake()
    {
        base.Awake();
        mPlayerControlView = new PainPlayerControlView();

        mCharacterScale = CharacterModel.transform.localScale;
        mReadList = new List<int>();

        // ユニットリストで取得できるデーターの種類（取得種類の変更通信） 
        // 1:味方ユニット、2:パーツ、3:敵ユニット、4:敵パーツ
        mGetCategory = 1;

        mGetCategory = 1;
    }

    // Use this for initialization
    public virtual void Start()
    {
        BeforeStart();
        CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm01", typeof(AudioClip)) as AudioClip, 1.0f, 0.0f, true);

        SetActiveMenu(true, true);

        mRequester = new PainMsgpackSerializer();
        mBookData = new PictureBookData();

        // Until Create finishes, the hook is OnChangeScene, so leaving during loading posts no
        // read list.
        SetChangeSceneFunc(OnChangeScene);
        StartCoroutine(Create());
    }

    public void SetCategory(int iCategory)
    {
        mGetCategory = iCategory;
    }

    public void OnChangeCategory()
    {
        // ユニットリストで取得できるデーターの種類（取得種類の変更通信） 
        // 1:味方ユニット、2:パーツ、3:敵ユニット、4:敵パーツ
        if (mGetCategory == 0)
        {
            mGetCategory = 1;
        }

        // Toggles only between 1 and 2. Example: at 1, button 0 is hidden, the category becomes 2
        // and button 1 is shown. At 3 or 4 the category stays and the same button is hidden and
        // then shown again.
        ChangeButtons[mGetCategory - 1].gameObject.SetActive(false);

        if (mGetCategory == 1)
        {
            SetCategory(2);
        }
        else if (mGetCategory == 2)
        {
            SetCategory(1);
        }

        ChangeButtons[mGetCategory - 1].gameObject.SetActive(true);

        // Refetches the list for the new category, which replaces the icons.
        StartCoroutine(ReCreateIconList());
    }

    private bool OnChangeScene(string sceneName, object param)
    {
        return true;
    }

    /// <summary>
    /// 読み込みとかの処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator Create()
    {
        yield return StartCoroutine(CreateIconList());

        // The detail window is built only after the first list is ready, and it starts closed.
        var aInstance = CommonUtil.InstantiatePrefub("Prefabs/PictureBook/Panel_Detail_PictureBook", "Panel_Detail_PictureBook");

        // 入手方法ウインドウの作成
        mDetailWindow = aInstance.GetComponent<PainPictureBookDetailWindow>();
        mDetailWindow.transform.parent = this.transform;
        yield return new WaitForSeconds(0.1f);
        mDetailWindow.Close(false);
        yield return new WaitForSeconds(0.1f);

        yield return StartCoroutine(AfterStart());
        yield return null;

        // From now on, leaving the scene reports the opened entries through FinishFunc.
        SetChangeSceneFunc(FinishFunc);
    }

    private bool FinishFunc(string iSceneName, object iObj)
    {
        // The read-list post is started but not awaited before FinishFunc returns true.
        StartCoroutine(SendReadUnit());
        return true;
    }

    /// <summary>
    /// アイコンを作りなおす
    /// </summary>
    /// <returns></returns>
	private IEnumerator ReCreateIconList()
	{
		// Buttons stay locked and the connecting indicator stays up for the whole refetch and
		// rebuild.
		LockButton ();
        OpenConnecting();
		yield return StartCoroutine(CreateIconList());
        CloseConnecting();
		UnlockButton ();
	}

    /// <summary>
    /// アイコンを作る
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateIconList()
    {
        yield return StartCoroutine(RequestMessage());
        yield return StartCoroutine(CreateList());
    }

    /// <summary>
    /// リクエスト送信
    /// </summary>
    /// <returns></returns>
    private IEnumerator RequestMessage()
    {
        // On success the entry data is replaced. On a null or non-OK reply the old data is kept
        // and only a warning is logged, so CreateList redraws the previous entries.
        mRequester.SetServerName(PainSys.GetRequestURL());

        painSendPictureBook aSend = new painSendPictureBook();

        aSend.unitCategory = mGetCategory;

        yield return StartCoroutine(mRequester.PostRequest("automaton/PictureBook", aSend, false));

        painRecvPictureBook aRecv = mRequester.GetData<painRecvPictureBook>();

        if ((aRecv != null) && (aRecv.rslt == (uint)PAIN_ERR.RESULT.OK))
        {
            mBookData.SetData(aRecv.units);
        }
        else
        {
            // サーバーから送られてきたエラーメッセージを取得する
            string aMessage = (aRecv != null) ? PainSys.GetText(TEXT_SYSTEM, aRecv.rslt) : string.Empty;
            Debug.LogWarning("Error Message : " + aMessage);
        }
        
        // Cleared after reading so the same serializer can be reused for SendReadUnit.
        mRequester.Clear();

        yield return null;
    }

    /// <summary>
    /// リクエスト送信
    /// </summary>
    /// <returns></returns>
    private IEnumerator SendReadUnit()
    {
        // Nothing is posted when no entry was opened.
        if (mReadList.Count == 0)
        {
            yield break;
        }

        painSendPictureBook aSend = new painSendPictureBook();
        aSend.unitCategory = mGetCategory;
        // Uses the category current at leave time. The reply is not read.
        aSend.readList = mReadList.ToArray();
        
        yield return StartCoroutine(mRequester.PostRequest("automaton/PictureBook", aSend, false));

        mRequester.Clear();

        yield return null;
    }

    /// <summary>
    /// リストを作る
    /// </summary>
    /// <returns></returns>
    public IEnumerator CreateList()
    {
        if (mBookData == null)
        {
            yield break;
        }

        SettingList(PAGE_MAX_AMOUNT, mBookData.GetUnitList().Count);

        yield return null;
    }

	public void FixedUpdate()
	{
	}

	/// <summary>
	/// 各種リスト作成の設定
	/// </summary>
	/// <param name="count">1ページの最大表示数</param>
	/// <param name="max">最大表示できるデーター量</param>
	private void SettingList(int count, int max)
    {
        // The shown count is capped at one page. Example: 120 entries give count 50 and max 120;
        // 30 entries give count 30.
        count = (count > max) ? max : count;
        Debug.Log(string.Format("SettingList: {0:D}/{1:D}", count, max));

        if (NowAmount != null)
        {
            NowAmount.text = count.ToString();
            if (count > max)
				NowAmount.color = Color.red;
            else
				NowAmount.color = Color.white;
        }
        
        if (MaxAmount != null)
		{
            MaxAmount.text = max.ToString();
        }

        if (ScrollList != null)
        {
            // After the cap, count never exceeds max, so dataMaxNum is the total entry count.
            ScrollList.dataMaxNum = (count < max) ? max : count;
            
            // If the list shrank under the current page, the view steps back one page. Example: on
            // page 2 with 90 entries, 2*50=100 > 89, so page becomes 1. An empty list is skipped
            // so page does not go below 0.
            if (((ScrollList.page) * PAGE_MAX_AMOUNT) > ScrollList.dataMaxNum-1 && ScrollList.dataMaxNum != 0)
            {
                --ScrollList.page;
            }
            // SetDataFunc fills each visible row by its entry index.
            ScrollList.SetData(SetDataFunc, false);
            {
                string a_message = string.Empty;
				ScrollList.Change(PrefabStock, count);
                a_message = PainSys.GetText(SCENE_MESSAGE, 200120);
                if (AllLabel != null)
				    AllLabel.text = a_message;

                if (AllLabel != null)
				    AllLabel.text = "ページ\n一括受け取り";
            }
        }

        if (NowPageAmount != null)
        {
            // page is 0-based; the label is 1-based.
            NowPageAmount.text = (ScrollList.page+1).ToString();
        }
        // With max 0, (0 - 1) / 50 truncates toward zero to 0, so an empty list still shows 1
        // page.
        if (MaxPageAmount != null)
        {
            // Page count rounded up from the total item count: 50 items gives 1 page and 51 gives 2.
            MaxPageAmount.text = (((max - 1) / PAGE_MAX_AMOUNT) + 1).ToString();
        }
        if (EmptyLabel != null)
        {
            // The explanatory text appears only when there are no entries.
            if (count <= 0)
            {
                EmptyLabel.gameObject.SetActive(true);
                EmptyLabel.text = PainSys.GetText(SCENE_PRESENTBOX, 210120);
            }
            else
            {
                EmptyLabel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 多重リスト作成の処理
    /// </summary>
    /// <param name="no">動的配列の何番目を参照するのか分からない</param>
    /// <param name="obj">オブジェクト情報</param>
    /// <returns></returns>
    private bool SetDataFunc(int no, GameObject obj)
    {
        // no indexes the whole entry list. An out-of-range index or a missing component leaves the
        // row's data unset. The level label is hidden either way, and the return is always true.
        PainStockWindow stock = obj.GetComponent<PainStockWindow>();
        if (stock != null)
        {
            painPictureBookData data = null;
            if ((mBookData != null) && (mBookData.GetUnitList() != null) && (no >= 0) && (no < mBookData.GetUnitList().Count))
            {
                data = mBookData.GetUnitList()[no];
            }

            // レベル表示はしない
            stock.m_Icon.m_uiLevel.gameObject.SetActive(false);

            if (data != null)
            {
                // 未所持フラグが立っているユニットは？マークをアイコンとして表示する
                if (data.ownership == 0)
                {
                    stock.SetData(data, no, true, null, null, false, false);
                    stock.SetQuestionIcon(true);
                }
                else
                {
                    stock.SetData(data, no, true, null, OnClickDetail, false, false);
                    stock.SetQuestionIcon(false);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// クリックイベント
    /// </summary>
    public void OnClickPageLeft()
    {
        // On page 0 the page is clamped and returns without redrawing.
        ScrollList.page--;
        if (ScrollList.page < 0)
        {
            ScrollList.page = 0;
            return;
        }
        
        SettingList(PAGE_MAX_AMOUNT, mBookData.GetUnitList().Count);
    }

    public void OnClickPageRight()
    {
        ScrollList.page++;
        // A page is rejected if its first index is past the last entry. Example: 120 entries, page
        // 2 starts at 100 ≤ 119 and is allowed; page 3 starts at 150 > 119 and is undone.
        if (((ScrollList.page) * PAGE_MAX_AMOUNT) > ScrollList.dataMaxNum-1)
        {
            --ScrollList.page;
            return;
        }

        SettingList(PAGE_MAX_AMOUNT, mBookData.GetUnitList().Count);
    }

    /// <summary>
    /// アイコンクリック  詳細表示
    /// </summary>
    /// <param name="iNo">スクロールリストで表示させてある詳細情報のに対する番号</param>
    /// <param name="iFunc">よく分からない</param>
    /// <returns></returns>
    public bool OnClickDetail(int iNo, Func<bool> iFunc)
    {
        // Only the upper bound is checked. The entry's ID is recorded once it passes the bounds
        // check, and the method always returns false.
        if (mBookData.GetUnitList() == null)
        {
            return false;
        }
        if (mBookData.GetUnitList().Count <= iNo)
        {
            return false;
        }

        CreateDetailWindow(mBookData.GetUnitList()[iNo]);
        mReadList.Add(mBookData.GetUnitList()[iNo].pictureBookID);
        return false;
    }

    /// <summary>
    /// ユニット詳細の表示 
    /// </summary>
    /// <param name="iUnitData"></param>
    public void CreateDetailWindow(painPictureBookData iUnitData)
    {
        if (iUnitData == null)
        {
            return;
        }

        // モデル生成
        this.StartCoroutine(CreateCharacterProcess(iUnitData));

        // 詳細ウインドウを開く
        mDetailWindow.gameObject.SetActive(true);
        // OnClickDetailOK is handed to the window and hides the model.
        mDetailWindow.SetData(this, iUnitData, OnClickDetailOK);
        mDetailWindow.Open();
    }

	private IEnumerator CreateCharacterProcess(painPictureBookData iUnitData)
	{
		// The model stays hidden while it is rebuilt, so the previous entry's model is not shown
		// in the meantime.
		CharacterModel.gameObject.SetActive (false);
		yield return null;

        // Only Unit and Equipment categories build a model; for any other category the previous
        // model is shown again.
        if (iUnitData.category == (int)painSendPictureBook.CategoryType.Unit)
        {
			yield return StartCoroutine(CharacterModel.CreateCharacter(iUnitData.modelID, true, null, string.Empty, 0, false));
		}
        else if (iUnitData.category == (int)painSendPictureBook.CategoryType.Equipment)
        {
			yield return StartCoroutine (CharacterModel.CreateParts (iUnitData.modelID, true));
		}
        
		// Input control is rebound to the new model, using this object's BoxCollider and the zoom
		// limits.
		mPlayerControlView.SetData (CharacterModel, GetComponent<BoxCollider> (), SCALE_LIMIT_MIN, SCALE_LIMIT_MAX, true);

		yield return null;
		yield return new WaitForSeconds (0.1f);

		CharacterModel.gameObject.SetActive (true);

		// The model is shown and then grown from zero to full size over 0.3 s.
		CharacterModelScaleUp (0.3f);

		yield return null;
	}

	public void CharacterModelScaleUp(float iTime = 0.3f)
	{
		// Both tweens set their start scale first, so they always run from zero or from full size
		// regardless of the current scale.
		CharacterModel.transform.localScale = Vector3.zero;
		iTween.ScaleTo (CharacterModel.gameObject, mCharacterScale, iTime);
	}

	public void CharacterModelScaleDown(float iTime = 0.05f)
	{
		CharacterModel.transform.localScale = mCharacterScale;
		iTween.ScaleTo (CharacterModel.gameObject, Vector3.zero, iTime);
	}

	public bool OnClickDetailOK(painUnitData iUnit)
	{
		CharacterModel.gameObject.SetActive (false);
		return true;
	}
}
