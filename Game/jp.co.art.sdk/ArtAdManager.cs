/*
 * Wraps a BaseAdManager and a Conversion that share one state object and exposes their conversion
 * sends. The calls that take a start page run only while the manager's open-browser flag is true.
 * The no-argument send ignores that flag.
 */
namespace jp.co.art.sdk
{
	public class ArtAdManager
	{
		private BaseAdManager baseAdManager;
		private Conversion conversion;
		// コンストラクタ
		public ArtAdManager ()
		{
			// ポストバックURL指定なし
			baseAdManager = new BaseAdManager ("http://203.0.113.10/ad", 36);
			// Conversion keeps this same BaseAdManager, so the completion flags it persists are
			// shared by both objects.
			conversion = new Conversion (this.baseAdManager);
		}
		// コンストラクタ
		public ArtAdManager (string serverUrl, int appId)
		{
			// ポストバックURL指定あり
			baseAdManager = new BaseAdManager(serverUrl, appId);
			conversion = new Conversion (this.baseAdManager);
		}
		// コンストラクタ
		public ArtAdManager (string serverUrl, int appId, string app_ver)
		{
			// ポストバックURL指定あり
			baseAdManager = new BaseAdManager(serverUrl, appId, app_ver);
			conversion = new Conversion (this.baseAdManager);
		}
		// cv送信
		public void sendConversion() {
			this.conversion.sendConversion ();
		}
		
		// cv送信
		public void sendConversion(string startPageUrl) {
			// The flag is false when the version or approval check in the three-argument
			// constructor fails; in that case nothing is sent or opened here.
			if(baseAdManager.isOpenBrowser()) {
				this.conversion.sendConversion(startPageUrl);
			}
		}
		public void openConversionPage(string startPageUrl){
			if(baseAdManager.isOpenBrowser()) {
				this.conversion.openConversionPage(startPageUrl);
			}
		}

		public BaseAdManager getBaseAdManager() {
			return baseAdManager;
		}
	}
}
