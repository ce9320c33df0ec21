// Stand-in for the game server: the client's binary wire format and the model data it reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	/// Little-endian reader/writer in the client's layout (Binary.cs): a string is Int16 length + UTF-8.
	public class Wire
	{
		public byte[] d; public int i;
		public MemoryStream ms = new MemoryStream();
		public Wire(byte[] data = null) { d = data; }
		public uint U32() { i += 4; return BitConverter.ToUInt32(d, i - 4); }
		public int I32() { i += 4; return BitConverter.ToInt32(d, i - 4); }
		public int U16() { i += 2; return BitConverter.ToUInt16(d, i - 2); }
		public int U8() { return d[i++]; }
		public string S() { int n = BitConverter.ToInt16(d, i); i += 2 + n; return Encoding.UTF8.GetString(d, i - n, n); }
		public Wire W(uint v) { ms.Write(BitConverter.GetBytes(v), 0, 4); return this; }
		public Wire W16(int v) { ms.Write(BitConverter.GetBytes((ushort)v), 0, 2); return this; }
		public Wire W8(int v) { ms.WriteByte((byte)v); return this; }
		public Wire W(string s) { var b = Encoding.UTF8.GetBytes(s ?? ""); W16(b.Length); ms.Write(b, 0, b.Length); return this; }
		public Wire W(byte[] b) { ms.Write(b, 0, b.Length); return this; }
		public byte[] Bytes() { return ms.ToArray(); }
	}

	/// A rolled reward, written as the client's Bonus.Read expects.
	public class Reward
	{
		public uint exp, money;
		public List<KeyValuePair<uint, int>> items = new List<KeyValuePair<uint, int>>();
		public List<uint> scenes = new List<uint>(), boxes = new List<uint>(), decors = new List<uint>();
		public void Write(Wire w)
		{
			w.W(exp).W(money).W16(items.Count);
			foreach (var it in items) w.W(it.Key).W16(it.Value);
			w.W16(0);
			foreach (var l in new[] { scenes, boxes, decors }) { w.W16(l.Count); foreach (var v in l) w.W(v); }
		}
	}

	/// The model bundle (StreamingAssets/auto/model.asset: asset name -> asset) as the server needs it.
	public class GameModel
	{
		Dictionary<string, JsonElement> assets = new Dictionary<string, JsonElement>();
		Dictionary<string, string> uids = new Dictionary<string, string>();
		public Dictionary<string, string> consts = new Dictionary<string, string>();
		public string expUid, moneyUid;
		int[] levelExp = new int[0], levels = new int[0];
		Random rnd = new Random();

		public GameModel(string dataDir)
		{
			var path = Path.Combine(dataDir, "StreamingAssets", "auto", "model.asset");
			if (!File.Exists(path)) { Console.WriteLine("server: no model bundle at " + path); return; }
			foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject()) assets[p.Name] = p.Value;
			JsonElement a;
			if (assets.TryGetValue("server_consts", out a))
			{
				var n = Strings(a, "names"); var v = Strings(a, "stringValues");
				for (int k = 0; k < n.Length; k++) consts[n[k]] = v[k];
			}
			if (assets.TryGetValue("map_uid_serverid", out a))
			{
				var g = Strings(a, "GUIDs"); var c = Strings(a, "container"); var s = Ints(a, "ServerIds");
				for (int k = 0; k < g.Length; k++) uids[c[k] + s[k]] = g[k];
			}
			if (assets.TryGetValue("exp_levels", out a)) { levelExp = Ints(a, "exp"); levels = Ints(a, "level"); }
			foreach (var p in assets)
				if (p.Value.ValueKind == JsonValueKind.Object && Str(p.Value, "$type") == "GameItem")
				{
					if (Int(p.Value, "type") == 2) expUid = p.Key;
					if (Int(p.Value, "type") == 5) moneyUid = p.Key;
				}
		}

		public JsonElement? Get(string prefix, uint id)
		{
			string uid; JsonElement a;
			if (uids.TryGetValue(prefix + id, out uid) && assets.TryGetValue(uid, out a)) return a;
			return null;
		}

		public int Level(int exp)
		{
			for (int k = 0; k < levelExp.Length; k++) if (levelExp[k] > exp) return levels[k] - 1;
			return levels.Length > 0 ? levels[levels.Length - 1] : 1;
		}

		/// Rolls bonus artikul "bar"+id: entries of 6 ints (type, artikul id, min level, max level,
		/// probability of 100000, quantity); logical_or picks one entry.
		public void Roll(uint id, int level, Reward r)
		{
			var b = Get("bar", id);
			if (b == null) return;
			var e = Ints(b.Value, "_items");
			var pick = new List<int>();
			for (int k = 0; k + 5 < e.Length; k += 6)
				if (level >= e[k + 2] && (e[k + 3] <= 0 || level <= e[k + 3])) pick.Add(k);
			if (Int(b.Value, "logical_or") != 0)
			{
				int sum = pick.Sum(k => e[k + 4]), x = rnd.Next(Math.Max(sum, 1));
				pick = pick.Where(k => (x -= e[k + 4]) < 0).Take(1).ToList();
			}
			else pick = pick.Where(k => e[k + 4] >= 100000 || rnd.Next(100000) < e[k + 4]).ToList();
			foreach (int k in pick)
			{
				uint art = (uint)e[k + 1]; int q = e[k + 5];
				switch (e[k])
				{
					case 1: r.exp += (uint)q; break;
					case 3: r.money += (uint)q; break;
					case 11: r.items.Add(new KeyValuePair<uint, int>(art, q)); break;
					case 12: Roll(art, level, r); break;
					case 20: r.scenes.Add(art); break;
					case 21: r.boxes.Add(art); break;
					case 22: r.decors.Add(art); break;
				}
			}
		}

		public static string Str(JsonElement e, string name) { JsonElement v; return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null; }
		public static int Int(JsonElement e, string name) { JsonElement v; return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0; }
		static string[] Strings(JsonElement e, string name) { JsonElement v; return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().Select(x => x.GetString()).ToArray() : new string[0]; }
		static int[] Ints(JsonElement e, string name) { JsonElement v; return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().Select(x => x.GetInt32()).ToArray() : new int[0]; }
	}
}
