/*
 * Holds the per-install identity and state used by the ad SDK: the app id as text, a device
 * identifier persisted in PlayerPrefs, a user agent, and two completion flags loaded from
 * PlayerPrefs so each conversion type is recorded once per install. Both constructors read storage
 * before anything else. The three-argument constructor then, on iOS only, makes blocking HTTP
 * calls to the version-check endpoint, which can clear the open-browser flag that the wrapper
 * classes consult. Other classes read this state through the getters and mark completions through
 * the two setters, which write through to PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Text;

namespace jp.co.art.sdk {
	public class BaseAdManager {
		// Unityのアプリケーション番号
		private string xuniq = string.Empty;
		// ユーザーエージェント
		private string userAgent;
		// アプリケーションのID
		private string appId = string.Empty;
		// ユーザーID
		private string xuid = string.Empty;
		// APPID_OPT
		private string appOptions = string.Empty;
		// serverURL
		private string serverUrl = string.Empty;
		// インストール
		private bool installCv;
		// 自動WEB誘導
		private bool webConversionCompleted;
		// 自動App誘導
		private bool appConversionCompleted;
		// OpenBrowserフラグ
		private bool openBrowserFlg = true;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="serverUrl">サーバURL</param>
		/// <param name="appId">アプリID</param>
		public BaseAdManager(String serverUrl, int appId)
		{
			this.serverUrl = serverUrl;
			// Kept as decimal text because it is only used in URL formatting; for example, 36
			// becomes "36".
			this.appId = appId+"";

			// XUNIQ処理
			setXuniq();
			// 初回起動かの判定をロードする
			loadConversion();
			this.userAgent = string.Format(UtilConst.SDK_USER_AGENT, SystemInfo.operatingSystem, SystemInfo.deviceModel, SystemInfo.deviceName);
		}

		public BaseAdManager(String serverUrl, int appId, String app_ver)
		{
			this.serverUrl = serverUrl;
			this.appId = appId+"";

			// XUNIQ処理
			setXuniq();
			// 初回起動かの判定をロードする
			loadConversion();
			// Runs after setXuniq, so the check request already carries the stored xuniq.
			openBrowseCheck (app_ver);
			this.userAgent = string.Format(UtilConst.SDK_USER_AGENT, SystemInfo.operatingSystem, SystemInfo.deviceModel, SystemInfo.deviceName);
		}
		private void openBrowseCheck (string app_ver) {
			// Detection relies on the OS string Unity reports; on other platforms no request is
			// made and the flag stays true.
			if (SystemInfo.operatingSystem.Contains("iPhone") || SystemInfo.operatingSystem.Contains("iPad")) {
				object[] paramArray = { appId, xuid, xuniq, "1", UtilConst.XEVENT_APP_VERSION_CHECK };
				
				// 問い合わせURLの生成
				string requestUrl = this.serverUrl + string.Format(UtilConst.URL_VERSION_CHECK, paramArray);
				
				// HTTPリクエスト送信
				string msg = UtilMisc.sendHttpRequest (requestUrl);
				// There are four outcomes. A reply of "sendError" disables the browser. An empty
				// reply goes to approveCheck. A reply equal to the trimmed app_ver also goes to
				// approveCheck. Any other version leaves the flag true and makes no further
				// request.
				if(!string.IsNullOrEmpty(msg)) {
					if(msg.Equals("sendError")) {
						this.openBrowserFlg = false;
					} else {
						// 前後の空白文字列を除外する
						msg = msg.Trim ();
						if(!string.IsNullOrEmpty(app_ver)) {
							app_ver = app_ver.Trim ();
						}
						
						// For example, a reply of " 1.2.0\n" and an app_ver of "1.2.0" match after
						// trimming, so approveCheck runs.
						if(!string.IsNullOrEmpty(app_ver) && msg.Equals (app_ver)) {
							approveCheck ();
						}
					}
				} else {
					approveCheck ();
				}
			}
		}

		private void approveCheck () {
			object[] paramArray = { appId, xuid, xuniq, "1", UtilConst.XEVENT_VERSION_CHECK };
			
			// 問い合わせURLの生成
			string requestUrl = this.serverUrl + string.Format (UtilConst.URL_VERSION_CHECK, paramArray);
			
			// HTTPリクエスト送信
			string strResult = UtilMisc.sendHttpRequest(requestUrl);

			// This defaults to APPROVE_NG (0), so an empty reply, or one that cannot be parsed as
			// a short such as "ok" or "70000", ends with the browser disabled.
			int result = 0;
			try {
				if (!string.IsNullOrEmpty (strResult)) {
					if(strResult.Equals("sendError")) {
						this.openBrowserFlg = false;
						return;
					}
					
					// The default integer style allows surrounding whitespace, so a reply of "1\n"
					// parses to 1 and the flag stays true.
					result = short.Parse(strResult);
				}
			}
			catch (Exception e) {
				Debug.Log(e.Message);
			}

			//結果が0の場合はアプリ認証NG
			if(result == UtilConst.APPROVE_NG) {
				this.openBrowserFlg = false;
			}
		}
		/// <summary>
		/// 初回起動の判定
		/// </summary>
		private void loadConversion()
		{
			try
			{
				// GetInt returns 0 for a missing key, so a fresh install reads both flags as
				// false; only a stored 1 counts as completed.
				this.webConversionCompleted = PlayerPrefs.GetInt(UtilConst.WEB_CONVERSION_COMPLETED) == 1;
				this.appConversionCompleted = PlayerPrefs.GetInt(UtilConst.APP_CONVERSION_COMPLETED) == 1;
			} 
			catch (PlayerPrefsException ppe)
			{
				UnityEngine.Debug.LogWarning("loadConversion failed PlayerPrefs. " + ppe.Message);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("loadConversion failed. " + e.Message);
			}
		}
		/// <summary>
		/// xuniqの処理
		/// </summary>
		private void setXuniq()
		{
			try
			{
				this.xuniq = PlayerPrefs.GetString("xuniq");
				// The device identifier is copied in and saved only when nothing is stored, so
				// later launches reuse the stored value.
				if(string.IsNullOrEmpty(this.xuniq))
				{
					this.xuniq = UtilConst.DEVICE_ID;
					PlayerPrefs.SetString("xuniq", this.xuniq);
					PlayerPrefs.Save();
				}
			}
			catch (PlayerPrefsException ppe)
			{
				UnityEngine.Debug.LogWarning("xuniq failed PlayerPrefs. " + ppe.Message);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("xuniq failed." + e.Message);
			}
		}
		/// <summary>UID生成</summary>
		/// <returns></returns>
		private string makeUid()
		{
			System.Random rand1;
			DateTime dt = DateTime.Now;
			rand1 = new System.Random(dt.Millisecond);
			// Seeded only by the app id, so rand2's first value is the same on every call for a
			// given app.
			System.Random rand2 = new System.Random(Int32.Parse(this.appId));
			int int1 = rand1.Next();
			int int2 = rand2.Next();
			StringBuilder buid = new StringBuilder("unity");
			// The result is "unity", "x", the last 10 digits of int1, "x", then the last 3 digits
			// of int2; for example, int1=1234567890 and int2=98765 give "unityx1234567890x765".
			buid.Append("x").Append(UtilMisc.right(int1.ToString(), 10)).Append("x").Append(UtilMisc.right(int2.ToString(), 3));
			return buid.ToString();
		}

		/// <summary>UserAgentを返却</summary>
		/// <returns></returns>
		public string getUserAgent()
		{
			return this.userAgent;
		}
		/// <summary>XUEIDを返却</summary>
		/// <returns></returns>
		public string getXuid()
		{
			return this.xuid;
		}
		/// <summary>XUNIQを返却</summary>
		/// <returns></returns>
		public string getXuniq()
		{
			return this.xuniq;
		}
		/// <summary>APPIDを返却</summary>
		/// <returns></returns>
		public string getAppId()
		{
			return this.appId;
		}
		/// <summary>APPIDOPTを返却</summary>
		/// <returns></returns>
		public string getAppOptions()
		{
			return this.appOptions;
		}
		/// <summary>サーバURLを返却</summary>
		/// <returns></returns>
		public string getSeverUrl()
		{
			return this.serverUrl;
		}
		/// <summary>初回起動かの判定呼び出し</summary>
		/// <returns></returns>
		public bool isInstallCv()
		{
			return installCv;
		}
		/// <summary>自動cv済み保存</summary>
		/// <param name="msg"></param>
		public void setWebConversionCompleted(String msg) {
			// The in-memory flag is set before the write, so even if saving fails this session
			// treats the web conversion as done; msg only labels the log line.
			this.webConversionCompleted = true;
			try
			{
				PlayerPrefs.SetInt(UtilConst.WEB_CONVERSION_COMPLETED, 1);
				PlayerPrefs.Save();
			}
			catch (PlayerPrefsException ppe)
			{
				UnityEngine.Debug.LogWarning(msg + 
				                             " WebConversionCompleted PlayerPrefs failed. \n" + ppe.Message);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning(msg + " WebConversionCompleted failed. \n" + e.Message);
			}
		}

		/// <summary>初回起動かを返却</summary>
		public bool isWebConversionCompleted() {
			return webConversionCompleted;
		}

		/// <summary>initライト済み保存</summary>
		/// <param name="msg"></param>
		public void setAppConversionCompleted(String msg) {
			// Same pattern as the web flag: memory is updated first, and a failed save only logs a
			// warning.
			this.appConversionCompleted = true;
			try
			{
				PlayerPrefs.SetInt(UtilConst.APP_CONVERSION_COMPLETED, 1);
				PlayerPrefs.Save();
			}
			catch (PlayerPrefsException ppe)
			{
				UnityEngine.Debug.LogWarning(msg + 
				                             " AppConversionCompleted PlayerPrefs failed. \n" + ppe.Message);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning(msg + " AppConversionCompleted failed. \n" + e.Message);
			}
		}

		///  <summary>initライトを返却</summary>
		public bool isAppConversionCompleted() {
			return appConversionCompleted;
		}
		///  <summary>OpenBrowserフラグを返却</summary>
		public bool isOpenBrowser() {
			return this.openBrowserFlg;
		}
	}
}
