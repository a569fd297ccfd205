// The ad SDK's caller's part: the launch conversion, a conversion page, an LTV conversion.
// Usage: dotnet run --project examples/AdExample [server url]   (default http://127.0.0.1:8090)
using jp.co.art.sdk;

class Program
{
	static void Main(string[] args)
	{
		string serverUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:8090";
		var adManager = new ArtAdManager(serverUrl, 36);
		adManager.sendConversion();
		adManager.openConversionPage("http://127.0.0.1/start?page=1&from=example");

		var ltvManager = new ArtLtvManager(adManager);
		ltvManager.setPrice(480);
		ltvManager.setSku("stone_pack_10");
		ltvManager.sendLtvConversion(12);
	}
}
