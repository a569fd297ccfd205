/*
 * Runs the automaton scene. On start it loads the player's formations, items and settings from the
 * server into one painAutomatonData cache, shows the leader of the selected formation as a 3D
 * character, and then starts one of two optional step-by-step tutorials. Every server coroutine
 * shares m_Requester and follows one pattern: set the server name, await a GET or POST, copy the
 * typed reply's result code and (mostly only on OK) its payload into m_AutomatonData, then clear
 * the requester. Formation, slot and item-slot indexes are 0-based locally and are shifted by one
 * at the server boundary. Two character holders are used in turn, so a new character can be built
 * while the old one slides out. Tutorial steps are chained by passing the next OnClick method as
 * the window callback, and m_tutorialCount picks the message set.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Derives from PainSys, whose GetRequestURL, GetTutorialNo, GetText, SetTutorialForward and scene
/// and tutorial constants are used throughout.
/// </summary>
public class PainMainAutomaton : PainSys {

	/// <summary>
	/// Single serializer shared by every server coroutine below; each one sets the server name
	/// before its request and calls Clear after reading the reply.
	/// </summary>
	PainMsgpackSerializer 	m_Requester;

	/// <summary>
	/// Two character holders used in turn by ChangeCharacter; each slot is null-checked before a
	/// character is built into it.
	/// </summary>
	public 	PainCharacterCore[]	m_Characters  = new PainCharacterCore[2];
	/// <summary>
	/// The holder now on screen; set to slot 0 in Create and toggled by ChangeCharacter.
	/// SetCharacterMove, SetTransform, ChangeVisualParts and the control view act on it.
	/// </summary>
	private PainCharacterCore	m_Character = null;
	/// <summary>
	/// Seconds taken by each slide in or out in ChangeCharacter.
	/// </summary>
	public	const 	float TIME_CHARA_MOVE = 1.0f;
	public 	static	Vector3 DEFAULT_POS_CHARA = new Vector3(0.0f, 30.0f, 1000.0f) ;
	public 	static	Vector3 DEFAULT_POS_CHARA_OUT = new Vector3(-500.0f, 30.0f, 1200.0f) ;

	/// <summary>
	/// The slide tweens use only the x of this and the left-out position; the left-out vector is
	/// also the full start position of a newly built character.
	/// </summary>
	public static Vector3 EDIT_POS_CHARA_VIEW     = new Vector3(-100.0f, 30.0f, 1200.0f);

    public static Vector3 EDIT_POSX_CHARA_LEFT_OUT    = new Vector3(-500.0f, 30.0f, 1200.0f);
    public static Vector3 EDIT_POSX_CHARA_RIGHT_OUT   = new Vector3( 500.0f, 30.0f, 1200.0f);

	/// <summary>
	/// Data of the unit on screen: the leader after Create, then the argument of each
	/// ChangeCharacter. ReadServerData_RemItem and ChangeVisualParts use it to rebuild the
	/// character.
	/// </summary>
	painUnitData			m_CharacterData = null;

	/// <summary>
	/// Sound number passed to CommonSys.PlaySE when an equip request succeeds.
	/// </summary>
	const int				PLAY_SE_NO_EQUIP = 7;

	/// <summary>
	/// One tutorial window, made on first use by CreateTutorialWindow and reused afterwards.
	/// </summary>
	PainTipsWindow			m_TutorialWindow = null;
	/// <summary>
	/// Z offsets for the lock object, indexed by the no argument of TutorialChangeArrow, so valid
	/// no values run from 0 to 3.
	/// </summary>
	public  float[]	m_TutorialArrowOffsetZ = { 10, 10, 10, 10};
	/// <summary>
	/// Arrow made by OnClickTutorial1 or OnClickTutorialForEnhance1; every later tutorial step
	/// moves or hides this one object.
	/// </summary>
	GameObject				m_objArrow = null;
	GameObject				m_objTutorialLock = null;
	/// <summary>
	/// Step counter shared by both tutorials. It picks the message set in GetMessage and
	/// GetMessageForEnhance and, in the enhance flow, which branch steps 5 and 6 take.
	/// </summary>
	int						m_tutorialCount = 0;

	/// <summary>
	/// Passed together with SCALE_LIMIT_MAX to every PainPlayerControlView.SetData call.
	/// </summary>
	const float			SCALE_LIMIT_MIN = 100.0f;
	const float			SCALE_LIMIT_MAX = 300.0f;

	/// <summary>
	/// FixedUpdate forwards to this each physics step; the SetData calls in this class rebind it to
	/// the shown character.
	/// </summary>
	PainPlayerControlView	m_PlayerControlView		= new PainPlayerControlView() ;
	public	BoxCollider		m_BoxCollider2			= new BoxCollider() ;

	/// <summary>
	/// Cache filled by the server coroutines and read by the windows through GetAutomatonData.
	/// </summary>
	painAutomatonData		m_AutomatonData = null;

	/// <summary>
	/// Found under this object in Create. It receives SetDataCustom calls and gives the tutorial
	/// its formation window.
	/// </summary>
	public PainAutomatonTopWindow m_AutomatonWindow = null;

	// Use this for initialization
	public virtual void Start () {
		// BeforeStart runs here at once, while AfterStart is awaited inside Create only after the
		// data has loaded and the character and window are set up.
		BeforeStart();
		CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm01", typeof(AudioClip)) as AudioClip);
		SetActiveMenu(true);

		// The requester and the data cache must exist before Create starts, since its first step
		// uses both.
		m_Requester = new PainMsgpackSerializer();
		m_AutomatonData = new painAutomatonData();

		// このシーンから遷移する際に呼ばれるメソッドを登録
		this.SetChangeSceneFunc(OnChangeScene);

		// Runs the loading sequence as a coroutine so Start returns before the server replies.
		StartCoroutine(Create());
	}

	/// <summary>
	/// Scene-change hook registered in Start. The main formation is sent only when the selection
	/// differs from the value captured after loading, so leaving without a change makes no request.
	/// The post is started as a coroutine, and the method returns true without waiting for it.
	/// </summary>
	private bool OnChangeScene(string sceneName, System.Object param)
	{
		// 選択中のフォーメーションを送信して、メインを変更する
		if(m_AutomatonData != null &&
			m_AutomatonData.formationInfo != null && m_AutomatonData.formationInfo.selectFormationIndex != m_AutomatonData.backSelectFormationIndex)
		{
			StartCoroutine(ReadServerData_MainSelect(m_AutomatonData.formationInfo.selectFormationIndex));

		}
		return true;
	}


	private bool	isAction = false;
	/// <summary>
	/// Loads server data, builds the leader, binds the window and control view, awaits AfterStart
	/// and opens whichever tutorial is active. Every step after the first relies on
	/// ReadServerData_init having filled formationInfo and formationDatas.
	/// </summary>
	private	IEnumerator		Create()
	{
		yield return StartCoroutine(ReadServerData_init());

		// Recorded so OnChangeScene can tell whether the player changed the main formation.
		m_AutomatonData.backSelectFormationIndex = m_AutomatonData.formationInfo.selectFormationIndex;
		if (m_Characters[0] != null)
		{
			int 	formationSelectNo = m_AutomatonData.formationInfo.selectFormationIndex;
			// Unit 0 of the selected formation is the one shown; for example, formation index 1
			// shows formationDatas[1].units[0].
			int		leaderNo = 0;
			yield return StartCoroutine(m_Characters[0].CreateCharacter(m_AutomatonData.formationDatas[formationSelectNo].units[leaderNo].modelID,
                true, m_AutomatonData.GetVisualAccessories(formationSelectNo, leaderNo),
                m_AutomatonData.formationDatas[formationSelectNo].units[leaderNo].voiceID, 
                (int)PainSys.PART.HEAD));
			m_CharacterData = m_AutomatonData.formationDatas[formationSelectNo].units[leaderNo];
		}
		if (m_Characters[1] != null)
		{
            // The spare holder starts off screen at the left, so ChangeCharacter can slide it in
            // later.
            m_Characters[1].transform.position = new Vector3(EDIT_POSX_CHARA_LEFT_OUT.x, EDIT_POSX_CHARA_LEFT_OUT.y, EDIT_POSX_CHARA_LEFT_OUT.z) ;
		}
		m_Character = m_Characters[0];

		LockButton();

        GameObject  obj;
        obj = CommonUtil.SearchGroupChild("Panel_automaton_top", this.transform, 0);

        m_AutomatonWindow = obj.GetComponent<PainAutomatonTopWindow>();
        m_AutomatonWindow.SetData();

        // This first binding uses this object's own BoxCollider; ChangeCharacter later rebinds
        // with m_BoxCollider2.
        m_PlayerControlView.SetData(m_Character, this.GetComponent<BoxCollider>(), SCALE_LIMIT_MIN, SCALE_LIMIT_MAX);
		yield return StartCoroutine(AfterStart());
		// The two tutorial checks are independent. Each resets the step counter, shows message set
		// 0 and adds the lock object, and the window callback starts the arrow steps.
		if (GetTutorialNo() == (int)TUTORIAL_NO.TUTORIAL_AUTOMATON)
		{
			m_tutorialCount = 0;
			string[]	aTextures = null;
			string[]	aMessages = GetMessage(m_tutorialCount, out aTextures);
			CreateTutorialWindow(aMessages, aTextures, OnClickTutorial1);

			CreateTutorialButtonLock();
		}

		if (GetTutorialNo() == (int)TUTORIAL_NO.ENHANCE_TUTORIAL_TREASURE_BOX)
		{
			m_tutorialCount = 0;
			string[]	aTextures = null;
			string[]	aMessages = GetMessageForEnhance(m_tutorialCount, out aTextures);
			CreateTutorialWindow(aMessages, aTextures, this.OnClickTutorialForEnhance1);

			CreateTutorialButtonLock();
		}
	}

	/// <summary>
	/// Forwards each physics step to the control view, which acts on whatever character and
	/// collider the last SetData call gave it.
	/// </summary>
	public void FixedUpdate()
	{
		m_PlayerControlView.FixedUpdate() ;
	}

	//! [通信] 初期値の取得
	public IEnumerator ReadServerData_init ()
	{
		// Fetches the whole scene state in one GET. On a non-OK result only rslt changes, and
		// every other cache field keeps its prior value.
		m_Requester.SetServerName(GetRequestURL());
		yield return StartCoroutine(m_Requester.GetRequest("automaton/Init"));

		painFormation_GetData formData = m_Requester.GetData<painFormation_GetData>();
		m_AutomatonData.rslt = formData.rslt;
		if (formData.rslt == (int)PAIN_ERR.RESULT.OK)
		{
            m_AutomatonData.tutorialNo = formData.tutorialNo;
            m_AutomatonData.itemDatas = CommonUtil.Copy<painItemData[]>(formData.itemDatas);
			m_AutomatonData.formationDatas = CommonUtil.Copy<painFormationData[]>(formData.formationDatas);
			m_AutomatonData.formationInfo = CommonUtil.Copy<painFormationInfo>(formData.formationInfo);
			m_AutomatonData.customInfo = CommonUtil.Copy<painCustomInfo>(formData.customInfo);
            m_AutomatonData.userData = CommonUtil.Copy<painUserShortData>(formData.userData);
            m_AutomatonData.lockerExpandItem = CommonUtil.Copy<painItemData>(formData.lockerExpandItem);

			// インデックスを0からの値にする
			m_AutomatonData.formationInfo.selectFormationIndex = m_AutomatonData.formationInfo.selectFormationIndex - 1;
			// Server indexes are 1-based: a value of 1 becomes 0, and a value of 0 would become
			// -1, so it is raised to 0.
			if (m_AutomatonData.formationInfo.selectFormationIndex < 0)
			{
				m_AutomatonData.formationInfo.selectFormationIndex = 0;
			}

			// A missing mixInfo is replaced by an empty object, so later readers need no null
			// check.
			if (formData.mixInfo != null)
			{
				m_AutomatonData.mixInfo = CommonUtil.Copy<painMixInfo>(formData.mixInfo);
			}
			else
			{
				m_AutomatonData.mixInfo = new painMixInfo();
			}
			m_AutomatonData.maxUnitNum = formData.maxUnitNum;
		}
		// Clear runs on every outcome, so the next request starts from an empty requester.
		m_Requester.Clear();
	}

	//! [通信] フォーメーションを変更
	public IEnumerator ReadServerData_MainSelect (int no)
	{
		// Sends the main formation, for example local index 2 is posted as 3. The reply is read
		// only for its result code, and the local formationInfo is left unchanged.
		painFormationMainSelect_SendData	selectData = new painFormationMainSelect_SendData();

		// インデックスを1作成に戻す
		selectData.formationIndex   = no + 1;

		m_Requester.SetServerName(GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("automaton/MainSelect", selectData));

		painGetCoreData unitData = m_Requester.GetData<painGetCoreData>();
		m_AutomatonData.rslt = unitData.rslt;
		m_Requester.Clear();
	}

	//! [通信] ユニットのリストを取得
	public IEnumerator ReadServerData_UnitList ()
	{
		// On OK the units list is replaced whole; the item, unit and visual filters below all read
		// from it.
		m_Requester.SetServerName(GetRequestURL());
		yield return StartCoroutine(m_Requester.GetRequest("automaton/UnitList"));

		painUnitList_GetData unitData = m_Requester.GetData<painUnitList_GetData>();
		m_AutomatonData.rslt = unitData.rslt;
		if (unitData.rslt == (int)PAIN_ERR.RESULT.OK)
		{
            m_AutomatonData.units = CommonUtil.Copy<painUnitData[]>(unitData.units);
		}
		m_Requester.Clear();
	}

	//! [通信] 外見パーツの一覧取得
	public IEnumerator ReadServerData_VisualList ()
	{
		// Uses the same reply type and target field as ReadServerData_UnitList, so whichever of
		// the two ran last decides what units holds.
		m_Requester.SetServerName(GetRequestURL());
		yield return StartCoroutine(m_Requester.GetRequest("automaton/VisualPartsList"));

		painUnitList_GetData unitData = m_Requester.GetData<painUnitList_GetData>();
		m_AutomatonData.rslt = unitData.rslt;
		if (unitData.rslt == (int)PAIN_ERR.RESULT.OK)
		{
			m_AutomatonData.units = CommonUtil.Copy<painUnitData[]>(unitData.units);
		}
		m_Requester.Clear();
	}

	//! [通信] 売却
	public IEnumerator ReadServerData_Sell (int []sellIDs)
	{
		// isCompleteTask is stored whatever the result, while units is replaced only on OK.
		painSell_SendData	sellData = new painSell_SendData();
		sellData.IDs = sellIDs;

		m_Requester.SetServerName(GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("automaton/Sell", sellData));

		painUnitList_GetData getData = m_Requester.GetData<painUnitList_GetData>();
		m_AutomatonData.rslt = getData.rslt;
		m_AutomatonData.isCompleteTask = getData.isCompleteTask;

		if(getData.rslt == (int)PAIN_ERR.RESULT.OK)
		{
			m_AutomatonData.units = CommonUtil.Copy<painUnitData[]>(getData.units);
		}
		m_Requester.Clear();
	}

	//! [通信] フォーメーションをリセットする
	public IEnumerator ReadServerData_FormationReset (int no)
	{
		// Only the result code is kept; the cached formationDatas stays as it was until another
		// request updates it.
		painFormationReset_SendData	resetData = new painFormationReset_SendData();

		// インデックスを1作成に戻す
		resetData.formationIndex   = no + 1;

		m_Requester.SetServerName(GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("automaton/ResetFormation", resetData));

		painGetCoreData unitData = m_Requester.GetData<painGetCoreData>();
		m_AutomatonData.rslt = unitData.rslt;
		m_Requester.Clear();
	}

	//! [通信] ユニットを配置する
	public IEnumerator ReadServerData_SetFormation (int formationNo, int slotNo, int unitID, bool isRemove = false)
	{
		// During the automaton tutorial, the tutorial is first moved forward to FRIEND_SELECT, and
		// that call is awaited before the formation request goes out.
		if (GetTutorialNo() == (int)TUTORIAL_NO.TUTORIAL_AUTOMATON)
		{
			PainSys system = CommonSys.GetSystem() as PainSys;
			yield return StartCoroutine(system.SetTutorialForward(TUTORIAL_NO.FRIEND_SELECT));
		}

		painSetFormation_SendData	formationData = new painSetFormation_SendData();

		// インデックスを1作成に戻す
		formationData.formationIndex   = formationNo + 1;
		// Both the formation and the slot are shifted to 1-based, so slot 0 of formation 0 is sent
		// as slot 1 of formation 1.
		formationData.slotNo		   = slotNo + 1;
		formationData.unitID		   = unitID;

		m_Requester.SetServerName(GetRequestURL());
		// The same payload goes to one of two endpoints, and the reply is read the same way in
		// both cases.
		if (isRemove)
		{
			yield return StartCoroutine(m_Requester.PostRequest("automaton/RemoveFormation", formationData));
		}
		else
		{
			yield return StartCoroutine(m_Requester.PostRequest("automaton/SetFormation", formationData));
		}

		painSetFormation_GetData rcvData = m_Requester.GetData<painSetFormation_GetData>();
		if (rcvData.rslt == (int)PAIN_ERR.RESULT.OK)
		{
			// On OK the whole formation at formationNo is swapped for the server's copy, replacing
			// any local edits to it.
			m_AutomatonData.formationDatas[formationNo] = CommonUtil.Copy<painFormationData>(rcvData.formationData);
		}

		m_AutomatonData.rslt = rcvData.rslt;

		m_Requester.Clear();
	}

	//! [通信] フォーメーションパーツを取り付ける
	public IEnumerator ReadServerData_SetFormationVisualParts (int formationNo, int itemID)
	{
		painSetFormationVisualParts_SendData	visualPartsData 	= new painSetFormationVisualParts_SendData();

		// インデックスを1作成に戻す
		visualPartsData.formationIndex   = formationNo + 1;
		visualPartsData.itemID		   = itemID;

		m_Requester.SetServerName(GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("automaton/SetVisualParts", visualPartsData));

		painGetCoreData unitData = m_Requester.GetData<painGetCoreData>();
		m_AutomatonData.rslt = unitData.rslt;
		m_Requester.Clear();
	}

	//! [通信] アイテムを装備する
	public IEnumerator ReadServerData_SetItem (int itemID, int unitID, int slotNo)
	{
		painSetItem_SendData	itemData 	= new painSetItem_SendData();
		itemData.unitID						= unitID;
		itemData.itemID						= itemID;
		// Only slotNo is shifted to 1-based; itemID and unitID are sent as they are.
		itemData.slotNo						= slotNo + 1;

		m_Requester.SetServerName(GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("automaton/SetItem", itemData));

		painUnit_GetData getData = m_Requester.GetData<painUnit_GetData>();
		m_AutomatonData.rslt = getData.rslt;
		// Needs both an OK code and success; the sound, the unitOnes copy and the merge into the
		// formations happen only then.
		if (getData.rslt == (int)PAIN_ERR.RESULT.OK && getData.success)
		{
			CommonSys.PlaySE(PLAY_SE_NO_EQUIP);
			m_AutomatonData.unitOnes = CommonUtil.Copy<painUnitData[]>(getData.units);
			SetFormationUnitData(m_AutomatonData.unitOnes);
        }
		m_Requester.Clear();
	}

	//! [通信] アイテムを外す
	public IEnumerator ReadServerData_RemItem (int unitID)
	{
		painRemoveItem_SendData	remData 	= new painRemoveItem_SendData();
		remData.unitID						= unitID;

		m_Requester.SetServerName(GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("automaton/RemoveItem", remData));

		painUnit_GetData getData = m_Requester.GetData<painUnit_GetData>();
		m_AutomatonData.rslt = getData.rslt;
		// Here a non-null units replaces the success check used by ReadServerData_SetItem, and
		// success is stored instead.
		if (getData.rslt == (int)PAIN_ERR.RESULT.OK && getData.units != null)
		{
            m_AutomatonData.unitOnes = CommonUtil.Copy<painUnitData[]>(getData.units);
			m_AutomatonData.success = getData.success;
			SetFormationUnitData(m_AutomatonData.unitOnes);
		}
		// Clear happens before the rebuild. The rebuild then runs whatever the result and shows
		// m_CharacterData again through ChangeCharacter's slide.
		m_Requester.Clear();

		// 装備を外すと見た目が変わることがあるので、キャラクターを作り直す
		yield return StartCoroutine(ChangeCharacter(m_CharacterData));

	}

	//! [通信] 融合
	public IEnumerator ReadServerData_Mix (int targetID, int[] materialIDs)
	{
		painMix_SendData	sendData	= new painMix_SendData();
		sendData.targetID = targetID;
		sendData.materialIDs = materialIDs;

		m_Requester.SetServerName(GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("automaton/Mix", sendData));

		painMix_GetData mixData = m_Requester.GetData<painMix_GetData>();
		if (mixData != null)
		{
			Debug.Log("Mix Result: " + mixData.successMode);
		}
		// mixResult keeps the whole reply only on OK; the result code is copied in any case.
		if (mixData.rslt == (int)PAIN_ERR.RESULT.OK)
		{
			m_AutomatonData.mixResult = CommonUtil.Copy<painMix_GetData>(mixData);
        }
		m_AutomatonData.rslt = mixData.rslt;
		m_Requester.Clear();
	}

	//!
	public IEnumerator ExtendLockerCore(string shopKey, int manastones)
	{
		// isAction blocks re-entry: a second call while one is in flight ends at once, with no
		// request and rslt untouched.
		if (isAction == true) {
			yield break;
		}

		isAction = true;

		m_Requester.SetServerName(PainSys.GetRequestURL());
		
		shopCommonRequest sendData = new shopCommonRequest();
		sendData.shopKey = shopKey;
		sendData.manastones = manastones;
		sendData.productId = 0;
		
		// Uses the shop endpoint rather than an automaton one, with productId fixed at 0.
		yield return StartCoroutine(m_Requester.PostRequest("shop/ExtendLockerNum", sendData));
		
		m_AutomatonData.lockerResponse = m_Requester.GetData<shopExtendLockerNumResponse>();
		
		// A null reply leaves rslt and the locker values as they were, but isAction is still reset
		// below.
		if (m_AutomatonData.lockerResponse != null)
        {
			m_AutomatonData.rslt = m_AutomatonData.lockerResponse.rslt;

			if (m_AutomatonData.lockerResponse.rslt == (int)PAIN_ERR.RESULT.OK)
			{
				m_AutomatonData.maxUnitNum = m_AutomatonData.lockerResponse.lockerNumLimitAfter;
				// manastonesAfter is written into lockerExpandItem.num, so windows reading that
				// item see the balance after the purchase.
				m_AutomatonData.lockerExpandItem.num = m_AutomatonData.lockerResponse.manastonesAfter;
			}
		}
		
		m_Requester.Clear();

		isAction = false;
	}

	/// <summary>
	/// Merges a reply of the form [unit, its items...] into every formation that holds that unit.
	/// Element 0 replaces the matching entry, and the remaining elements are appended to the end of
	/// that formation's units. Null or empty input, or a missing formation list, does nothing.
	/// </summary>
	public void SetFormationUnitData(painUnitData[] unitData)
	{
		// 引数にあるuintDataを現在のフォーメーションにセットする
		if (unitData == null)
		{
			return;
		}

		if (unitData.Length <= 0)
		{
			return;
		}

		if (m_AutomatonData.formationDatas == null)
		{
			return;
		}

		for (int formIndex = 0; formIndex < m_AutomatonData.formationDatas.Length; formIndex++ )
		{
			painFormationData	formationData = m_AutomatonData.formationDatas[formIndex];
			if (formationData.units == null)
			{
				continue;
			}

			for (int unitIndex = 0; unitIndex < formationData.units.Length; unitIndex++)
			{
				if (formationData.units[unitIndex] == null)
				{
					continue;
				}

				// Only the ID of element 0 is matched. The inner loop stops at the first hit in
				// each formation, but the outer loop goes on through the other formations.
				if (formationData.units[unitIndex].ID == unitData[0].ID)
				{
					formationData.units[unitIndex] = CommonUtil.Copy<painUnitData>(unitData[0]);

					// インデックスを書き換える必要があるので、ここで行う。
					int[]	itemIndexs = formationData.units[unitIndex].itemIndexs;
					if (itemIndexs == null)
					{
						continue;
					}

					// This runs before the append below, so units.Length is still the size before
					// growth.
					for (int itemIndexSlot = 0; itemIndexSlot < itemIndexs.Length; itemIndexSlot++)
					{
						// A positive index k stands for unitData[k], which is appended at position
						// Length + k - 1. With 5 units, itemIndexs {1, 2, 0} becomes {5, 6, 0},
						// the positions where unitData[1] and unitData[2] land; 0 stays as an
						// empty slot.
						if (itemIndexs[itemIndexSlot] > 0)
						{
							itemIndexs[itemIndexSlot] = formationData.units.Length + itemIndexs[itemIndexSlot] - 1;
						}
					}

					// 残りの数を作成する
					if (unitData.Length > 1)
					{
						for (int itemIndex = 1; itemIndex < unitData.Length; itemIndex++)
						{
							int		nNewIndex = formationData.units.Length;
							// The array grows by one for each extra element, so the k-th extra
							// lands at the old length plus k - 1.
							System.Array.Resize<painUnitData>(ref formationData.units, nNewIndex + 1);
							formationData.units[nNewIndex] = unitData[itemIndex];
						}
					}
					break;
				}
			}
		}

		Debug.Log("m_AutomatonData.formationDatas[0]" + m_AutomatonData.formationDatas[0].ToString());
	}

	/// <summary>
	/// Appends iUnits after the existing entries of one formation; with 4 units and 2 new ones, the
	/// new ones land at 4 and 5. Item indexes are not adjusted here; FixItemIndex rebuilds them
	/// from equipedLockerID.
	/// </summary>
	private void AddFormationData(int iFormationIndex, painUnitData[] iUnits)
	{
		painFormationData formation = m_AutomatonData.formationDatas[iFormationIndex];
		int beforeLength = formation.units.Length;
		int newLength = formation.units.Length + iUnits.Length;
		System.Array.Resize<painUnitData>(ref formation.units, newLength);

		for(int index = 0;index < iUnits.Length;index++){
			formation.units[index + beforeLength] = iUnits[index];
		}
		Debug.Log("AddCount : " + iUnits.Length);
	}

	/// <summary>
	/// Rebuilds every unit's itemIndexs from scratch. All slots are set to 0, then filled in array
	/// order with the positions of entries whose equipedLockerID equals that unit's getNo, stopping
	/// when the slots are full. If units[0] has getNo 10 and three slots, and entries 3 and 5 carry
	/// equipedLockerID 10, the result is {3, 5, 0}.
	/// </summary>
	private void FixItemIndex(painFormationData iFormation)
	{
		for (int charaIndex = 0; charaIndex < iFormation.units.Length; charaIndex++) {
			painUnitData charaData = iFormation.units[charaIndex];

			if (charaData != null && charaData.itemIndexs != null) {
				for (int indexIndex = 0; indexIndex < charaData.itemIndexs.Length; indexIndex++) {
					charaData.itemIndexs[indexIndex] = 0;
				}

				int itemIndex = 0;
				for (int callIndex = 0; callIndex < iFormation.units.Length; callIndex++) {
					if (charaData.getNo == iFormation.units[callIndex].equipedLockerID) {
						charaData.itemIndexs[itemIndex] = callIndex;
						itemIndex++;
						if (itemIndex >= charaData.itemIndexs.Length) {
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Deletes a unit and everything equipped to it from one formation: first every entry whose
	/// equipedLockerID equals the unit's getNo, then every entry with that same getNo. A null
	/// formation, or a null entry at aUnitIndex, returns early.
	/// </summary>
	private void RemoveFormationData(int iFormationIndex, int aUnitIndex)
	{
		painFormationData formation = m_AutomatonData.formationDatas[iFormationIndex];

		if (formation == null)
		{
			return;
		}

		painUnitData unitData = formation.units[aUnitIndex];

		if (unitData == null)
		{
			return;
		}

		// unitData was read before any shift, so after entries move it still names the unit being
		// removed.
		int targetChara = unitData.getNo;
		int removeCount = 0;
		for (int i = 0; i < formation.units.Length; i++)
		{
			if (targetChara == formation.units[i].equipedLockerID)
			{
				bool ret = FormationMoveUpArray(iFormationIndex, i);
				if (ret)
				{
					removeCount++;
					// Stepping back re-checks index i, since the next entry has just moved into
					// it.
					i--;
				}
			}
		}

		for (int i = 0; i < formation.units.Length; i++)
		{
			if (formation.units[i].getNo == unitData.getNo)
			{
				bool ret = FormationMoveUpArray(iFormationIndex, i);
				if (ret)
				{
					removeCount++;
					i--; 
				}
			}
		}
	}

	/// <summary>
	/// Removes the entry at iMoveUpIndex by shifting later entries left and shrinking the array by
	/// one. With 4 entries and index 1, entries 2 and 3 move to 1 and 2, the length becomes 3, and
	/// the result is true. For the last index nothing shifts: the entry is dropped only if it is
	/// non-null, and the result is false, so callers do not step back.
	/// </summary>
	private bool FormationMoveUpArray(int iFormationIndex, int iMoveUpIndex)
	{
		bool isRemove = false;
		painFormationData formation = m_AutomatonData.formationDatas[iFormationIndex];
		for (int index = iMoveUpIndex; index < formation.units.Length - 1; index++) {
			formation.units[index] = formation.units[index + 1];
			isRemove = true;
		}
		if (isRemove || formation.units[iMoveUpIndex] != null)
		{
			System.Array.Resize<painUnitData>(ref formation.units, formation.units.Length - 1);
		}
		return isRemove;
	}

	public painAutomatonData GetAutomatonData()
	{
		// Returns the cache object itself, so edits made by callers change what this scene holds.
		return m_AutomatonData;
	}


	/*
	 * 全てのキャラクターのデータを取得する
	 *  nonEquipEnable : 装備できるフラグ True : 装備外しているもの False : すべて
	 *  nonID          : nonEquipEnable = trueのときに有効。渡されたID以外を取得する
	 * */
	public painUnitData[] GetAllUnitData(bool nonEquipEnable = false, int nonID = 0)
	{
		System.Collections.Generic.List<painUnitData>		aList = new System.Collections.Generic.List<painUnitData>();

		if (GetAutomatonData().units != null)
		{
			foreach(painUnitData data in GetAutomatonData().units)
			{
				bool		flag = true;

				// With the filter on, a unit is dropped if its ID appears in any formation or if
				// it is equipped (equipedLockerID > 0); the unit whose ID equals nonID skips both
				// checks and is always kept. Without the filter, every unit is returned.
				if (nonEquipEnable && (nonID != data.ID) )
				{
					// フォーメーション上にないことを確認する
					for( int i = 0; i < m_AutomatonData.formationDatas.Length; i++)
					{
						foreach(painUnitData formData in m_AutomatonData.formationDatas[i].units)
						{
							if (data.ID == formData.ID)
							{
								flag = false;
								// The break leaves only the current formation's loop. Later
								// formations are still scanned, which cannot change the result
								// once flag is false.
								break;
							}
						}
					}
					if (data.equipedLockerID > 0)
					{
						flag = false;
					}
				}
				if (flag)
				{
					aList.Add(data);
				}
			}
		}
		return aList.ToArray();
	}

	public painUnitData[] GetOnlyItemData(bool nonEquipEnable = false, int partsType = 0)
	{
		System.Collections.Generic.List<painUnitData>		aList = new System.Collections.Generic.List<painUnitData>();

		if (GetAutomatonData().units != null)
		{
			foreach (painUnitData data in GetAutomatonData().units)
			{
                // Only accessories pass. A partsType of NONE accepts every slot, and an accessory
                // whose partsSlotNo is NONE fits any requested partsType; asking for HEAD returns
                // HEAD accessories plus any slotless ones.
                if (data.category == (int)PainSys.CATEGORY.ACCESSORY)
                {
					if ( partsType == (int)PainSys.PART.NONE || data.partsSlotNo == (int)PainSys.PART.NONE || partsType == data.partsSlotNo)
					{
						bool	flag = true;


						// With the filter on, equipped accessories (equipedLockerID > 0) are left
						// out.
						if (nonEquipEnable)
						{
							if (data.equipedLockerID > 0)
							{
								flag = false;
							}
						}

						if (flag)
						{
							aList.Add(data);
						}
					}
                }
			}
		}
		return aList.ToArray();
	}

	
	/*
	 * フォーメーションにいるキャラクターのデータを取得する
	 *  formationNo    : フォーメーション番号
	 *  nonEquipEnable : 装備できるフラグ True : 装備外しているもの False : すべて
	 *  nonID          : nonEquipEnable = trueのときに有効。渡されたID以外を取得する
	 * */
	public painUnitData[] GetOnlyUnitData(int formationNo = 0, bool nonEquipEnable = false, int nonID = 0)
	{
		System.Collections.Generic.List<painUnitData>		aList = new System.Collections.Generic.List<painUnitData>();

		if (GetAutomatonData().units != null)
		{
			foreach(painUnitData data in GetAutomatonData().units)
			{
				bool	flag = true;
				// Unlike GetAllUnitData, the exclusion looks only at the formation given by
				// formationNo and ignores equipedLockerID. The category check below then keeps
				// UNIT entries only, so nonID exempts a unit from the formation check but not from
				// the category check.
				if (nonEquipEnable && (nonID != data.ID) )
				{
					// フォーメーション上にないことを確認する
					foreach(painUnitData formData in m_AutomatonData.formationDatas[formationNo].units)
					{
						if (data.ID == formData.ID)
						{
							flag = false;
							break;
						}
					}
				}
				if (data.category == (int)PainSys.CATEGORY.UNIT && flag)
				{
					aList.Add(data);
				}
			}
		}

		return aList.ToArray();
	}

	public painUnitData[] GetOnlyVisualData()
	{
		System.Collections.Generic.List<painUnitData>		aList = new System.Collections.Generic.List<painUnitData>();

		if (GetAutomatonData().units != null)
		{
			foreach (painUnitData data in GetAutomatonData().units)
			{
				if (data.category == (int)PainSys.CATEGORY.VISUAL)
				{
					// ID is overwritten with itemID on the stored entry itself, so the change
					// stays in units after this call, and later ID lookups on that entry see the
					// item ID.
					data.ID = data.itemID;
					aList.Add(data);
				}
			}
		}
		return aList.ToArray();
	}

	//! ボックスビューをセット
	public void SetDataCustom(painUnitData[] units, int no)
	{
		// Forwards to the top window, which Create must have found first.
		m_AutomatonWindow.SetDataCustom(units, no);
	}

	//! キャラの位置を移動させる
	public void SetCharacterMove(Vector3 pos, float tm)
	{
		// Does nothing when no character is shown.
		if (m_Character == null) return;

		// ValueTo moves nothing itself. It calls SetTransform by name on this object each frame
		// with the eased position, starting from the current local position.
		iTween.ValueTo(this.gameObject, iTween.Hash(
				"from"		, m_Character.transform.localPosition, 
				"to"		, pos,
				"time"		, tm,
				"looptype"	, iTween.LoopType.none,
                "easetype"	, iTween.EaseType.easeOutQuint, 
				"onupdate"	, "SetTransform")) ;
	}
	
	//! トランスフォームをセットする
	void SetTransform(Vector3 pos)
	{
		m_Character.transform.localPosition = pos;
	}

	//! キャラの位置を移動させる
	public void SetCharacterMoveX(GameObject charaObj, float posX, float tm)
	{
        // Tweens only the local x of the given object, leaving y and z as they are.
        iTween.MoveTo(charaObj, iTween.Hash("x", posX,
		"islocal"		, true, 
		"time"		, tm,
		"looptype"	, iTween.LoopType.none,
		"easetype"	, iTween.EaseType.easeOutQuint));
	}

	/// <summary>
	/// Slides the shown character out to the left, builds the unit on the other holder, snaps that
	/// holder to the left-out spot and slides it to the view x, then points the control view at it
	/// with m_BoxCollider2. The outgoing slide runs while the build is awaited. When iVisualParts
	/// is null, the unit's own accessories are looked up by getNo, which needs unitData to be
	/// non-null.
	/// </summary>
	public IEnumerator ChangeCharacter(painUnitData unitData, string[] iVisualParts = null)
	{
		if (unitData != null)
		{
			Debug.Log("UnitName: " + unitData.name);
		}
		SetCharacterMoveX(m_Character.gameObject, EDIT_POSX_CHARA_LEFT_OUT.x, TIME_CHARA_MOVE); 
		if (iVisualParts == null)
		{
			iVisualParts = m_AutomatonData.GetVisualAccessories(unitData.getNo);
		}

		m_CharacterData = unitData;

		// ２体のキャラを交互に削除し、生成する
		if (m_Character == m_Characters[0])
		{
			if (m_Characters[1] != null)
			{
				yield return StartCoroutine(m_Characters[1].CreateCharacter(unitData.modelID, true, iVisualParts, unitData.voiceID, (int)PainSys.PART.HEAD));
			}
			m_Character = m_Characters[1];
		}
		else
		{
			if (m_Characters[0] != null)
			{
				yield return StartCoroutine(m_Characters[0].CreateCharacter(unitData.modelID, true, iVisualParts, unitData.voiceID, (int)PainSys.PART.HEAD));
			}
			m_Character = m_Characters[0];
		}

        // Placed at the left-out point before the tween, so the slide-in always starts from the
        // same spot.
        m_Character.transform.localPosition = EDIT_POSX_CHARA_LEFT_OUT;
		SetCharacterMoveX(m_Character.gameObject, EDIT_POS_CHARA_VIEW.x, TIME_CHARA_MOVE); 

		m_PlayerControlView.SetData(m_Character, m_BoxCollider2, SCALE_LIMIT_MIN, SCALE_LIMIT_MAX);
    }

	//! セットされているキャラクターのデータを取る
	public painUnitData GetViewCharacterData()
	{
		return m_CharacterData;
	}
	//! 表示しているキャラクターの回転をリセット
	public void ResetCharacterRotate()
	{
		if (m_Character != null)
		{
			// Sets the world rotation to exactly 180 degrees about y and 0 on the other axes,
			// whatever turn it had before.
			m_Character.transform.eulerAngles = new Vector3(0, 180, 0);
		}
	}

	/// <summary>
	/// Rebinds the control view to the shown character with a collider chosen by view type:
	/// m_BoxCollider2 for SUB_WINDOW, this object's BoxCollider for MAIN_WINDOW, and none for any
	/// other type.
	/// </summary>
	public void	SetPlayerControlView(int type)
	{
		if (type == (int)CommonDefine.PLAYER_CONTROL_VIEW_TYPE.SUB_WINDOW)
		{
			m_PlayerControlView.SetData( m_Character, m_BoxCollider2, SCALE_LIMIT_MIN, SCALE_LIMIT_MAX) ;
		}
		else
		if (type == (int)CommonDefine.PLAYER_CONTROL_VIEW_TYPE.MAIN_WINDOW)
		{
			m_PlayerControlView.SetData( m_Character, this.GetComponent<BoxCollider>(), SCALE_LIMIT_MIN, SCALE_LIMIT_MAX) ;
		}
		else
		{
			m_PlayerControlView.SetData( m_Character, null, SCALE_LIMIT_MIN, SCALE_LIMIT_MAX) ;
		}
	}

	//! ビジュアルパーツを変更する
	public void ChangeVisualParts(string modelID)
	{
		// The shown unit is made again with the part's model in place of its own; none gives its own back.
		string	charaName = string.IsNullOrEmpty(modelID) ? m_CharacterData.modelID : modelID;
		// Rebuilds in place on the current holder, with no swap or slide, and keeps the unit's own
		// accessories and voice.
		StartCoroutine(m_Character.CreateCharacter(charaName, true, m_AutomatonData.GetVisualAccessories(m_CharacterData.getNo), m_CharacterData.voiceID, (int)PainSys.PART.HEAD));
	}

	//! お気に入りをセットする
	public void SetFavorite(int ID, int favoriteEnable)
	{
		// Updates every matching entry in every formation; the flat units list is left as it is.
		for(int i = 0; i < m_AutomatonData.formationDatas.Length; i++)
		{
			foreach(painUnitData unitData in m_AutomatonData.formationDatas[i].units)
			{
                if(unitData.ID == ID)
                {
                    unitData.favoriteEnable = favoriteEnable;
                }
			}
		}
	}


	//! チュートリアル用のメッセージウィンドウの作成
	public PainTipsWindow	CreateTutorialWindow(string[] message, string[] iTextures, System.Func<bool> func = null)
	{
		Transform aTransform = GetUIActorTransform();
		// The window is made once under the UI actor transform; later calls reactivate and refill
		// the same one. func is handed to SetData and is how each step chains to the next.
		if (m_TutorialWindow == null)
		{
			GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_tutorial", "Panel_tutorial", aTransform);
			m_TutorialWindow = obj.GetComponent<PainTipsWindow>();
		}
		else
		{
			m_TutorialWindow.gameObject.SetActive(true);
		}
		m_TutorialWindow.SetData(message, iTextures, true, func);
		m_TutorialWindow.Open();

		return m_TutorialWindow;
	}

	//! チュートリアル用の矢印の付け替え
	public void TutorialChangeArrow(GameObject obj, int	no)
	{
		// Needs m_objArrow (made in OnClickTutorial1 or OnClickTutorialForEnhance1) and
		// m_objTutorialLock (made in CreateTutorialButtonLock). The arrow is parented to the
		// target at local (0, 60, -100), then the lock object is moved to the arrow's world
		// position, with z shifted by the offset for no.
		m_objArrow.SetActive(true);
		m_objArrow.transform.parent = obj.transform;
		m_objArrow.transform.localPosition = new Vector3(0.0f, 60.0f, -100.0f);
        m_objTutorialLock.transform.position = new Vector3(m_objArrow.transform.position.x, m_objArrow.transform.position.y, m_objArrow.transform.position.z + m_TutorialArrowOffsetZ[no]);

		// Moves the target's collider centre to z -700, preferring a BoxCollider over a
		// SphereCollider; ColliderZero moves it back to 0. Objects with neither are left alone.
		BoxCollider	boxCollider = obj.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -700);
		}
		else
		{
			SphereCollider sphereCollider = obj.GetComponent<SphereCollider>();
			if (sphereCollider != null)
			{
				sphereCollider.center = new Vector3(sphereCollider.center.x, sphereCollider.center.y, -700);
			}
		}

	}

	//! 矢印を外す
	public void ColliderZero(GameObject obj)
	{

		// Changes only the z of the collider centre, back to 0; the arrow object itself is not
		// touched here.
		BoxCollider	boxCollider = obj.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, 0);
		}
		else
		{
			SphereCollider sphereCollider = obj.GetComponent<SphereCollider>();
			if (sphereCollider != null)
			{
				sphereCollider.center = new Vector3(sphereCollider.center.x, sphereCollider.center.y, 0);
			}
		}

	}

	public bool OnClickTutorial1()
	{
		// First arrow step, run when the opening window closes. It makes the arrow under
		// objButton_frm and aims the arrow's UIButtonMessage at this object, so the arrow's clicks
		// arrive here.
		GameObject obj = CommonUtil.SearchGroupChild("objButton_frm", this.transform, 0);
		m_objArrow = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_arrow", "tutorial_arrow", obj.transform);
		GameObject colider = CommonUtil.SearchGroupChild("objColider", m_objArrow.transform, 0);

		// 背景ナビの方ではないため、元のやり方とする
		UIButtonMessage aMessage = colider.GetComponent<UIButtonMessage>();
		aMessage.target = this.gameObject;

		TutorialChangeArrow(obj, 0);
		return true;
	}

	public bool OnClickTutorial2()
	{
		// Moves to message set 1 and hides the arrow; closing that window runs OnClickTutorial3.
		m_tutorialCount++;
		string[]	aTextures = null;
		string[]	aMessages = GetMessage(m_tutorialCount, out aTextures);
		CreateTutorialWindow(aMessages, aTextures, OnClickTutorial3);

		m_objArrow.SetActive(false);
		return true;
	}

	public bool OnClickTutorial3()
	{
		// Points at formation slot 1 with offset 1 and moves both its objButton_empty and
		// objButton colliders to -700, so whichever of the two is shown is handled.
		GameObject obj = CommonUtil.SearchGroupChild("objSlot_automaton_1", m_AutomatonWindow.m_FormationWindow.transform, 0);
		TutorialChangeArrow(obj,  1);

		// 空いている部分、外している部分のコライダーのみ
		GameObject colider = CommonUtil.SearchGroupChild("objButton_empty", obj.transform, 0);
		BoxCollider	boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -700);

		colider = CommonUtil.SearchGroupChild("objButton", obj.transform, 0);
		boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -700);

		return true;
	}

	public bool OnClickTutorial4()
	{
		// Message set 2, followed by OnClickTutorial5 when the window closes.
		m_tutorialCount++;
		string[]	aTextures = null;
		string[]	aMessages = GetMessage(m_tutorialCount, out aTextures);
		CreateTutorialWindow(aMessages, aTextures, OnClickTutorial5);

		m_objArrow.SetActive(false);
		return true;
	}

	public bool OnClickTutorial5()
	{
		// セレクトキャラネームにコライダーをつける
		GameObject obj = CommonUtil.SearchGroupChild("List_box_right_automaton_01", m_AutomatonWindow.m_FormationWindow.GetSubCharaSelectWindow().transform, 0);
		obj = CommonUtil.SearchGroupChild("objButton", obj.transform, 0);
		TutorialChangeArrow(obj,  2);
		return true;
	}

	public bool OnClickTutorial6()
	{
		// セレクトキャラネームのコライダーを無効にする
		GameObject obj = CommonUtil.SearchGroupChild("List_box_right_automaton_01", m_AutomatonWindow.m_FormationWindow.GetSubCharaSelectWindow().transform, 0);
		obj = CommonUtil.SearchGroupChild("objButton", obj.transform, 0);
		// The previous target's collider is reset before the arrow moves to the OK button with
		// offset 3.
		ColliderZero(obj);

		// 決定ボタンにボタンをつける
		obj = CommonUtil.SearchGroupChild("objButton_ok", m_AutomatonWindow.m_FormationWindow.GetSubCharaSelectWindow().transform, 0);
		TutorialChangeArrow(obj,  3);
		return true;
	}

	public bool OnClickTutorial7()
	{
		m_tutorialCount++;
		string[]	aTextures = null;
		string[]	aMessages = GetMessage(m_tutorialCount, out aTextures);
		// Message set 3 is the last in this flow; closing it starts NextScene.
		CreateTutorialWindow(aMessages, aTextures, OnClickTutorial8);

		m_objArrow.SetActive(false);
		return true;
	}

	public bool OnClickTutorial8()
	{
		StartCoroutine( NextScene() );
		return true;
	}

	public string[] GetMessage(int tutorialCount, out string[] oTextures)
	{
		string[]	aRet			= null;
		oTextures					= null;

		// Maps a step to the text IDs passed to GetText; counts outside 0 to 3 return null
		// messages and null textures.
		switch(tutorialCount)
		{
		case 0:
			GetText( out aRet, out oTextures,
					 TEXT_TUTORIAL,
					 340210,
					 340220
			);
			break;
		case 1:
			GetText(out aRet, out oTextures,
					TEXT_TUTORIAL,
					340230
			);
			break;
		case 2:
			GetText(out aRet, out oTextures,
					TEXT_TUTORIAL,
					340240,
					340250
			);
			break;
		case 3:
			GetText(out aRet, out oTextures,
					TEXT_TUTORIAL,
					340260,
					340270,
					340271,
					340280,
					340281
			);
			break;
		}

		return aRet;
	}

	public bool OnClickTutorialForEnhance1()
	{
		// Enhance flow, first arrow step, under objButton_powerup. The arrow setup matches
		// OnClickTutorial1, but every enhance step uses offset 0.
		GameObject obj = CommonUtil.SearchGroupChild("objButton_powerup", this.transform, 0);
		m_objArrow = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_arrow", "tutorial_arrow", obj.transform);
		GameObject colider = CommonUtil.SearchGroupChild("objColider", m_objArrow.transform, 0);

		// 背景ナビの方ではないため、元のやり方とする
		UIButtonMessage aMessage = colider.GetComponent<UIButtonMessage>();
		aMessage.target = this.gameObject;

		TutorialChangeArrow(obj, 0);
		return true;
	}

	public bool OnClickTutorialForEnhance2()
	{
		m_tutorialCount++;
		string[]	aTextures = null;
		string[]	aMessages = GetMessageForEnhance(m_tutorialCount, out aTextures);
		CreateTutorialWindow(aMessages, aTextures, OnClickTutorialForEnhance3);

		m_objArrow.SetActive(false);
		return true;
	}

	public bool OnClickTutorialForEnhance3()
	{
		// Targets objButton_base and moves both its slot colliders to -700;
		// OnClickTutorialForEnhance4 returns them to 0.
		GameObject obj = CommonUtil.SearchGroupChild("objButton_base", this.transform, 0);
		TutorialChangeArrow(obj, 0);

		GameObject colider = CommonUtil.SearchGroupChild("objButton_empty", obj.transform, 0);
		BoxCollider	boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -700);

		colider = CommonUtil.SearchGroupChild("objButton", obj.transform, 0);
		boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -700);

		return true;
	}

	public bool OnClickTutorialForEnhance4()
	{
		m_objArrow.SetActive(false);

		GameObject obj = CommonUtil.SearchGroupChild("objButton_base", this.transform, 0);

		// 空いている部分、外している部分のコライダーを開放
		GameObject colider = CommonUtil.SearchGroupChild("objButton_empty", obj.transform, 0);
		BoxCollider	boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, 0);

		colider = CommonUtil.SearchGroupChild("objButton", obj.transform, 0);
		boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, 0);


		// The first stock list checkbox is then moved to -700 and gets the arrow.
		GameObject obj4 = CommonUtil.SearchGroupChild("List_box_stock_check_02_01", this.transform, 0);
		GameObject colider2 = CommonUtil.SearchGroupChild("Checkbox", obj4.transform, 0);
		BoxCollider	boxCollider2 = colider2.GetComponent<BoxCollider>();
		boxCollider2.center = new Vector3(boxCollider2.center.x, boxCollider2.center.y, -700);

		TutorialChangeArrow(colider2, 0);
		return true;
	}

	public bool OnClickTutorialForEnhance5()
	{
		// One handler serves two passes. With m_tutorialCount at 1, it releases the checkbox and
		// points at the stock list OK button; once OnClickTutorialForEnhance6 has raised the count
		// to 2, it hands off to OnClickTutorialForEnhance9 instead.
		if(2 <= m_tutorialCount)
		{
			OnClickTutorialForEnhance9();
			return true;
		}

		m_objArrow.SetActive(false);

		GameObject obj = CommonUtil.SearchGroupChild("List_box_stock_check_02_01", this.transform, 0);

		GameObject colider = CommonUtil.SearchGroupChild("Checkbox", obj.transform, 0);
		BoxCollider	boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, 0);


		GameObject obj2 = CommonUtil.SearchGroupChild("Panel_composition_stocklist_base", this.transform, 0);
		obj2 = CommonUtil.SearchGroupChild("objButton_OK", obj2.transform, 0);

		BoxCollider	boxCollider2 = obj2.GetComponent<BoxCollider>();
		boxCollider2.center = new Vector3(boxCollider2.center.x, boxCollider2.center.y, -700);

		TutorialChangeArrow(obj2, 0);
		return true;
	}

	public bool OnClickTutorialForEnhance6()
	{
		// On the first pass (count 1), it raises the count to 2 and shows message set 2, with
		// OnClickTutorialForEnhance7 next. On the second pass it hands off to
		// OnClickTutorialForEnhance10, which raises the count to 3.
		if(2 <= m_tutorialCount)
		{
			OnClickTutorialForEnhance10();
			return true;
		}

		m_tutorialCount++;
		string[]	aTextures = null;
		string[]	aMessages = GetMessageForEnhance(m_tutorialCount, out aTextures);
		CreateTutorialWindow(aMessages, aTextures, OnClickTutorialForEnhance7);

		m_objArrow.SetActive(false);
		return true;
	}

	public bool OnClickTutorialForEnhance7()
	{
		// Targets material slot 1, handled the same way as objButton_base in step 3.
		GameObject obj = CommonUtil.SearchGroupChild("objmaterialslot_1", this.transform, 0);
		TutorialChangeArrow(obj, 0);

		GameObject colider = CommonUtil.SearchGroupChild("objButton_empty", obj.transform, 0);
		BoxCollider	boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -700);

		colider = CommonUtil.SearchGroupChild("objButton", obj.transform, 0);
		boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -700);

		return true;
	}

	public bool OnClickTutorialForEnhance8()
	{
		m_objArrow.SetActive(false);

		GameObject obj = CommonUtil.SearchGroupChild("objmaterialslot_1", this.transform, 0);


		// 空いている部分、外している部分のコライダーを開放
		GameObject colider = CommonUtil.SearchGroupChild("objButton_empty", obj.transform, 0);
		BoxCollider	boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, 0);

		colider = CommonUtil.SearchGroupChild("objButton", obj.transform, 0);
		boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, 0);




		// Here the checkbox is looked up inside Panel_composition_stocklist, whereas step 4
		// searched from this object directly.
		GameObject obj4 = CommonUtil.SearchGroupChild("Panel_composition_stocklist", this.transform, 0);
		GameObject obj5 = CommonUtil.SearchGroupChild("List_box_stock_check_02_01", obj4.transform, 0);
		GameObject colider2 = CommonUtil.SearchGroupChild("Checkbox", obj5.transform, 0);
		BoxCollider	boxCollider2 = colider2.GetComponent<BoxCollider>();
		boxCollider2.center = new Vector3(boxCollider2.center.x, boxCollider2.center.y, -700);

		TutorialChangeArrow(colider2, 0);
		return true;
	}

	public bool OnClickTutorialForEnhance9()
	{
		m_objArrow.SetActive(false);

		// Second-pass version of step 5: it releases the checkbox and points at the OK button,
		// both found inside Panel_composition_stocklist.
		GameObject objParent = CommonUtil.SearchGroupChild("Panel_composition_stocklist", this.transform, 0);
		GameObject obj = CommonUtil.SearchGroupChild("List_box_stock_check_02_01", objParent.transform, 0);

		GameObject colider = CommonUtil.SearchGroupChild("Checkbox", obj.transform, 0);
		BoxCollider	boxCollider = colider.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, 0);


		GameObject objParent2 = CommonUtil.SearchGroupChild("Panel_composition_stocklist", this.transform, 0);
		GameObject obj2 = CommonUtil.SearchGroupChild("objButton_OK", objParent2.transform, 0);
		BoxCollider	boxCollider4 = obj2.GetComponent<BoxCollider>();
		boxCollider4.center = new Vector3(boxCollider4.center.x, boxCollider4.center.y, -700);

		TutorialChangeArrow(obj2, 0);
		return true;
	}

	public bool OnClickTutorialForEnhance10()
	{
		m_tutorialCount++;
		string[]	aTextures = null;
		string[]	aMessages = GetMessageForEnhance(m_tutorialCount, out aTextures);
		CreateTutorialWindow(aMessages, aTextures, OnClickTutorialForEnhance11);

		m_objArrow.SetActive(false);
		return true;
	}

	public bool OnClickTutorialForEnhance11()
	{
		// Points at objButton_composition after moving its collider to -700; step 12 puts it back
		// to 0.
		GameObject obj = CommonUtil.SearchGroupChild("objButton_composition", this.transform, 0);
		BoxCollider	boxCollider4 = obj.GetComponent<BoxCollider>();
		boxCollider4.center = new Vector3(boxCollider4.center.x, boxCollider4.center.y, -700);

		TutorialChangeArrow(obj, 0);
		return true;
	}

	public bool OnClickTutorialForEnhance12()
	{
		m_objArrow.SetActive(false);

		GameObject obj = CommonUtil.SearchGroupChild("objButton_composition", this.transform, 0);
		BoxCollider	boxCollider4 = obj.GetComponent<BoxCollider>();
		boxCollider4.center = new Vector3(boxCollider4.center.x, boxCollider4.center.y, 0);

		// Then targets the yes button in the Button_type2 group of the common dialogue.
		GameObject objDialog = CommonUtil.SearchGroupChild("Panel_cmn_dialogue", this.transform, 0);
		GameObject objButton = CommonUtil.SearchGroupChild("Button_type2", objDialog.transform, 0);
		GameObject colider2 = CommonUtil.SearchGroupChild("objButton_yes", objButton.transform, 0);
		BoxCollider	boxCollider2 = colider2.GetComponent<BoxCollider>();
		boxCollider2.center = new Vector3(boxCollider2.center.x, boxCollider2.center.y, -700);

		TutorialChangeArrow(colider2, 0);


		return true;
	}

	public bool OnClickTutorialForEnhance13()
	{
		// Message set 4, last in this flow; closing it runs OnClickTutorialForEnhance14.
		m_tutorialCount++;
		string[]	aTextures = null;
		string[]	aMessages = GetMessageForEnhance(m_tutorialCount, out aTextures);
		CreateTutorialWindow(aMessages, aTextures, OnClickTutorialForEnhance14);

		m_objArrow.SetActive(false);
		return true;
	}

	public bool OnClickTutorialForEnhance14()
	{
		// The tutorial-forward coroutine is started and the scene change is requested in the same
		// call, without waiting for the coroutine to finish.
		StartCoroutine( NextSceneGacha() );
		CommonSys.GetSystem().ChangeScene( SCENE_MYPAGE, null, true, false );
		return true;
	}

	// ガチャへ飛ばす
	private IEnumerator NextSceneGacha()
	{
		yield return StartCoroutine(SetTutorialForward( TUTORIAL_NO.GACHA));
	}

	public string[] GetMessageForEnhance(int tutorialCount, out string[] oTextures)
	{
		string[]	aRet			= null;
		oTextures					= null;

		// Counts 0 to 4 select text ID sets; any other count returns null for both outputs.
		switch(tutorialCount)
		{
		case 0:
			GetText( out aRet, out oTextures,
					 TEXT_TUTORIAL,
					 340810
			);
			break;
		case 1:
			GetText( out aRet, out oTextures,
					 TEXT_TUTORIAL,
					 340820,
					 340830
			);
			break;
		case 2:
			GetText(out aRet, out oTextures,
					TEXT_TUTORIAL,
					340840,
					340850,
					340860
			);
			break;
		case 3:
			GetText(out aRet, out oTextures,
					TEXT_TUTORIAL,
					340870
			);
			break;
		case 4:
			GetText(out aRet, out oTextures,
					TEXT_TUTORIAL,
					340880
			);
			break;
		}

		return aRet;
	}


	//! NG
	public void	OnClickNG()
	{
		// Outside the automaton tutorial this does nothing. Inside it, the current step's message
		// is shown again with no callback, so closing it does not advance the chain.
		if (GetTutorialNo() == (int)TUTORIAL_NO.TUTORIAL_AUTOMATON)
		{
			string[]	aTextures = null;
			string[]	aMessages = GetMessage(m_tutorialCount, out aTextures);
			CreateTutorialWindow(aMessages, aTextures );
		}
	}

	// フレンド宝箱へ飛ばす
	private IEnumerator NextScene()
	{
		// Waits one frame before changing scene.
		yield return null;
		CommonSys.GetSystem().ChangeScene( SCENE_FRIEND_LIST, null, true, false );
	}

	//! 触れないようにする
	public void	CreateTutorialButtonLock()
	{
		// Each call makes a new lock object under this one, and only the latest is kept in
		// m_objTutorialLock.
		m_objTutorialLock = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_colider", "tutorial_colider", this.transform);
	}

	/// <summary>
	/// シーン遷移。
	/// </summary>
	/// <param name="sceneName">シーン</param>
	public override void ChangeScene(string sceneName, bool iIsForce)
	{
		// A request for this scene itself is ignored. Any other goes to the four-argument
		// ChangeScene with a null param and true as the third argument.
		if (sceneName != SCENE_AUTOMATON)
		{
			ChangeScene(sceneName, null, true, iIsForce);
		}
	}
}
