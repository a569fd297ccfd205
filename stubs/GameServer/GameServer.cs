// Stand-in for the game's server (not rebuilt): an HTTP proxy on 127.0.0.1 that forwards nothing and
// answers everything itself. POST .../pain/?controller=<api> gets a MessagePack reply of the class the
// game unpacks for that api (rslt 1, empty arrays/strings, class fields filled, request fields echoed;
// payment/VerifyReceipt always refuses the receipt);
// any other request is answered from the run's input folder or the resource folder, or 404.
// A run's input (--input DIR) answers an api's fields from DIR/<api>.json (e.g. DIR/mypage/Init.json).
// Usage: dotnet run --project stubs/GameServer [port] [--filelist-ver X] [--rslt N] [--res-folder DIR] [--input DIR]   (port 8091)
// The game reaches it with HTTP_PROXY=http://127.0.0.1:8091.
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using MessagePack;
using MsgPack;

namespace GameServer
{
	public class GameServerOptions
	{
		/// <summary>ver of the file list instead of PainSys.PAIN_VER.</summary>
		public string FilelistVer;
		/// <summary>rslt of every reply (default 1).</summary>
		public int Rslt = 1;
		/// <summary>Folder the resource requests are answered from.</summary>
		public string ResFolder;
		/// <summary>The run's input: a folder of <api>.json files whose fields are answered.</summary>
		public string Input;
	}

	public class GameServer : IDisposable
	{
		// Reply class → the apis the game sends and unpacks into it (read off the callers' GetData<T>;
		// the tutorial names are those PainMsgpackSerializer.request substitutes).
		static readonly string[] TableSource = {
			"painMail_GetData presentBox/PresentList presentBox/InfomationList presentBox/MailList presentBox/Receive presentBox/ReceiveAll presentBox/ConfirmMail presentBox/ProtectMail presentBox/DeleteMail",
			"painGetCoreData automaton/Favorite item/RecoverBP automaton/MainSelect automaton/ResetFormation automaton/SetVisualParts message/Apply friend/AssentFriendRequest debug/AddItem",
			"PainFriendApplication_GetData friend/SendFriendRequest tutorial/FriendSendRequest",
			"PainFriendSearch_GetData friend/Search",
			"PainFriendData friend/FriendInit",
			"painBattleContinue_GetData battle/Continue",
			"shopBuyStoneResponse payment/VerifyReceipt",
			"painItemList_GetData item/ItemList",
			"painMyPage_GetData mypage/Init tutorial/MypageInit",
			"painTransferPublish_GetData login/TransferCode",
			"painTransfer_GetData login/Transfer",
			"painUnit_GetData tutorial/Forward automaton/SetItem automaton/RemoveItem",
			"painSerial_GetData serialCode/Input",
			"painFrined_GetData friend/RefuseFriendRequest friend/DeleteFriend friend/CancelFriendRequest",
			"painRecvPictureBook automaton/PictureBook",
			"testInitData debug/HttpTestInit",
			"testClickReceiveData debug/HttpTestClick",
			"PainHistoryData history/ADVHistory",
			"painFormation_GetData automaton/Init tutorial/AutomatonInit",
			"painUnitList_GetData automaton/UnitList tutorial/AutomatonUnitList automaton/VisualPartsList automaton/Sell",
			"painSetFormation_GetData automaton/SetFormation automaton/RemoveFormation tutorial/AutomatonSetFormation",
			"painMix_GetData automaton/Mix",
			"shopExtendLockerNumResponse shop/ExtendLockerNum",
			"PainBattlePrepareData stageSelect/GetStageList tutorial/StageSelectGetStageList",
			"painBattleResult_GetData battle/Result tutorial/BattleResult",
			"PainRecvDataForBattle battle/Start tutorial/BattleStart",
			"PainUserDataAfterBattle friend/GetUserData tutorial/BattleGetCompanion",
			"shopInitData shop/Init",
			"manastoneDetailData shop/ManastoneDetail",
			"shopStoneProductList shop/StoneList",
			"shopItemProductList shop/ShopList",
			"shopBuyItemResponse shop/BuyItem",
			"painFileList_GetData filelist/FilelistAndroid filelist/FilelistiPhone",
			"painEvent_GetData event/Top",
			"painCurriculum_GetData task/Init task/ReceiveReward",
			"painGacha_GetData gacha/Init",
			"painGachaResult_GetData gacha/Lot",
			"painNewUserEntry_GetData login/Entry",
		};
		public static readonly Dictionary<string, string> Table = new Dictionary<string, string>();
		static readonly Assembly Game = typeof(PainSys).Assembly;
		static readonly MethodInfo UnpackMethod = typeof(ObjectPacker).GetMethod("Unpack");

		static GameServer()
		{
			foreach (string line in TableSource)
			{
				string[] words = line.Split(' ');
				for (int i = 1; i < words.Length; i++) Table[words[i]] = words[0];
			}
		}

		readonly TcpListener listener;
		readonly GameServerOptions opt;
		readonly ObjectPacker packer = new ObjectPacker();
		readonly object printLock = new object();
		public readonly int Port;
		public readonly string Url;
		public readonly string ResFolder;
		/// <summary>The api of every pain/ request taken, in order.</summary>
		public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
		/// <summary>The body of the last request of each api, as JSON.</summary>
		public readonly ConcurrentDictionary<string, string> LastBody = new ConcurrentDictionary<string, string>();
		/// <summary>The User-Id header of the last request of each api.</summary>
		public readonly ConcurrentDictionary<string, string> LastUserId = new ConcurrentDictionary<string, string>();

		public GameServer(int port = 8091, GameServerOptions options = null)
		{
			opt = options ?? new GameServerOptions();
			ResFolder = Path.GetFullPath(opt.ResFolder ?? FindUp("Game/Resources/Server"));
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Url = "http://127.0.0.1:" + Port + "/";
			new Thread(Accept) { IsBackground = true }.Start();
		}

		static string FindUp(string rel)
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					if (Directory.Exists(Path.Combine(d.FullName, rel))) return Path.Combine(d.FullName, rel);
				}
			}
			return rel;
		}

		void Accept()
		{
			while (true)
			{
				TcpClient c;
				try { c = listener.AcceptTcpClient(); } catch (Exception) { return; }
				new Thread(() => Serve(c)) { IsBackground = true }.Start();
			}
		}

		static string ReadLine(Stream s)
		{
			var b = new List<byte>();
			int ch;
			while ((ch = s.ReadByte()) != '\n')
			{
				if (ch < 0) return b.Count == 0 ? null : Encoding.Latin1.GetString(b.ToArray());
				b.Add((byte)ch);
			}
			return Encoding.Latin1.GetString(b.ToArray()).TrimEnd('\r');
		}

		void Serve(TcpClient c)
		{
			using (c)
			{
				try
				{
					NetworkStream ns = c.GetStream();
					var s = new BufferedStream(ns);
					string line;
					while (!string.IsNullOrEmpty(line = ReadLine(s)))
					{
						string[] rl = line.Split(' ');
						var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						for (string h; !string.IsNullOrEmpty(h = ReadLine(s));)
						{
							int i = h.IndexOf(':');
							if (i > 0) headers[h.Substring(0, i).Trim()] = h.Substring(i + 1).Trim();
						}
						bool keep = rl.Length == 3 && rl[2] == "HTTP/1.1" && H(headers, "Connection").ToLowerInvariant() != "close" && !headers.ContainsKey("Transfer-Encoding");
						if (H(headers, "Expect").ToLowerInvariant() == "100-continue")
						{
							byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
							ns.Write(cont, 0, cont.Length);
						}
						int.TryParse(H(headers, "Content-Length"), out int len);
						byte[] body = new byte[len];
						s.ReadExactly(body, 0, len);
						int code = 200;
						string type = "application/octet-stream";
						byte[] answer;
						Uri u = null;
						if (rl.Length == 3 && !Uri.TryCreate(rl[1].StartsWith("/") ? "http://" + H(headers, "Host") + rl[1] : rl[1], UriKind.Absolute, out u)) u = null;
						string api = u == null ? null : Query(u.Query, "controller");
						if (u == null || headers.ContainsKey("Transfer-Encoding"))
						{
							code = 400;
							answer = Encoding.ASCII.GetBytes("bad request");
						}
						else if (rl[0] == "POST" && api != null && u.AbsolutePath.TrimEnd('/') == "/pain")
						{
							type = "application/x-msgpack";
							answer = Api(api, headers, body);
						}
						else
						{
							answer = ReadResource(Uri.UnescapeDataString(u.AbsolutePath));
							lock (printLock) Console.WriteLine(rl[0] + " " + u + (answer == null ? "  -> 404" : "  -> " + answer.Length + " bytes"));
							if (answer == null)
							{
								code = 404;
								answer = Encoding.ASCII.GetBytes("not found");
							}
						}
						byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + code + (code == 200 ? " OK" : code == 404 ? " Not Found" : " Bad Request")
							+ "\r\nContent-Type: " + type + "\r\nContent-Length: " + answer.Length + "\r\nConnection: " + (keep ? "keep-alive" : "close") + "\r\n\r\n");
						ns.Write(head, 0, head.Length);
						ns.Write(answer, 0, answer.Length);
						if (!keep) return;
					}
				}
				catch (Exception e)
				{
					if (!(e is IOException)) lock (printLock) Console.WriteLine("error: " + e);
				}
			}
		}

		static string H(Dictionary<string, string> headers, string name)
		{
			return headers.TryGetValue(name, out string v) ? v : "";
		}

		static string Query(string query, string key)
		{
			foreach (string part in query.TrimStart('?').Split('&'))
			{
				int i = part.IndexOf('=');
				if (i > 0 && part.Substring(0, i) == key) return Uri.UnescapeDataString(part.Substring(i + 1));
			}
			return null;
		}

		// A file of the run's input folder at that path, else of the resource folder.
		byte[] ReadResource(string path)
		{
			foreach (string dir in new[] { opt.Input, ResFolder })
			{
				if (dir == null) continue;
				string top = Path.GetFullPath(dir), file = Path.GetFullPath(Path.Combine(top, path.TrimStart('/')));
				if (file.StartsWith(top + Path.DirectorySeparatorChar) && File.Exists(file)) return File.ReadAllBytes(file);
			}
			return null;
		}

		byte[] Api(string api, Dictionary<string, string> headers, byte[] body)
		{
			var log = new StringBuilder("POST " + api + "  User-Id=" + (LastUserId[api] = H(headers, "User-Id")) + " platform=" + H(headers, "platform") + " verFolder=" + H(headers, "verFolder") + "\n  body: ");
			try { log.Append(LastBody[api] = MessagePackSerializer.ConvertToJson(body)); }
			catch (Exception) { log.Append("(not MessagePack) " + Convert.ToHexString(body)); }
			Requests.Enqueue(api);
			Table.TryGetValue(api, out string name);
			Type t = name == null ? null : Game.GetType(name);
			byte[] packed;
			if (t == null)
			{
				log.Append("\n  warning: " + "no reply class known for this api" + "; answering a map with rslt only");
				packed = WithRslt(new byte[] { 0x80 }, opt.Rslt);
			}
			else
			{
				object reply = Activator.CreateInstance(t, true);
				Echo(reply, body);
				if (name == "painFileList_GetData") FileList(reply, api, log);
				FieldInfo rslt = t.GetField("rslt");
				if (rslt != null) rslt.SetValue(reply, Convert.ChangeType(opt.Rslt, rslt.FieldType));
				Input(reply, api, log);
				Fill(reply, new HashSet<Type>());
				// No store signs a receipt here: the receipt check always refuses, so nothing bought is credited.
				if (api == "payment/VerifyReceipt") rslt.SetValue(reply, Convert.ChangeType(PAIN_ERR.RESULT.ERRCODE_PAYMENT_ANDROID_SIGNATURE_CHECK_ERROR, rslt.FieldType));
				packed = packer.Pack(reply);
				if (rslt == null) packed = WithRslt(packed, opt.Rslt);
				log.Append("\n  -> " + name);
			}
			lock (printLock) Console.WriteLine(log);
			return packed;
		}

		// A new instance whose null fields are filled (see the other Fill).
		static object Fill(Type t, HashSet<Type> open)
		{
			return Fill(Activator.CreateInstance(t, true), open);
		}

		// The null fields of o filled: strings "", arrays empty, the game's classes filled the same way (a class
		// already being filled further up stays null), generic collections empty. What a field already holds (the
		// request's echo, a run's input) is left as given: a field that the input leaves out of an object it gives
		// stays out (null), as the server leaves it out.
		static object Fill(object o, HashSet<Type> open)
		{
			Type t = o.GetType();
			open.Add(t);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type ft = f.FieldType;
				if (f.IsInitOnly || ft.IsValueType || f.GetValue(o) != null) continue;
				if (ft == typeof(string)) f.SetValue(o, "");
				else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), new int[ft.GetArrayRank()]));
				else if (ft.IsAbstract || ft.IsInterface || ft.ContainsGenericParameters) continue;
				else if (ft.Assembly == Game && !open.Contains(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(o, Fill(ft, open));
				else if (ft.IsGenericType && ft.Namespace == "System.Collections.Generic") f.SetValue(o, Activator.CreateInstance(ft));
			}
			open.Remove(t);
			return o;
		}

		// The run's input for an api (<input folder>/<api>.json, e.g. mypage/Init.json): its fields answered.
		void Input(object reply, string api, StringBuilder log)
		{
			string file = opt.Input == null ? null : Path.Combine(opt.Input, api + ".json");
			if (file == null || !File.Exists(file)) return;
			foreach (string bad in Echo(reply, MessagePackSerializer.ConvertFromJson(File.ReadAllText(file))))
				log.Append("\n  warning: " + file + ": field " + bad + " does not fit the reply");
			log.Append("\n  input: " + file);
		}

		// Each top-level field of the map (the request, or a run's input) that the reply has, of a type it unpacks as, is
		// copied over; the keys that the reply has but could not take are returned.
		List<string> Echo(object reply, byte[] body)
		{
			var bad = new List<string>();
			try
			{
				var r = new MessagePackReader(body);
				if (r.NextMessagePackType != MessagePackType.Map) return bad;
				int n = r.ReadMapHeader();
				for (int i = 0; i < n; i++)
				{
					string key = null;
					if (r.NextMessagePackType == MessagePackType.String) key = r.ReadString();
					else r.Skip();
					byte[] raw = r.ReadRaw().ToArray();
					FieldInfo f = key == null || raw[0] == MessagePackCode.Nil ? null : reply.GetType().GetField(key, BindingFlags.Public | BindingFlags.Instance);
					if (f == null || f.IsInitOnly) continue;
					try { f.SetValue(reply, UnpackMethod.MakeGenericMethod(f.FieldType).Invoke(packer, new object[] { raw })); }
					catch (Exception) { bad.Add(key); }
				}
			}
			catch (Exception) { }
			return bad;
		}

		// fileList: the FILE_LIST_DATA JSON that PainMainInstall reads, with no files.
		void FileList(object reply, string api, StringBuilder log)
		{
			var list = (FILE_LIST_DATA)Fill(typeof(FILE_LIST_DATA), new HashSet<Type>());
			list.ver = opt.FilelistVer ?? PainSys.PAIN_VER;
			list.type = api.EndsWith("iPhone") ? "iPhone" : "Android";
			list.folder = "1";
			list.diskSize = "0";
			reply.GetType().GetField("fileList").SetValue(reply, LitJson.JsonMapper.ToJson(list));
			reply.GetType().GetField("foxEnable").SetValue(reply, 0);
		}

		// The packed map with "rslt" added in front.
		static byte[] WithRslt(byte[] map, int rslt)
		{
			var r = new MessagePackReader(map);
			int n = r.ReadMapHeader();
			var buf = new ArrayBufferWriter<byte>();
			var w = new MessagePackWriter(buf);
			w.WriteMapHeader(n + 1);
			w.Write("rslt");
			w.Write(rslt);
			w.WriteRaw(map.AsSpan((int)r.Consumed));
			w.Flush();
			return buf.WrittenSpan.ToArray();
		}

		public void Dispose()
		{
			listener.Stop();
		}

		static void Main(string[] args)
		{
			int port = 8091;
			var options = new GameServerOptions();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--filelist-ver": options.FilelistVer = args[++i]; break;
					case "--rslt": options.Rslt = int.Parse(args[++i]); break;
					case "--res-folder": options.ResFolder = args[++i]; break;
					case "--input": options.Input = args[++i]; break;
					default: port = int.Parse(args[i]); break;
				}
			}
			using (var server = new GameServer(port, options))
			{
				Console.WriteLine("Game server stand-in (HTTP proxy) on " + server.Url + ", resources from " + server.ResFolder + " (Ctrl+C stops it)");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
