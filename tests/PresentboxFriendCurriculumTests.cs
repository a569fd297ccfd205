using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The present box, friends and the curriculum, reached by a returning player through the menus.</summary>
public class PresentboxFriendCurriculumTests
{
	// The run's start: the user carried over with a transfer code reaches Mypage, then opens the scene through a menu.
	static void Open(string run, string menuTap, string scene)
	{
		GameRun.Boot(run);
		GameStart.Tap(GameRun.Until("Panel_startbutton_box02").name, "OnClickStart");
		GameRun.Until("objInput_data");
		GameStart.TypeText("objInput_data", "CODE20001");
		GameStart.Click("objButton_yes");
		GameRun.Until("Mypage");
		if (menuTap != "OnClickCurriclum")
		{
			GameStart.Tap("UIGlobalMenu", "OnClickMenu");
			GameStart.Tap(GameRun.Until("Panel_cmn_menu").name, menuTap);
		}
		else GameStart.Tap("UIGlobalMenu", menuTap);
		GameRun.Until(scene);
	}

	static string Label(string path)
	{
		GameObject o = GameObject.Find(path);
		return o == null ? null : o.GetComponent<UILabel>().text;
	}

	// Clicks a button once it is shown.
	static void Click(string button)
	{
		GameRun.Until(button);
		GameStart.Click(button);
	}

	// Clicks a button once it is shown, then runs until the server has a new request of the api; its body.
	static string Send(string button, string api)
	{
		int before = GameRun.Server.Requests.Count(a => a == api);
		Click(button);
		Assert.True(GameRun.RunUntil(() => GameRun.Server.Requests.Count(a => a == api) > before), "no " + api);
		return GameRun.Server.LastBody[api];
	}

	static string Dialogue(string window)
	{
		Assert.True(GameRun.RunUntil(() => Label(window + "/objWindow/objLabel_message") != null), "no " + window);
		string text = Label(window + "/objWindow/objLabel_message");
		GameStart.Click(window + "/objWindow/" + (GameObject.Find(window + "/objWindow/Button_type1") != null ? "Button_type1/objButton" : "Button_type2/objButton_yes"));
		return text;
	}

	[Fact]
	public void PresentsReceivedAndMailsReadProtectedAndDeleted()
	{
		Open("presentbox", "OnClickMail", "Presentbox");
		Assert.Equal("Mana stone x5", Label("List_box_Present_01/presentDetail"));
		Assert.Equal("Gold x1000", Label("List_box_Present_02/presentDetail"));
		Assert.Contains("\"no\":11", Send("List_box_Present_01/button", "presentBox/Receive"));
		Assert.Equal(PainSys.GetText("Presentbox", 210110), Dialogue("Panel_cmn_dialogue"));
		Assert.Equal("Gold x1000", Label("List_box_Present_01/presentDetail"));
		Assert.Null(GameObject.Find("List_box_Present_02"));
		Assert.Contains("\"no\":[12,0,", Send("Panel_presentbox/all", "presentBox/Receive"));
		Dialogue("Panel_cmn_dialogue");
		Send("Panel_presentbox/mail", "presentBox/MailList");
		Assert.True(GameRun.RunUntil(() => Label("prefab_mail_02/message") == "Thanks for playing."));
		Assert.Contains("\"no\":21", Send("prefab_mail_01/button", "presentBox/ConfirmMail"));
		Assert.Equal("Welcome to the academy.", Label("Panel_Message/message"));
		Assert.Contains("\"flag\":true", Send("Panel_Message/leftButton", "presentBox/ProtectMail"));
		Click("prefab_mail_02/button");
		Click("Panel_Message/rightButton");
		Assert.Equal(PainSys.GetText("Message", 200110), Label("Panel_cmn_dialogue/objWindow/objLabel_message"));
		Assert.Contains("\"no\":22", Send("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes", "presentBox/DeleteMail"));
		Assert.True(GameRun.RunUntil(() => GameObject.Find("prefab_mail_02") == null));
	}

	[Fact]
	public void AFullLockerRefusesAPresent()
	{
		Open("presentbox-full", "OnClickMail", "Presentbox");
		Send("List_box_Present_01/button", "presentBox/Receive");
		Assert.Equal(PainSys.GetText("System", 102003), Dialogue("Panel_cmn_system"));
		Assert.NotNull(GameRun.Until("List_box_Present_02"));
	}

	[Fact]
	public void FriendsListedCancelledDeletedAcceptedRefusedAndOneSearchedAndAsked()
	{
		Open("friend", "OnClickFriend", "Friend");
		Click("Panel_friend_top/listButton");
		Assert.Equal("Rin", GameRun.Until("prefabObj_01/nameLabel").GetComponent<UILabel>().text);
		Assert.Equal("Cancel", Label("prefabObj_03/rigthButtonLabel"));
		Click("prefabObj_03/rightButton");
		Assert.Contains("\"friendId\":\"103\"", Send("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes", "friend/CancelFriendRequest"));
		Click("prefabObj_01/rightButton");
		Assert.Contains("\"friendId\":\"101\"", Send("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes", "friend/DeleteFriend"));
		Click("Button_Back");
		Click("Panel_friend_top/noticeButton");
		Assert.Equal("Sora", GameRun.Until("prefabObj_01/nameLabel").GetComponent<UILabel>().text);
		Click("prefabObj_01/leftButton");
		Assert.Contains("\"friendId\":\"201\"", Send("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes", "friend/AssentFriendRequest"));
		Click("prefabObj_01/rightButton");
		Assert.Contains("\"friendId\":\"202\"", Send("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes", "friend/RefuseFriendRequest"));
		Click("Button_Back");
		Click("Panel_friend_top/searchButton");
		GameRun.Until("Panel_friend_id/uiInput");
		GameStart.TypeText("Panel_friend_id/uiInput", "AOI301");
		Assert.Contains("\"friendCode\":\"AOI301\"", Send("Panel_friend_id/button", "friend/Search"));
		Assert.Equal("Aoi", GameRun.Until("Panel_friend_result/LabelName").GetComponent<UILabel>().text);
		Assert.Contains("\"friendId\":\"301\"", Send("Panel_friend_result/Button_type2/objButton_yes", "friend/SendFriendRequest"));
		Assert.Equal(PainSys.GetText("Friend", 150290), Dialogue("Panel_cmn_dialogue"));
	}

	[Fact]
	public void AFriendCodeNotFoundAndAFullFriendListAreRefused()
	{
		Open("friend-refused", "OnClickFriend", "Friend");
		Click("Panel_friend_top/searchButton");
		GameRun.Until("Panel_friend_id/uiInput");
		GameStart.TypeText("Panel_friend_id/uiInput", "NOSUCH99");
		Send("Panel_friend_id/button", "friend/Search");
		Dialogue("Panel_cmn_system");
		Assert.Equal(PainSys.GetText("Friend", 150250), Dialogue("Panel_cmn_dialogue"));
		Click("Button_Back");
		Click("Panel_friend_top/noticeButton");
		Click("prefabObj_01/leftButton");
		Send("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes", "friend/AssentFriendRequest");
		Assert.Equal(PainSys.GetText("System", 106003), Dialogue("Panel_cmn_system"));
	}

	[Fact]
	public void TasksListedByCategoryAndAFinishedOnesRewardReceived()
	{
		Open("curriculum", "OnClickCurriclum", "Curriculum");
		const string rows = "Panel_category00/objScrollList/objPanel/Grid/";
		Assert.True(GameRun.RunUntil(() => Label(rows + "List_quest_01/Label_quest_info") == "Win 3 battles"));
		Assert.Equal("Log in today", Label("Panel_category01/objScrollList/objPanel/Grid/List_quest_01/Label_quest_info"));
		Assert.Equal("Clear stage 1-5", Label("Panel_category02/objScrollList/objPanel/Grid/List_quest_01/Label_quest_info"));
		// the unfinished task has no receive button; the finished one has
		Assert.Null(GameObject.Find(rows + "List_quest_02/Button_quest_finish"));
		Assert.NotNull(GameObject.Find(rows + "List_quest_01/Button_quest_finish"));
		GameStart.Tap(rows + "List_quest_01", "OnClickClear");
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("task/ReceiveReward")));
		Assert.Equal("{\"ID\":1,\"UsrID\":\"\",\"TimeID\":0}", GameRun.Server.LastBody["task/ReceiveReward"]);
		Assert.Equal("You received Mana stone x5.", Dialogue("Panel_cmn_dialogue"));
		Assert.Null(GameObject.Find(rows + "List_quest_01/Button_quest_finish"));
	}
}
