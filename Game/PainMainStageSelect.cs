/*
 * Runs the stage select screen. Create loads a texture set, fetches the stage list from the
 * server, copies the map, friend and formation data into the shared PainSys battle data, and fills
 * the area scroll list with the first map's areas. Clicking an area opens a single reused
 * PainStageSelect window that lists that area's stages, and Update lets the battle point panel
 * regenerate each frame. When BattleAreaMode is 1 on entry, the window for the stored area number
 * is reopened, and then the mode and event id are cleared. During the stage select tutorial, a
 * tips window, an arrow and a lock collider lead the player to the first area and then to the
 * first stage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zlib;

public class PainMainStageSelect : PainSys {
    public PainListScroll normalAreaList;
    public PainListScroll extraAreaList;
    public Transform stageListTransform;

    public GameObject eventBannerBase;
    public PainEventBannerWindow eventBannerWindow;

    PainAreaMap m_PainAreaMap;
    PainMsgpackSerializer m_Requester;
    /// <summary>
    /// Set by ReceiveInitData; GetMapInfo, GetStageInfo and SetData read it, so they only work once
    /// Create has passed that step.
    /// </summary>
    PainBattlePrepareData m_StageData;
    PainStageSelectBp m_BattlePoint;

	/// <summary>
	/// The map whose areas are listed; SetDataFunc reads it for every row it binds.
	/// </summary>
	PainMapInfo areaMapData;
    /// <summary>
    /// The first event banner found by SetData, or null when the response has none.
    /// </summary>
    painEventBannerData bannerData;

    public virtual void Start()
    {
        BeforeStart();

        CommonSys.PlayBGM( CommonResources.Load("Sounds/BGM/bgm01", typeof(AudioClip)) as AudioClip, 1.0f, 0.0f, true );

        SetActiveMenu(true, true);

        StartCoroutine(Create());
    }

    public IEnumerator Create()
    {
        // Runs on the master system object, so the load is not tied to this screen's coroutines.
        yield return CommonSys.GetMasterSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetMasterSystem(), "tx_Mypage"));

        // Replaced by the server response in ReceiveInitData.
        m_StageData = new PainBattlePrepareData();

        m_Requester = new PainMsgpackSerializer();
        yield return StartCoroutine(ReceiveInitData());

        // 一応１区画目のデータで動作開始
        SetData(m_StageData.mapData[0]);

        GameObject objTemp = CommonUtil.SearchGroupChild("Panel_bp", transform);
        {
            m_BattlePoint = objTemp.GetComponent<PainStageSelectBp>();
            m_BattlePoint.SetData(m_StageData.userData);
        }

		yield return StartCoroutine( AfterStart() );

        /// 巻き戻りの為にイニシャルデータを・・・
        if (PainSys.BattleAreaMode == 1)
        {
            // BattleAreaNo indexes the areas of the first map, because SetData above was given
            // mapData[0].
            PopupStage(areaMapData.areaDetail[PainSys.BattleAreaNo]);
        }

        //動いたらクリアにする
        PainSys.BattleAreaMode = 0;
        PainSys.g_EventID = 0;

        //チュートリアル文章出力
        if (PainSys.GetTutorialNo() == (int)PainSys.TUTORIAL_NO.STAGE_SELECT)
        {
            string[] aMessages;
            string[] aTextures;

            // The same text ids are used again by OnClickNG, so both show the same tutorial pages.
            PainSys.GetText(out aMessages, out aTextures, TEXT_TUTORIAL, new int[2] { 340610, 340620 });
            // OnClickTutorial runs later as the window's callback and moves the lock object, so
            // CreateTutorialButtonLock must have run by then.
            CreateTutorialWindow(aMessages, aTextures, OnClickTutorial);
            CreateTutorialButtonLock();
        }
   }

    public IEnumerator ReceiveInitData()
    {
        m_Requester.SetServerName( PainSys.GetRequestURL() );
        yield return StartCoroutine(m_Requester.GetRequest("stageSelect/GetStageList", false));
		m_StageData = m_Requester.GetData<PainBattlePrepareData>();

        // On no response or a result other than 1, a change to My Page is requested after one
        // frame, and the loop then yields forever so Create never goes on to SetData with bad
        // data.
        if ( m_StageData == null || m_StageData.rslt!=1 ) {
			bool loop = true;
			yield return 1;
			CommonSys.GetSystem().ChangeScene( SCENE_MYPAGE, null, false, false );
			while( loop ) {
				yield return 0;
			}
		} else {
            PainBattlePrepareData rcvData = m_StageData;
            // A new BattleData is made on each visit, so values from an earlier battle are
            // dropped.
            PainSys.r_battleData = new PainSys.BattleData();
            PainSys.r_battleData.mapInfo = rcvData.mapData;
            PainSys.r_battleData.friendIconInfo = rcvData.friendIconInfo;
            PainSys.r_battleData.friendInfo = rcvData.friendInfo;
            PainSys.r_battleData.formationInfo = rcvData.formationInfo;
        }

        // Clears the requester once the response has been read.
        m_Requester.Clear();
    }

    public PainMapInfo[] GetMapInfo() {
        return m_StageData.mapData;
    }

    public PainBattlePrepareData GetStageInfo() {
        return m_StageData;
    }

    void SetData(PainMapInfo mapInfo)
    {
        areaMapData = mapInfo;

        //イベントのお知らせ取得
        bannerData = null;
        // Only the first banner whose scene is the event or event ranking scene is kept; later
        // entries and banners for other scenes are ignored.
        if (m_StageData.eventBanner != null)
        {
            foreach (var item in m_StageData.eventBanner)
            {
                switch (item.sceneName)
                {
                case SCENE_EVENT:
                case SCENE_EVENT_RANKING:
                    bannerData = item;
                    break;
                default:
                    break;
                }

                if (bannerData != null) break;
            }
        }


		if (normalAreaList != null) {
            // The row count must be set before SetData so that the list calls SetDataFunc for
            // indexes 0 to Length-1.
            normalAreaList.dataMaxNum = areaMapData.areaDetail.Length;
            normalAreaList.SetData(SetDataFunc, false);
        }
        //イベントのお知らせ生成
        if (bannerData != null)
        {
            // The banner base is shown and opened only when a matching banner was found, and
            // hidden otherwise.
            eventBannerBase.SetActive(true);
            eventBannerWindow.SetData(bannerData);
            eventBannerWindow.Open();
        }
        else
        {
            eventBannerBase.SetActive(false);
        }

    }

    public int GetBattlePoint()
    {
        // Returns the panel's locally regenerated count, not the value last sent by the server.
        return m_BattlePoint.GetBattlePoint();
    }

    public override void Update ()
    {
        base.Update();
        // Stays null until Create has reached the panel setup, because Create runs across several
        // frames.
        if (m_BattlePoint != null)
        {
            m_BattlePoint.RecoverBattlePoint();
        }
    }

    //--------------------------------------------- [ tutorial ] ---------------------------------------------
    private PainTipsWindow m_TutorialWindow;
    private GameObject m_objArrow;
    private GameObject m_objTutorialLock;
    /// <summary>
    /// Z offsets indexed by the no argument of TutorialChangeArrow: 0 for the area row, 1 for the
    /// stage row.
    /// </summary>
    public float[] m_TutorialArrowOffsetZ = new float[2] { 10f,10f};


    //チュートリアルウィンドウ作成
    public PainTipsWindow CreateTutorialWindow(string[] message, string[] iTextues, System.Func<bool> func = null)
    {
        Transform uiroot = GetUIActorTransform();
        // The tips window is created once and then reactivated and refilled on later calls.
        if (m_TutorialWindow == null)
        {
            GameObject dialog = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_tutorial", "Panel_tutorial", uiroot);
            m_TutorialWindow = dialog.GetComponent<PainTipsWindow>();
        }
        else
        {
            m_TutorialWindow.gameObject.SetActive(true);
        }
        m_TutorialWindow.SetData(message, iTextues, true, func);
        m_TutorialWindow.Open();

        return m_TutorialWindow;
    }


    public bool OnClickTutorial()
    {
        // The arrow always points at the first area row.
        GameObject targetObj = CommonUtil.SearchGroupChild("List_box_area_01", normalAreaList.transform);

        m_objArrow = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_arrow", "tutorial_arrow", targetObj.transform);

        //選択するボタンにメッセージを送る。
        GameObject objColider = CommonUtil.SearchGroupChild("objColider", m_objArrow.transform);
        UIButtonMessage uiButtonMessage = objColider.GetComponent<UIButtonMessage>();
        // The arrow's collider sends its button message to this screen's object.
        uiButtonMessage.target = this.gameObject;

        //最初の矢印位置調整
        TutorialChangeArrow(targetObj, 0);

        return true;
    }

    public void TutorialChangeArrow(GameObject obj,int no)
    {
        //矢印位置調整
        m_objArrow.transform.parent = obj.transform;
        // The arrow is placed 60 units above its target in the target's local space and pulled to
        // z -100.
        m_objArrow.transform.localPosition = new Vector3(0, 60, -100);

        //ロックオブジェクトに矢印位置を入力
        m_objTutorialLock.transform.position = new Vector3(m_objArrow.transform.position.x,
                                                                            m_objArrow.transform.position.y,
                                                                            m_objArrow.transform.position.z + m_TutorialArrowOffsetZ[no]);
        //選択ボタンのコライダーを優先に設定
        BoxCollider boxCollider = obj.GetComponent<BoxCollider>();
        // Pulls the target's collider to z -700 so it is hit ahead of the other colliders,
        // including the lock.
        boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -700);
    }

    public void TutorialSelection1BoxCollider()
    {
        //選択ボタンのコライダーを優先に設定
        GameObject obj = CommonUtil.SearchGroupChild("List_box_area_01", transform);
        BoxCollider boxCollider = obj.GetComponent<BoxCollider>();
        boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, 0);
    }


    public void OnClickNG()
    {
        string[] aMessages;
        string[] aTextures;

        PainSys.GetText(out aMessages, out aTextures, TEXT_TUTORIAL, new int[2] { 340610, 340620 });
        // Opened without a callback, so no new arrow is created.
        CreateTutorialWindow(aMessages, aTextures);
    }

    /// <summary>
    /// Returns false when there is no map data or the index is out of range; a row missing its item
    /// component or entry is left unchanged but still counts as bound.
    /// </summary>
    bool SetDataFunc(int no, GameObject obj)
    {
        if (areaMapData == null) return false;
        if (areaMapData.areaDetail == null) return false;

        var itemMax = areaMapData.areaDetail.Length;
        if (no < 0 || no >= itemMax) return false;

        areaDetailInfo info = areaMapData.areaDetail[no];

        PainAreaSelectItem obj_item = obj.GetComponent<PainAreaSelectItem>();
        if (obj_item != null && info != null)
        {
            obj_item.SetData( no, info, OnClickStage);
        }

        return true;
    }
	public bool OnClickStage(areaDetailInfo info) {
        PopupStage(info);
        //チュートリアル矢印（すとーりーせれくと）
        if (PainSys.GetTutorialNo() == (int)PainSys.TUTORIAL_NO.STAGE_SELECT)
        {
            // After the popup opens, the arrow moves to the first stage row and uses offset index
            // 1.
            GameObject targetObj = CommonUtil.SearchGroupChild("List_box_stage_01", m_StageSelectWindow.transform);
            TutorialChangeArrow(targetObj, 1);
            TutorialSelection1BoxCollider();
        }
        return true;
	}

    PainStageSelect m_StageSelectWindow;

    public void PopupStage(areaDetailInfo info)
    {
        // The stage window is created once under stageListTransform at its origin, then reused.
        if (m_StageSelectWindow == null)
        {
            GameObject objTemp = CommonUtil.InstantiatePrefub("Prefabs/Stageselect/Panel_detail_stage", "Panel_detail_stage", stageListTransform);
            m_StageSelectWindow = objTemp.GetComponent<PainStageSelect>();

            m_StageSelectWindow.transform.localPosition = Vector3.zero;
        }
        else
        {
            m_StageSelectWindow.gameObject.SetActive(true);
        }
        Debug.Log(m_StageSelectWindow + " : " + info);
        m_StageSelectWindow.SetData(info.areaName, info.stageDetail);
        m_StageSelectWindow.Open();
    }

    public void CreateTutorialButtonLock()
    {
        m_objTutorialLock = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_colider", "tutorial_colider", transform);
    }

    void OnApplicationPause(bool pause)
    {
        // On resume, the active scene is reloaded unless a scene change is already underway.
        if (pause == false && !PainSys.IsSceneChange())
        {
            ChangeScene(PainSys.GetActiveSceneName(), true);
        }
    }
}
