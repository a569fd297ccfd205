/*
 * This test checks that purchases saved as awaiting their receipt are kept between starts on the
 * same data path.
 */
using System;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void PurchasesAwaitingTheReceiptCheckSurviveARestart()
	{
		string dataPath = TestEnv.NewDataPath();
		SaveDataAccessor<SDPurchase>.Load();
		Assert.Empty(SaveDataAccessor<SDPurchase>.Data.restore);
		SaveDataAccessor<SDPurchase>.Data.restore.Add("stone_10", "1");
		SaveDataAccessor<SDPurchase>.Save();

		// a later start: PlayerPrefs are read again from their file
		TestEnv.NewDataPath();
		SaveDataAccessor<SDPurchase>.Load();
		Assert.Empty(SaveDataAccessor<SDPurchase>.Data.restore);
		// Pointing UNITY_DATA_PATH back at the first path loads the entry that was saved there.
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
		SaveDataAccessor<SDPurchase>.Load();
		Assert.Equal("1", SaveDataAccessor<SDPurchase>.Data.restore["stone_10"]);
	}
}
