/*
 * Builds LTV conversion requests on /p/cv and browser-launch URLs on /p/ls from the
 * BaseAdManager's identity, plus extra key/value pairs held in a Hashtable. Callers fill the table
 * with addParam and then send. Sending does not empty the table, so pairs persist until
 * clearParam. Each public action returns early when the network is unreachable. It keeps no
 * completion flag, so every call sends or opens again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;

namespace jp.co.art.sdk
{
	public class LtvConversion
	{
		// パラメータ
		private Hashtable paramMap;
		// 親
		private BaseAdManager baseAdManager;
		public LtvConversion(BaseAdManager baseAdmanager) {
			this.baseAdManager = baseAdmanager;
			this.paramMap = new Hashtable();
		}
		/// <summary>ブラウザを開く</summary>
		/// <param name="redirectUrl"></param>
		public void ltvOpenBrowser(String redirectUrl)
		{
			// 接続してなければ何もしない
			if(!UtilMisc.isConnected())
			{
				return;
			}
			
			String url = getOpenBrowserUrl (redirectUrl);
			// ブラウザ起動
			Debug.Log("ltvOpenBrowser URL. " + url);
			// Pairs in the map are not added to this URL; only identity and _rurl are sent.
			Application.OpenURL(url);
		}
		/// <summary>広告コンバージョンを送信する
		///  </summary>
		/// <param name="cvPoint">ポイント単位</param>
		public void sendLtvConversion(string cvPoint)
		{
			// 接続してなければ何もしない
			if(!UtilMisc.isConnected())
			{
				return;
			}
		
			String requestUrl = this.getLtvConversionUrl();
			// cvPoint is appended as given, without URL escaping, after any map entries.
			requestUrl += "&" + UtilConst.URL_PARAM_CV_POINT + "=" + cvPoint;

			// HTTPリクエスト送信
			UtilMisc.sendHttpRequest(requestUrl);
		}
		public void sendLtvConversion()
		{
			// 接続してなければ何もしない
			if(!UtilMisc.isConnected())
			{
				return;
			}
			
			String requestUrl = getLtvConversionUrl();
			
			// HTTPリクエスト送信
			UtilMisc.sendHttpRequest(requestUrl);
		}
		// LTVコンバージョン用のURLパラメータを作成する
		private String getLtvConversionUrl() {
			// パラメータを作成する
			object[] paramArray = { this.baseAdManager.getAppId(), this.baseAdManager.getXuid(),
				this.baseAdManager.getXuniq(), UtilConst.SDK_VERSION_STRING };
			String param = String.Format(UtilConst.URL_LTV_CONVERSION, paramArray);
		
			// パラメータを作成する
			String addParam = this.getParams();
			// When the map is empty or holds only fixed keys, getParams returns "" and no trailing
			// "&" is added.
			if(!string.IsNullOrEmpty(addParam)) {
				param += "&" + addParam;
			}
			// パラメータを返却する
			return this.baseAdManager.getSeverUrl() + param;
		}
		private String getOpenBrowserUrl(String redirectUrl)
		{
			object[] paramArray = { this.baseAdManager.getAppId(), this.baseAdManager.getXuid(),
				this.baseAdManager.getXuniq(), UtilConst.SDK_VERSION_STRING };
			String param = String.Format(UtilConst.URL_OPEN_BROWSER, paramArray);
			var urlPath = "default";
			if(!string.IsNullOrEmpty(redirectUrl)) {
				urlPath = redirectUrl;
			}
			param += "&_rurl=" + WWW.EscapeURL(urlPath);
			return this.baseAdManager.getSeverUrl() + param;
		}
		/// <summary>送信するkeyvalue追加
		///  </summary>
		/// <param name="key"></param>
		/// <param name="val"></param>
		public void addParam(String key,String val)
		{
			if(!string.IsNullOrEmpty(key))
			{
				// Indexer assignment adds or replaces, so setting the same key twice keeps only
				// the last value; a null or empty key is dropped silently.
				paramMap[key] = val;
			}
		}
		
		/// <summary>送信するkeyvalue追加
		///  </summary>
		/// <param name="key"></param>
		/// <param name="val"></param>
		public void addParam(String key, int val)
		{
			addParam(key, val.ToString());
		}
		// パラメータを作成する
		private String getParams()
		{
			StringBuilder buf = new StringBuilder();
			bool isFirst = false;
			if (this.paramMap.Count != 0)
			{
				// Hashtable enumeration order is unspecified, so the pairs may appear in any order
				// in the query.
				var it1 = this.paramMap.GetEnumerator();
				while (it1.MoveNext())
				{
					DictionaryEntry entry1 = (DictionaryEntry) it1.Current;
					var key = (String) entry1.Key;
					// 固定で送る項目は除く
					if(this.isDuplicateKey(key)) {
						continue;
					}
					var val = (String) entry1.Value;

					// URLエンコードで整形して送る
					String param1 = key + "=" + WWW.EscapeURL(val);

					// 最初のみに_部分を入れる
					if(isFirst)
					{
						buf.Append("&");
					}
					else
					{
						isFirst = true;
					}
					buf.Append(param1);
					// 最初の判断をする
					isFirst = true;
				}
			}
			return buf.ToString();
		}
		// kayが重複しているかを判定する
		private bool isDuplicateKey(String key)
		{
			for (int i = 0; i < UtilConst.SINGLE_KEY_ARRAY.Length; i++) {
				if (key.Equals(UtilConst.SINGLE_KEY_ARRAY[i])) {
					return true;
				}
			}
			return false;
		}
		/// <summary>自動で付与するパラメータを全て削除する</summary>
		public void clearParam()
		{
			// Replaces the table instead of emptying it, which drops every pair.
			this.paramMap = new Hashtable();
		}
	}
}
