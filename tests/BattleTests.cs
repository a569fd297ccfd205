using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static void Dump()
	{
		var sb = new StringBuilder();
		void Walk(Transform t, int d) { sb.Append(new string(' ', d * 2)).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (off)").Append(" : ").Append(string.Join(",", t.gameObject.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == t.gameObject).Select(c => c.GetType().Name))).Append('\n'); foreach (Transform c in t) Walk(c, d + 1); }
		foreach (var g in UnityEngine.Object.FindObjectsOfType<Transform>().Where(x => x.parent == null)) Walk(g, 0);
		foreach (var l in UnityEngine.Object.FindObjectsOfType<PainListScroll>()) sb.Append(l.name + " createListNum=" + l.createListNum + " data=" + l.dataMaxNum + " max=" + typeof(ScrollPrepare).GetField("createListMax", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(l) + "\n");
		File.WriteAllText("/tmp/i11/tree.txt", sb.ToString());
	}

	[Fact]
	public void Dev()
	{
		GameRun.Boot("battle-win");
		try
		{
			GameRun.Until("Panel_startbutton_box02");
			CommonSys.GetSystem().ChangeScene(PainSys.SCENE_STAGE_SELECT);
			Assert.True(GameRun.RunUntil(() => GameRun.Sent("stageSelect/GetStageList") && GameObject.Find("Stageselect") != null));
			GameRun.Until("List_box_area_01");
			Assert.True(GameStart.Tap("List_box_area_01", "OnClick"));
			GameRun.Until("List_box_stage_01");
			Assert.True(GameStart.Tap("List_box_stage_01", "OnClick"));
			GameRun.Until("List_box_unit_01");
			Assert.True(GameStart.Click("List_box_unit_01/Button"));
			GameRun.Until("List_box__02");
			Assert.True(GameStart.Click("List_box__02/Button"));
			GameRun.Until("Panel_cmn_dialogue");
			Assert.True(GameStart.Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes"));
			Assert.True(GameRun.RunUntil(() => GameRun.Sent("battle/Start")));
			GameRun.Until("UIBattle/pauseButton");
			Assert.True(GameStart.Click("UIBattle/pauseButton"));
			Assert.True(GameStart.Click("Panel_btl_option/objPlaymode/objImage Button_auto"));
			Assert.True(GameStart.Click("Panel_btl_option/objButton_back"));
			Assert.True(GameRun.RunUntil(() => GameRun.Sent("battle/Result")));
			GameRun.Until("Panel_btl_result");
			Assert.True(GameStart.Click("Panel_btl_result/Button_OK"));
			Assert.True(GameStart.Click("Panel_btl_result/Button_OK"));
			GameRun.Until("Stageselect");
			GameRun.RunUntil(() => false);
		}
		finally { Dump(); }
	}
}
