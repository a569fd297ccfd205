/*
 * Plays the game from a carried-over start through the event, story-history and picture-book
 * screens, and checks what each screen shows and what it sends. Each test taps or clicks objects
 * by name through GameStart, then polls with GameRun.RunUntil or GameRun.Until until the expected
 * label text or object appears. The tests then read what was sent from GameRun.Server.LastBody and
 * Requests. Label and Labels read UILabel texts, and Wait runs a fixed span of frames where no
 * condition can be polled. A test that calls CarriedOver again starts the game anew, with fresh
 * statics and cleared server records.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The event (from Mypage's banner), the story history and the picture book (from the menu window).</summary>
public class EventHistoryPictureBookTests
{
	/// <summary>
	/// Gives null when no object answers to the path, so RunUntil conditions can poll a window
	/// before it opens.
	/// </summary>
	static string Label(string path)
	{
		GameObject o = GameObject.Find(path);
		return o == null ? null : o.GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Texts of every UILabel under the parent whose object has exactly that name, in
	/// GetComponentsInChildren order; the parent must exist, and callers compare only the first
	/// entries with Take or an index.
	/// </summary>
	static string[] Labels(string parent, string name)
	{
		return GameObject.Find(parent).GetComponentsInChildren<UILabel>().Where(l => l.name == name).Select(l => l.text).ToArray();
	}

	// Frames of the given game time pass, as a run's "wait" lets them.
	static void Wait(float seconds)
	{
		// The loop advances t by 1/30 while t stays below the given seconds, so Wait(1) runs about
		// 30 frames; unlike RunUntil, it does not stop at the first logged error.
		for (float t = 0; t < seconds; t += 1f / 30f) GameStart.Frame(1f / 30f);
		// Checked only after all frames have run, and reports the last error that was logged.
		Assert.True(EngineHost.errorCount == 0, "logged: " + EngineHost.lastError);
	}

	[Fact]
	public void EventFromTheBannerShowsItsRankingsPrizesAndBattlesAStage()
	{
		GameRun.CarriedOver("event");
		Assert.True(GameStart.Tap(GameRun.Until("banner_full").name, "OnClickEvent"));
		Assert.True(GameRun.RunUntil(() => Label("objLabel_event_intro") == "Win the event's stages for points."));
		// The first request body the event screen sends, fixed by the banner tap alone.
		Assert.Equal("{\"eventID\":1,\"UsrID\":\"\",\"TimeID\":0}", GameRun.Server.LastBody["event/Top"]);
		Assert.Equal("The first event", Label("obj_Event_Title_Text"));
		Assert.Equal("860", Label("obj_Event_total_point"));
		Assert.True(GameStart.Tap("Panel_event", "OnClickRanking"));
		Assert.True(GameRun.RunUntil(() => Label("Panel_event_rank/objLabel_data") == "トータルランキング"));
		Assert.Equal(new[] { "Bob", "Alice" }, Labels("Panel_event_rank", "objLabel_name").Take(2));
		// The daily tab reverses the order of the total ranking, which shows that the list was
		// filled again from the daily data.
		Assert.True(GameStart.Tap("Panel_event_rank", "OnClickDaily"));
		Assert.True(GameRun.RunUntil(() => Label("Panel_event_rank/objLabel_data") == "デイリーランキング"));
		Assert.Equal(new[] { "Alice", "Bob" }, Labels("Panel_event_rank", "objLabel_name").Take(2));
		Assert.Equal("300", Labels("Panel_event_rank", "objLabel_point")[0]);
		Assert.True(GameStart.Tap("Panel_event_rank", "OnClickClose"));
		Assert.True(GameStart.Tap("Panel_event", "OnClickReward"));
		Assert.True(GameRun.RunUntil(() => Label("objLabel_prize_unit_name") == "Event automaton"));
		Assert.Equal(new[] { "Mana stone", "Gold", "Ticket" }, Labels("Panel_event_prize", "objLabel_list_prizename").Take(3));
		Assert.Equal("2 - 10 place", Labels("Panel_event_prize", "objLabel_list_rank")[1]);
		Assert.True(GameStart.Tap("Panel_event_prize", "OnClickDaily"));
		Assert.True(GameRun.RunUntil(() => Label("objLabel_prize_item_name") == "Event key"));
		// The daily prizes carry an item rather than a unit, so the unit prize object must be
		// gone.
		Assert.Null(GameObject.Find("prize_unit"));
		Assert.Equal("BP potion", Labels("Panel_event_prize", "objLabel_list_prizename")[0]);
		Assert.True(GameStart.Tap("Panel_event_prize", "OnClickClose"));
		// the event's stages: one needs more BP than the player can have, the other is reached
		Assert.Equal(new[] { "Event stage 1", "Event stage 2" }, Labels("objScrollList", "stageName").Take(2));
		Assert.True(GameStart.Tap("Stage_02", "OnClick"));
		Assert.True(GameRun.RunUntil(() => Label("Panel_cmn_dialogue/objWindow/objLabel_message") == "Not enough BP. BP potion cannot recover enough."));
		// The OK closes the dialog, and only then can the reachable stage be tapped.
		Assert.True(GameStart.Click("Panel_cmn_dialogue/objWindow/Button_type1/objButton"));
		Assert.True(GameStart.Tap("Stage_01", "OnClick"));
		// event/Top's formations and helpers: the second of each picked, the battle begun with the event's stage
		Assert.True(GameStart.Click(GameRun.Until("List_box_unit_02").name + "/Button"));
		Assert.True(GameStart.Click(GameRun.Until("List_box__02").name + "/Button"));
		Assert.True(GameStart.Click(GameRun.Until("Panel_cmn_dialogue").name + "/objWindow/Button_type2/objButton_yes"));
		GameRun.Until("UIBattle/pauseButton");
		// Formation 2 and helper 602 follow from picking the second entry of each list; stage 101
		// is the event stage that was tapped.
		Assert.Equal("{\"selectStageId\":101,\"selectFormationId\":2,\"takeUserId\":602}", GameRun.Server.LastBody["battle/Start"]);
		Assert.Equal((int)BattlePoint.TYPE.EVENT, PainSys.BattleAreaMode);
	}

	[Fact]
	public void EventTopShowsTheModeTheReplyGives()
	{
		// a ranking event before the start: the before-start window (with its prize button outside the Event scene),
		// the top window hidden
		GameRun.CarriedOver("event-before");
		Assert.True(GameStart.Tap(GameRun.Until("banner_full").name, "OnClickEvent"));
		Assert.True(GameRun.RunUntil(() => Label("Panel_event_before/objLabel_event_intro") == "The first event opens tomorrow."));
		Assert.NotNull(GameObject.Find("EventRanking"));
		Assert.NotNull(GameObject.Find("Panel_event_before/objButton_prize"));
		Assert.Null(GameObject.Find("Panel_event"));
		// after the end
		GameRun.CarriedOver("event-after");
		Assert.True(GameStart.Tap(GameRun.Until("banner_full").name, "OnClickEvent"));
		Assert.True(GameRun.RunUntil(() => Label("Panel_event/obj_Event_Title_Text") == "The first event (over)"));
		Assert.Null(GameObject.Find("Panel_event_before"));
	}

	[Fact]
	public void StoryHistoryPlaysAStoryAgainAndReturns()
	{
		GameRun.CarriedOver("history");
		Assert.True(GameStart.Tap("UIGlobalMenu", "OnClickMenu"));
		Assert.True(GameStart.Tap(GameRun.Until("Panel_cmn_menu").name, "OnClickOption"));
		Assert.True(GameStart.Tap(GameRun.Until("Panel_option").name, "OnClickADVHistory"));
		Assert.True(GameRun.RunUntil(() => Label("ADVItem_02") == "Chapter 1"));
		Assert.Equal("Prologue", Label("ADVItem_01"));
		Assert.True(GameStart.Tap("ADVItem_02", "play_adv"));
		// The ADV object must exist and its label layer must be waiting for input, so that the
		// page text is fully shown before it is read.
		Assert.True(GameRun.RunUntil(() => GameObject.Find("ADV") != null && GameObject.Find("Label").GetComponent<LabelLayer>().m_State == LabelLayer.State.Wait));
		Assert.Equal("ADV/script_ADV_1_1", GameObject.Find("Singleton").GetComponent<ADVModeSingleton>().Filename);
		Assert.StartsWith("The story of the first event, told again.", Label("Label"));
		// Cleared so that Sent("history/ADVHistory") below counts only requests made after the
		// story began.
		GameRun.Server.Requests.Clear();
		GameStart.Click("Label");
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Label").GetComponent<LabelLayer>().m_State == LabelLayer.State.Wait && Label("Label").StartsWith("Its last page.")));
		// A click on the last page ends the story, which returns to the history list.
		GameStart.Click("Label");
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("history/ADVHistory") && Label("ADVItem_01") == "Prologue"));
		Assert.NotNull(GameObject.Find("History"));
	}

	[Fact]
	public void PictureBookListsEntriesAndOpensAnOwnedOnesDetail()
	{
		GameRun.CarriedOver("picturebook");
		Assert.True(GameStart.Tap("UIGlobalMenu", "OnClickMenu"));
		Assert.True(GameStart.Tap(GameRun.Until("Panel_cmn_menu").name, "OnClickPictureBook"));
		GameRun.Until("Stock_02");
		// One second of frames, so the first automaton/PictureBook request has been sent before
		// its body is read.
		Wait(1);
		Assert.Equal("{\"unitCategory\":1,\"readList\":null}", GameRun.Server.LastBody["automaton/PictureBook"]);
		// the entry not owned shows its question mark and opens no detail
		Assert.True(GameObject.Find("Stock_02/Question").activeSelf);
		// transform.Find is used because GameObject.Find does not return an inactive object, and
		// this Question object is expected to be hidden.
		Assert.False(GameObject.Find("Stock_01").transform.Find("Question").gameObject.activeSelf);
		Assert.True(GameStart.Tap("Stock_02", "OnClickDetail"));
		// Frames are given for a detail window to open, so its absence below means the tap did
		// nothing.
		Wait(1);
		Assert.Null(GameObject.Find("Panel_Detail_PictureBook"));
		Assert.True(GameStart.Tap("Stock_01", "OnClickDetail"));
		Assert.True(GameRun.RunUntil(() => Label("Panel_Detail_PictureBook/objLabel_name") == "Automaton A"));
		Assert.Equal("No.001", Label("Panel_Detail_PictureBook/objLabel_no"));
		Assert.Equal("Guard", Labels("Panel_Detail_PictureBook", "Title")[0]);
		// The character model is built over later frames, so the test polls until it exists.
		Assert.True(GameRun.RunUntil(() => GameObject.Find("PictureBook").GetComponent<PainMainPictureBook>().CharacterModel.IsCharacter()));
		// the other category (parts) asked for
		Assert.True(GameStart.Tap("Panel_Detail_PictureBook", "OnClickClose"));
		Assert.True(GameStart.Tap("PictureBook", "OnChangeCategory"));
		Assert.True(GameRun.RunUntil(() => GameRun.Server.LastBody["automaton/PictureBook"] == "{\"unitCategory\":2,\"readList\":null}"));
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Button_parts") != null && GameObject.Find("Button_unit") == null));
		// leaving the book reports the entry read
		Assert.True(GameStart.Tap("UIGlobalMenu", "OnClickMypage"));
		// The entry opened above (No.001) is reported as read only when the player leaves the
		// book.
		Assert.True(GameRun.RunUntil(() => GameRun.Server.LastBody["automaton/PictureBook"] == "{\"unitCategory\":2,\"readList\":[1]}"));
	}
}
