/*
 * Sends LTV conversions through the BaseAdManager borrowed from an existing ArtAdManager. Every
 * setter forwards into one LtvConversion whose parameter map builds up across calls. Sending does
 * not empty the map, so each send carries every pair set so far until clearParam is called.
 */
namespace jp.co.art.sdk
{
	public class ArtLtvManager
	{
		private BaseAdManager baseAdManager;
		private LtvConversion ltvConversion;
		private ArtAdManager adManager;
		public ArtLtvManager(ArtAdManager adManager)
		{
			this.adManager = adManager;
			this.baseAdManager = this.adManager.getBaseAdManager();
			this.ltvConversion = new LtvConversion(this.baseAdManager);
		}
		/// <summary>LTV送信</summary>
		/// <param name="cvPoint">ポイント単位</param>
		public void sendLtvConversion(int cvPoint)
		{
			// cvPoint is written into the shared map and is sent again by later sends unless it is
			// overwritten or cleared. For example, setPrice(100) followed by sendLtvConversion(5)
			// sends both _price=100 and _cvpoint=5.
			ltvConversion.addParam(UtilConst.URL_PARAM_CV_POINT, cvPoint.ToString());
			ltvConversion.sendLtvConversion();
		}
		public void sendLtvConversion(int cvPoint, string buid)
		{
			ltvConversion.addParam(UtilConst.URL_PARAM_CV_POINT, cvPoint.ToString());
			// Only the key is checked when storing, so a null or empty buid is still kept and
			// sent.
			ltvConversion.addParam(UtilConst.URL_PARAM_BUID, buid);
			ltvConversion.sendLtvConversion();
		}
		// OpenURL処理
		public void ltvOpenBrowser(string redirectUrl)
		{
			this.ltvConversion.ltvOpenBrowser(redirectUrl);
		}
		// 発生価格
		public void setPrice(int price)
		{
			this.ltvConversion.addParam(UtilConst.URL_PARAM_PRICE, price);
		}
		
		// アイテム
		public void setSku(string sku)
		{
			this.ltvConversion.addParam(UtilConst.URL_PARAM_SKU, sku);
		}
		// OUTストア
		public void setOut(int o)
		{
			this.ltvConversion.addParam(UtilConst.URL_PARAM_OUT, o);
		}
		// パラメータを追加する
		public void addParam(string col,string val)
		{
			this.ltvConversion.addParam(col, val);
		}
		public void addParam(string col, int val)
		{
			this.ltvConversion.addParam(col, val);
		}
		// パラメータを自動で付与する項目を削除する
		public void clearParam()
		{
			// Replaces the whole map, so price, sku, out, cv point and any custom pairs are all
			// dropped together.
			this.ltvConversion.clearParam();
		}
	}
}
