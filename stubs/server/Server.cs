// Stand-in for the game server: pre_reg, single_cmd and social over HTTP on 127.0.0.1, players kept by externId.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public class Player
	{
		public byte[] Blob { get; set; } = new byte[0];
		public Dictionary<string, byte[]> Saves { get; set; } = new Dictionary<string, byte[]>();
		public Dictionary<string, uint> Grind { get; set; } = new Dictionary<string, uint>();
		public Dictionary<string, uint> Boxes { get; set; } = new Dictionary<string, uint>();
		public List<string> Transactions { get; set; } = new List<string>();
		public string Social { get; set; } = "";
		public string Token { get; set; } = "";
	}

	public class Server
	{
		// Command codes, as RemoteBackend.Cline.CCODE.
		const uint SYNC_TIME = 1, LOCATIONINFO = 2, GRIND_ITEM = 3, LILOBUS_BOX = 4, BUY = 5, DEVICE_TOKEN = 6,
			GET_SAVE_LIST = 7, GET_SAVE_LIST_ALL = 8, DEBUG_SAVE = 9, DEBUG_LOAD = 10,
			SOCIAL_EMPTY = 20, SOCIAL_BIND = 21, SOCIAL_INFO_RATE = 22, INVITE_LIST = 23, REQUEST_ACCEPT = 24,
			LOAD_STATE = 100, SAVE_STATE = 101, NEW_GAME = 102;

		public int Port;
		HttpListener http = new HttpListener();
		GameModel model;
		string dataDir, playersDir, abTestsFile, settingsFile;
		Dictionary<string, Player> players = new Dictionary<string, Player>();

		public static void Main(string[] args)
		{
			string data = args.Length > 1 ? args[1] : "data";
			int port = args.Length > 0 ? int.Parse(args[0])
				: new Uri(JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "Resources", "config.json"))).RootElement.GetProperty("server_ip").GetString()).Port;
			Start(port, data, args.Length > 2 ? args[2] : Directory.GetCurrentDirectory());
			Thread.Sleep(Timeout.Infinite);
		}

		/// Starts listening on 127.0.0.1:port; players are kept in stateDir/players, A/B tests read from stateDir/abtests.json,
		/// the settings text sent to the connection test from stateDir/settings.json.
		public static Server Start(int port, string dataDir, string stateDir)
		{
			var s = new Server { Port = port, dataDir = dataDir, model = new GameModel(dataDir),
				playersDir = Path.Combine(stateDir, "players"), abTestsFile = Path.Combine(stateDir, "abtests.json"),
				settingsFile = Path.Combine(stateDir, "settings.json") };
			Directory.CreateDirectory(s.playersDir);
			foreach (var f in Directory.GetFiles(s.playersDir, "*.json"))
				s.players[Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(f))] = JsonSerializer.Deserialize<Player>(File.ReadAllText(f));
			s.http.Prefixes.Add("http://127.0.0.1:" + port + "/");
			s.http.Start();
			new Thread(s.Loop) { IsBackground = true }.Start();
			Console.WriteLine("server: listening on 127.0.0.1:" + port + ", version " + s.Const("CLIENT_APP_VERSION"));
			return s;
		}

		public void Stop() { http.Close(); }

		void Loop()
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = http.GetContext(); } catch (Exception) { return; }
				try { Answer(c); } catch (Exception e) { Console.WriteLine("server: answer lost: " + e.Message); }
			}
		}

		void Answer(HttpListenerContext c)
		{
			var body = new MemoryStream();
			c.Request.InputStream.CopyTo(body);
			string path = c.Request.Url.AbsolutePath.Trim('/'), name = path.Substring(path.LastIndexOf('/') + 1);
			byte[] answer;
			lock (players)
			{
				if (name == "pre_reg" || name == "single_cmd" || name == "social") answer = Command(name, body.ToArray());
				else answer = StaticFile(path);
			}
			c.Response.StatusCode = answer == null ? 404 : 200;
			if (answer == null) { Console.WriteLine("server: " + c.Request.HttpMethod + " /" + path); answer = new byte[0]; }
			c.Response.ContentType = "application/octet-stream";
			c.Response.OutputStream.Write(answer, 0, answer.Length);
			c.Response.Close();
		}

		/// The CDN path: the longest tail of the path that names a file under StreamingAssets.
		byte[] StaticFile(string path)
		{
			var parts = path.Split('/');
			if (parts.Contains("..")) return null;
			for (int k = 0; k < parts.Length; k++)
			{
				var f = Path.Combine(dataDir, "StreamingAssets", string.Join("/", parts.Skip(k)));
				if (File.Exists(f)) return File.ReadAllBytes(f);
			}
			return null;
		}

		string Const(string name) { string v; return model.consts.TryGetValue(name, out v) ? v : ""; }
		static uint Now() { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		void Save(string id) { File.WriteAllText(Path.Combine(playersDir, Uri.EscapeDataString(id) + ".json"), JsonSerializer.Serialize(players[id])); }

		byte[] Command(string name, byte[] body)
		{
			try
			{
				var r = new Wire(body);
				var w = new Wire().W("ok");
				if (name == "pre_reg")
				{
					string ext = r.S();
					bool isNew = !players.ContainsKey(ext);
					if (isNew) { players[ext] = new Player(); Save(ext); }
					w.W(Const("CLIENT_APP_VERSION"));
					WriteABTests(w, ext);
					return w.W8(isNew ? 1 : 0).Bytes();
				}
				uint code = r.U32();
				string id = r.S();
				Player p;
				if (!players.TryGetValue(id, out p)) throw new Exception("unknown player");
				Run(code, id, p, r, w);
				Save(id);
				return w.Bytes();
			}
			catch (Exception e)
			{
				Console.WriteLine("server: " + name + " refused: " + e.Message);
				return new Wire().W("refused: " + e.Message).Bytes();
			}
		}

		void Run(uint code, string id, Player p, Wire r, Wire w)
		{
			uint now = Now();
			Dictionary<string, int> items; List<uint[]> boxes;
			var reward = new Reward();
			switch (code)
			{
				case SYNC_TIME: w.W(now).W8(0).W(Const("CLIENT_APP_VERSION")).W(File.Exists(settingsFile) ? File.ReadAllText(settingsFile) : ""); break;
				case LOAD_STATE: w.W((uint)p.Blob.Length).W(p.Blob); break;
				case SAVE_STATE: { int len = (int)r.U32(); p.Blob = r.d.Skip(r.i).Take(len).ToArray(); break; }
				case NEW_GAME: p.Blob = new byte[0]; p.Grind.Clear(); p.Boxes.Clear(); break;
				case DEVICE_TOKEN: p.Token = r.S(); break;
				case LOCATIONINFO:
				{
					// The location's variables: the player stands at its start scene.
					var loc = model.Get("loc", r.U32());
					if (loc == null) throw new Exception("unknown location");
					var vars = new Wire().W16(0).W16(0).W16(0).W16(1).W("CURRENT_SCENE_UID").W(GameModel.Str(loc.Value, "startSceneUID")).Bytes();
					w.W16(0).W((uint)vars.Length).W(vars);
					break;
				}
				case GRIND_ITEM:
				{
					uint g = r.U32(); uint next;
					var info = model.Get("gmt", g);
					if (info == null) throw new Exception("unknown grind item");
					if (p.Grind.TryGetValue("" + g, out next) && next > now) throw new Exception("grind item not ready");
					p.Grind["" + g] = next = now + (uint)GameModel.Int(info.Value, "collect_time");
					model.Roll((uint)GameModel.Int(info.Value, "bonus_artikul_id"), Level(p), reward);
					w.W(next); reward.Write(w);
					break;
				}
				case LILOBUS_BOX:
				{
					uint b = r.U32(); uint next;
					ReadBlob(p.Blob, out items, out boxes);
					var box = boxes.FirstOrDefault(x => x[0] == b);
					var decor = box == null ? null : model.Get("dcr", box[1]);
					if (decor == null) throw new Exception("no decor in box");
					// The client moves the box's time on before it asks, so the time of the last collection is kept here.
					if (p.Boxes.TryGetValue("" + b, out next) && next > now) throw new Exception("box not ready");
					model.Roll((uint)GameModel.Int(decor.Value, "bonus_artikul_id"), Level(p), reward);
					w.W(p.Boxes["" + b] = now + (uint)GameModel.Int(decor.Value, "collect_time")); reward.Write(w);
					break;
				}
				case BUY:
				{
					string product = r.S(), transaction = r.S(); r.S(); r.U8();
					string payload = r.S();
					var pair = (Const("ANDROID_PAYMENT_PARAMS") + ";" + Const("IOS_PAYMENT_PARAMS")).Split(';').Select(x => x.Split('='))
						.FirstOrDefault(x => x.Length == 2 && x[0].Trim() == product);
					if (pair == null) throw new Exception("unknown product " + product);
					if (payload == "" || transaction == "" || p.Transactions.Contains(transaction)) throw new Exception("receipt not valid");
					p.Transactions.Add(transaction);
					model.Roll(uint.Parse(pair[1]), Level(p), reward);
					w.W("OK").W(reward.money); reward.Write(w);
					break;
				}
				case GET_SAVE_LIST: WriteNames(w, p.Saves.Keys); break;
				case GET_SAVE_LIST_ALL: WriteNames(w, players.Values.SelectMany(x => x.Saves.Keys).Distinct()); break;
				case DEBUG_SAVE:
				{
					string to = r.S(), from = r.S();
					p.Saves[to] = p.Blob;
					if (from != "" && from != to) p.Saves.Remove(from);
					break;
				}
				case DEBUG_LOAD:
				{
					string save = r.S();
					var owner = players.Values.FirstOrDefault(x => x.Saves.ContainsKey(save));
					if (owner == null) throw new Exception("no save " + save);
					p.Blob = owner.Saves[save];
					break;
				}
				case SOCIAL_EMPTY:
				case SOCIAL_BIND:
				{
					string sid = r.S();
					string other = players.Keys.FirstOrDefault(k => k != id && players[k].Social == sid);
					if (other != null)
					{
						if (code == SOCIAL_EMPTY && players[other].Blob.Length > 0) throw new Exception("social profile is not empty");
						if (code == SOCIAL_BIND && r.U8() == 1) p.Blob = players[other].Blob;
						players[other].Social = "";
						Save(other);
					}
					p.Social = sid;
					break;
				}
				case SOCIAL_INFO_RATE:
				{
					string sid = r.S();
					var owner = players.Values.FirstOrDefault(x => x.Social == sid);
					ReadBlob(owner == null ? new byte[0] : owner.Blob, out items, out boxes);
					w.W((uint)Count(items, model.expUid)).W((uint)Count(items, model.moneyUid));
					break;
				}
				case INVITE_LIST:
					for (int n = r.U8(); n > 0; n--) model.Roll(uint.Parse(Const("INVITE_BONUS_ARTIKUL_ID")), Level(p), reward);
					reward.Write(w);
					break;
				case REQUEST_ACCEPT:
					r.S();
					if (r.U8() == 0 && model.Get("itm", r.U32()) == null) throw new Exception("unknown item");
					break;
				default: throw new Exception("unknown command " + code);
			}
		}

		static int Count(Dictionary<string, int> items, string uid) { int n; return uid != null && items.TryGetValue(uid, out n) ? n : 0; }
		int Level(Player p) { Dictionary<string, int> items; List<uint[]> boxes; ReadBlob(p.Blob, out items, out boxes); return model.Level(Count(items, model.expUid)); }
		static void WriteNames(Wire w, IEnumerable<string> names) { var l = names.ToList(); w.W16(l.Count); foreach (var n in l) w.W(n); }

		/// The head of the client's state blob: [U8 version][U16 n x (S uid, I32 count)][U16 n x (U32 box, U32 decor, I32 x, I32 y, I32 rotation, U32 next)].
		static void ReadBlob(byte[] blob, out Dictionary<string, int> items, out List<uint[]> boxes)
		{
			items = new Dictionary<string, int>(); boxes = new List<uint[]>();
			if (blob.Length == 0) return;
			var r = new Wire(blob) { i = 1 };
			for (int n = r.U16(); n > 0; n--) items[r.S()] = r.I32();
			for (int n = r.U16(); n > 0; n--) { var b = new[] { r.U32(), r.U32(), 0u }; r.i += 12; b[2] = r.U32(); boxes.Add(b); }
		}

		/// abtests.json: [{"id":1,"effects":[{"type":1,"params":["CONST","","",""],"values":["a","b","c","d"]}]}];
		/// each player's group (A..D) follows from its externId.
		void WriteABTests(Wire w, string ext)
		{
			var tests = File.Exists(abTestsFile) ? JsonDocument.Parse(File.ReadAllText(abTestsFile)).RootElement.EnumerateArray().ToList() : new List<JsonElement>();
			w.W16(tests.Count);
			foreach (var t in tests)
			{
				uint tid = (uint)GameModel.Int(t, "id");
				w.W(tid).W8((int)((ext.Aggregate(tid, (h, ch) => h * 31 + ch)) % 4) + 1);
				var effects = t.GetProperty("effects").EnumerateArray().ToList();
				w.W16(effects.Count);
				foreach (var e in effects)
				{
					w.W8(GameModel.Int(e, "type"));
					foreach (var s in e.GetProperty("params").EnumerateArray().Concat(e.GetProperty("values").EnumerateArray())) w.W(s.GetString());
				}
			}
		}
	}
}
