/*
 * These tests check services the start adds. The push registration ID is sent with mypage/Init and
 * stored in PlayerPrefs, and a debug build draws one overlay text.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The scene components that the start adds to Install: NoticeManager with the push service, the debug overlay.</summary>
public class StartServicesTests
{
	[Fact]
	public void PushRegistrationIdReachesTheServerWithMypageInit()
	{
		GameRun.Boot("push-registration", dataPath: GameRun.DataOf("push-registration"));
		GameRun.Until("Panel_startbutton_box01");
		Assert.True(GameStart.Tap("Panel_startbutton_box01", "OnClickStart"));
		Assert.True(GameRun.RunUntil(() => GameRun.Body("mypage/Init") != null));
		Assert.Contains("\"deviceToken\":\"" + PushService.RegistrationId + "\"", GameRun.Body("mypage/Init"));
		// The same ID is kept under the key NoticeRegisterId.
		Assert.Equal(PushService.RegistrationId, PlayerPrefs.GetString("NoticeRegisterId"));
	}

	[Fact]
	public void DebugBuildDrawsTheOverlayWithVersionAndUserId()
	{
		// The variable is cleared in the finally block, so later tests boot as a non-debug build.
		Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
		try
		{
			GameRun.Boot();
			Assert.True(GameRun.RunUntil(() => GameObject.Find("Panel_startbutton_box02") != null));
			// Single also asserts that exactly one text was drawn.
			string text = GUI.drawn.Single();
			Assert.StartsWith(":Version=1.11 Rev.0000\nFPS:", text);
			Assert.Contains("PopupCount=0:UserID=" + PainSys.GetUserID() + "\nFrame : ", text);
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
		}
	}
}
