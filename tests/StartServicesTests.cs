using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The scene components that the start adds to Install: the debug overlay of a debug build.</summary>
public class StartServicesTests
{
	[Fact]
	public void DebugBuildDrawsTheOverlayWithVersionAndUserId()
	{
		Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
		try
		{
			GameRun.Boot();
			Assert.True(GameRun.RunUntil(() => GameObject.Find("Panel_startbutton_box02") != null));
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
