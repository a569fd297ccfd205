/*
 * Popup window listing the stages of one area. SetData binds each stage to a PainStageSelectItem
 * row and marks stages that were never cleared with a "new" icon. Picking a stage stores its id in
 * the shared battle data and sets BattleAreaMode to 1, so the select screen reopens this area on
 * return. The player then goes to friend selection with enough battle points, and otherwise passes
 * through dialogs toward the item list or the shop. In the stage select tutorial, the list cannot
 * be dragged and picking a stage advances the tutorial and plays an ADV script instead.
 */
using UnityEngine;
using System.Collections;

public class PainStageSelect : WindowBaseUI {
    public UILabel m_AreaName;

    public PainListScroll scroll_list;

    PainMainStageSelect m_Base;
    stageDetailInfo[] m_StageDetailInfos;

    CommonWindow m_CommonWindow;

    public override void Awake() {
		base.Awake();

        Create();
    }
    public void Create() {
        // Null if the current system is not a PainMainStageSelect; OnClickStage and NextScene
        // depend on it.
        m_Base = CommonSys.GetSystem() as PainMainStageSelect;

        // The close button calls OnClickCancel on this window.
        CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, this.gameObject, "OnClickCancel");
    }

    public override void Start()
    {
    }

    public void SetData(string areaName, stageDetailInfo[] data)
    {
        m_AreaName.text = areaName;
        m_StageDetailInfos = data;

        if (scroll_list != null)
        {
            // The row count is set before binding, so SetDataFunc is called once for each stage
            // index.
            scroll_list.dataMaxNum = data.Length;
            scroll_list.SetData(SetDataFunc, false);
        }

        if (PainSys.GetTutorialNo() == (int)PainSys.TUTORIAL_NO.STAGE_SELECT)
        {
            //チュートリアル用（スクロールを動かなくする)
            GameObject obj = CommonUtil.SearchGroupChild("objScrollList_stage", transform);
            if (obj != null)
            {
                // Disabling dragging keeps the first stage row under the tutorial arrow.
                UIDraggablePanel uiScroll = obj.GetComponent<UIDraggablePanel>();
                if (uiScroll != null) uiScroll.enabled = false;
            }
        }

    }

    bool SetDataFunc(int no, GameObject obj)
    {
        if (m_StageDetailInfos == null) return false;

        var itemMax = m_StageDetailInfos.Length;
        if (no < 0 || no >= itemMax) return false;

        stageDetailInfo info = m_StageDetailInfos[no];

        // Rows are reused, so an icon already present is reused or hidden rather than created a
        // second time.
        GameObject new_Item = CommonUtil.SearchGroupChild("icon_new_stageselect_list", obj.transform);
        // A clear status of INIT means the stage has never been cleared.
        if (info.clearFlag == (int)PainSys.SH_BTL_STATUS.INIT)//新規
        {
            if (new_Item == null)
            {
                new_Item = CommonUtil.InstantiatePrefub("Prefabs/Stageselect/icon_new_stageselect_list", "icon_new_stageselect_list", obj.transform);
            }

            if (new_Item != null)
            {
                // The icon is reparented and reset so it sits at the row origin at unit scale.
                new_Item.transform.parent = obj.transform;
                new_Item.transform.localPosition = Vector3.zero;
                new_Item.transform.localScale = Vector3.one;
                new_Item.SetActive(true);
            }

        }
        else//以前クリアしたことがある
        {
            if (new_Item != null)
            {
                new_Item.SetActive(false);
            }
        }

        PainStageSelectItem obj_item = obj.GetComponent<PainStageSelectItem>();
        if (obj_item != null && info != null)
        {
            // The row keeps its index and hands it back to OnClickStage when clicked.
            obj_item.SetData(no, info.stageName, info.stageBP, info.stageBattleNum, OnClickStage);
        }

        return true;
    }
	public bool OnClickStage(int index) 
	{
        // The index is the row index, so it refers to the stage array most recently passed to
        // SetData.
        stageDetailInfo info = m_StageDetailInfos[index];

        //ここでとばす！
        PainSys.r_battleData.selectStageId = info.stageID;
        PainSys.BattleAreaMode = 1;//区画でバトルスキップ

        if (PainSys.GetTutorialNo() == (int)PainSys.TUTORIAL_NO.STAGE_SELECT)
        {
            StartCoroutine(NextScene());
        }
        else
        {
            Close();

            // Uses the panel's regenerated count, and an exact match is enough: a cost of 3 with 3
            // points goes on to FriendList.
            if (info.stageBP <= m_Base.GetBattlePoint())
            {
                CommonSys.GetSystem().ChangeScene("FriendList", null, true, false);
            }
            else
            {
                // The item name goes into the message, or an empty string when there is no battle
                // point item.
                painItemData bpItem = m_Base.GetStageInfo().battlePointItem;
                string message = CommonUtil.StrFormat(PainSys.GetText("Stageselect", 230110), bpItem != null ? bpItem.name : "");
                m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, message,
                    CommonWindow.BTN_TYPE.TWO, OnClickUseItem);
            }
        }
		
        return true;
	}
    public bool OnClickUseItem(GameObject aGameObject, int no)
    {
        switch (no)
        {
            // The NG selection leads on: with no items left a second dialog offers the shop,
            // otherwise the Itemlist scene opens.
            case (int)CommonWindow.SELECTION.NG:
                m_CommonWindow.Close(false);
                //アイテムあるか
                int num = 0;
                // A missing item entry counts as zero items.
                painItemData data = m_Base.GetStageInfo().battlePointItem;
                if (data != null)
                {
                    num = data.num;
                }

                //アイテムないーーーショップ
                if (num <= 0)
                {
                    string message = PainSys.GetText("Stageselect", 230120);
                    m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, message,
                        CommonWindow.BTN_TYPE.TWO, OnClickShop);
                }
                else//アイテムあるーーーアイテムリスト
                {
                    CommonSys.GetSystem().ChangeScene("Itemlist", null, true, false);
                }
                break;
            case (int)CommonWindow.SELECTION.CANCEL:
                m_CommonWindow.Close(false);
                break;
        }

        return true;
    }

    public bool OnClickShop(GameObject aGameObject, int no)
    {
        switch (no)
        {
            // The NG selection here opens the Shop scene; CANCEL only closes the dialog.
            case (int)CommonWindow.SELECTION.NG:
                m_CommonWindow.Close(false);

                //ショップへ行く
                CommonSys.GetSystem().ChangeScene("Shop", null, true, false);
                break;
            case (int)CommonWindow.SELECTION.CANCEL:
                m_CommonWindow.Close(false);
                break;
        }

        return true;
    }

    IEnumerator NextScene()
    {
        //次からチュートリアルはしない
        yield return StartCoroutine(m_Base.SetTutorialForward(PainSys.TUTORIAL_NO.FORMATION));

        m_Base.ChangeSceneAdv("ADV/script_ADV_1_2", PainSys.GetUserName(), "Automaton", true);
    }
    public void OnClickCancel(GameObject obj) {
        Close();
    }
}
