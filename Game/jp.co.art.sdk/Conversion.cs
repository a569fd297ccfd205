/*
 * Builds /p/cv conversion URLs from the shared BaseAdManager's identity. The app conversion is
 * sent as an HTTP request, and the web conversion is opened in the device browser. Completion is
 * recorded in BaseAdManager, so each of these fires once per install. Every path first returns
 * silently when the network is unreachable.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace jp.co.art.sdk
{
	public class Conversion
	{
		// BaseAdManagerを設定する
		private BaseAdManager baseAdManager;
		// コンストラクタ
		public Conversion(BaseAdManager baseAdManager) {
			this.baseAdManager = baseAdManager;
		}
		// cv送信
		public void sendConversion() {
			sendConversion(UtilConst.XEVENT_START);
		}
		private void sendConversion(int xevent) {
			// 接続してなければ何もしない
			if(!UtilMisc.isConnected()) {
				return;
			}

			// The flag is persisted, so on later launches the request is skipped entirely.
			if (this.baseAdManager.isAppConversionCompleted()) {
				return;
			}

			String requestUrl = getConversionUrl(xevent);
			// HTTPリクエスト送信
			var ret = UtilMisc.sendHttpRequest(requestUrl);
			// sendHttpRequest reports any failure as "sendError", so any other reply marks
			// completion, and a failed send is tried again on the next call.
			if (!ret.Equals("sendError")) {
				this.baseAdManager.setAppConversionCompleted("sendConversion");
			}
		}
		// cv送信起動したブラウザからサーバへアクセス
		public void sendConversion(String startPageUrl) {
			// 接続してなければ何もしない
			if(!UtilMisc.isConnected()) {
				return;
			}
			if (this.baseAdManager.isWebConversionCompleted()) {
				return;
			}
			
			// 起動ページ無し
			if (string.IsNullOrEmpty(startPageUrl)) {
				// An empty start page still marks the web conversion done, so a later call with a
				// real URL is ignored.
				this.baseAdManager.setWebConversionCompleted("sendConversion");
				return;
			}

			var url = getConversionUrl(UtilConst.XEVENT_START, startPageUrl);

			// ブラウザ起動
			Debug.Log("sendConversion URL. " + url);
			Application.OpenURL(url);

			// Marked done as soon as OpenURL is called, without any reply from the server.
			this.baseAdManager.setWebConversionCompleted("sendConversion");
		}
		// コンバージョンページを開く
		public void openConversionPage(String startPageUrl) {
			// 接続してなければ何もしない
			if(!UtilMisc.isConnected())
			{
				return;
			}
			String url = getConversionUrl(UtilConst.XEVENT_OTHERS, startPageUrl);
			// ブラウザ起動
			Debug.Log("openConversionPage. " + url);
			Application.OpenURL(url);
			// Unlike sendConversion(startPageUrl), this ignores the completed flag but still sets
			// it, which suppresses any later sendConversion(startPageUrl).
			this.baseAdManager.setWebConversionCompleted("sendConversion");
		}
		
		// Cvのリクエストパラメータを
		private String getConversionUrl(int xevent) {
			return getConversionUrl(xevent, null);
		}
		// Cvのリクエストパラメータを
		private String getConversionUrl(int xevent, String redirect) {
			// The order must match the placeholders {0} to {4} in URL_CONVERSION: app id, xuid,
			// xuniq, event, then SDK version.
			object[] paramArray = { this.baseAdManager.getAppId(), this.baseAdManager.getXuid(),
				this.baseAdManager.getXuniq(), xevent, UtilConst.SDK_VERSION_STRING };
			string param = string.Format(UtilConst.URL_CONVERSION, paramArray);
			
			// URLにテストモードが1ならパラメータを付ける

			if (UtilConst.TEST) {
				param = param + "&" + UtilConst.URL_PARAM_TEST_MODE + "=1";
			}

			var urlPath = "default";
			if (!string.IsNullOrEmpty(redirect)) {
				urlPath = redirect;
			}

			// The redirect target is URL-escaped, and with none given the server receives
			// _rurl=default. For example, event 1 gives serverUrl +
			// "/p/cv?_app=36&_xuid=U&_xuniq=D&_xevent=1&_sdkver=v2.0&_unity=1&_rurl=default".
			param = param + "&_rurl=" + WWW.EscapeURL(urlPath);

			// リダイレクト先を入れてリクエストを作成する
			return this.baseAdManager.getSeverUrl() + param;
		}
	}
}
