/*
 * Helpers used across the SDK: string splitting, a reachability check, a blocking HTTP GET, and
 * right-substring extraction. The HTTP helper reports every failure as the string "sendError"
 * instead of throwing. Callers compare replies against that value instead of catching exceptions.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using UnityEngine;

namespace jp.co.art.sdk
{
	public static class UtilMisc
	{
		/// <summary>文字列を区切り文字で分割する</summary>
		/// <param name="text">分解するテキスト</param>
		/// <param name="separator">区切り文字</param>
		/// <returns></returns>
		public static String[] splitter(string text, string separator) {
			return splitter(text, separator, false);
		}
		/// <summary>文字列を分割する。空の場合はisNullableがtrueならNULLを返す</summary>
		/// <param name="text"></param>
		/// <param name="separator"></param>
		/// <param name="isNullable"></param>
		/// <returns></returns>
		public static String[] splitter(string text, string separator, bool isNullable)
		{
			if (string.IsNullOrEmpty(text)) {
				// Null or empty text gives an empty array by default, or null when isNullable is
				// true.
				return !isNullable ? new string[0] : null;
			}
			// Each character of separator is its own delimiter, so splitter("a, b;c", ",;") gives
			// ["a","b","c"] after trimming; adjacent delimiters yield empty entries.
			string[] array = text.Split(separator.ToCharArray());
			for (int i = 0; i < array.Length;i++) {
				array[i]=array[i].Trim();
			}
			return array;
		}
		/// <summary>ネットワークが接続されているか</summary>
		/// <returns></returns>
		public static bool isConnected()
		{
			// Only NotReachable counts as offline; any carrier or local network counts as
			// connected even if the server is down.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				Debug.LogWarning("network connection error");
				return false;
			}
			return true;
		}
		/// <summary>リクエストをする共通関数</summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public static String sendHttpRequest(String url)
		{
			if(!UtilMisc.isConnected())
			{
				return "sendError";
			}
			try {
				var en = Encoding.GetEncoding("utf-8");
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
				req.UserAgent = string.Format(UtilConst.SDK_USER_AGENT, SystemInfo.operatingSystem, SystemInfo.deviceModel, SystemInfo.deviceName);
				// Timeout bounds getting the response (30 s) and ReadWriteTimeout bounds reading
				// the body (35 s); GetResponse blocks the calling thread within these limits.
				req.Timeout = 30000;
				req.ReadWriteTimeout = 35000;
				HttpWebResponse res = (HttpWebResponse)req.GetResponse();
				Stream resStream = res.GetResponseStream();
				StreamReader sr = new StreamReader(resStream, en);
				var result = sr.ReadToEnd();
				sr.Close();
				Debug.Log(result);
				return result;
			} catch (Exception e) {
				Debug.LogWarning("sendHttp error . " + e.Message);
				return "sendError";
			}
		}
		// 右からなんたらを切り出す
		public static string right(string src, int len)
		{
			if (string.IsNullOrEmpty(src))
			{
				return null;
			}
			// Input no longer than len is returned unchanged; for example, right("98765", 3) gives
			// "765", right("42", 3) gives "42", and empty input gives null.
			if (src.Length <= len)
			{
				return src;
			}
			return src.Substring(src.Length - len, len);
		}
	}
}
