using System.Linq;
using jp.co.art.sdk;
using UnityEngine;
using Xunit;

public class AdSdkTests
{
	[Fact]
	public void LaunchConversionIsSentOnceAcrossStarts()
	{
		TestEnv.NewDataPath();
		using (var server = new AdServer.AdServer(TestEnv.FreePort()))
		{
			var ad = new ArtAdManager(server.Url, 36);
			ad.sendConversion();
			// again in the same session: marked done
			ad.sendConversion();
			// a later start reads the flag that the first one saved
			new ArtAdManager(server.Url, 36).sendConversion();
			string[] cv = server.Requests.Where(r => r.StartsWith("/p/cv")).ToArray();
			Assert.Single(cv);
			Assert.Contains("_xevent=1", cv[0]);
			Assert.Contains("_app=36", cv[0]);
		}
	}

	[Fact]
	public void FailedLaunchConversionIsSentNextTime()
	{
		TestEnv.NewDataPath();
		int port = TestEnv.FreePort();
		// nothing listens yet: the send fails and is not marked done
		new ArtAdManager("http://127.0.0.1:" + port, 36).sendConversion();
		Assert.Equal(0, PlayerPrefs.GetInt(UtilConst.APP_CONVERSION_COMPLETED));
		using (var server = new AdServer.AdServer(port))
		{
			new ArtAdManager(server.Url, 36).sendConversion();
			Assert.Single(server.Requests);
			Assert.Equal(1, PlayerPrefs.GetInt(UtilConst.APP_CONVERSION_COMPLETED));
		}
	}

	[Fact]
	public void WebConversionOpensEscapedStartPageOnce()
	{
		TestEnv.NewDataPath();
		Application.openedURLs.Clear();
		var ad = new ArtAdManager("http://127.0.0.1:1", 36);
		ad.sendConversion("http://127.0.0.1/start?a=1&b=2");
		// again in the same session: marked done
		ad.sendConversion("http://127.0.0.1/start");
		Assert.Single(Application.openedURLs);
		Assert.StartsWith("http://127.0.0.1:1/p/cv?_app=36", Application.openedURLs[0]);
		Assert.EndsWith("&_xevent=1&_sdkver=v2.0&_unity=1&_rurl=http%3A%2F%2F127.0.0.1%2Fstart%3Fa%3D1%26b%3D2", Application.openedURLs[0]);
		// marked done: a later start opens nothing more
		new ArtAdManager("http://127.0.0.1:1", 36).sendConversion("http://127.0.0.1/start");
		Assert.Single(Application.openedURLs);
		// a conversion page opens whatever was done before
		ad.openConversionPage(null);
		Assert.Contains("_xevent=2", Application.openedURLs[1]);
		Assert.EndsWith("_rurl=default", Application.openedURLs[1]);
	}

	[Fact]
	public void LtvConversionCarriesPriceSkuAndPoint()
	{
		TestEnv.NewDataPath();
		using (var server = new AdServer.AdServer(TestEnv.FreePort()))
		{
			var ltv = new ArtLtvManager(new ArtAdManager(server.Url, 36));
			ltv.setPrice(480);
			ltv.setSku("stone pack");
			ltv.addParam("_app", "99");
			ltv.sendLtvConversion(12);
			string sent = server.Requests.Single();
			Assert.StartsWith("/p/cv?_app=36&", sent);
			Assert.DoesNotContain("_app=99", sent);
			Assert.Contains("_price=480", sent);
			Assert.Contains("_sku=stone+pack", sent);
			Assert.Contains("_cvpoint=12", sent);
			// after clearParam only the point is sent
			ltv.clearParam();
			ltv.sendLtvConversion(3, "u1");
			sent = server.Requests.Last();
			Assert.DoesNotContain("_price", sent);
			Assert.Contains("_buid=u1", sent);

			Application.openedURLs.Clear();
			ltv.ltvOpenBrowser("http://127.0.0.1/r");
			Assert.StartsWith(server.Url + "/p/ls?_app=36&", Application.openedURLs.Single());
		}
	}
}
