/*
 * These tests drive the menu window as a returning player. ToMenu boots a run on saved data, taps
 * start, waits for Mypage's friend request, then opens the menu window, and ToSerial goes on
 * through the options to the serial code window. Each test then taps or clicks objects by their
 * scene path. It checks the request bodies GameRun recorded, the PlayerPrefs keys the game wrote,
 * or the text of the message windows. The options test boots twice on one data path, so the second
 * start reads what the first one saved.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu window's jobs (options, serial code, web pages), from the start as a returning player; the battle's options.</summary>
public class MenuWindowTests
{
	/// <summary>The run's start (its saved player and server input) through Mypage to the menu window.</summary>
	static void ToMenu(string run, string data = null)
	{
		// Data defaults to the run's own data path, so a caller passes one only when it must boot
		// again on that same saved data.
		GameRun.Boot(run, dataPath: data ?? GameRun.DataOf(run));
		GameRun.Until("Panel_startbutton_box01");
		Assert.True(GameStart.Tap("Panel_startbutton_box01", "OnClickStart"));
		// A recorded body for friend/FriendInit is taken as the sign that the start has reached
		// Mypage before the global menu is tapped.
		Assert.True(GameRun.RunUntil(() => GameRun.Body("friend/FriendInit") != null));
		// Until waits for the object and returns it, and its name is what Tap is given.
		Assert.True(GameStart.Tap(GameRun.Until("UIGlobalMenu").name, "OnClickMenu"));
		GameRun.Until("Panel_cmn_menu");
	}

	[Fact]
	public void OptionsAreKeptOnCloseAndReadBackByALaterStart()
	{
		// The path is kept so that the second Boot below starts on the PlayerPrefs this first
		// start writes.
		string data = GameRun.DataOf("options");
		ToMenu("options", data);
		Assert.True(GameStart.Tap("Panel_cmn_menu", "OnClickOption"));
		GameRun.Until("Panel_option");
		Assert.True(GameStart.Slide("objSlider_BGM", 0.25f));
		Assert.True(GameStart.Click("Panel_option/Button_switch_3/objImage Button_off"));
		Assert.True(GameStart.Click("Panel_option/objPlaymode/objImage Button_manual"));
		Assert.True(GameStart.Click("Panel_option/objCameramode/objImage Button_straight"));
		Assert.True(GameStart.Click("Panel_option/Button_close"));
		// Waiting for the BGM volume key to read 0.25 shows that the close has saved the options
		// before the game is booted again.
		Assert.True(GameRun.RunUntil(() => PlayerPrefs.GetFloat("PainBGMVolume") == 0.25f));
		GameRun.Boot("options", dataPath: data);
		GameRun.Until("Panel_startbutton_box01");
		PainSys.OPTION option = PainSys.GetOption();
		Assert.Equal(0.25f, option.bgmVolume);
		// A guide of 0 comes from the click on the off image of Button_switch_3.
		Assert.Equal(0, option.guide);
		Assert.True(option.IsManual());
		Assert.Equal(PainSys.CAMERA_TYPE.Straight, PainSys.GetCameraType());
	}

	[Fact]
	public void StraightCameraTurnsTheSavedAutoPlayStyleManualOnItsButtonsToo()
	{
		ToMenu("options");
		Assert.True(GameStart.Tap("Panel_cmn_menu", "OnClickOption"));
		GameRun.Until("Panel_option");
		Assert.True(GameStart.Click("Panel_option/objCameramode/objImage Button_straight"));
		// After the straight camera is chosen, the manual button is disabled and the auto button
		// stays enabled.
		Assert.False(GameObject.Find("Panel_option/objPlaymode/objImage Button_manual").GetComponent<UIImageButton>().isEnabled);
		Assert.True(GameObject.Find("Panel_option/objPlaymode/objImage Button_auto").GetComponent<UIImageButton>().isEnabled);
	}

	static string Message(string window)
	{
		// The message is read from the window's objWindow/objLabel_message child:
		// Panel_cmn_dialogue for a reply's text, Panel_cmn_system for an error.
		GameObject label = GameRun.Until(window + "/objWindow/objLabel_message");
		return label.GetComponent<UILabel>().text;
	}

	/// <summary>From the menu window through the options to the serial code window.</summary>
	static void ToSerial(string run)
	{
		ToMenu(run);
		Assert.True(GameStart.Tap("Panel_cmn_menu", "OnClickOption"));
		GameRun.Until("Panel_option");
		Assert.True(GameStart.Tap("Panel_option", "OnClickSerial"));
		GameRun.Until("Panel_Serial");
	}

	[Fact]
	public void SerialCodeIsSentAndTheRepliesMessageShownButAnEmptyOneIsNot()
	{
		ToSerial("serial-code");
		GameStart.TypeText("objInput_serial", "");
		GameStart.Click("Panel_Serial/Button_type1/objButton");
		// With an empty code, no serialCode/Input request may be recorded within RunUntil's short
		// limit of 1.
		Assert.False(GameRun.RunUntil(() => GameRun.Sent("serialCode/Input"), 1));
		GameStart.TypeText("objInput_serial", "GIFT-2026-0001");
		GameStart.Click("Panel_Serial/Button_type1/objButton");
		// The dialogue shows the message text that the run's reply carries.
		Assert.Equal("Serial code accepted: 5 mana stones sent to your present box.", Message("Panel_cmn_dialogue"));
		Assert.Contains("\"code\":\"GIFT-2026-0001\"", GameRun.Body("serialCode/Input"));
	}

	[Fact]
	public void SerialCodeTheReplyRefusesShowsTheGamesMessageForThatError()
	{
		ToSerial("serial-code-refused");
		GameStart.TypeText("objInput_serial", "GIFT-2026-0001");
		GameStart.Click("Panel_Serial/Button_type1/objButton");
		// Casting the error code to int picks the System text that the game keeps for that error.
		Assert.Equal(PainSys.GetText("System", (int)PAIN_ERR.RESULT.ERRCODE_SERIALCODE_USED), Message("Panel_cmn_system"));
	}

	[Fact]
	public void WebPagesAreHandedToTheWebViewAndClosingReturnsToTheMenu()
	{
		ToMenu("web-pages");
		Assert.True(GameStart.Tap("Panel_cmn_menu", "OnClickNews"));
		Assert.True(GameRun.RunUntil(() => cmnWebMediator.IsVisible()));
		// The info URL followed by "?" shows that the page is opened with a query string.
		Assert.StartsWith(PainSys.GetInfoURL() + "?", cmnWebMediator.url);
		Assert.True(GameStart.Click("Panel_cmn_dialogue_web/Button_close/objButton"));
		// Closing must both hide the web view and destroy the web dialogue before the menu is
		// checked.
		Assert.True(GameRun.RunUntil(() => !cmnWebMediator.IsVisible() && GameObject.Find("Panel_cmn_dialogue_web") == null));
		Assert.NotNull(GameObject.Find("Panel_cmn_menu"));
		// support opens the device's browser with the player's friend code and name
		Assert.True(GameStart.Tap("Panel_cmn_menu", "OnClickSupport"));
		// F20001 and Aoi come from the run's player. The last entry of Application.openedURLs is
		// the page the support tap opened.
		Assert.StartsWith(PainSys.GetSupportURL() + "?UserID=F20001&Name=Aoi&OS=", Application.openedURLs.Last());
	}

	[Fact]
	public void BattleOptionsAreKeptOnBackButNotWhenARetireIsCancelled()
	{
		BattleTests.ToBattle("battle-win");
		Assert.True(GameStart.Click("UIBattle/pauseButton"));
		GameRun.Until("Panel_btl_option");
		Assert.True(GameStart.Slide("Panel_btl_option/objSlider_BGM", 0.3f));
		Assert.True(GameStart.Click("Panel_btl_option/Button_switch_3/objImage Button_off"));
		Assert.True(GameStart.Click("Panel_btl_option/objPlaymode/objImage Button_auto"));
		Assert.True(GameStart.Click("Panel_btl_option/objButton_retire"));
		// Answering no on the retire dialogue cancels the retire.
		Assert.True(GameStart.Click(GameRun.Until("Panel_cmn_dialogue").name + "/objWindow/Button_type2/objButton_no"));
		// After the cancel, the keys still hold their earlier values (guide 1, manual play), so
		// the changes were not saved.
		Assert.Equal(1, PlayerPrefs.GetInt("PainGuide"));
		Assert.Equal((int)PainSys.PlayStyle.Manual, PlayerPrefs.GetInt("PainBattlePlayStyle"));
		// Back is what saves them: the volume of 0.3, guide 0 and auto play.
		Assert.True(GameStart.Click("Panel_btl_option/objButton_back"));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("PainBGMVolume"));
		Assert.Equal(0, PlayerPrefs.GetInt("PainGuide"));
		Assert.Equal((int)PainSys.PlayStyle.Auto, PlayerPrefs.GetInt("PainBattlePlayStyle"));
	}
}
