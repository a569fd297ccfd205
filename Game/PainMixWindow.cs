/*
 * Runs the mix screen, where the player picks a base unit and up to m_SelectMax material units
 * from two stock list windows, sees the experience the base would reach and the ether it costs,
 * and confirms the mix. The previews and the server request all read m_BaseUnitData and the
 * material window's selection list. After OnClickMix's checks and confirmation dialogs,
 * yieldOnClickMix sends the request through m_Base. On success, a chain of animation callbacks
 * fades out, shows the mix scene and then the result window, and OnClickResultClose fades back,
 * reloads server data and refills this screen with SetData and SetDataBase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PainMixWindow : WindowBaseUI
{
	/// <summary>
	/// Sets the size of the material icon array built in Create. Child names run objmaterialslot_1
	/// to objmaterialslot_N, without zero padding.
	/// </summary>
	public int MAX_SLOT = 5;

    /// <summary>
    /// Cap on material selections. It is passed to the material list as MaxSelectNum and checked
    /// again in OnClickM_Select.
    /// </summary>
    public int m_SelectMax = 5;

    public PainItemSlotWindow m_BaseIcon;
    public PainItemSlotWindow[] m_MaterialIcon;

    public UILabel m_uiEther;
    public UILabel m_uiNextEx;
    public UILabel m_uiNeedEther;
    public UILabel m_uiGetExp;
    public UISprite m_uiBar;

    /// <summary>
    /// The running automaton system, used for server requests, button locking, tutorial hooks and
    /// the current game data.
    /// </summary>
    private PainMainAutomaton m_Base;

    private painMixInfo m_MixInfo;
    private painUnitData[] m_UnitDatas;
    private int m_MaxUnitNum;

    private painUnitData m_BaseUnitData;
    
    private CommonWindow m_CommonWindow;
    private PainStockListWindow m_StockListBaseWindow;
    private PainStockListWindow m_StockListMaterialWindow;
    private PainMixResultWindow m_MixResultWindow;

    private CommonAnim m_SceneFade;
    private PainMixScene m_MixScene;

    public PainMixWindow()
    {

    }

    public override void Awake()
    {
        base.Awake();
        m_Base = (CommonSys.GetSystem() as PainMainAutomaton);
        Create();
    }

    public void Create()
    {
        CommonUtil.SearchLinkButton("Button_back", "linkButton_back", transform, gameObject, "OnClickBack");
		CommonUtil.SearchLinkButton("Button_back_none", "linkButton_back_none", transform, gameObject, "OnClickBack");

        GameObject obj = CommonUtil.SearchGroupChild("objButton_base", transform);
        m_BaseIcon = obj.GetComponent<PainItemSlotWindow>();
        obj = CommonUtil.SearchGroupChild("objLabel_etherpresent", transform);
        m_uiEther = obj.GetComponent<UILabel>();
        obj = CommonUtil.SearchGroupChild("objLabel_expfull", transform);
        m_uiNextEx = obj.GetComponent<UILabel>();
        obj = CommonUtil.SearchGroupChild("objLabel_etherguess", transform);
        m_uiNeedEther = obj.GetComponent<UILabel>();
        obj = CommonUtil.SearchGroupChild("objLabel_expguess", transform);
        m_uiGetExp = obj.GetComponent<UILabel>();
        obj = CommonUtil.SearchGroupChild("objProgress_Bar_exp", transform);
        obj = CommonUtil.SearchGroupChild("objForeground", obj.transform);
        m_uiBar = obj.GetComponent<UISprite>();

        m_MaterialIcon = new PainItemSlotWindow[MAX_SLOT];
        for (int i = 0; i < MAX_SLOT; i++)
        {
            obj = CommonUtil.SearchGroupChild("objmaterialslot_" + (i + 1), transform);
            m_MaterialIcon[i] = obj.GetComponent<PainItemSlotWindow>();
        }
    }

    /// <summary>
    /// Resets the screen to a given data set. It stores the mix info and unit list, clears both
    /// stock lists if they exist, shows the base or an empty base slot, and empties every material
    /// slot. The material slots have their empty button switched off only when there is no base.
    /// The ether labels set here must hold integer text, because OnClickMix parses them.
    /// </summary>
    public void SetData(painMixInfo info, painUnitData[] unitDatas, int maxUnitNum, painUnitData baseUnitData = null)
    {
        m_MixInfo = info;
        m_UnitDatas = unitDatas;
        m_MaxUnitNum = maxUnitNum;

        m_BaseUnitData = baseUnitData;

        if (m_StockListBaseWindow != null)
        {
            m_StockListBaseWindow.ClearStockList();
        }
        if (m_StockListMaterialWindow != null)
        {
            m_StockListMaterialWindow.ClearStockList();
        }

        if (baseUnitData != null)
        {
            m_BaseIcon.SetData(-1, baseUnitData, false, true, OnClickChangeBase);
            m_uiNextEx.text = baseUnitData.nextExp.ToString();
            float rate = 0;
            // Guards against dividing by zero. For example, presentExp 30 and nextExp 120 give a
            // fill of 0.25.
            if (baseUnitData.nextExp != 0)
            {
                rate = (float)baseUnitData.presentExp / baseUnitData.nextExp;
            }
            else
            {
                rate = 0;
            }
            StartCoroutine(SetDataBar(rate));
        }
        else
        {
            m_BaseIcon.SetData(-1, null, false, false, OnClickChangeBase);
            m_uiNextEx.text = "-";
            StartCoroutine(SetDataBar(0));
        }

        for (int i = 0; i < MAX_SLOT; i++)
        {
            m_MaterialIcon[i].SetData(-1, null, false, false, OnClickChangeMaterial);
			if (m_BaseUnitData == null)
			{
				m_MaterialIcon[i].SwitchEmptyButton(false);
			}
        }
        m_uiGetExp.text = "-";
        m_uiNeedEther.text = "0";
        m_uiEther.text = m_MixInfo.ether.ToString();
    }

    /// <summary>
    /// Waits one frame before setting the bar, then clamps the rate into the range 0 to 1. A rate
    /// of 1.3 fills the bar completely, and a negative rate empties it.
    /// </summary>
    public IEnumerator SetDataBar(float rate)
    {
        yield return 1;
        if (rate > 1)
        {
            rate = 1;
        }
        else if (rate < 0)
        {
            rate = 0;
        }
        m_uiBar.fillAmount = rate;
    }

    /// <summary>
    /// Sets or clears the base unit and refreshes the base labels and bar. It then recomputes the
    /// material preview from the material window's current selection, or with no list if that
    /// window has never been created.
    /// </summary>
    public void SetDataBase(painUnitData baseUnitData)
    {
        m_BaseUnitData = baseUnitData;

        if (m_BaseUnitData != null)
        {
            m_BaseIcon.SetData(-1, m_BaseUnitData, false, true, OnClickChangeBase);
            m_uiNextEx.text = m_BaseUnitData.nextExp.ToString();
            // Until materials are added, the expected experience is just the base's current
            // experience.
            m_uiGetExp.text = m_BaseUnitData.presentExp.ToString();
            float rate = 0;
            if (m_BaseUnitData.nextExp != 0)
            {
                rate = (float)m_BaseUnitData.presentExp / m_BaseUnitData.nextExp;
            }
            else
            {
                rate = 0;
            }
            StartCoroutine(SetDataBar(rate));
        }
        else
        {
            m_BaseIcon.SetData(-1, null, false, false, OnClickChangeBase);
            m_uiNextEx.text = "-";
            m_uiGetExp.text = "-";
            StartCoroutine(SetDataBar(0));
        }

        if (m_StockListMaterialWindow != null)
        {
            List<int> selectIDs = m_StockListMaterialWindow.GetSelectNoList();
            SetDataMaterial(selectIDs);
        }
        else
        {
            SetDataMaterial(null);
        }
    }

    /// <summary>
    /// Computes the preview for a material selection given as unit IDs. The material units
    /// themselves come from the material window by selection index, so a non-null list requires
    /// m_StockListMaterialWindow to exist. With no base, the slots are left as they are and the
    /// labels show - and 0.
    /// </summary>
    public void SetDataMaterial(List<int> list)
    {
        int totalExp = 0;
        int totalEther = 0;
        if (m_BaseUnitData != null)
        {
            totalExp = m_BaseUnitData.presentExp;

            if (list != null)
            {
                for (int i = 0; i < MAX_SLOT; i++)
                {
                    // Slots past the selection count are emptied. Only the first MAX_SLOT selected
                    // units are shown and counted for experience.
                    if (i < list.Count)
                    {
                        painUnitData materialUnit = m_StockListMaterialWindow.GetSelectUnit(i);
                        if (materialUnit != null)
                        {
                            m_MaterialIcon[i].SetData(-1, materialUnit, false, true, OnClickChangeMaterial);

                            float rate = 1.0f;
                            Debug.Log("materialUnit.attribute : " + materialUnit.attribute);
                            Debug.Log("materialUnit.attribute2 : " + materialUnit.attribute2);

                            // If either of the base's two attribute fields matches either of the
                            // material's, the material's experience is multiplied by 1.5. The int
                            // cast truncates the result, so mixGetExp 100 with a match adds 150
                            // and 35 with a match adds 52.
                            if (m_BaseUnitData.attribute == materialUnit.attribute
                                || m_BaseUnitData.attribute2 == materialUnit.attribute
                                || m_BaseUnitData.attribute == materialUnit.attribute2
                                || m_BaseUnitData.attribute2 == materialUnit.attribute2)
                            {
                                rate = 1.5f;
                            }

                            totalExp += (int)(materialUnit.mixGetExp * rate);
                        }
                    }
                    else
                    {
                        m_MaterialIcon[i].SetData(-1, null, false, false, OnClickChangeMaterial);
                    }
                }
                // The ether cost grows with the base's rarity, its level and the number of
                // materials. Rarity 3, level 1 and two materials give 3 * 50 * 1.0 * 2 = 300, and
                // level 3 raises the middle factor to 2.0 for a cost of 600.
                totalEther = (int)(m_BaseUnitData.rarity * 50 * (0.5 + m_BaseUnitData.level * 0.5) * list.Count);
            }

            m_uiGetExp.text = totalExp.ToString();
        }
        else
        {
            m_uiGetExp.text = "-";
        }
        m_uiNeedEther.text = totalEther.ToString();

		// Material slots are clickable only once a base is chosen.
		bool enable = false;
        if (m_BaseUnitData != null)
		{
			enable = true;
		}
		for (int i = 0; i < MAX_SLOT; i++)
		{
			m_MaterialIcon[i].SwitchEmptyButton(enable);
		}
    }

    /// <summary>
    /// Builds the base stock list under this window's parent on first use and reuses it afterwards.
    /// Its filter buttons are hidden each time it opens, and GetUnitData_Base recomputes its
    /// contents, so units picked as materials are left out.
    /// </summary>
    public void CreateStockListBase()
    {
        if (m_StockListBaseWindow == null)
        {
            GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_composition_stocklist_base", "Panel_composition_stocklist_base", transform.parent);
            m_StockListBaseWindow = obj.GetComponent<PainStockListWindow>();
        }
        else
        {
            m_StockListBaseWindow.gameObject.SetActive(true);
        }

		GameObject child = CommonUtil.SearchGroupChild("objButton_all", m_StockListBaseWindow.transform);
		child.SetActive(false);
		child = CommonUtil.SearchGroupChild("objButton_automaton", m_StockListBaseWindow.transform);
		child.SetActive(false);
		child = CommonUtil.SearchGroupChild("objButton_item", m_StockListBaseWindow.transform);
		child.SetActive(false);
        m_StockListBaseWindow.SetData(GetUnitData_Base(), m_MaxUnitNum, 0, OnClickB_OK, null, OnClickB_Select, false, true);
        m_StockListBaseWindow.Open();
    }

    public void CreateStockListMaterial()
    {
        if (m_StockListMaterialWindow == null)
        {
            GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_composition_stocklist", "Panel_composition_stocklist", transform.parent);
            m_StockListMaterialWindow = obj.GetComponent<PainStockListWindow>();
        }
        else
        {
            m_StockListMaterialWindow.gameObject.SetActive(true);
        }

        // Sets the favorite check box view and the current selection cap each time the list opens.
        m_StockListMaterialWindow.SetCheckBoxViewType(PainStockListWindow.ECheckBoxViewType.eFavorite);
        m_StockListMaterialWindow.MaxSelectNum = m_SelectMax;

        m_StockListMaterialWindow.SetData(GetUnitData_Material(), m_MaxUnitNum, 0, OnClickM_OK, null, OnClickM_Select, false, false);
        m_StockListMaterialWindow.Open();
    }

    /// <summary>
    /// Material candidates are all units except the current base, any unit placed in any formation,
    /// and any unit with a positive equipedLockerID. A null formation array counts as no
    /// formations.
    /// </summary>
    public painUnitData[] GetUnitData_Material()
    {
        List<painUnitData> list = new List<painUnitData>();
        int totalFormationCount = 0;
        painFormationData[] formationDatas = m_Base.GetAutomatonData().formationDatas;
        if (formationDatas != null)
        {
            totalFormationCount = formationDatas.Length;
        }
        foreach (painUnitData ud in m_UnitDatas)
        {
            bool entry = true;
            if (m_BaseUnitData != null)
            {
                if (ud.ID == m_BaseUnitData.ID)
                {
                    entry = false;
                }
            }
            if (entry)
            {
                for (int i = 0; i < totalFormationCount; i++)
                {
                    foreach (painUnitData list2 in formationDatas[i].units)
                    {
                        if (ud.ID == list2.ID)
                        {
                            entry = false;
                            // This break only leaves the inner loop. entry stays false, so the
                            // unit is still skipped.
                            break;
                        }
                    }
                }
                if (ud.equipedLockerID > 0)
                {
                    entry = false;
                }
            }
            if (entry)
            {
                list.Add(ud);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Base candidates are units of category 1 that are not currently selected as materials. The
    /// selection list holds unit IDs, which is why it is compared with ud.ID.
    /// </summary>
    public painUnitData[] GetUnitData_Base()
    {
        List<painUnitData> list = new List<painUnitData>();
        foreach (painUnitData ud in m_UnitDatas)
        {
            bool entry = true;
            if (m_StockListMaterialWindow != null)
            {
                List<int> selectNoLists = m_StockListMaterialWindow.GetSelectNoList();
                foreach (int no in selectNoLists)
                {
                    if (ud.ID == no)
                    {
                        entry = false;
                        break;
                    }
                }
            }

			if (ud.category != 1)
			{
				entry = false;
			}

            if (entry)
            {
                list.Add(ud);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// An empty selection only shows a message dialog and leaves the list open. Otherwise the first
    /// selected unit becomes the base, which also recomputes the material preview.
    /// </summary>
    public bool OnClickB_OK(List<int> list)
    {
        if (list.Count <= 0)
        {
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130620), CommonWindow.BTN_TYPE.ONE, null);
            return true;
        }
        SetDataBase(m_StockListBaseWindow.GetSelectUnit(0));
        m_StockListBaseWindow.Close();
        return true;
    }

    /// <summary>
    /// Keeps the base list to a single selection by removing the entry at index 0 once a second
    /// entry exists. Deselecting removes that number.
    /// </summary>
    public bool OnClickB_Select(int no, bool selectEnable)
    {
        if (selectEnable)
        {
            List<int> list = m_StockListBaseWindow.GetSelectNoList();
            if (list.Count > 1)
            {
                m_StockListBaseWindow.RemoveSelectNoList(list[0]);
            }
        }
        else
        {
            m_StockListBaseWindow.RemoveSelectNoList(no);
        }
        return true;
    }

    public bool OnClickM_OK(List<int> list)
    {
        SetDataMaterial(list);
        m_StockListMaterialWindow.Close();
        return true;
    }

    /// <summary>
    /// Returning false refuses a new selection once m_SelectMax units are already chosen. With a
    /// cap of 5, picking a sixth is rejected, while deselecting is always allowed.
    /// </summary>
    public bool OnClickM_Select(int no, bool selectEnable)
    {
        List<int> list = m_StockListMaterialWindow.GetSelectNoList();
        
        if (selectEnable && list.Count >= m_SelectMax)
        {
            return false;
        }
        return true;
    }

    public bool OnClickChangeBase(int no, GameObject obj)
    {
        CreateStockListBase();

        // During the INIT tutorial, opening the base list also triggers m_Base's tutorial hook.
        if (PainSys.GetTutorialNo() == (int)PainSys.TUTORIAL_NO.INIT)
        {
			m_Base.OnClickTutorialForEnhance4();
        }
        return true;
    }

    public bool OnClickChangeMaterial(int no, GameObject obj)
    {
        CreateStockListMaterial();

        if (PainSys.GetTutorialNo() == (int)PainSys.TUTORIAL_NO.INIT)
        {
            m_Base.OnClickTutorialForEnhance8();
        }

        return true;
    }

    /// <summary>
    /// The checks run in order, and each failure shows a one-button message and stops: no base,
    /// then no material selected, then not enough ether. The ether check parses the label texts, so
    /// both labels must hold plain integers. If those pass, a custom-unit warning, a rarity warning
    /// or a plain confirmation is shown, each with two buttons whose callback can start the mix.
    /// </summary>
    public void OnClickMix()
    {
        if (m_BaseUnitData == null)
        {
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130630), CommonWindow.BTN_TYPE.ONE, null);
            return;
        }

        // Set to true only when at least one material is selected. If it stays false, the mix
        // stops below.
        bool selectEmpty = false;
        if (m_StockListMaterialWindow != null)
        {
            List<int> list = m_StockListMaterialWindow.GetSelectNoList();
            if (list.Count > 0)
            {
                selectEmpty = true;
            }
        }
        if (selectEmpty == false)
        {
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130650), CommonWindow.BTN_TYPE.ONE, null);
            return;
        }

        if (int.Parse(m_uiEther.text) < int.Parse(m_uiNeedEther.text))
        {
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130660), CommonWindow.BTN_TYPE.ONE, null);
			return;
        }

        if (m_StockListMaterialWindow.CheckSelectCustom())
        {
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130930), CommonWindow.BTN_TYPE.TWO, OnDialogClickCheckCustom);
            return;
        }
        if (m_StockListMaterialWindow.CheckSelectRarity())
        {
            m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130670), CommonWindow.BTN_TYPE.TWO, OnDialogClickCheck);
            return;
        }
        m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130690), CommonWindow.BTN_TYPE.TWO, OnDialogClickCheck);

        // The tutorial hook runs only when the plain confirmation is shown.
        if (PainSys.GetTutorialNo() == (int)PainSys.TUTORIAL_NO.INIT)
        {
            m_Base.OnClickTutorialForEnhance12();
        }
    }

    /// <summary>
    /// Sends the mix request with the base ID and the selected material IDs, keeping the button
    /// lock and connecting indicator on while it waits.
    /// </summary>
    public IEnumerator yieldOnClickMix()
    {
        m_Base.LockButton();
        m_Base.OpenConnecting();
        bool lockCheck = true;

        List<int> templist = m_StockListMaterialWindow.GetSelectNoList();
        int matmax = templist.Count;
        int[] materialIDs = new int[matmax];
        for (int i = 0; i < matmax; i++)
        {
            materialIDs[i] = templist[i];
        }
        yield return m_Base.StartCoroutine(m_Base.ReadServerData_Mix(m_BaseUnitData.ID, materialIDs));

        // On success, lockCheck is cleared so the lock stays on, and OnEndAnimFirstScene releases
        // it after the fade. A failed mix falls through and unlocks at the end.
        if (m_Base.GetAutomatonData().rslt == 1 && m_Base.GetAutomatonData().mixResult.successMode > 0)
        {
            if (PainSys.GetTutorialNo() == (int)PainSys.TUTORIAL_NO.INIT)
            {
                yield return StartCoroutine(m_Base.SetTutorialForward(PainSys.TUTORIAL_NO.GACHA));
            }

            CreateMixScene();

            lockCheck = false;
        }
		// If the selected formation differs from backSelectFormationIndex, the main selection is
		// reloaded for the current index before unlocking.
		if (m_Base.GetAutomatonData() != null && m_Base.GetAutomatonData().formationInfo != null && m_Base.GetAutomatonData().formationInfo.selectFormationIndex != m_Base.GetAutomatonData().backSelectFormationIndex)
		{
			yield return m_Base.StartCoroutine(m_Base.ReadServerData_MainSelect(m_Base.GetAutomatonData().formationInfo.selectFormationIndex));
		}
		if (lockCheck)
		{
			m_Base.CloseConnecting();
			m_Base.UnlockButton();
		}
    }
    
    /// <summary>
    /// Only button 1 continues. The rarity warning is chained after the custom warning so both can
    /// be shown before the mix starts, and the coroutine runs on m_Base.
    /// </summary>
    public bool OnDialogClickCheckCustom(GameObject obj, int no)
    {
        m_CommonWindow.Close();
        if (no == 1)
        {
            if (m_StockListMaterialWindow.CheckSelectRarity())
            {
                m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Automaton", 130670), CommonWindow.BTN_TYPE.TWO, OnDialogClickCheck);
            }
            else
            {
                m_Base.StartCoroutine(yieldOnClickMix());
            }
        }
        return true;
    }

    public bool OnDialogClickCheck(GameObject obj, int no)
    {
        m_CommonWindow.Close();
        if (no == 1)
        {
            m_Base.StartCoroutine(yieldOnClickMix());
        }
        return true;
    }

    /// <summary>
    /// Creates the fade once as a child of this window and plays its fade-out at double speed.
    /// OnEndAnimFirstScene runs when the fade ends.
    /// </summary>
    public void CreateMixScene()
    {
        if (m_SceneFade == null)
        {
            GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Fade", "SceneFade", transform);
            m_SceneFade = obj.GetComponent<CommonAnim>();
        }
        m_SceneFade.Play("FadeOut", OnEndAnimFirstScene);
        m_SceneFade.animation["FadeOut"].speed = 2.0f;
    }

    private bool OnEndAnimFirstScene(CommonAnim anim)
    {
        m_Base.SetActiveMenu(false);
        m_Base.gameObject.SetActive(false);
        m_SceneFade.gameObject.SetActive(false);
        GameObject obj;
        // successMode picks the scene prefab: values 2 and 3 have their own prefabs, and any other
        // value uses the default one. The scene is created without a parent.
        if (m_Base.GetAutomatonData().mixResult.successMode == 2)
        {
            obj = CommonUtil.InstantiatePrefub("Prefabs/Composition/Composition_success", "Composition_success", null);
        }
        else if (m_Base.GetAutomatonData().mixResult.successMode == 3)
        {
            obj = CommonUtil.InstantiatePrefub("Prefabs/Composition/Composition_great_success", "Composition_great_success", null);
        }
        else
        {
            obj = CommonUtil.InstantiatePrefub("Prefabs/Composition/Composition", "Composition", null);
        }
        m_MixScene = obj.GetComponent<PainMixScene>();
        // Material data is read back from the material window's selection in selection order, and
        // PainMixScene places the slots from that order.
        List<int> list = m_StockListMaterialWindow.GetSelectNoList();
        int max = list.Count;
        painUnitData[] materialUnitDatas = new painUnitData[max];
        for (int i = 0; i < max; i++)
        {
            materialUnitDatas[i] = m_StockListMaterialWindow.GetSelectUnit(i);
        }

        m_MixScene.SetData(m_BaseUnitData, materialUnitDatas);
        m_MixScene.Open();

        GameObject child = CommonUtil.SearchGroupChild("objSprite_light_end", m_MixScene.transform);
        CommonAnim anim2 = child.GetComponent<CommonAnim>();
        // When the scene's final light animation ends, OnEndAnimEndScene opens the result window.
        anim2.SetEndFunc(OnEndAnimEndScene);

        // Releases the lock and connecting indicator that yieldOnClickMix left on after a
        // successful mix.
        m_Base.CloseConnecting();
        m_Base.UnlockButton();
        return true;
    }

    private bool OnEndAnimEndScene(CommonAnim anim)
    {
        m_Base.LockButton();

        GameObject sceneObj = CommonUtil.SearchGroupChild("Panel_composition", m_MixScene.transform);
        // The fade is moved back under this window while the result window is shown.
        m_SceneFade.transform.parent = transform;
        // The result window is placed beside Panel_composition, under that panel's parent, so it
        // stays visible after the panel is hidden.
        CreateResultWindow(sceneObj.transform);
        sceneObj.SetActive(false);
        return true;
    }

    public void CreateResultWindow(Transform target)
    {
        if (m_MixResultWindow == null)
        {
            GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_result", "Panel_result", target.parent);
            m_MixResultWindow = obj.GetComponent<PainMixResultWindow>();
        }
        else
        {
            m_MixResultWindow.gameObject.SetActive(true);
        }

        m_MixResultWindow.SetData(
            m_Base.GetAutomatonData().mixResult.unitBefore
            , m_Base.GetAutomatonData().mixResult.unitAfter
            , m_Base.GetAutomatonData().mixResult.isCompleteTask
            , OnClickResultClose
            );
        m_MixResultWindow.Open();
    }

    /// <summary>
    /// If baseEnable is false, the base is dropped; otherwise the base is updated from the post-mix
    /// unit. The fade is then moved under the mix scene and played, and OnClickResultClose2
    /// continues when it ends.
    /// </summary>
    public bool OnClickResultClose(bool baseEnable)
    {
        m_MixResultWindow.Close();
        if (baseEnable == false)
        {
            m_BaseUnitData = null;
        }
        else
        {
            if (m_Base.GetAutomatonData().mixResult.unitAfter != null)
            {
                m_BaseUnitData.CopyData(m_Base.GetAutomatonData().mixResult.unitAfter);
            }
        }
        m_SceneFade.gameObject.SetActive(true);
        m_SceneFade.transform.parent = m_MixScene.transform;
        m_SceneFade.Play("FadeOut", OnClickResultClose2);
        m_SceneFade.animation["FadeOut"].speed = 2.0f;

		if (PainSys.GetTutorialNo() == (int)PainSys.TUTORIAL_NO.INIT || PainSys.GetTutorialNo() == (int)PainSys.TUTORIAL_NO.REALTEXTURE)
        {
            m_Base.OnClickTutorialForEnhance13();
        }

        return true;
    }

    private bool OnClickResultClose2(CommonAnim anim)
    {
        m_Base.gameObject.SetActive(true);
        m_Base.SetActiveMenu(true);
        // The fade must be taken out of the mix scene before the scene is destroyed, or it would
        // be destroyed along with it.
        m_SceneFade.transform.parent = m_Base.transform;

        Destroy(m_MixScene.gameObject);

        PainCharacterCore[] charas = m_Base.GetComponentsInChildren<PainCharacterCore>();
        if (charas != null)
        {
            foreach (PainCharacterCore chara in charas)
            {
                chara.UnsetAnimationMypage();
            }
        }

        m_Base.LockButton();
        m_MixScene = null;
        // The reload runs on m_Base with the buttons locked, and it unlocks them when done.
        m_Base.StartCoroutine(yieldOnClickResultClose2());

        return true;
    }

    private IEnumerator yieldOnClickResultClose2()
    {
        yield return StartCoroutine(m_Base.ReadServerData_init());
        yield return StartCoroutine(m_Base.ReadServerData_UnitList());

        painFormationData[] formationData = m_Base.GetAutomatonData().formationDatas;
        // The unbraced if guards the whole loop. Each formation's copy of the mixed unit, matched
        // by ID, is updated from unitAfter so the formations show the post-mix values.
        if (m_Base.GetAutomatonData().mixResult.unitAfter != null)
        for (int i = 0; i < formationData.Length; i++)
        {
            for (int j = 0; j < formationData[i].units.Length; j++)
            {
                if (formationData[i].units[j].ID == m_Base.GetAutomatonData().mixResult.unitAfter.ID)
                {
                    formationData[i].units[j].CopyData(m_Base.GetAutomatonData().mixResult.unitAfter);
                    break;
                }
            }
        }

        // Refills the screen from the reloaded data while keeping the current base, then
        // recomputes its preview.
        SetData(m_Base.GetAutomatonData().mixInfo, m_Base.GetAutomatonData().units, m_Base.GetAutomatonData().maxUnitNum, m_BaseUnitData);
        SetDataBase(m_BaseUnitData);
        m_Base.UnlockButton();

        m_SceneFade.Play("FadeIn", null);
        m_SceneFade.animation["FadeIn"].speed = 2.0f;
    }

    /// <summary>
    /// Clears the material selections and slots by reapplying the current data while keeping the
    /// chosen base.
    /// </summary>
    public void OnClickAllClear()
    {
        SetData(m_MixInfo, m_UnitDatas, m_MaxUnitNum, m_BaseUnitData);
        SetDataBase(m_BaseUnitData);
    }

    /// <summary>
    /// Returns to the automaton window. It reopens that window with fresh data, moves the character
    /// to the default position and sets the player control view to 1.
    /// </summary>
    public void OnClickBack()
    {
        Close();

        PainMainAutomaton automaton = CommonSys.GetSystem() as PainMainAutomaton;
        automaton.m_AutomatonWindow.gameObject.SetActive(true);
        automaton.m_AutomatonWindow.SetData();
        automaton.m_AutomatonWindow.Open();
        automaton.SetCharacterMove(PainMainAutomaton.DEFAULT_POS_CHARA, 1.0f);
		m_Base.SetPlayerControlView(1);
    }
}
