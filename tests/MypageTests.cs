using System;
using UnityEngine;
using Xunit;

/// <summary>The returning player's start, the global menu and the menu window, the transfer code, the update download.</summary>
public class MypageTests
{
	static string Label(string path)
	{
		GameObject o = GameObject.Find(path);
		return o == null ? null : o.GetComponent<UILabel>().text;
	}

	[Fact]
	public void ReturningPlayerReachesMypageShowingTheInitReply()
	{
		// a first start carries the run's user over with a transfer code; the game saves the user's ID
		GameRun.Boot("mypage");
		string data = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
		Assert.True(GameStart.Tap(GameRun.Until("Panel_startbutton_box02").name, "OnClickStart"));
		GameRun.Until("objInput_data");
		GameStart.TypeText("objInput_data", "CODE20001");
		GameStart.Click("objButton_yes");
		GameRun.Until("Mypage");
		// the returning player's start: the start menu of a user with an ID
		GameRun.Boot("mypage", dataPath: data);
		Assert.True(GameStart.Tap(GameRun.Until("Panel_startbutton_box01").name, "OnClickStart"));
		Assert.True(GameRun.RunUntil(() => GameObject.Find("banner_half_right") != null));
		Assert.Equal("20001", PainSys.GetUserID());
		Assert.Equal("17", Label("Label_user_level"));
		Assert.Equal("12500", Label("Label_money_ingame"));
		Assert.Equal("340", Label("Label_money_real"));
		Assert.Equal("2", Label("objBp_now/Label_digit_1"));
		Assert.Equal("4", Label("objBp_now/Label_digit_10"));
		Assert.Equal("3", Label("badge/objLabel_num"));
		Assert.Contains("Mana stone x5", GameObject.Find("Panel_LoginBonus").GetComponent<LoginBonus>().TodayLabel.text);
		Assert.NotNull(GameObject.Find("banner_full"));
		Assert.NotNull(GameObject.Find("banner_half_right"));
		Assert.Equal("Maintenance on Friday 10:00. New event from Monday.", Label("UIGlobalMenu/objLabel_scrollinfo"));
	}
}
