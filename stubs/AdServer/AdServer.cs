// Stand-in for the ad-conversion server that the ad SDK (Game/jp.co.art.sdk) talks to (not rebuilt): listens on
// 127.0.0.1, prints each request's path and parameters, and answers /p/cv, /p/ls and /p/apck as
// the SDK's code expects. Usage: dotnet run --project stubs/AdServer [port]   (default 8090)
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace AdServer
{
	public class AdServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string Url;
		/// <summary>Path and query of every request taken, in order.</summary>
		public readonly System.Collections.Concurrent.ConcurrentQueue<string> Requests = new System.Collections.Concurrent.ConcurrentQueue<string>();

		public AdServer(int port)
		{
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch (Exception) { return; }
				var req = ctx.Request;
				Requests.Enqueue(req.Url.PathAndQuery);
				Console.WriteLine(req.HttpMethod + " " + req.Url.AbsolutePath);
				foreach (string key in req.QueryString.AllKeys)
				{
					Console.WriteLine("  " + key + " = " + req.QueryString[key]);
				}
				string body;
				switch (req.Url.AbsolutePath)
				{
					case "/p/cv": body = ""; break;
					// checkType 4 (app version) answers empty: approved; checkType 3 answers 1 (not APPROVE_NG).
					case "/p/apck": body = req.QueryString["_checkType"] == "4" ? "" : "1"; break;
					case "/p/ls": body = "<html><body>" + WebUtility.HtmlEncode(req.QueryString["_rurl"]) + "</body></html>"; break;
					default: ctx.Response.StatusCode = 404; body = "not found"; break;
				}
				byte[] data = Encoding.UTF8.GetBytes(body);
				ctx.Response.ContentLength64 = data.Length;
				ctx.Response.OutputStream.Write(data, 0, data.Length);
				ctx.Response.Close();
			}
		}

		public void Dispose()
		{
			listener.Close();
		}

		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
			using (var server = new AdServer(port))
			{
				Console.WriteLine("Ad server stand-in on " + server.Url + " (Ctrl+C stops it)");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
