/*
 * Shared constants for the SDK: URL path templates filled by string.Format, query key names, event
 * codes, PlayerPrefs keys and the device identifier. Each template carries its own path and "?",
 * so callers prepend only the server URL and append further pairs with "&".
 */
using System;
using UnityEngine;

namespace jp.co.art.sdk
{
	/// <summary>
	/// All members are static readonly, and DEVICE_ID is read from SystemInfo when the class is
	/// first initialized.
	/// </summary>
	public static class UtilConst
	{
		/// <summary>SDKバージョン文字列</summary>
		public static readonly String SDK_VERSION_STRING = "v2.0";
		/// <summary>メジャーバージョン値</summary>
		public static readonly int SDK_VERSION_MAJOR = 1;
		
		/// <summary>マイナーバージョン値</summary>
		public static readonly int SDK_VERSION_MINOR = 0;
		
		/// <summary>アプリ認証NG</summary>
		public static readonly int APPROVE_NG = 0;
		
		/// <summary>ユーザーエージェント</summary>
		public static readonly String SDK_USER_AGENT = "DranelioSDK/Unity/v1.0/HEAD/{0}/{1}/{2}";
		
		// バージョンチェック
		public static readonly String URL_VERSION_CHECK = "/p/apck?_app={0}&_xuid={1}&_xuniq={2}&_v={3}&_checkType={4}";
		
		// インストール
		public static readonly int XEVENT_INSTALL = 0;
		
		// 起動
		public static readonly int XEVENT_START = 1;
		
		// その他
		public static readonly int XEVENT_OTHERS = 2;
		
		// バージョンチェック
		public static readonly int XEVENT_VERSION_CHECK = 3;
		
		// バージョンチェック
		public static readonly int XEVENT_APP_VERSION_CHECK = 4;

		// 自動CV
		public static readonly String WEB_CONVERSION_COMPLETED = "__ART_WEB_CONVERSION_COMPLETED__";
		// 自動CV
		public static readonly String APP_CONVERSION_COMPLETED = "__ART_APP_CONVERSION_COMPLETED__";
		// イベントコンバージョン
		public static readonly String URL_CONVERSION = "/p/cv?" +
				"_app={0}" +
				"&_xuid={1}" +
				"&_xuniq={2}" +
				"&_xevent={3}" +
				"&_sdkver={4}" +
				"&_unity=1";
		
		// 広告コンバージョンURL
		public static readonly String URL_LTV_CONVERSION = "/p/cv?" +
				"_app={0}" +
				"&_xuid={1}" +
				"&_xuniq={2}" +
				"&_sdkver={3}" +
				"&_unity=1";
		
		/// <summary>
		/// Takes the same four values as the LTV template but uses the /p/ls path; LtvConversion
		/// appends _rurl to it.
		/// </summary>
		public static readonly String URL_OPEN_BROWSER="/p/ls?" +
				"_app={0}" +
				"&_xuid={1}" +
				"&_xuniq={2}" +
				"&_sdkver={3}" +
				"&_unity=1";
		
		/// <summary>
		/// Appended as "_sdktest=1" only while TEST is true.
		/// </summary>
		public static readonly String URL_PARAM_TEST_MODE = "_sdktest";
		/// <summary>
		/// ArtLtvManager writes this into the map, and LtvConversion.sendLtvConversion(string)
		/// appends it directly.
		/// </summary>
		public static readonly String URL_PARAM_CV_POINT = "_cvpoint";
		public static readonly String URL_PARAM_BUID = "_buid";
		public static readonly String URL_PARAM_PRICE = "_price";
		public static readonly String URL_PARAM_SKU = "_sku";
		public static readonly String URL_PARAM_OUT = "_out";
		
		/// <summary>
		/// These keys are already fixed in every template, so getParams drops map entries with
		/// these exact, case-sensitive names.
		/// </summary>
		public static readonly String[] SINGLE_KEY_ARRAY =
		{
			"_app",
			"_xuid",
			"_xuniq"
		};

		/// <summary>テストをする場合はtrueしないときはfalse</summary>
		public static readonly bool TEST = false;

		// id
		public static readonly String DEVICE_ID = SystemInfo.deviceUniqueIdentifier;
	}
}
