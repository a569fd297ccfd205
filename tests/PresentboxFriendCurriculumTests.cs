/*
 * These tests play a run's recorded taps and check what the game showed and sent. Play boots the
 * run and sends Console.Out to a StringWriter while each line of the run folder's taps.txt goes to
 * GameStart.Line. It puts the console back in a finally block, then fails if the engine logged an
 * error. Tests search the captured text for GameStart's "look" and "no object" lines, and read the
 * last request body the server kept for an API through Body.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The present box, friends and the curriculum, reached by a returning player through the menus: each test
/// plays its run's input lines through the start against the server answering the run's input.</summary>
public class PresentboxFriendCurriculumTests
{
	// The run played; the log of the game (what the player reads, with GameStart's "look" lines) and of the server.
	static string Play(string run)
	{
		// Boot runs before the console is redirected, so its output is not in the returned log.
		GameRun.Boot(run);
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try
		{
			// The lines are played in file order, each one a step GameStart performs.
			foreach (string line in File.ReadAllLines(Path.Combine(GameRun.RunFolder(run), "taps.txt"))) GameStart.Line(line);
		}
		finally { Console.SetOut(console); }
		// The check comes after the console is put back, and its message carries the engine's last
		// logged error.
		Assert.True(EngineHost.errorCount == 0, "logged: " + EngineHost.lastError);
		return log.ToString();
	}

	/// <summary>
	/// LastBody keeps one body per API, so an API called more than once shows only its latest call.
	/// </summary>
	static string Body(string api) { return GameRun.Server.LastBody[api]; }

	[Fact]
	public void PresentsReceivedAndMailsReadProtectedAndDeleted()
	{
		string log = Play("presentbox");
		Assert.Contains("GameStart: look presentDetail: Mana stone x5", log);
		Assert.Contains("GameStart: look presentDetail: Gold x1000", log);
		// the page received at once sends the one present left after the first was received
		Assert.Contains("\"no\":11", log);
		// Receiving the page sends a ten-slot array: present 12, the only one left, first, and
		// every unused slot 0.
		Assert.Contains("\"no\":[12,0,0,0,0,0,0,0,0,0]", Body("presentBox/Receive"));
		Assert.Contains("GameStart: look objLabel_message: " + PainSys.GetText("Presentbox", 210110), log);
		Assert.Contains("GameStart: look message: A new event has begun.", log);
		// Reading mail 21 and protecting it both send its number, type 3 and a true flag.
		Assert.Contains("\"no\":21,\"type\":3,\"flag\":true", Body("presentBox/ConfirmMail"));
		Assert.Contains("\"no\":21,\"type\":3,\"flag\":true", Body("presentBox/ProtectMail"));
		Assert.Contains("\"no\":22,\"type\":3", Body("presentBox/DeleteMail"));
		// After mail 22 is deleted, the second mail row is gone and the first stays.
		Assert.NotNull(GameObject.Find("List_box_Mail_01"));
		Assert.Null(GameObject.Find("List_box_Mail_02"));
	}

	[Fact]
	public void AFullLockerRefusesAPresent()
	{
		string log = Play("presentbox-full");
		// The receive request for present 11 is still sent; it is the reply that refuses it, shown
		// as System text 102003.
		Assert.Contains("\"no\":11", Body("presentBox/Receive"));
		Assert.Contains("GameStart: look objLabel_message: " + PainSys.GetText("System", 102003), log);
		// The refused present keeps its row in the list.
		Assert.NotNull(GameObject.Find("List_box_Present_02"));
	}

	[Fact]
	public void FriendsListedCancelledDeletedAcceptedRefusedAndOneSearchedAndAsked()
	{
		string log = Play("friend");
		Assert.Contains("GameStart: look nameLabel: Mio", log);
		Assert.Contains("GameStart: look nameLabel: Yuki", log);
		// Each friend action sends the ID of the friend it acts on: 103 cancelled, 101 deleted,
		// 201 accepted, 202 refused.
		Assert.Contains("\"friendId\":\"103\"", Body("friend/CancelFriendRequest"));
		Assert.Contains("\"friendId\":\"101\"", Body("friend/DeleteFriend"));
		Assert.Contains("\"friendId\":\"201\"", Body("friend/AssentFriendRequest"));
		Assert.Contains("\"friendId\":\"202\"", Body("friend/RefuseFriendRequest"));
		// The search sends the typed friend code, and its result is then asked with ID 301.
		Assert.Contains("\"friendCode\":\"AOI301\"", Body("friend/Search"));
		Assert.Contains("GameStart: look LabelName: Aoi", log);
		Assert.Contains("\"friendId\":\"301\"", Body("friend/SendFriendRequest"));
		Assert.Contains("GameStart: look objLabel_message: " + PainSys.GetText("Friend", 150290), log);
	}

	[Fact]
	public void AFriendCodeNotFoundAndAFullFriendListAreRefused()
	{
		string log = Play("friend-refused");
		Assert.Contains("\"friendCode\":\"NOSUCH99\"", Body("friend/Search"));
		Assert.Contains("GameStart: look objLabel_message: " + PainSys.GetText("Friend", 150250), log);
		Assert.Contains("GameStart: look objLabel_message: " + PainSys.GetText("System", 106003), log);
	}

	[Fact]
	public void TasksListedByCategoryAndAFinishedOnesRewardReceived()
	{
		string log = Play("curriculum");
		Assert.Contains("GameStart: look Label_quest_info: Win 10 battles", log);
		Assert.Contains("GameStart: look Label_quest_info: Log in today", log);
		Assert.Contains("GameStart: look Label_quest_info: Reach level 10", log);
		// the unfinished task shows no receive button
		Assert.Contains("GameStart: no object Panel_category00/objScrollList/objPanel/Grid/List_quest_02/Button_quest_finish", log);
		// The whole body is checked: task ID 1, an empty UsrID and a TimeID of 0.
		Assert.Equal("{\"ID\":1,\"UsrID\":\"\",\"TimeID\":0}", Body("task/ReceiveReward"));
		Assert.Contains("GameStart: look objLabel_message: You received Mana stone x5.", log);
		// Once the reward is received, the finished task's receive button is gone.
		Assert.Null(GameObject.Find("Panel_category00/objScrollList/objPanel/Grid/List_quest_01/Button_quest_finish"));
	}
}
