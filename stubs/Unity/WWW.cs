// Stand-in for UnityEngine.WWW and Caching (Unity is a host and is not rebuilt). WWW makes a real HTTP request
// through .NET's HttpClient (which honours the standard proxy settings, HTTP_PROXY...) in the background, and
// coroutines poll isDone; it POSTs when there is a body, and a file:// URL reads the file. LoadFromCacheOrDownload
// keeps what it downloaded in Caching's folder (UnityCache under Application.persistentDataPath), by the URL's
// file name and the version; given a crc (not 0), a download whose CRC-32 differs is an error and is not kept.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWW
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data;
		string m_error;
		long received, length;
		AssetBundle bundle;
		Texture2D tex;

		public WWW(string url) : this(url, null, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null, null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, headers, null) { }
		WWW(string url, byte[] postData, Hashtable headers, string cacheFile, uint crc = 0)
		{
			this.url = url;
			Task.Run(() => Fetch(postData, headers, cacheFile, crc));
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		// Null until done, and when all went well; else why it failed (an HTTP status that is not 2xx, for one).
		public string error { get { return done ? m_error : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text
		{
			get { return TextAsset.Decode(bytes); }
		}
		public float progress { get { return done ? 1f : length > 0 ? (float)Interlocked.Read(ref received) / length : 0f; } }

		public Texture2D texture
		{
			get
			{
				if (tex == null && done) { tex = new Texture2D(8, 8); tex.LoadImage(bytes); }
				return tex;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done && m_error == null) bundle = new AssetBundle(data);
				return bundle;
			}
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, null, null, Caching.PathOf(url, version), crc); }

		// CRC-32 (IEEE) of the data, as a download's crc is checked.
		static uint Crc32(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? (c >> 1) ^ 0xEDB88320 : c >> 1;
			}
			return ~c;
		}

		async Task Fetch(byte[] postData, Hashtable headers, string cacheFile, uint crc)
		{
			try
			{
				if (cacheFile != null && File.Exists(cacheFile))
				{
					data = File.ReadAllBytes(cacheFile);
					File.SetLastWriteTimeUtc(cacheFile, DateTime.UtcNow);
				}
				else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) data = File.ReadAllBytes(new Uri(url).LocalPath);
				else
				{
					var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					}
					if (headers != null)
						foreach (DictionaryEntry h in headers)
						{
							string k = h.Key.ToString(), v = h.Value == null ? "" : h.Value.ToString();
							if (!req.Headers.TryAddWithoutValidation(k, v) && req.Content != null) { req.Content.Headers.Remove(k); req.Content.Headers.TryAddWithoutValidation(k, v); }
						}
					using (HttpResponseMessage res = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead))
					{
						length = res.Content.Headers.ContentLength ?? 0;
						var m = new MemoryStream();
						using (Stream s = await res.Content.ReadAsStreamAsync())
						{
							byte[] buf = new byte[65536];
							for (int n; (n = await s.ReadAsync(buf, 0, buf.Length)) > 0; Interlocked.Add(ref received, n)) m.Write(buf, 0, n);
						}
						data = m.ToArray();
						if (!res.IsSuccessStatusCode) m_error = (int)res.StatusCode + " " + (res.ReasonPhrase ?? res.StatusCode.ToString());
						else if (crc != 0 && Crc32(data) != crc) m_error = "CRC Mismatch. Provided " + crc.ToString("x") + ", calculated " + Crc32(data).ToString("x") + " from data. Will not load AssetBundle";
						else if (cacheFile != null) Caching.Store(cacheFile, data);
					}
				}
			}
			catch (Exception e)
			{
				m_error = (e.InnerException ?? e).Message;
			}
			done = true;
		}
	}

	public static class Caching
	{
		static string Dir { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }

		internal static string PathOf(string url, int version)
		{
			int q = url.IndexOf('?');
			string n = q < 0 ? url : url.Substring(0, q);
			return Path.Combine(Dir, n.Substring(n.LastIndexOf('/') + 1) + "." + version);
		}

		// Keeps a download, then drops the least recently used files while the cache is over its size.
		internal static void Store(string file, byte[] data)
		{
			Directory.CreateDirectory(Dir);
			File.WriteAllBytes(file, data);
			while (spaceOccupied > maximumAvailableDiskSpace)
			{
				FileInfo old = null;
				foreach (FileInfo f in new DirectoryInfo(Dir).GetFiles())
					if (f.FullName != Path.GetFullPath(file) && (old == null || f.LastWriteTimeUtc < old.LastWriteTimeUtc)) old = f;
				if (old == null) break;
				old.Delete();
			}
		}

		public static bool ready { get { return true; } }
		public static long maximumAvailableDiskSpace { get; set; } = 4L << 30;
		public static long spaceOccupied
		{
			get
			{
				long n = 0;
				if (Directory.Exists(Dir)) foreach (FileInfo f in new DirectoryInfo(Dir).GetFiles()) n += f.Length;
				return n;
			}
		}
		public static long spaceFree { get { return Math.Max(0L, maximumAvailableDiskSpace - spaceOccupied); } }

		public static bool CleanCache()
		{
			if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
			return true;
		}

		public static bool IsVersionCached(string url, int version) { return File.Exists(PathOf(url, version)); }

		public static bool MarkAsUsed(string url, int version)
		{
			string f = PathOf(url, version);
			if (!File.Exists(f)) return false;
			File.SetLastWriteTimeUtc(f, DateTime.UtcNow);
			return true;
		}
	}
}
