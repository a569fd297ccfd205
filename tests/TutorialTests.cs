using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A new user's tutorial after the name entry, led by the tutorial number and tutorial/Forward.</summary>
public class TutorialTests
{
	// Reads a story to its end: its label clicked whenever a page is shown whole.
	static void ReadStory()
	{
		GameRun.Until("ADV");
		Assert.True(GameRun.RunUntil(() =>
		{
			GameObject label = GameObject.Find("ADV") == null ? null : GameObject.Find("Label");
			if (label != null && label.GetComponent<LabelLayer>().m_State == LabelLayer.State.Wait) GameStart.Click("Label");
			return GameObject.Find("ADV") == null;
		}));
	}

	// Reads the tutorial window's pages (the Tutorial texts of the ids), each shown in turn (a frame apiece), and closes it.
	static void Read(params int[] ids)
	{
		PainSys.GetText(out string[] texts, out string[] textures, "Tutorial", ids);
		UILabel label = null;
		Assert.True(GameRun.RunUntil(() => (label = GameObject.Find("Panel_tutorial/objLabel_message")?.GetComponent<UILabel>()) != null && label.text == texts[0]));
		for (int i = 1; i < texts.Length; i++)
		{
			GameStart.Frame(0.1f);
			GameStart.Tap("Panel_tutorial", "OnClickScreen");
			Assert.Equal(texts[i], label.text);
		}
		GameStart.Frame(0.1f);
		GameStart.Tap("Panel_tutorial", "OnClickScreen");
	}

	// A battle's explanation read, and closed once it has stood its time (the battle takes no earlier close).
	static void Explained(params int[] ids)
	{
		Read(ids);
		GameStart.Frame(1f);
		GameStart.Tap("Panel_tutorial", "OnClickScreen");
	}

	static string Forward(int no) { return "{\"tutorialNo\":" + no + ","; }

	// A draw's first frames come as late as a device's: after the reply to its tutorial/Forward, which a coroutine
	// of the gacha screen awaits (the draw hides that screen once its own reply and first fade are done, and a
	// hidden object's coroutine stops). The test waits, running no frame, until the server has taken it (10 s at
	// most), then 200 ms for its reply to come back.
	static void Answered(int no)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (GameRun.Body("tutorial/Forward")?.StartsWith(Forward(no)) != true && clock.Elapsed.TotalSeconds < 10) System.Threading.Thread.Sleep(5);
		System.Threading.Thread.Sleep(200);
	}

	[Fact]
	public void NewUsersTutorialLeadsFromStageSelectThroughFormationBattleByHandFusionAndGachaToItsFinish()
	{
		GameRun.Boot("tutorial");
		Assert.True(GameStart.Tap(GameRun.Until("Panel_startbutton_box02").name, "OnClickStart"));
		Assert.True(GameStart.Tap(GameRun.Until("Panel_transfer").name, "OnClickCancel"));
		ReadStory();
		GameRun.Until("Panel_inputname");
		GameStart.TypeText("Input", "Taro");
		GameStart.Click("Button_type1");
		ReadStory();
		// stage select (200): its tutorial points at the first area, then its first stage
		Read(340610, 340620);
		Assert.True(GameStart.Tap(GameRun.Until("List_box_area_01").name, "OnClick"));
		Assert.True(GameStart.Tap(GameRun.Until("List_box_stage_01").name, "OnClick"));
		Assert.True(GameRun.RunUntil(() => GameRun.Body("tutorial/Forward")?.StartsWith(Forward(300)) == true));
		ReadStory();
		// the automaton's placement (300): the formation, a sub in the first slot, then on to the helper pick
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("tutorial/AutomatonInit")));
		Read(340210, 340220);
		Assert.True(GameStart.Tap("Panel_automaton_top", "OnClickFormation"));
		Read(340230);
		Assert.True(GameStart.Tap("Panel_frm/objSlot_automaton_1", "OnClickSubChara"));
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("tutorial/AutomatonUnitList")));
		Read(340240, 340250);
		Assert.True(GameStart.Tap(GameRun.Until("List_box_right_automaton_01").name, "OnClickSubChara"));
		Assert.True(GameStart.Tap("Panel_choice_right_automaton", "OnClickOK"));
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("tutorial/AutomatonSetFormation")));
		Assert.StartsWith(Forward(350), GameRun.Body("tutorial/Forward"));
		Read(340260, 340270, 340271, 340280, 340281);
		// the helper pick (350): the first formation, the first helper, the battle started
		Read(340510);
		Assert.True(GameStart.Click(GameRun.Until("List_box_unit_01").name + "/Button"));
		Read(340520, 340530, 340540, 340550);
		Assert.True(GameStart.Click(GameRun.Until("List_box__01").name + "/Button"));
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("tutorial/BattleStart")));
		Assert.Equal("{\"selectStageId\":0,\"selectFormationId\":1,\"takeUserId\":501}", GameRun.Body("tutorial/BattleStart"));
		// the battle (400): its trainings, 15 s each, played by hand (a flick, taps), each followed by the next explanation
		Assert.True(GameRun.RunUntil(() => GameRun.Body("tutorial/Forward")?.StartsWith(Forward(400)) == true));
		Explained(340310);
		GameStart.Touch(320, 480, 420, 480);
		Explained(340320);
		GameStart.Touch(320, 600);
		Explained(340330);
		// a skill used on its page: its button, a touch that aims it; the skill fires and its cool time runs
		Assert.True(GameStart.Click("UIBattle/skillButton1"));
		GameStart.Touch(320, 600);
		Assert.True(GameRun.RunUntil(() => GameObject.Find("UIBattle/skillButton1").GetComponent<SkillStateChecker>().watchWweapon.coolTimeRatio < 1f));
		Explained(340340, 340341);
		Explained(340350);
		// the special skill used on its page once the tutorial has filled its gauge: its staging
		Assert.True(GameRun.RunUntil(() => GameObject.Find("UIBattle/superSkillButton").GetComponent<UIImageButton>().isEnabled));
		Assert.True(GameStart.Click("UIBattle/superSkillButton"));
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Player").GetComponent<BattleCharacterControllerPlayer>().superSkillStagingState == SUPERSKILL_STAGING_STATE.INVOKER));
		Explained(340360);
		// the enemy beaten by taps: the win sent, its closing explanation, the result, on to Mypage (500)
		Assert.True(GameRun.RunUntil(() => { GameStart.Touch(320, 600); return GameRun.Sent("tutorial/BattleResult"); }));
		Assert.StartsWith("{\"result\":[1],", GameRun.Body("tutorial/BattleResult"));
		Explained(340370, 340371);
		GameRun.Until("Panel_btl_result");
		GameRun.RunUntil(() => false, 1);
		Assert.True(GameStart.Click("Panel_btl_result/Button_OK"));
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("tutorial/MypageInit")));
		Assert.StartsWith(Forward(500), GameRun.Body("tutorial/Forward"));
		Read(340800);
		// the automaton's fusion (700): power up, a base, a material, the fusion (automaton/Mix), its result
		Assert.True(GameRun.RunUntil(() => GameRun.Body("tutorial/Forward")?.StartsWith(Forward(700)) == true || GameObject.Find("Panel_automaton_top") != null));
		Read(340810);
		Assert.True(GameStart.Tap("Panel_automaton_top", "OnClickMix"));
		Read(340820, 340830);
		Assert.True(GameStart.Tap("Panel_composition/objButton_base", "OnClickItemSlot"));
		Assert.True(GameStart.Click(GameRun.Until("Panel_composition_stocklist_base/objScrollList/Grid/List_box_stock_check_02_01").name + "/Checkbox"));
		Assert.True(GameStart.Tap("Panel_composition_stocklist_base", "OnClickOK"));
		Read(340840, 340850, 340860);
		Assert.True(GameStart.Tap("Panel_composition/objmaterialslot_1", "OnClickItemSlot"));
		Assert.True(GameStart.Click(GameRun.Until("Panel_composition_stocklist/objScrollList/Grid/List_box_stock_check_02_01").name + "/Checkbox"));
		Assert.True(GameStart.Tap("Panel_composition_stocklist", "OnClickOK"));
		Read(340870);
		Assert.True(GameStart.Tap("Panel_composition", "OnClickMix"));
		Assert.True(GameStart.Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes"));
		Assert.True(GameRun.RunUntil(() => GameRun.Body("tutorial/Forward")?.StartsWith(Forward(600)) == true));
		Assert.StartsWith("{\"targetID\":103,\"materialIDs\":[104],", GameRun.Body("automaton/Mix"));
		GameRun.Until("Panel_result");
		GameRun.RunUntil(() => false, 1);
		Assert.True(GameStart.Tap("Panel_result", "OnClickClose"));
		// on to Mypage (600)
		Read(340880);
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("tutorial/MypageInit") && GameObject.Find("Mypage") != null));
		// the gacha (600) from the menu
		Assert.True(GameStart.Tap(GameRun.Until("UIGlobalMenu").name, "OnClickGacha"));
		Read(340640, 340650);
		Assert.True(GameStart.Tap("Gacha", "OnClickFree"));
		Assert.True(GameStart.Tap("Panel_gacha_choice_3/objScrollList/Grid/List_box_gacha_01", "OnClickGacha"));
		GameRun.RunUntil(() => false, 1);
		Assert.True(GameStart.Click("Panel_normal_dialog/objWindow/objButton_play"));
		Answered(650);
		Assert.True(GameStart.Tap(GameRun.Until("Gacha_mv_pay").name, "OnClickOK"));
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Panel_result_plural/Button_type1/objLabel") != null));
		Assert.True(GameStart.Tap("Panel_result_plural", "OnClickButton"));
		// then the pay page's second gacha (650)
		Read(340660);
		Assert.True(GameStart.Tap("Gacha", "OnClickPay"));
		Assert.True(GameStart.Tap("Panel_gacha_choice_2/objScrollList/Grid/List_box_gacha_02", "OnClickGacha"));
		Assert.True(GameStart.Click(GameRun.Until("Panel_normal_dialog").name + "/objWindow/objButton_play"));
		Answered(800);
		Assert.True(GameStart.Tap(GameRun.Until("Gacha_mv_pay").name, "OnClickOK"));
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Panel_result_plural/Button_type1/objLabel") != null));
		Assert.StartsWith("{\"gachaID\":102,\"paymentID\":3,\"playNum\":1,", GameRun.Body("gacha/Lot"));
		Assert.StartsWith(Forward(800), GameRun.Body("tutorial/Forward"));
		Assert.True(GameStart.Tap("Panel_result_plural", "OnClickButton"));
		// Mypage (800) from the menu: the tutorial's closing pages, its finish (10000)
		Assert.True(GameRun.RunUntil(() => GameRun.Server.Requests.Count(api => api == "gacha/Init") == 3));
		Assert.True(GameStart.Tap("UIGlobalMenu", "OnClickMypage"));
		Assert.True(GameRun.RunUntil(() => GameRun.Body("tutorial/Forward").StartsWith(Forward(10000)) && PainSys.GetTutorialNo() == 0));
		Read(340110, 340120, 340130);
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("mypage/Init")));
		GameRun.RunUntil(() => false, 2);
	}
}
