/*
 * Handles taps in the formation and friend lists before a battle, then starts the battle. Awake
 * records this object in the static mTarget, which GetPainListParentGameObject returns. A
 * formation tap stores the formation id and either opens the friend list or, when there is no
 * friend data, continues with partner id 0; a friend tap stores the partner id. Outside tutorial
 * 350, both taps ask for confirmation first. ReceiveInitData then posts the choices to the server,
 * copies the reply into PainSys statics, clears the selection data and changes scene.
 */
using System;
using UnityEngine;
using System.Collections;

public class PainListParent : MonoBehaviour
{
	
	// **********************************************************************
	// フォーメーションリスト
	// **********************************************************************

	public static GameObject mTarget = null;        // シーン切替時に引き継ぐための変数
	
	// アクセサメソッド
	public bool GetOnClickFriendEnable()
	{
		return m_OnClickFriendEnable;
	}

	public static GameObject GetPainListParentGameObject()
	{
		return mTarget;
	}

	private void SetPainListParent( GameObject target )
	{
		mTarget = target;
	}

	private void Awake()
	{
		SetPainListParent(gameObject);
	}

	// ------------------------------------------------------------------------------
	private PainMsgpackSerializer m_Requester;
	// The scene's system: the helper pick's, or PvP's opponent pick's.
	private PainSys m_Base = null;

	/// <summary>
	/// Raised by the first accepted tap so further formation and friend taps are ignored; it is
	/// lowered only when the confirmation dialog is cancelled.
	/// </summary>
	private bool m_OnClickFriendEnable = false;

# region フォーメーションが押された
	/// <summary>フォーメーションのボタンが押された時</summary>
	private void OnClickFormation(GameObject obj)
	{
		// 既にフレンドボタンが押されていたら
		if (m_OnClickFriendEnable) return;

		// m_Base is assigned only here, and ReceiveInitData relies on it, so a formation tap must
		// come before any battle request.
		m_Base = CommonSys.GetSystem() as PainSys;

		// The id comes from the parent object's name: "List_box_unit_3" becomes 3, and a remainder
		// that is not an integer makes int.Parse throw.
		int id = int.Parse(obj.transform.parent.name.Replace("List_box_unit_", string.Empty));
		PainSys.SelectFormationBeforeBattle = id;
		if (PainSys.r_battleData.friendInfo == null) {
			// With no friend data, partner id 0 is stored and the tap guard is raised right away.
			PainSys.SelectFriendBeforeBattle = 0;
			m_OnClickFriendEnable = true;

			// チュートリアルNoが350なら
			if (PainSys.GetTutorialNo() == 350) {
				// データ受信処理
				m_Requester = new PainMsgpackSerializer();
				StartCoroutine(ReceiveInitData(m_Requester));
			}
			else {
				m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("FriendList", 160150), CommonWindow.BTN_TYPE.TWO, OnClickBattle);		//　フレンドを助っ人にせずに戦闘する
			}
		}
		else {
			PainListChenger script = gameObject.GetComponent<PainListChenger>();
			script.CreateFriendList(PainSys.r_battleData.friendInfo, PainSys.r_battleData.friendIconInfo);

			// チュートリアルNoが350なら
			if (PainSys.GetTutorialNo() == 350) {
				// Casts to whichever of the two selection systems the scene uses.
				if (m_Base is PainFormationAndOpponentSelect) ((PainFormationAndOpponentSelect)m_Base).OnClickTutorial2(); else ((PainFormationAndFriendSelect)m_Base).OnClickTutorial2();
			}
		}
	}

	private CommonWindow m_CommonWindow;              // ウィンドウシステム
# endregion

	/// <summary>フレンドのボタンが押された時</summary>
	public void OnClickFriend(int PartnerId)
	{
		if (m_OnClickFriendEnable) return;
		// Raised before anything else, so a second tap during the dialog or the request is
		// ignored.
		m_OnClickFriendEnable = true;

		PainSys.SelectFriendBeforeBattle = PartnerId;
		// チュートリアルNoが350なら
		if (PainSys.GetTutorialNo() == 350) {
			// データ受信処理
			m_Requester = new PainMsgpackSerializer();
			StartCoroutine(ReceiveInitData(m_Requester));
		}
		else {
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("FriendList", 160150), CommonWindow.BTN_TYPE.TWO, OnClickBattle);	// バトル		
		}
	}

	/// <summary>確認用ウィンドウのボタンが押された時</summary>
	public bool OnClickBattle(GameObject aGameObject, int no)
	{
		switch (no) {
			// Button 1 confirms and sends the request, and the tap guard stays raised.
			case 1:
				// データ受信処理
				m_Requester = new PainMsgpackSerializer();
				StartCoroutine(ReceiveInitData(m_Requester));
				break;
			
			case 2:
				// Button 2 closes the dialog and accepts taps again.
				m_CommonWindow.Close();
				m_OnClickFriendEnable = false;
				break;
			
			default:
				break;
		}

		return true;
	}

	/// <summary>コルーチング</summary>
	public IEnumerator ReceiveInitData(PainMsgpackSerializer i_Requester)
	{
		// Connection Lock
		m_Base.LockButton();
		// Buttons stay locked and the connecting display stays open until the cleanup after the
		// reply.
		m_Base.OpenConnecting();

		i_Requester.SetServerName(PainSys.GetRequestURL());

		PainSendDataForBattle SendData = new PainSendDataForBattle();
		SendData.selectStageId = PainSys.r_battleData.selectStageId;
		SendData.selectFormationId = PainSys.SelectFormationBeforeBattle;
		// All three values are read here, before DeletePainSysDataForBattle clears them further
		// down.
		SendData.takeUserId = PainSys.SelectFriendBeforeBattle;
		// 送信
		yield return StartCoroutine(i_Requester.PostRequest("battle/Start", SendData));

		// 受信リクエスト
		PainRecvDataForBattle RecvData = i_Requester.GetData<PainRecvDataForBattle>();
		// A null reply, or any rslt other than 1, counts as failure.
		if (RecvData == null || RecvData.rslt != 1) {
			bool loop = true;
			yield return 1;
			CommonSys.GetSystem().ChangeScene("Stageselect", null, false);

			// After requesting the scene change, the coroutine yields every frame without end, so
			// the cleanup and scene choice below are not reached on failure.
			while (loop) { yield return 0; }
		}
		else {
			RecvData.SetDammyData();
			PainSys.g_PlayerData	= RecvData.player;
			PainSys.g_EnemyData		= RecvData.enemies;
			PainSys.g_BattleID		= RecvData.battleID;
			PainSys.g_BattleKey		= RecvData.battleKey;
			PainSys.g_BattleCount	= RecvData.advanceNo;
			PainSys.g_AddBattleTime	= RecvData.addBattleTime;
			// 属性の相性を固定個数の配列で受け取る
			PainSys.g_ElementMatrix = new float[RecvData.elementMatrix.Length, RecvData.elementMatrix[0].attackRates.Length];
			for (int j = 0; j < RecvData.elementMatrix.Length; j++) {
				for (int k = 0; k < RecvData.elementMatrix[j].attackRates.Length; k++) {
					// Rates are scaled by 0.01: a received 150 becomes 1.5.
					PainSys.g_ElementMatrix[j, k] = RecvData.elementMatrix[j].attackRates[k] * 0.01f;
				}
			}
			Debug.Log("*** BattleID = " + PainSys.g_BattleID);
			Debug.Log("*** AdvanceNo(BattleCount) = " + PainSys.g_BattleCount);
		}

		// 終了したので、リクエスト解除
		m_Requester.Clear();
		// 戦闘シーンに渡すデータを初期化
		DeletePainSysDataForBattle();

		// 終了したので、Connection UnLock
		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		// チュートリアルNoが350なら
		if (PainSys.GetTutorialNo() == 350) {
			PainSys painSys = CommonSys.GetSystem() as PainSys;
			// In tutorial 350, the tutorial step is advanced to BATTLE before the scene changes.
			yield return StartCoroutine(painSys.SetTutorialForward(PainSys.TUTORIAL_NO.BATTLE));

			PainSys.g_BattleTutorialEnable = true;
		}
		else {
			PainSys.g_BattleTutorialEnable = false;
		}


		// A non-empty advfile routes through the ADV scene first, with the file name prefixed by
		// "ADV/" and "Battle" passed as the following scene.
		if (RecvData != null && RecvData.advfile != null && RecvData.advfile != string.Empty) {
			PainSys painSys = CommonSys.GetSystem() as PainSys;
			painSys.ChangeSceneAdv("ADV/" + RecvData.advfile,
									PainSys.GetUserName(),
									"Battle", true);
		}
		else {
			CommonSys.GetSystem().ChangeScene("Battle");
		}
	}

	// ------------------------------------------------------------------
	// バトルシーンに送るデータを初期化する処理
	// ------------------------------------------------------------------
	private void DeletePainSysDataForBattle()
	{
		PainSys.selectStageNo = 0;
		PainSys.r_battleData = null;
		PainSys.SelectFormationBeforeBattle = 0;
		PainSys.SelectFriendBeforeBattle = 0;
	}

}
