/*
 * Shows an area map: a scrollable list with one row per entry of a PainMapInfo's areaDetail array,
 * plus an optional event banner. Create runs from Awake and caches the child objects. SetData then
 * hands SetDataFunc to the scroll list, and SetDataFunc fills each row's PainAreaSelectItem with
 * OnClickStage as its click handler. A click opens one stage-selection window, created on first
 * use and reused afterward. When PainSys.GetTutorialNo() returns 200, the click also moves the
 * tutorial arrow through m_Base, which is only set in Start.
 */
using UnityEngine;

public class PainAreaMap : WindowBaseUI
{
    private UILabel[]       m_uiAreaLabels      = null;
    private GameObject[]    m_uiAreaObjects     = null;
    private GameObject      m_uiBG              = null;
    private UIPanel         m_Panel             = null;
    private PainMainStageSelect  m_Base              = null;
    PainStageSelect             m_StageSelectWindow = null;
    private int             m_FirstNo           = 0;

    public PainListScroll   scroll_list         = null;

    private PainMapInfo              areaMapData              = null;
    private painEventBannerData       bannerData               = null;
    private GameObject                eventBannerBase          = null;
    private PainEventBannerWindow   bannerWindow             = null;

    public PainAreaMap()
        : base()
    {
    }

    public override void Awake()
    {
        base.Awake();
        Create();
    }

    public override void Start()
    {
        m_Base = CommonSys.GetSystem() as PainMainStageSelect;
    }

    public void Create()
    {
        // エリア名取得
        GameObject obj = CommonUtil.SearchGroupChild("objArea", transform, 0);

        // The array size comes from the child count of objArea, but each button is searched from
        // this object's whole transform, so index 0 maps to Button_selecticon1, index 1 to
        // Button_selecticon2, and so on.
        int childCount = obj.transform.childCount;
        m_uiAreaObjects = new GameObject[childCount];
        m_uiAreaLabels  = new UILabel[childCount];
        for (int index = 0; index < childCount; index += 1)
        {
            string pathName = "Button_selecticon" + (index + 1).ToString();
            m_uiAreaObjects[index] = CommonUtil.SearchGroupChild(pathName, transform, 0);
            // A missing button leaves both its object slot and its label slot null.
            if (m_uiAreaObjects[index] != null)
            {
                GameObject subObj = CommonUtil.SearchGroupChild("Label_stagename", m_uiAreaObjects[index].transform, 0);
                m_uiAreaLabels[index] = subObj.GetComponent<UILabel>();
            }
        }

        // パネル関連
        m_uiBG = CommonUtil.SearchGroupChild("Sprite_ui_stgselect_bg", transform, 0);
        m_Panel = GetComponent<UIPanel>();
        eventBannerBase = CommonUtil.SearchGroupChild("panel_detail_base", transform, 0);
    }

    /// <summary>
    /// データ反映
    /// </summary>
    public void SetData(PainMapInfo stageData, painEventBannerData banner)
    {
        areaMapData = stageData;
        bannerData   = banner;
        if (scroll_list != null)
        {
            // The row count equals the areaDetail length, so areaMapData and its areaDetail must
            // be non-null when a scroll list is attached.
            scroll_list.dataMaxNum = areaMapData.areaDetail.Length;
            scroll_list.SetData(SetDataFunc, false);
        }


        //Eventバナー
        if (banner != null)
        {
            // Each call with a non-null banner instantiates a new banner under the
            // panel_detail_base object that Create found.
            GameObject go = CommonUtil.InstantiatePrefub("Prefabs/Stageselect/banner_stageselect", "banner_stageselect", eventBannerBase.transform);
            bannerWindow = go.GetComponent<PainEventBannerWindow>();
            bannerWindow.SetData(banner);
            bannerWindow.Open();
        }
    }

    /// <summary>
    /// int型のsetDataFunc用関数
    /// </summary>
    /// <param name="no"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    private bool SetDataFunc(int no, GameObject obj)
    {
        if (areaMapData == null) return false;
        if (areaMapData.areaDetail == null) return false;
        int max = areaMapData.areaDetail.Length;
        // Rejects indices outside the array; with 3 areas, only 0 to 2 get past this check.
        if (no < 0 || no >= max) return false;

        areaDetailInfo info = areaMapData.areaDetail[no];

        PainAreaSelectItem data = obj.GetComponent<PainAreaSelectItem>();
        if (data != null && info != null)
        {
            data.SetData(no, info, OnClickStage);
        }
        
        // Returns true for an in-range index even when the row has no PainAreaSelectItem or the
        // entry is null; such a row is left unchanged.
        return true;
    }

    /// <summary>
    /// ステージ選択
    /// </summary>
    public bool OnClickStage(areaDetailInfo info)
    {
        // PopupStage runs first so m_StageSelectWindow exists before the tutorial step searches it
        // for List_box_stage_01.
        PopupStage(info);

        // チュートリアル矢印
        if (PainSys.GetTutorialNo() == 200)
        {
            GameObject obj = CommonUtil.SearchGroupChild("List_box_stage_01", m_StageSelectWindow.transform, 0);
            m_Base.TutorialChangeArrow(obj, 1);
            m_Base.TutorialSelection1BoxCollider();
        }
        return true;
    }

    /// <summary>
    /// ステージ選択肢表示
    /// </summary>
    /// <param name="info"></param>
    public void PopupStage(areaDetailInfo info)
    {
        // The window is instantiated once under this map's parent and only reactivated on later
        // clicks; SetData and Open are applied either way.
        if (m_StageSelectWindow == null)
        {
            GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/Stageselect/Panel_detail_stage", "Panel_detail_stage", transform.parent);
            m_StageSelectWindow = obj.GetComponent<PainStageSelect>();
        }
        else
        {
            m_StageSelectWindow.gameObject.SetActive(true);
        }
        Debug.Log(m_StageSelectWindow + " : " + info);

        m_StageSelectWindow.SetData(info.areaName, info.stageDetail);
        m_StageSelectWindow.Open();
    }
}
