/*
 * This test reaches PvP as a returning player. The start goes to Mypage, then through stage
 * select, which loads the battle data, and back to Mypage. There a formation and an opponent are
 * picked, the dialogue is confirmed, and the battle/Start body is checked.
 */
using UnityEngine;
using Xunit;

/// <summary>PvP from Mypage, as a returning player.</summary>
public class PvPTests
{
	[Fact]
	public void PvPPicksAFormationAndAnOpponentAndStartsTheBattle()
	{
		GameRun.Boot("pvp", dataPath: GameRun.DataOf("pvp"));
		GameRun.Until("Panel_startbutton_box01");
		Assert.True(GameStart.Tap("Panel_startbutton_box01", "OnClickStart"));
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("friend/FriendInit")));
		// stage select keeps the formations and the others to pick from
		Assert.True(GameStart.Tap("UIGlobalMenu", "OnClickBattleStart"));
		// Stage select has loaded its data once PainSys.r_battleData is set.
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Stageselect") != null && PainSys.r_battleData != null));
		Assert.True(GameStart.Tap("UIGlobalMenu", "OnClickMypage"));
		// Mypage again, its character loaded
		GameRun.RunUntil(() => false, 3);
		Assert.True(GameStart.Tap("Mypage", "OnClickPvP"));
		GameRun.Until("List_box_unit_01/Button");
		Assert.NotNull(GameObject.Find("PvP").GetComponent<PainFormationAndOpponentSelect>());
		Assert.True(GameStart.Click("List_box_unit_01/Button"));
		GameRun.Until("List_box__02/Button");
		Assert.True(GameStart.Click("List_box__02/Button"));
		GameRun.Until("Panel_cmn_dialogue");
		Assert.True(GameStart.Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes"));
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Battle") != null));
		// Formation 1 and opponent 502 come from the rows that were picked.
		Assert.Equal("{\"selectStageId\":0,\"selectFormationId\":1,\"takeUserId\":502}", GameRun.Body("battle/Start"));
	}
}
