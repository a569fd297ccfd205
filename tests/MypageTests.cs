using System;
using System.Linq;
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
		Assert.Equal("Aoi", Label("Label_user_name"));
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

	[Fact]
	public void WrongTransferCodeIsRefusedTheRightOneCarriesOverAndTheMenuIssuesACode()
	{
		GameRun.Boot("transfer-wrong");
		Assert.True(GameStart.Tap(GameRun.Until("Panel_startbutton_box02").name, "OnClickStart"));
		GameRun.Until("objInput_data");
		GameStart.TypeText("objInput_data", "WRONG99");
		GameStart.Click("objButton_yes");
		Assert.True(GameRun.RunUntil(() => Label("Panel_cmn_system/objWindow/objLabel_message") != null));
		Assert.Equal(PainSys.GetText("System", 100003), Label("Panel_cmn_system/objWindow/objLabel_message"));
		Assert.True(GameStart.Click("Panel_cmn_system/objWindow/Button_type1/objButton"));
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Panel_cmn_system") == null));
		Assert.NotNull(GameObject.Find("Panel_transfer"));
		Assert.Equal("", PainSys.GetUserID());

		GameRun.Boot("transfer");
		Assert.True(GameStart.Tap(GameRun.Until("Panel_startbutton_box02").name, "OnClickStart"));
		GameRun.Until("objInput_data");
		// an empty code leaves OK off: nothing is sent
		GameStart.TypeText("objInput_data", "");
		GameStart.Click("objButton_yes");
		GameRun.RunUntil(() => false, 0.5);
		Assert.False(GameRun.Sent("login/Transfer"));
		GameStart.TypeText("objInput_data", "CODE20001");
		GameStart.Click("objButton_yes");
		Assert.True(GameRun.RunUntil(() => Label("Label_user_name") == "Aoi"));
		Assert.Equal("20001", PainSys.GetUserID());
		Assert.True(GameStart.Tap("UIGlobalMenu", "OnClickMenu"));
		GameRun.Until("Panel_cmn_menu");
		GameRun.RunUntil(() => false, 1);  // the window's own requests first, as a player reads it
		Assert.True(GameStart.Tap("Panel_cmn_menu", "OnClickShift"));
		Assert.True(GameRun.RunUntil(() => Label("Panel_transfer_code/objLabel_data") == "TX7Q-20001"));
		Assert.Equal(PainSys.GetText("TransferCode", 260110), Label("Panel_transfer_code/objLabel_message"));
	}

	/// <summary>A new user's start to the prologue, after the start menu and the transfer window's skip; the counts of
	/// the download's progress window seen on the way.</summary>
	static System.Collections.Generic.List<string> StartToThePrologue(Func<bool> done)
	{
		var seen = new System.Collections.Generic.List<string>();
		Assert.True(GameStart.Tap(GameRun.Until("Panel_startbutton_box02").name, "OnClickStart"));
		Assert.True(GameStart.Tap(GameRun.Until("Panel_transfer").name, "OnClickCancel"));
		Assert.True(GameRun.RunUntil(() =>
		{
			if (Label("Panel_install/objLabel_file_present") != null) seen.Add(Label("Panel_install/objLabel_file_present") + "/" + Label("Panel_install/objLabel_file_max"));
			return done();
		}));
		return seen;
	}

	[Fact]
	public void UpdateDownloadKeepsTheCheckedFilesAndASecondStartLoadsNone()
	{
		GameRun.Boot("download");
		string data = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
		Assert.Contains("2/2", StartToThePrologue(() => GameObject.Find("ADV") != null));
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(data, "UnityCache", "ui_pack.unity3d.1")));
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(data, "Cache", "1", "se_pack.bytes")));

		GameRun.Boot("download", dataPath: data);
		Assert.Empty(StartToThePrologue(() => GameObject.Find("ADV") != null));

		// a file whose MD5 is not the list's is loaded again, then the game gives up with its window
		GameRun.Boot("download-bad");
		data = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
		StartToThePrologue(() => Label("Panel_cmn_system/objWindow/objLabel_message") != null);
		Assert.Equal(PainSys.GetText("common", 110180), Label("Panel_cmn_system/objWindow/objLabel_message"));
		Assert.False(System.IO.File.Exists(System.IO.Path.Combine(data, "Cache", "1", "se_pack.bytes")));
	}

	/// <summary>Opens the menu window (after its own requests, as a player reads it) and taps one of its entries.</summary>
	static void MenuWindow(string message)
	{
		Assert.True(GameStart.Tap("UIGlobalMenu", "OnClickMenu"));
		GameRun.Until("Panel_cmn_menu");
		GameRun.RunUntil(() => false, 1);
		Assert.True(GameStart.Tap("Panel_cmn_menu", message));
	}

	[Fact]
	public void GlobalMenuAndMenuWindowOpenEachSceneAndWindow()
	{
		GameRun.CarriedOver("menu");
		Assert.True(GameRun.RunUntil(() => Label("Label_user_name") == "Aoi"));
		// each entry: the global menu's message, or the menu window's (+); the scene, its system, its first request
		var entries = new (string tap, string scene, Type system, string request)[]
		{
			("OnClickBattleStart", "Stageselect", typeof(PainMainStageSelect), "stageSelect/GetStageList"),
			("OnClickCurriclum", "Curriculum", typeof(PainMainCurriculum), "task/Init"),
			("OnClickCustomize", "Automaton", typeof(PainMainAutomaton), "automaton/Init"),
			("OnClickGacha", "Gacha", typeof(PainMainGacha), "gacha/Init"),
			("OnClickMypage", "Mypage", typeof(PainMypage), "mypage/Init"),
			("+OnClickShop", "Shop", typeof(PainShop), "shop/Init"),
			("+OnClickItemList", "Itemlist", typeof(PainItemList), "item/ItemList"),
			("+OnClickFriend", "Friend", typeof(PainFriend), "friend/FriendInit"),
			("+OnClickCurriculum", "Curriculum", typeof(PainMainCurriculum), "task/Init"),
			("+OnClickMail", "Presentbox", typeof(PainPresentbox), "presentBox/PresentList"),
			("+OnClickPictureBook", "PictureBook", typeof(PainMainPictureBook), "automaton/PictureBook"),
		};
		foreach (var e in entries)
		{
			GameRun.Server.Requests.Clear();
			if (e.tap[0] == '+') MenuWindow(e.tap.Substring(1)); else Assert.True(GameStart.Tap("UIGlobalMenu", e.tap));
			Assert.True(GameRun.RunUntil(() => GameObject.Find(e.scene) != null && GameObject.Find(e.scene).GetComponent(e.system) != null
				&& GameRun.Sent(e.request)), e.tap);
			GameRun.RunUntil(() => false, 2);
		}
		// the windows: news and law in the web window, the options, the support page in the browser
		MenuWindow("OnClickNews");
		Assert.StartsWith(PainSys.GetInfoURL(), cmnWebMediator.url);
		Assert.True(GameStart.Tap("Panel_cmn_menu", "OnClickLaw"));
		Assert.StartsWith(PainSys.GetLawURL(), cmnWebMediator.url);
		Assert.True(GameStart.Tap("Panel_cmn_menu", "OnClickOption"));
		Assert.NotNull(GameRun.Until("Panel_option").GetComponent<PainOption>());
		Assert.True(GameStart.Tap("Panel_cmn_menu", "OnClickSupport"));
		Assert.StartsWith(PainSys.GetSupportURL() + "?UserID=F20001&Name=Aoi", Application.openedURLs.Last());
	}
}
