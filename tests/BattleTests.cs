using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stage select, the formation and helper pick, the battle and its result, and the physics its hits rest on.</summary>
public class BattleTests
{
	static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	// A returning player (carried over with a transfer code) goes from Mypage's global menu to stage select.
	static void ToStageSelect(string run)
	{
		GameRun.CarriedOver(run);
		GameRun.Until("banner_half_right");
		Assert.True(GameStart.Tap(GameRun.Until("UIGlobalMenu").name, "OnClickBattleStart"));
		GameRun.Until("List_box_area_01");
	}

	// The first area's first stage, the first formation and the second helper, confirmed.
	internal static void ToBattle(string run)
	{
		ToStageSelect(run);
		Assert.True(GameStart.Click("List_box_area_01/button"));
		Assert.True(GameStart.Click(GameRun.Until("List_box_stage_01").name + "/button"));
		Assert.True(GameStart.Click(GameRun.Until("List_box_unit_01").name + "/Button"));
		Assert.True(GameStart.Click(GameRun.Until("List_box__02").name + "/Button"));
		GameRun.Until("Panel_cmn_dialogue");
		Assert.True(GameStart.Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes"));
		GameRun.Until("UIBattle/pauseButton");
	}

	[Fact]
	public void StageSelectListsTheAreasAndTheStagesOfThePickedArea()
	{
		ToStageSelect("battle-win");
		Assert.Equal("Area 1", Label("List_box_area_01/areaName"));
		Assert.Equal("Area 2", Label("List_box_area_02/areaName"));
		Assert.Equal("10", Label("Panel_bp/objLabel_bp_now"));
		Assert.True(GameStart.Click("List_box_area_01/button"));
		GameRun.Until("List_box_stage_02");
		Assert.Equal("Stage 1-1", Label("List_box_stage_01/stageName"));
		Assert.Equal("3", Label("List_box_stage_02/battlePoint"));
		Assert.True(GameStart.Click("List_box_stage_02/button"));
		GameRun.Until("FriendList");
		Assert.Equal(102, PainSys.r_battleData.selectStageId);
	}

	[Fact]
	public void HelperPickSendsBattleStartWithTheStageFormationAndHelper()
	{
		ToBattle("battle-win");
		Assert.Equal("{\"selectStageId\":101,\"selectFormationId\":1,\"takeUserId\":502}", GameRun.Server.LastBody["battle/Start"]);
		Assert.Equal(7001UL, PainSys.g_BattleID);
	}

	[Fact]
	public void BattleWonInAutoModeSendsItsResultAndShowsTheReply()
	{
		ToBattle("battle-win");
		// the pause menu's auto play: the player's automaton fights on its own
		Assert.True(GameStart.Click("UIBattle/pauseButton"));
		Assert.True(GameStart.Click("Panel_btl_option/objPlaymode/objImage Button_auto"));
		Assert.True(GameStart.Click("Panel_btl_option/objButton_back"));
		BattleCharacterCore enemy = GameObject.Find("Enemy").GetComponent<BattleCharacterCore>();
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("battle/Result"), 120));
		Assert.Equal(0f, enemy.currentLife);
		Assert.StartsWith("{\"result\":[1],", GameRun.Server.LastBody["battle/Result"]);
		GameObject result = GameRun.Until("Panel_btl_result");
		GameRun.RunUntil(() => false, 1);
		Assert.Equal("300", result.GetComponent<PainBattleResult>().m_MoneyLabel.text);
		Assert.Equal(PainSys.GetText("Battle", 140510).Replace("@MCR=1@", "2"), result.GetComponent<PainBattleResult>().m_ItemGetTitle.text);
		// OK (after SKIP, while the count-up runs)
		if (Label("Panel_btl_result/Button_OK") == "SKIP") Assert.True(GameStart.Click("Panel_btl_result/Button_OK"));
		Assert.True(GameStart.Click("Panel_btl_result/Button_OK"));
		GameRun.Until("Stageselect");
	}

	[Fact]
	public void ResultWithASmallMoneyBonusAndAHelperAlreadyAFriendEndsAtStageSelect()
	{
		// a 10% bonus on 300 ether (30, a step under one 120th) and the helper 502 a friend already
		ToBattle(GameRun.InputOf("battle-win", ("battle/Result", "{\"moneyUpRate\":10,\"friend\":\"502\"}"),
			("friend/GetUserData", "{\"isFrined\":1,\"userId\":502}")));
		Assert.True(GameStart.Click("UIBattle/pauseButton"));
		Assert.True(GameStart.Click("Panel_btl_option/objPlaymode/objImage Button_auto"));
		Assert.True(GameStart.Click("Panel_btl_option/objButton_back"));
		PainBattleResult result = GameRun.Until("Panel_btl_result").GetComponent<PainBattleResult>();
		Assert.True(GameRun.RunUntil(() => result.m_MoneyLabel.text == "330", 10));
		Assert.True(GameRun.RunUntil(() => Label("Panel_btl_result/Button_OK") != "SKIP", 10));
		Assert.True(GameStart.Click("Panel_btl_result/Button_OK"));
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("friend/GetUserData")));
		GameRun.Until("Stageselect");
	}

	[Fact]
	public void BattleLostOffersAContinueThatThePurchaseRefuses()
	{
		ToBattle("battle-lose");
		// no input from the player: the enemy wins
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("battle/Result"), 120));
		Assert.StartsWith("{\"result\":[2],", GameRun.Server.LastBody["battle/Result"]);
		Func<string> window = () => GameObject.Find("Panel_cmn_dialogue")?.GetComponent<CommonWindow>().m_uiText.text;
		Assert.True(GameRun.RunUntil(() => window() != null, 60));
		Assert.Equal("Use 1 Continue Gem to continue?\n(You have 0.)", window());
		Assert.True(GameStart.Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes"));
		GameRun.RunUntil(() => window() == "You need Continue Gem to continue. Buy it?");
		Assert.Equal("You need Continue Gem to continue. Buy it?", window());
		Assert.True(GameStart.Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes"));
		GameRun.RunUntil(() => window() == PainSys.GetText("Battle", 140640));
		Assert.Equal(PainSys.GetText("Battle", 140640), window());
		Assert.False(GameRun.Sent("battle/Continue"));
		// back to the continue offer; giving up returns to stage select
		Assert.True(GameStart.Click("Panel_cmn_dialogue/objWindow/Button_type1/objButton"));
		Assert.True(GameStart.Click(GameRun.Until("Panel_cmn_dialogue").name + "/objWindow/Button_type2/objButton_no"));
		GameRun.Until("Stageselect");
	}

	[Fact]
	public void SkillButtonInvokesTheSkillWhoseHitLowersTheEnemysLifeAndNothingDuringItsCoolTime()
	{
		ToBattle("battle-skill");
		Assert.True(GameRun.RunUntil(() => ((BattleScene)CommonSys.GetSystem()).GetBattleMode() == BattleScene.BATTLE_MODE.RUN));
		BattleCharacterCore enemy = GameObject.Find("Enemy").GetComponent<BattleCharacterCore>();
		// the first skill asks for a target: its button selects it, a touch on the field aims and invokes it
		Assert.True(GameStart.Click("UIBattle/skillButton1"));
		GameStart.Touch(320, 600);
		Assert.True(GameRun.RunUntil(() => enemy.currentLife < 1000f));
		// its hit: (rawDamage 5000 * 0.01 + damageAddition 0 - damageReduction 0) * (attack 100 / defense 100)^2
		// * element rate 100% * a spread of 0.9 to 1.1
		Assert.InRange(1000f - enemy.currentLife, 44.99f, 55.01f);
		// a second tap and touch during its cool time (5 s) invoke nothing; the button shows the cool time
		float life = enemy.currentLife;
		Assert.True(GameStart.Click("UIBattle/skillButton1"));
		GameStart.Touch(320, 600);
		for (int i = 0; i < 60; i++) GameStart.Frame(1f / 30f);
		Assert.Equal(life, enemy.currentLife);
		Assert.InRange(GameObject.Find("UIBattle/skillButton1").GetComponent<SkillStateChecker>().coolTimeGauge.fillAmount, 0.3f, 0.6f);
		Assert.Equal(0, EngineHost.errorCount);
	}

	// Trigger messages that reach an attack through its collider's TriggerColliderMessageUpward.
	class Contacts : MonoBehaviour
	{
		public readonly System.Collections.Generic.List<string> seen = new System.Collections.Generic.List<string>();
		void OnTriggerEnter(Collider c) { seen.Add("enter " + c.name); }
		void OnTriggerStay(Collider c) { if (!seen.Contains("stay " + c.name)) seen.Add("stay " + c.name); }
		void OnTriggerExit(Collider c) { seen.Add("exit " + c.name); }
	}

	[Fact]
	public void PlayersAttackEntersTheEnemyOnceAndPassesThroughThePlayer()
	{
		GameRun.Boot();
		GameObject player = new GameObject("Player") { layer = LayerDefine.INDEX_PLAYER }, enemy = new GameObject("Enemy") { layer = LayerDefine.INDEX_ENEMY };
		player.AddComponent<CharacterController>();
		enemy.AddComponent<CharacterController>().transform.position = new Vector3(0f, 0f, 0.5f);
		GameObject attack = new GameObject("Attack") { layer = LayerDefine.INDEX_PLAYER_PROJECTILE }, shape = new GameObject("AttackEntityCollider") { layer = LayerDefine.INDEX_PLAYER_PROJECTILE };
		Contacts contacts = attack.AddComponent<Contacts>();
		shape.AddComponent<SphereCollider>().isTrigger = true;
		shape.AddComponent<Rigidbody>().isKinematic = true;
		shape.AddComponent<TriggerColliderMessageUpward>();
		shape.transform.parent = attack.transform;
		for (int i = 0; i < 10; i++) GameStart.Frame(0.02f);
		attack.transform.position = new Vector3(0f, 0f, 5f);
		for (int i = 0; i < 10; i++) GameStart.Frame(0.02f);
		Assert.Equal(new[] { "enter Enemy", "stay Enemy", "exit Enemy" }, contacts.seen);
		// a pair set to ignore each other meets no more
		CharacterController body = enemy.GetComponent<CharacterController>();
		Physics.IgnoreCollision(shape.GetComponent<SphereCollider>(), body);
		attack.transform.position = Vector3.zero;
		for (int i = 0; i < 10; i++) GameStart.Frame(0.02f);
		Assert.Equal(3, contacts.seen.Count);
		// queries find the colliders of the mask's layers only
		Assert.Equal(new Collider[] { body }, Physics.OverlapSphere(Vector3.zero, 1f, 1 << LayerDefine.INDEX_ENEMY));
		RaycastHit hit;
		Assert.True(Physics.Raycast(new Ray(new Vector3(0f, 0f, -5f), Vector3.forward), out hit, 20f, 1 << LayerDefine.INDEX_ENEMY));
		Assert.Equal(body, hit.collider);
		Assert.Equal(body, Physics.SphereCastAll(new Vector3(5f, 0f, 0.5f), 0.2f, Vector3.left, 10f, 1 << LayerDefine.INDEX_ENEMY).Single().collider);
		Assert.Equal(0, EngineHost.errorCount);
	}
}
