/*
 * Drives the automaton formation screen. Awake takes the shared PainMainAutomaton, and Create
 * binds the labels, four sub slots, five page tabs and both back buttons; SetData then renders one
 * formation from painAutomatonData. The selected formation index, the selected slot and a
 * backed-up leader are fields shared by the button handlers and the coroutines they start on
 * m_Base. Those coroutines follow a common order: lock buttons, show a connecting or loading
 * overlay, yield work started on m_Base, and unlock. The ones that change the formation call
 * SetData again with false so the page in view stays selected. Horizontal flicks polled in Update
 * page between formations like the next and previous buttons.
 */
using UnityEngine;
using System.Collections;

public class PainFormationWindow : WindowBaseUI
{
		// 編成枠の最大数
		private const int MAX_SUB_SLOT = 4;
		/// <summary>
		/// Number of formations; Create binds one page tab sprite for each, from children with
		/// suffixes 1 to 5.
		/// </summary>
		private const int MAX_FORMATION = 5;
		public UILabel m_uiLeaderLevel;	// レベル
		public UILabel m_uiLeaderName;	// 名前
		public UILabel m_uiLeaderCost;			// コスト.
		public UILabel m_uiLeaderPassiveSkillName;	// パッシブスキル名
		public UILabel m_uiLeaderSuperSkillName;	// 必殺技名
		public UILabel m_uiLeaderPassiveSkillText;	// パッシブスキル説明文
	
		// データ関連
		public UILabel m_uiLeaderTotalHp;			// 総合体力
		public UILabel m_uiLeaderTotalAttack;		// 総合物理攻撃
		public UILabel m_uiLeaderTotalDefense;		// 総合物理防御
		public UILabel m_uiLeaderTotalMagAttack;		// 総合魔法攻撃
		public UILabel m_uiLeaderTotalMagDefense;		// 総合魔法防御
		public UILabel m_uiLeaderTotalAvoid;		// 総合回避
		public UILabel m_uiLeaderTotalHit;			// 総合命中 
	
		public UILabel m_uiMaxCost;			// 最大コスト
		public UILabel m_uiTotalCost;		// 現在コスト
		public UISprite m_uiUnitSprite;		// 編成NO
		/// <summary>
		/// Filled in Create from children objSlot_automaton_1 to 4, so window index j holds suffix
		/// j + 1; SetData places a unit in window j when its slotNos value is j + 2.
		/// </summary>
		public PainSubSlotWindow[] m_SubSlotWindows;	// 編成	
	
		public UISprite[]  m_SelectTab;							// タブインジケータ.
	
		/// <summary>
		/// Shared automaton controller obtained in Awake; every coroutine in this class is started
		/// on it rather than on this component.
		/// </summary>
		private PainMainAutomaton m_Base;							// 自走型基底.
		private painAutomatonData m_AutomatonData;					// 自走型情報
		/// <summary>
		/// Leader shown before the leader selection window opened; while non-null, cancelling that
		/// window restores this leader's character, and a confirmed choice clears it.
		/// </summary>
		private painUnitData m_BackupUnitData = null;				// 戻す際のユニットデータ.
		/// <summary>
		/// Index into formationDatas; kept across refreshes because SetData only overwrites it when
		/// formationChangeEnable is true.
		/// </summary>
		private int m_FormationSelectNo = 0;						// 現在使用中の編成NO.
		/// <summary>
		/// Sub slot window index picked for the sub-character window; the server slot sent for a
		/// sub character is this value plus 1.
		/// </summary>
		private int m_SelectSlotNo = 0;								// 選択した枠の番号.
		/// <summary>
		/// Set when an item in the visual window is previewed, so the confirm step does not apply
		/// the same look again; cleared when the window opens and after confirming.
		/// </summary>
		private bool m_VS_SelectEnable = false;						// 項目選択有効フラグ.
	
		/// <summary>
		/// Stat sums rebuilt on every SetData: zeroed, then added up by FormationStatusDisplay for
		/// the sub units and the leader before being written to the total labels.
		/// </summary>
		private int m_TotalHp = 0;
		private int m_TotalAttack = 0;
		private int m_TotalDefense = 0;
		private int m_TotalMagAtk = 0;
		private int m_TotalMagDef = 0;
		private int m_TotalAvoid = 0;
		private int m_TotalHit = 0;
	
		/// <summary>
		/// Reused dialog: CreateCommonWindow receives the previous instance each time and its
		/// result replaces it.
		/// </summary>
		private CommonWindow m_CommonWindow = null;						// 共通ウィンドウ.
	
		/// <summary>
		/// The selection windows are created on first use and kept for reuse, with their callbacks
		/// wired only at creation.
		/// </summary>
		private PainCharacterSelectWindow m_LeaderSelectWindow = null;	// 隊長選択ウィンドウ.
		private PainItemSelectWindow m_VisualSelectWindow = null;		// 見た目外装選択ウィンドウ.
		private PainCharacterSelectWindow m_SubCharaSelectWindow = null;// サブキャラ選択ウィンドウ.
	
		GameObject m_BackButton;
		GameObject m_BackButtonNone;
	
		// フリック用
		private bool touchEnable = false;
		/// <summary>
		/// Flick tracking: press position, signed horizontal travel (press x minus current x, so a
		/// leftward drag is positive), and the time of the press.
		/// </summary>
		private Vector3 firstTouchPos;
		float touchDistance;
		float tapTime;
	
		// ------------------------------
		//          基底処理.
		// ------------------------------
		public override void Awake ()
		{
				// 基底クラスのAwake.
				base.Awake ();
	
				// 自走型基底.
				m_Base = CommonSys.GetSystem () as PainMainAutomaton;
	
				// 生成.
				Create ();
		}
	
		/// <summary>
		/// 生成.
		/// </summary>
		public void Create ()
		{
				// キャラクター回転位置をリセット
				m_Base.ResetCharacterRotate ();
	
				// 部品取得.
				GameObject obj;
				
				// Create relies on m_Base already being set by Awake, since its first step resets
				// the character rotation through it. The widgets below are found by child name
				// under this transform, so the names must match the prefab's children for the
				// fields to bind.
				obj = CommonUtil.SearchGroupChild ("objLabel_leaderlevel", transform, 0);		// Leaderレベル.
				m_uiLeaderLevel = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_leadername", transform, 0);			// Leader名.
				m_uiLeaderName = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_leadercost", transform, 0);			// Leaderコスト.
				m_uiLeaderCost = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_passiveskillname", transform, 0);		// パッシブスキル名.
				m_uiLeaderPassiveSkillName = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_superskillname", transform, 0);		// 必殺技名.
				m_uiLeaderSuperSkillName = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_passiveskilltext", transform, 0);		// 説明文.
				m_uiLeaderPassiveSkillText = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_total_hp", transform, 0);				// 総合 体力
				m_uiLeaderTotalHp = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_total_atk", transform, 0);				// 総合 物理攻撃力
				m_uiLeaderTotalAttack = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_total_def", transform, 0);				// 総合 物理防御力
				m_uiLeaderTotalDefense = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_total_matk", transform, 0);			// 総合 魔法攻撃力
				m_uiLeaderTotalMagAttack = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_total_mdef", transform, 0);			// 総合 魔法防御力
				m_uiLeaderTotalMagDefense = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_total_avd", transform, 0);				// 総合 回避
				m_uiLeaderTotalAvoid = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_total_hit", transform, 0);				// 総合 命中
				m_uiLeaderTotalHit = obj.GetComponent<UILabel> ();
	
				obj = CommonUtil.SearchGroupChild ("objLabel_unitcost_max", transform, 0);			// コスト(最大)
				m_uiMaxCost = obj.GetComponent<UILabel> ();

				obj = CommonUtil.SearchGroupChild ("objLabel_unitcost_present", transform, 0);		// コスト(現在)
				m_uiTotalCost = obj.GetComponent<UILabel> ();
	
				// 4枠の設置.
				m_SubSlotWindows = new PainSubSlotWindow[MAX_SUB_SLOT];

				for(int i=0; i<MAX_SUB_SLOT;i++){
						// Children are numbered from 1, so index i binds objSlot_automaton_(i +
						// 1): i = 0 binds objSlot_automaton_1.
						obj = CommonUtil.SearchGroupChild ("objSlot_automaton_" + (i + 1).ToString (), transform, 0);	// 4枠.
						m_SubSlotWindows[i] = obj.GetComponent<PainSubSlotWindow> ();
				}

				obj = CommonUtil.SearchGroupChild ("objSprite_unit_number", transform, 0);			// UNITNO.
				m_uiUnitSprite = obj.GetComponent<UISprite> ();

				m_SelectTab = new UISprite[MAX_FORMATION];

				for (int j = 0; j < MAX_FORMATION; j++) {
						obj = CommonUtil.SearchGroupChild ("objSprite_ui_cmn_pgr_" + (j + 1).ToString (), transform, 0);	// タブ.
						m_SelectTab [j] = obj.GetComponent<UISprite> ();
				}

				// The same back handler is linked on both back-button variants; their GameObjects
				// are kept so HideBackButton can toggle them while a selection window is open. A
				// variant that is not found leaves its field null.
				UIButtonMessage btn = CommonUtil.SearchLinkButton ("Button_back", "linkButton_back", transform, gameObject, "OnClickBack");	// 戻る.
				if (btn != null) {
						m_BackButton = btn.gameObject;
				}
				
				UIButtonMessage backNoneBtn = CommonUtil.SearchLinkButton ("Button_back_none", "linkButton_back_none", transform, gameObject, "OnClickBack");	// 戻る.
				if (backNoneBtn != null) {
						m_BackButtonNone = backNoneBtn.gameObject;
				}
		}
	
		/// <summary>
		/// データの設定.
		/// </summary>
		public void SetData (painAutomatonData automatonData, bool formationChangeEnable)
		{
				m_AutomatonData = automatonData;

				// Only a caller passing true adopts the stored selected formation; the refresh
				// calls after server actions pass false so the page the user is on stays selected.
				if (formationChangeEnable) {
						m_FormationSelectNo = automatonData.formationInfo.selectFormationIndex;
				}
		
				// 隊長の場合は0がINDEX.
				int leaderIndex = 0;
		
				// Sprite names are 1-based over a 0-based index: formation 0 shows
				// ui_frm_unit_number_1.
				m_uiUnitSprite.spriteName = "ui_frm_unit_number_" + (m_FormationSelectNo + 1).ToString ();
		
				// タブのインジケータ.
				SetTab (m_FormationSelectNo);
		
				// Reset here because FormationStatusDisplay only adds to these totals.
				m_TotalHp = 0;
				m_TotalAttack = 0;
				m_TotalDefense = 0;
				m_TotalMagAtk = 0;
				m_TotalMagDef = 0;
				m_TotalAvoid = 0;
				m_TotalHit = 0;
		
				// Current cost comes from the displayed formation, while the maximum is read from
				// formationInfo, shared by all formations.
				m_uiTotalCost.text = automatonData.formationDatas [m_FormationSelectNo].totalCost.ToString ();
				m_uiMaxCost.text = automatonData.formationInfo.maxCost.ToString ();
		
				painUnitData temp;
				painUnitData[] units = automatonData.formationDatas [m_FormationSelectNo].units;
				bool lockFlag;

				// Every slot window is first cleared with null data, so slots without a unit in
				// this formation show empty after a page change.
				for (int j = 0; j < MAX_SUB_SLOT; j++) {
						m_SubSlotWindows [j].SetData (j, null, false, false, OnClickSubChara, null);					
				}
				// サブキャラの情報(UnitIndex1 - 4 ).
				for (int i = 1; i < automatonData.formationDatas [m_FormationSelectNo].slotNos.Length; i++) {
						// Index 0 is the leader, so sub units start at 1; units and slotNos are
						// read in parallel with the same index.
						temp = automatonData.formationDatas [m_FormationSelectNo].units [i];
						lockFlag = true;	// 初開放キャラが入ってきた時にLock状態にならないようにする。
			
						// サブキャラ系統までのNO.
						int unitNo = automatonData.formationDatas [m_FormationSelectNo].slotNos [i] - 1;

						// slotNos values are offset twice: unitNo = slotNo - 1, window = unitNo -
						// 1. Example: slotNos[i] = 3 gives unitNo 2 and window 1. A value below 2
						// or above 5 fills no window, yet that unit's stats are still summed
						// below.
						if (unitNo >= 1 && m_SubSlotWindows.Length >  (unitNo -1)) {
								m_SubSlotWindows [unitNo - 1].SetData (unitNo - 1, temp, false, lockFlag, OnClickSubChara, null);
						}
						FormationStatusDisplay (units, i);
				}
		
				// 隊長の情報
				FormationStatusDisplay (units, leaderIndex);
		
				// 隊長の情報
				m_uiLeaderLevel.text = automatonData.formationDatas [m_FormationSelectNo].units [leaderIndex].level.ToString ();	// レベル表示.
				m_uiLeaderName.text = automatonData.formationDatas [m_FormationSelectNo].units [leaderIndex].name;			// 名前
				m_uiLeaderPassiveSkillName.text = automatonData.formationDatas [m_FormationSelectNo].units [leaderIndex].passiveName;	// パッシブスキル名.
				m_uiLeaderSuperSkillName.text = automatonData.formationDatas [m_FormationSelectNo].units [leaderIndex].specialName;		// 必殺技名.
				m_uiLeaderPassiveSkillText.text = automatonData.formationDatas [m_FormationSelectNo].units [leaderIndex].passiveText;	// 説明文.
		
				m_uiLeaderTotalHp.text = m_TotalHp.ToString ();					// 総合 体力
				m_uiLeaderTotalAttack.text = m_TotalAttack.ToString ();			// 総合 物理攻撃力
				m_uiLeaderTotalDefense.text = m_TotalDefense.ToString ();		// 総合 物理防御力
				m_uiLeaderTotalMagAttack.text = m_TotalMagAtk.ToString ();		// 総合 魔法攻撃力
				m_uiLeaderTotalMagDefense.text = m_TotalMagDef.ToString ();		// 総合 魔法防御力
				m_uiLeaderTotalAvoid.text = m_TotalAvoid.ToString ();			// 総合 回避
				m_uiLeaderTotalHit.text = m_TotalHit.ToString ();				// 総合 命中

				// The leader cost label is written only when bound.
				if (m_uiLeaderCost != null) {
						m_uiLeaderCost.text = automatonData.formationDatas [m_FormationSelectNo].units [leaderIndex].cost.ToString ();			// コスト値.
				}
		}
	
		/// <summary>
		/// 自走型UI更新.
		/// </summary>
		void Update ()
		{
				// Flick detection is polled every frame.
				FlickTeamChange (); 
		}

		/// <summary>
		/// 編成画面の左右スワイプで編成を変更する
		/// </summary>
		void FlickTeamChange ()
		{
				// No paging while the leader or sub-character selection window is open.
				if (!FlicEnable ()) {
						return;
				}

				// A flick counts on release when horizontal travel exceeds 40 pixels and the
				// release comes within 0.2 seconds of the press. Example: press at x = 500 and
				// last tracked x = 430 give travel 70, so OnClickNext; a last x of 580 gives -80
				// and OnClickBefore. The travel used is from earlier frames, since tracking below
				// is skipped once the button is up.
				if (Input.GetMouseButtonUp (0) && Mathf.Abs (touchDistance) > 40f && Time.time < tapTime + 0.2f) {
						if (0 < touchDistance) {	
								OnClickNext ();
							
						} else {
								OnClickBefore ();
						}

						// Cleared so the same gesture cannot fire again on a later frame.
						touchDistance = 0f;
						tapTime = 0f;
				}
			
				// チュートリアル中はフリック操作無効.
				if (PainSys.GetTutorialNo () != 300) {		
						if (!Input.GetMouseButton (0)) {
								// 画面をタッチしていない場合は処理を抜ける
								touchEnable = false;
										
						} else {
										// 画面をタッチしている
										touchEnable = true;
						}
								
						if (!touchEnable) {
								return;
						}
								
						// Press position and time are captured only on the frame the button goes
						// down; held frames after it just update the travel.
						if (Input.GetMouseButtonDown (0)) {
										// 画面をタッチし始めた瞬間の位置を取る
										firstTouchPos = Input.mousePosition;
										tapTime = Time.time;
						}

						touchDistance = firstTouchPos.x - Input.mousePosition.x;

			 	}
		}

		/// <summary>
		/// 編成変更可否
		/// </summary>
		bool FlicEnable ()
		{
				// 隊長選択ウィンドウの時は編成変更禁止
				if (m_LeaderSelectWindow != null && m_LeaderSelectWindow.gameObject.activeSelf) {
						return false;
				}
		
				// サブキャラ選択ウィンドウ選択の時は編成変更禁止.
				if (m_SubCharaSelectWindow != null && m_SubCharaSelectWindow.gameObject.activeSelf) {
						return false;
				}

				return true;
		}

		/// <summary>
		/// タブの設定
		/// </summary>
		public void SetTab (int no)
		{
				// Marks only the tab whose index equals no as active; a no outside 0 to 4 leaves
				// every tab inactive.
				for (int i = 0; i < m_SelectTab.Length; i++) {
						if (i == no) {
								m_SelectTab [i].spriteName = "ui_cmn_pgr_atv";
						} else {
								m_SelectTab [i].spriteName = "ui_cmn_pgr_datv";
						}
				}
		}
	
		/// <summary>
		/// 合計コストの取得
		/// </summary>
		/// <param name="unitDatas">編成ユニットデータ</param>
		/// <param name="cost">指定のコスト</param>
		/// <param name="nonNo">指定のindex</param>
		/// <returns>合計コスト</returns>
		public int GetCostNum (painUnitData[] unitDatas, int cost, int nonNo)
		{
				// Sums the costs of all units except the one at index nonNo, then adds cost for
				// the candidate. Example: costs {5, 3, 4}, cost 6 and nonNo 0 give 3 + 4 + 6 = 13.
				// A nonNo of -1, as GetUnitIndex returns when no slot matches, excludes nothing.
				int totalCost = 0;
				int i = 0;
				foreach (painUnitData unitData in unitDatas) {
						if (nonNo != i) {
								totalCost += unitData.cost;
						}
						i++;
				}
				totalCost += cost;

				return totalCost;
		}
	
		// ------------------------------
		//    戻るボタンイベント.
		// ------------------------------
		public void OnClickBack ()
		{
				// Closes this window and reopens the automaton main window, loading its data
				// before Open, then moves the character back to the default position over 1.0 and
				// sets control view 1; the formation coroutines set view 0.
				Close (false);
		
				m_Base.m_AutomatonWindow.gameObject.SetActive (true);
				m_Base.m_AutomatonWindow.SetData ();
				m_Base.m_AutomatonWindow.Open ();
		
				m_Base.SetCharacterMove (PainMainAutomaton.DEFAULT_POS_CHARA, 1.0f);
		
				m_Base.SetPlayerControlView (1);
		}
	
		// ------------------------------
		//    リセットボタンイベント.
		// ------------------------------
		public void OnClickReset ()
		{
				// ダイアログ生成.
				m_CommonWindow = CommonUtil.CreateCommonWindow (m_CommonWindow, transform.parent, PainSys.GetText ("Automaton", TextDatabase.AUTOMATON_ID_130210), CommonWindow.BTN_TYPE.TWO, OnDialogClickReset);
		}
		
		public bool OnDialogClickReset (GameObject obj, int no)
		{
				// The dialog closes for either button, but the reset runs only for button 1; true
				// is returned on both paths.
				m_CommonWindow.Close (false);
				if (no == 1) {
						m_Base.StartCoroutine (yieldOnDialogClickReset ());
				}
				return true;
		}
	
		public IEnumerator yieldOnDialogClickReset ()
		{
				m_Base.LockButton ();
				m_Base.OpenConnecting ();
		
				// The reset request must finish before the initial data is fetched again, and
				// SetData then reads that refreshed data.
				yield return m_Base.StartCoroutine (m_Base.ReadServerData_FormationReset (m_FormationSelectNo));

				// UI表示反映.
				yield return m_Base.StartCoroutine (m_Base.ReadServerData_init ());	// 初期情報再取得.
			
				SetData (m_Base.GetAutomatonData (), false);
				m_Base.CloseConnecting ();
				m_Base.UnlockButton ();
		
				m_Base.SetPlayerControlView (0);
		}

		// ------------------------------
		//   隊長選択ボタンイベント.
		// ------------------------------
		public void OnClickLeader ()
		{
				// Resets the selected slot; the leader confirm path sends slot 0 to the server
				// itself and does not read this field.
				m_SelectSlotNo = 0;
				m_Base.StartCoroutine (yieldOnClickLeader ());
		}

		public IEnumerator yieldOnClickLeader ()
		{
				m_Base.LockButton ();
				m_Base.OpenConnecting ();
		
				// ユニット一覧を取得.
				yield return m_Base.StartCoroutine (m_Base.ReadServerData_UnitList ());
				// 隊長選択ウィンドウ.
				CreateLeaderSelectWindow ();
		
				m_Base.CloseConnecting ();
				m_Base.UnlockButton ();
		}

		public void CreateLeaderSelectWindow ()
		{
				if (m_LeaderSelectWindow == null) {
						GameObject obj = CommonUtil.InstantiatePrefub ("Prefabs/Automaton/Panel_choice_left_leader", "Panel_choice_left_leader", transform.parent);
						
						if (obj != null) {
								m_LeaderSelectWindow = obj.GetComponent<PainCharacterSelectWindow> ();
						}
			
            if (m_LeaderSelectWindow != null)
            {
              m_LeaderSelectWindow.WindowType = PainCharacterSelectWindow.EWindowType.Catalog;
              m_LeaderSelectWindow.SetFunc (OnClickLS_OK, OnClickLS_Cancel, OnClickLS_Select, null);
            }
				}

				// セット.
				if (m_LeaderSelectWindow != null) {
						int unitId = 0;
						int leaderIndex = 0;
						
						// leaderIndex is 0, so this guards only against an empty units array; then
						// unitId stays 0 and no backup is taken.
						if (m_AutomatonData.formationDatas [m_FormationSelectNo].units.Length > leaderIndex && leaderIndex >= 0) {
								unitId = m_AutomatonData.formationDatas [m_FormationSelectNo].units [leaderIndex].ID;
								// Kept so OnClickLS_Cancel can put back the displayed leader after
								// previews made by OnClickLS_Select.
								m_BackupUnitData = m_AutomatonData.formationDatas [m_FormationSelectNo].units [leaderIndex];	// 戻す際のユニットを覚えておく。
						}
						m_LeaderSelectWindow.SetData (m_Base.GetOnlyUnitData (m_FormationSelectNo, true, unitId), unitId, true);
						m_LeaderSelectWindow.Open ();
				}
				
				// The back buttons stay hidden until a confirm or cancel handler calls
				// HideBackButton(false).
				HideBackButton (true);
		}
	
		// ------------------------------
		//         見た目.
		// ------------------------------	
		// 見た目.
		public void OnClickVisual ()
		{
				m_Base.StartCoroutine (yieldOnClickVisual ());
		}
		public IEnumerator yieldOnClickVisual ()
		{
				m_Base.LockButton ();
				m_Base.OpenConnecting ();
				// 見た目一覧取得.
				yield return m_Base.StartCoroutine (m_Base.ReadServerData_VisualList ());
		
				CreateVisualPartsSelectWindow ();
		
				m_Base.CloseConnecting ();
				m_Base.UnlockButton ();
		}
		public void CreateVisualPartsSelectWindow ()
		{
				// Cleared on each open so a preview from an earlier session cannot suppress
				// applying the look on confirm.
				m_VS_SelectEnable = false;	
		
				if (m_VisualSelectWindow == null) {
						GameObject obj = CommonUtil.InstantiatePrefub ("Prefabs/Automaton/Panel_choice_left_item", "Panel_choice_left_item", transform.parent);
						if (obj != null) {
								m_VisualSelectWindow = obj.GetComponent<PainItemSelectWindow> ();
						}
						if (m_VisualSelectWindow != null) {
								m_VisualSelectWindow.SetFunc (OnClickVS_OK, OnClickVS_Cancel, OnClickVS_Select, null);
								m_VisualSelectWindow.WindowType = PainItemSelectWindow.EWindowType.Visual;
						}
				}
		
				// Finds the list entry whose modelID equals the formation's visualPartID; with
				// several matches the last one wins, and -1 (no match) is passed as the initial
				// selection.
				int visualId = -1;
	
				if (m_Base.GetOnlyVisualData () != null) {
						foreach (painUnitData visual in m_Base.GetOnlyVisualData()) {
								if (visual.modelID == m_Base.GetAutomatonData ().formationDatas [m_FormationSelectNo].visualPartID) {
										visualId = visual.ID;
								}
						}
				}
		
				// セット.
				if (m_VisualSelectWindow != null) {
						m_VisualSelectWindow.SetData (m_Base.GetOnlyVisualData (), visualId);
						m_VisualSelectWindow.Open ();
				}
				
				HideBackButton (true);
		}

		public bool OnClickSubChara (int no, GameObject obj)
		{				
				m_SelectSlotNo = no;

				m_Base.StartCoroutine (yieldOnClickSubChara ());

				return true;
		}

		public IEnumerator yieldOnClickSubChara ()
		{
				m_Base.LockButton ();
				m_Base.OpenConnecting ();
		
				// データベース上のユニット一覧を取得.
				yield return m_Base.StartCoroutine (m_Base.ReadServerData_UnitList ());
		
				// 名簿選択ウィンドウ.
				CreateSubCharaSelectWindow ();
		
				m_Base.CloseConnecting ();
				m_Base.UnlockButton ();
		
				if (PainSys.GetTutorialNo () == 300) {
						m_Base.OnClickTutorial4 ();
				}

		}

		public void CreateSubCharaSelectWindow ()
		{
				if (m_SubCharaSelectWindow == null) {
						// A panel already under the UI actor transform is reused before a new one
						// is instantiated there.
						GameObject obj = CommonUtil.SearchGroupChild ("Panel_choice_right_automaton", CommonSys.GetSystem ().GetUIActorTransform (), 0);
						
						if (obj == null) {
								obj = CommonUtil.InstantiatePrefub ("Prefabs/Automaton/Panel_choice_right_automaton", "Panel_choice_right_automaton", CommonSys.GetSystem ().GetUIActorTransform ());
						}
				
						if (obj != null) {
								m_SubCharaSelectWindow = obj.GetComponent<PainCharacterSelectWindow> ();
						}
			
						if (m_SubCharaSelectWindow != null) {
								m_SubCharaSelectWindow.WindowType = PainCharacterSelectWindow.EWindowType.Sub;
								m_SubCharaSelectWindow.SetFunc (OnClickSCS_OK, OnClickSCS_Cancel, OnClickSCS_Select, OnClickDetailOK);
						}
				}

				if (m_SubCharaSelectWindow != null) {
						int unitId = 0;
						// GetUnitIndex maps the slot window index to a units index; -1 fails the
						// guard and unitId stays 0.
						int unitIndex = GetUnitIndex (m_SelectSlotNo);
						if (m_AutomatonData.formationDatas [m_FormationSelectNo].units.Length > unitIndex && unitIndex >= 0) {
								unitId = m_AutomatonData.formationDatas [m_FormationSelectNo].units [unitIndex].ID;
						}
						// フィルタ化済みのユニット
						bool favoriteFilterEnable = true;
						if (PainSys.GetTutorialNo () == 300) {
								favoriteFilterEnable = false;
						}
						m_SubCharaSelectWindow.SetData (m_Base.GetOnlyUnitData (m_FormationSelectNo, true, unitId), unitId, favoriteFilterEnable);
						m_SubCharaSelectWindow.Open ();
				}				
				
				HideBackButton (true);
		}

		public bool OnClickDetailOK (int favoriteEnable)
		{
				// Forwards the sub-character window's detail-confirm callback to the slot window
				// at m_SelectSlotNo.
				return m_SubSlotWindows[m_SelectSlotNo].OnClickDetailChange(favoriteEnable);
		}
	
		/// <summary>
		/// 対象slotNoのユニット配列indexを取得する
		/// </summary>
		/// <returns>The unit index.</returns>
		/// <param name="slotNo">Slot no.</param>
		public int GetUnitIndex (int slotNo)
		{
				// Inverse of the mapping in SetData: slot window slotNo matches the entry whose
				// slotNos value is slotNo + 2. Example: slotNos {1, 2, 3} and slotNo 1 return 2.
				// Returns -1 when no entry matches.
				int arrayLength = m_AutomatonData.formationDatas [m_FormationSelectNo].slotNos.Length;
								
				for (int i = 0; i < arrayLength; i++) {
						if (slotNo + 1 == m_AutomatonData.formationDatas [m_FormationSelectNo].slotNos [i] - 1) {
								return i;
						}
				}
				
				return -1;
		}

		// ------------------------------
		//    編成変更ボタンイベント.
		// ------------------------------
		public void OnClickNext ()
		{
				// 現在使用中の編成インデックスを編集
				m_FormationSelectNo++;
				// Wraps past the last formation to 0: with 5 formations, 4 becomes 0. The number
				// sprite and tab change at once, before the coroutine swaps the character.
				if (m_FormationSelectNo >= m_AutomatonData.formationDatas.Length)
						m_FormationSelectNo = 0;

				m_uiUnitSprite.spriteName = "ui_frm_unit_number_" + (m_FormationSelectNo + 1).ToString ();

				// タブのインジケータ.
				SetTab (m_FormationSelectNo);
		
				m_Base.StartCoroutine (yieldOnClickNext ());
		}
	
		public IEnumerator yieldOnClickNext ()
		{			
				m_Base.LockButton ();
				m_Base.OpenNowLoading (null);
		
				// Stores the new index as the selected formation in the held data, then swaps the
				// displayed character to that formation's leader, units[0], before refreshing.
				m_AutomatonData.formationInfo.selectFormationIndex = m_FormationSelectNo;
				yield return m_Base.StartCoroutine (m_Base.ChangeCharacter (m_AutomatonData.formationDatas [m_FormationSelectNo].units [0], null)); // 隊長交代.
		
				SetData (m_Base.GetAutomatonData (), false);
				m_Base.CloseNowLoading ();
				m_Base.UnlockButton ();
		
				m_Base.SetPlayerControlView (0);
		}

		// ------------------------------
		//    編成変更ボタンイベント.
		// ------------------------------
		public void OnClickBefore ()
		{
				// 現在使用中の編成インデックスを編集
				m_FormationSelectNo--;
				// Wraps below 0 to the last formation index; the coroutine then follows the same
				// order as yieldOnClickNext.
				if (m_FormationSelectNo < 0)
						m_FormationSelectNo = m_AutomatonData.formationDatas.Length - 1;

				m_uiUnitSprite.spriteName = "ui_frm_unit_number_" + (m_FormationSelectNo + 1).ToString ();

				// タブのインジケータ.
				SetTab (m_FormationSelectNo);
	
				m_Base.StartCoroutine (yieldOnClickBefore ());
		}
	
		public IEnumerator yieldOnClickBefore ()
		{
				m_Base.LockButton ();
				m_Base.OpenNowLoading (null);
	
				m_AutomatonData.formationInfo.selectFormationIndex = m_FormationSelectNo;
				yield return m_Base.StartCoroutine (m_Base.ChangeCharacter (m_AutomatonData.formationDatas [m_FormationSelectNo].units [0], null)); // 隊長交代.
	
				SetData (m_Base.GetAutomatonData (), false);
				m_Base.CloseNowLoading ();
				m_Base.UnlockButton ();
	
				m_Base.SetPlayerControlView (0);
		}

		// ------------------------------
		//    隊長選択ウィンドウイベント.
		// ------------------------------
		public bool OnClickLS_OK (int no, int unitId, bool isRemove)
		{
				// Removal skips the cost check. Otherwise nonNo 0 leaves out the current leader's
				// cost, so the total is the sub units plus the candidate; over maxCost shows an
				// error and returns false, keeping the window open.
				if (!isRemove) {				
						painUnitData unit = m_LeaderSelectWindow.GetSelectUnitData (no);	// コストの取得.
						int totalCost = GetCostNum (m_AutomatonData.formationDatas [m_FormationSelectNo].units, unit.cost, 0);
						if (totalCost > m_AutomatonData.formationInfo.maxCost) {
								// 最大コストを超えている場合はエラー.
								m_CommonWindow = CommonUtil.CreateCommonWindow (m_CommonWindow, transform.parent, PainSys.GetText ("Automaton", TextDatabase.AUTOMATON_ID_130220), CommonWindow.BTN_TYPE.ONE, null);
								return false;
						}
				}
				
				// The coroutine runs up to its first yield here; the window then closes and the
				// back buttons return while the server call is still pending.
				m_Base.StartCoroutine (yieldOnClickLS_OK (unitId));

				m_LeaderSelectWindow.Close (false);
				HideBackButton (false);

				return true;
		}
	
		public IEnumerator yieldOnClickLS_OK (int unitId)
		{
				m_Base.LockButton ();
				m_Base.OpenConnecting ();

				// 指定ユニットIDを交換.
				yield return m_Base.StartCoroutine (m_Base.ReadServerData_SetFormation(m_FormationSelectNo, 0, unitId, false));
				// When the result code is not 1, the displayed character is put back to the leader
				// held in this formation's data.
				if (m_Base.GetAutomatonData ().rslt != 1) {	// 無効な入れ替え(グレーアウトされていて入れられない).
						yield return m_Base.StartCoroutine (m_Base.ChangeCharacter (m_AutomatonData.formationDatas [m_FormationSelectNo].units [0], null));		// 隊長交代.
				}
		
				SetData (m_Base.GetAutomatonData (), false);
				// Cleared so a later cancel with no new backup just closes the window.
				m_BackupUnitData = null;
		
				m_Base.CloseConnecting ();
				m_Base.UnlockButton ();
		
				m_Base.SetPlayerControlView (0);
		}

		public bool OnClickLS_Cancel ()
		{
				// With a backup, the previewed leader is reverted first and the window closes at
				// the end of the coroutine; without one it closes at once.
				if (m_BackupUnitData != null) {
						m_Base.StartCoroutine (yieldOnClickLS_Cancel ());
				} else {
						// 既に隊長がいて直接変える場合はそのまま.
						m_LeaderSelectWindow.Close (false);
						HideBackButton (false);
				}
		
				return true;
		}
	
		public IEnumerator yieldOnClickLS_Cancel ()
		{
				m_Base.LockButton ();
				m_Base.OpenNowLoading (null);
		
				yield return m_Base.StartCoroutine (m_Base.ChangeCharacter (m_BackupUnitData, null));		// 隊長交代.
				m_BackupUnitData = null;
		
				m_Base.CloseNowLoading ();
				m_Base.UnlockButton ();
		
				m_Base.SetPlayerControlView (0);
		
				m_LeaderSelectWindow.Close (false);
				HideBackButton (false);
		}

		public bool OnClickLS_Select (painUnitData unit)
		{
				// Selecting in the list only previews: the character changes, but nothing is sent
				// or stored until OK.
				m_Base.StartCoroutine (yieldOnClickLS_Select (unit));
				
				return true;
		}
	
		public IEnumerator yieldOnClickLS_Select (painUnitData unit)
		{
				m_Base.LockButton ();
				m_Base.OpenNowLoading (null);
		
				yield return m_Base.StartCoroutine (m_Base.ChangeCharacter (unit, null));		// 隊長交代.

				m_Base.CloseNowLoading ();
				m_Base.UnlockButton ();
		
				m_Base.SetPlayerControlView (0);
		}
	
		// ------------------------------
		//    サブキャラ選択ウィンドウウィンドウ.
		// ------------------------------
		public bool OnClickSCS_OK (int no, int unitId, bool isRemove)
		{
				// 最大コスト以下は処理.
				if (!isRemove) {					
						painUnitData unit = m_SubCharaSelectWindow.GetSelectUnitData (no);	// コストの取得.
						// The unit in the selected slot is excluded from the total; an empty slot
						// gives index -1 and nothing is excluded. Example: maxCost 20, units
						// costing 8, 5 and 4 with the 5 in this slot, candidate 6: 8 + 4 + 6 = 18,
						// accepted.
						int totalCost = GetCostNum (m_AutomatonData.formationDatas [m_FormationSelectNo].units, unit.cost, GetUnitIndex (m_SelectSlotNo));
						if (totalCost > m_AutomatonData.formationInfo.maxCost) {
								// 最大コストを超えている場合はエラー.
								m_CommonWindow = CommonUtil.CreateCommonWindow (m_CommonWindow, transform.parent, PainSys.GetText ("Automaton", TextDatabase.AUTOMATON_ID_130230), CommonWindow.BTN_TYPE.ONE, null);
								return false;
						}
				}
				
				m_Base.StartCoroutine (yieldOnClickSCS_OK (unitId, isRemove));

				m_SubCharaSelectWindow.Close (false);

				HideBackButton (false);
				
				return true;
		}
	
		public IEnumerator yieldOnClickSCS_OK (int unitId, bool isRemove)
		{
				m_Base.LockButton ();
				m_Base.OpenConnecting ();
		
				// 指定ユニットIDを交換.
				yield return m_Base.StartCoroutine (m_Base.ReadServerData_SetFormation (m_FormationSelectNo, m_SelectSlotNo + 1, unitId, isRemove));
				SetData (m_Base.GetAutomatonData (), false);
				
				m_Base.CloseConnecting ();
				m_Base.UnlockButton ();
					
				m_Base.SetPlayerControlView (0);
		
				// With tutorial number 300 or 350, the next tutorial step starts once the change
				// is saved.
				if (PainSys.GetTutorialNo () == 300 || PainSys.GetTutorialNo () == 350) {
						m_Base.OnClickTutorial7 ();
				}				
		}
	
		/// <summary>
		/// There is no preview to undo here, since OnClickSCS_Select does nothing beyond the
		/// tutorial step.
		/// </summary>
		public bool OnClickSCS_Cancel ()
		{			
				m_SubCharaSelectWindow.Close (false);
		
				HideBackButton (false);
								
				return true;
		}

		public bool OnClickSCS_Select (painUnitData unit)
		{
				if (PainSys.GetTutorialNo () == 300) {
						m_Base.OnClickTutorial6 ();
				}
		
				return true;
		}
	
		public PainCharacterSelectWindow GetSubCharaSelectWindow ()
		{
				return m_SubCharaSelectWindow;
		}
	
		// ---------------------------------
		//    見た目外装ウィンドウイベント.
		// ---------------------------------
		/// <summary>
		/// 見た目外装選択の装備変更確認決定.
		/// </summary>
		/// <param name="no">No.</param>
		/// <returns><c>true</c>, if OK was clicked, <c>false</c> otherwise.</returns>
		public bool OnClickVS_OK (int no)
		{
				// Same order as the other confirm handlers: the coroutine starts, the window
				// closes, the back buttons return.
				m_Base.StartCoroutine (yieldOnClickVS_OK (no));
				
				m_VisualSelectWindow.Close (false);
		
				HideBackButton (false);
				return true;
		}
	
		public IEnumerator yieldOnClickVS_OK (int no)
		{
				m_Base.LockButton ();
				m_Base.OpenConnecting ();
		
				// 保存用に現在の見た目NO取得.
				string visualParts = m_Base.GetAutomatonData ().formationDatas [m_FormationSelectNo].visualPartID;
				int itemId = 0;
				// とりあえず見た目を保持しておく.
				if (!string.IsNullOrEmpty (visualParts)) {
						if (m_VisualSelectWindow.GetUnitDataList ()[no].modelID == visualParts) {
								// 表示反映の処理
								m_Base.ChangeVisualParts(null);
								m_Base.GetAutomatonData ().formationDatas [m_FormationSelectNo].visualPartID = null;
						} else {
								// When a preview already applied the chosen item, the look is not
								// changed again.
								if (!m_VS_SelectEnable) {
										// 表示反映の処理
										m_Base.ChangeVisualParts(m_VisualSelectWindow.GetUnitDataList ()[no].modelID);
								}			
								m_Base.GetAutomatonData ().formationDatas [m_FormationSelectNo].visualPartID = m_VisualSelectWindow.GetUnitDataList ()[no].modelID;	// データに保持.
								itemId = m_VisualSelectWindow.GetUnitDataList ()[no].itemID;
						}
				} else {
						if (!m_VS_SelectEnable) {
								// 表示反映の処理
								m_Base.ChangeVisualParts(m_VisualSelectWindow.GetUnitDataList ()[no].modelID);
						}
						m_Base.GetAutomatonData ().formationDatas [m_FormationSelectNo].visualPartID = m_VisualSelectWindow.GetUnitDataList ()[no].modelID;	// データに保持.
						itemId = m_VisualSelectWindow.GetUnitDataList ()[no].itemID;
				}
				
				m_VS_SelectEnable = false;
				
				// 見た目の変更.
				yield return m_Base.StartCoroutine (m_Base.ReadServerData_SetFormationVisualParts (m_FormationSelectNo, itemId));
				// SetData runs after the visual change is sent, so it shows the data m_Base holds
				// afterwards.
				SetData (m_Base.GetAutomatonData (), false);
		
				m_Base.CloseConnecting ();
				m_Base.UnlockButton ();
		
				m_Base.SetPlayerControlView (0);
		}
	
		public bool OnClickVS_Select (painUnitData item)
		{
				// Marks that a preview is on screen so the confirm step does not reapply it.
				m_VS_SelectEnable = true;	// 項目選択有効.
		
				// クマの着ぐるみに着替えた際の処理.
				m_Base.ChangeVisualParts(item.modelID);	
		
				return true;
		}
	
		/// <summary>
		/// Cancelling reverts any preview to the visualPartID stored for the formation, passing a
		/// null ID through as it is.
		/// </summary>
		public bool OnClickVS_Cancel ()
		{
				// クマの着ぐるみ等の見た目を元に戻す処理.
				m_Base.ChangeVisualParts(m_AutomatonData.formationDatas [m_FormationSelectNo].visualPartID);	
		
				m_VisualSelectWindow.Close (false);

				HideBackButton (false);
		
				return true;
		}

		/// <summary>
		/// 編成ステータス表示処理.
		/// </summary>
		/// <param name="formUnitData">Form unit data.</param>
		/// <param name="no">No.</param>
		private void FormationStatusDisplay (painUnitData[] formUnitData, int no)
		{
				// 攻撃.
				if (formUnitData[no].attack > 0) {		
						// Each stat is added only when positive, so zero or negative values never
						// lower a total.
						m_TotalAttack += formUnitData[no].attack;	
				}
				// 防御.
				if (formUnitData[no].defense > 0) {		
						m_TotalDefense += formUnitData[no].defense;	
				}
				// 魔法攻撃.
				if (formUnitData[no].magAttack > 0) {		
						m_TotalMagAtk += formUnitData[no].magAttack;	
				}
				// 魔法防御.
				if (formUnitData[no].magDefense > 0) {		
						m_TotalMagDef += formUnitData[no].magDefense;	
				}
				// 回避.
				if (formUnitData[no].avoid > 0) {			
						m_TotalAvoid += formUnitData[no].avoid;		
				}
				// 命中.
				if (formUnitData[no].hit > 0) {				
						m_TotalHit += formUnitData[no].hit;			
				}
				// 体力.
				if (formUnitData[no].hp > 0) {				
						m_TotalHp += formUnitData[no].hp;			
				}
				
				// 装備アイテムのオーラ処理.
				if (formUnitData[no].itemIndexs != null) {
						// Each positive entry of itemIndexs is taken as another index into the
						// same units array, and that entry's stats are added by a recursive call,
						// which follows its own itemIndexs in turn. Entries of 0 or below are
						// skipped.
						foreach (int index in formUnitData[no].itemIndexs) {
								if (index > 0) {
										// アイテム無しの場合は行わない.
										FormationStatusDisplay (formUnitData, index);				
								}
						}
				}
		}

		private void HideBackButton (bool isHidden)
		{
				// Both back-button variants are shown or hidden together; one left unbound is
				// skipped.
				if (m_BackButton != null) {
						m_BackButton.SetActive (!isHidden);
				}
				
				if (m_BackButtonNone != null) {
						m_BackButtonNone.SetActive (!isHidden);
				}
		}
}
