using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameStartTests
{
	static void Boot(string filelistVer, int rslt) { GameRun.Boot(null, filelistVer, rslt); }

	static bool RunUntil(Func<bool> done) { return GameRun.RunUntil(done); }

	static string WindowText()
	{
		GameObject window = GameObject.Find("Panel_cmn_system");
		return window == null ? null : window.GetComponent<CommonWindow>().m_uiText.text;
	}

	// The text of the story's label once its page is shown whole.
	static string StoryPage()
	{
		Assert.True(RunUntil(() => GameObject.Find("ADV") != null && GameObject.Find("Label").GetComponent<LabelLayer>().m_State == LabelLayer.State.Wait));
		return GameObject.Find("Label").GetComponent<LabelLayer>().nextLabelObject.GetComponent<UILabel>().text;
	}

	[Fact]
	public void NewUserReadsThePrologueEntersANameAndReachesStageSelect()
	{
		GameRun.Boot("new-user");
		GameRun.Until("Panel_startbutton_box02");
		Assert.Contains("filelist/FilelistAndroid", GameRun.Server.Requests);
		Assert.True(GameStart.Tap("Panel_startbutton_box02", "OnClickStart"));
		// no code to carry over: a new user, whose prologue is read page by page
		Assert.True(GameStart.Tap(GameRun.Until("Panel_transfer").name, "OnClickCancel"));
		Assert.StartsWith("The prologue begins", StoryPage());
		GameStart.Click("Label");
		Assert.StartsWith("A second page", StoryPage());
		GameStart.Click("Label");
		// an empty name turns the decide button off and sends nothing
		GameRun.Until("Panel_inputname");
		GameStart.TypeText("Input", "");
		GameStart.Click("Button_type1");
		Assert.False(GameRun.RunUntil(() => GameRun.Sent("login/Entry"), 1));
		Assert.False(GameObject.Find("Button_type1").GetComponent<UIButton>().isEnabled);
		GameStart.TypeText("Input", "Taro");
		GameStart.Click("Button_type1");
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("login/Entry")));
		Assert.Contains("\"userName\":\"Taro\"", GameRun.Server.LastBody["login/Entry"]);
		Assert.StartsWith("Welcome, Taro.", StoryPage());
		GameStart.Click("Label");
		StoryPage();
		GameStart.Click("Label");
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("tutorial/StageSelectGetStageList")));
		// the later requests carry the user ID that login/Entry answered
		Assert.Equal("30001", GameRun.Server.LastUserId["tutorial/StageSelectGetStageList"]);
		Assert.NotNull(GameObject.Find("Stageselect").GetComponent<PainMainStageSelect>());
		// the stage select's tutorial begins
		GameRun.Until("Panel_tutorial");
	}

	[Fact]
	public void NewerFileListVersionOpensTheVersionUpWindow()
	{
		Boot("9.99.9999", 1);
		Assert.True(RunUntil(() => WindowText() != null));
		Assert.Equal(PainSys.GetText("Install", 250120), WindowText());
		Assert.Null(GameObject.Find("Panel_startbutton_box02"));
	}

	[Fact]
	public void FileListNotOkOpensTheMaintenanceWindow()
	{
		Boot(null, 2);
		Assert.True(RunUntil(() => WindowText() != null));
		Assert.Equal(PainSys.GetText("Install", 250110), WindowText());
	}

	[Fact]
	public void RestoredPurchaseStaysWhenTheServerRefusesItsReceipt()
	{
		// a purchase saved awaiting its receipt (the run's data), still unconsumed at the store (only a test puts one there)
		GameRun.Boot(null, dataPath: GameRun.DataOf("purchase-restore"));
		PurchaseManager.SetPendingForTest(new GooglePurchase { productId = "stone_10", originalJson = "{\"orderId\":\"GPA.1\"}", signature = "s" });
		try
		{
			// the start's restore sends the receipt to the server, shows the refusal, then stops billing
			Assert.True(RunUntil(() => WindowText() != null));
			Assert.Contains("payment/VerifyReceipt", GameRun.Server.Requests);
			Assert.True(GameStart.Click("Panel_cmn_system/objWindow/Button_type1/objButton"));
			Assert.True(RunUntil(() => GameObject.Find("AndroidPurchaseInitialize").GetComponent<PurchaseManager>() == null));
			Assert.Equal("1", SaveDataAccessor<SDPurchase>.Data.restore["stone_10"]);
		}
		finally
		{
			// the store's purchase is this test's alone: the next test's start (another player) has none
			PurchaseManager.FinishPendingTransaction("GPA.1");
		}
	}
}
