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

	[Fact]
	public void NewUserGoesFromTheStartMenuToThePrologue()
	{
		Boot(null, 1);
		Assert.True(RunUntil(() => GameObject.Find("Panel_startbutton_box02") != null));
		Assert.Contains("filelist/FilelistAndroid", GameRun.Server.Requests);
		Assert.True(GameStart.Tap("Panel_startbutton_box02", "OnClickStart"));
		Assert.True(RunUntil(() => GameObject.Find("Panel_transfer") != null));
		// no code to carry over: a new user
		Assert.True(GameStart.Tap("Panel_transfer", "OnClickCancel"));
		Assert.True(RunUntil(() => GameObject.Find("ADV") != null));
		Assert.NotNull(GameObject.Find("ADV").GetComponent<ADV>());
		ADVModeSingleton story = GameObject.Find("Singleton").GetComponent<ADVModeSingleton>();
		Assert.Equal("ADV/script_ADV_0_1", story.Filename);
		Assert.Equal(PainSys.SCENE_INPUT_NAME, story.ReturnScene);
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
		// a purchase saved awaiting its receipt, still unconsumed at the store (the run's data)
		GameRun.Boot(null, dataPath: GameRun.DataOf("purchase-restore"));
		// the start's restore sends the receipt to the server, shows the refusal, then stops billing
		Assert.True(RunUntil(() => WindowText() != null));
		Assert.Contains("payment/VerifyReceipt", GameRun.Server.Requests);
		Assert.True(GameStart.Click("Panel_cmn_system/objWindow/Button_type1/objButton"));
		Assert.True(RunUntil(() => GameObject.Find("AndroidPurchaseInitialize").GetComponent<PurchaseManager>() == null));
		Assert.Equal("1", SaveDataAccessor<SDPurchase>.Data.restore["stone_10"]);
	}
}
