// Stand-in for SmartFoxServer 2X: a small in-memory server on loopback speaking the Sfs2X stand-in's JSON lines (zones, rooms, variables, invitations, the game's extension).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace SmartFoxServer
{
	/// <summary>
	/// Accept starts one thread per client, and Serve handles each parsed line under one shared
	/// lock, so room, player and invitation state changes one request at a time. Handle ignores
	/// every request except login until that connection has logged in. Replies and broadcasts go
	/// out as the same one-object-per-line JSON the client stub reads, and a dropped connection
	/// leaves all its rooms.
	/// </summary>
	internal static class Program
	{
		static void Main(string[] args)
		{
			int port = 9933;
			for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--port") port = int.Parse(args[i + 1]);
			SmartFoxStandInServer server = new SmartFoxStandInServer(port);
			server.Start();
			Console.WriteLine("SmartFoxServer stand-in listening on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}

	public class SmartFoxStandInServer
	{
		class Conn { public TcpClient Tcp; public StreamWriter W; public int Id; public string Name, Zone; public bool In; public List<SRoom> Rooms = new List<SRoom>(); }
		class SRoom
		{
			public int Id, MaxU, MaxS, Min; public string Name, Group, Pass; public bool Game, Static, Notify, LeaveLast;
			public Dictionary<string, JsonNode> Vars = new Dictionary<string, JsonNode>();
			public Dictionary<Conn, int> Members = new Dictionary<Conn, int>();
		}
		class Player { public string Pass, Email; public double Money; public int Golds, Trophies; public Dictionary<string, int> Extras = new Dictionary<string, int>(); }
		class Inv { public Conn From, To; public SRoom Game; }

		static readonly string[] Zones = { "LoginZone", "SignupZone", "BasicExamples" };
		static readonly string[] ExtraKeys = { "extra_card_conversion", "extra_time", "extra_move_undo" };
		readonly object gate = new object();
		readonly List<Conn> conns = new List<Conn>();
		readonly List<SRoom> rooms = new List<SRoom>();
		readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
		readonly Dictionary<int, Inv> invs = new Dictionary<int, Inv>();
		TcpListener listener;
		int nextUser, nextRoom, nextInv;

		public SmartFoxStandInServer(int port)
		{
			Port = port;
			foreach (string n in new[] { "Lobby", "AliceRoom", "BobRoom" })
				rooms.Add(new SRoom { Id = ++nextRoom, Name = n, Group = "default", Pass = "", MaxU = 1000, Static = true });
		}

		public int Port { get; private set; }

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, Port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true, Name = "SFS accept" }.Start();
		}

		public void Stop()
		{
			listener.Stop();
			lock (gate) foreach (Conn c in conns.ToList()) c.Tcp.Close();
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient t = listener.AcceptTcpClient();
					t.NoDelay = true;
					Conn c = new Conn { Tcp = t, W = new StreamWriter(t.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
					lock (gate) conns.Add(c);
					new Thread(() => Serve(c)) { IsBackground = true, Name = "SFS client" }.Start();
				}
			}
			catch (Exception) { }
		}

		void Serve(Conn c)
		{
			try
			{
				StreamReader r = new StreamReader(c.Tcp.GetStream(), Encoding.UTF8);
				string line;
				while ((line = r.ReadLine()) != null)
					lock (gate)
						try { Handle(c, JsonNode.Parse(line).AsObject()); }
						catch (Exception ex) { Console.Error.WriteLine("SmartFoxServer stand-in: " + ex.Message); }
			}
			catch (Exception) { }
			lock (gate) { LeaveAll(c); c.In = false; conns.Remove(c); }
			c.Tcp.Close();
		}

		// ---- sending
		IEnumerable<Conn> Online { get { return conns.Where(x => x.In); } }
		static JsonObject Ev(string e) { return new JsonObject { ["e"] = e }; }
		static JsonArray T(string tag, JsonNode v) { return new JsonArray(tag, v); }
		void Send(Conn c, JsonObject m) { Send(new[] { c }, m); }
		void Send(IEnumerable<Conn> to, JsonObject m)
		{
			string line = m.ToJsonString();
			foreach (Conn c in to.ToList()) try { c.W.WriteLine(line); } catch (Exception) { }
		}
		void Error(Conn c, string ev, string msg, int code) { JsonObject m = Ev(ev); m["errorMessage"] = msg; m["errorCode"] = code; Send(c, m); }

		static int UC(SRoom r) { return r.Game ? r.Members.Values.Count(p => p > 0) : r.Members.Count; }
		static int SC(SRoom r) { return r.Members.Values.Count(p => p < 0); }
		static JsonObject UserD(Conn c, SRoom r = null)
		{
			JsonObject u = new JsonObject { ["id"] = c.Id, ["name"] = c.Name };
			if (r != null && r.Members.ContainsKey(c)) u["pid"] = r.Members[c];
			return u;
		}
		static JsonObject WithCounts(JsonObject m, SRoom r) { m["room"] = r.Id; m["uc"] = UC(r); m["sc"] = SC(r); return m; }
		static JsonObject RoomD(SRoom r, bool full)
		{
			JsonArray vars = new JsonArray();
			foreach (var kv in r.Vars) vars.Add(new JsonObject { ["n"] = kv.Key, ["v"] = kv.Value.DeepClone() });
			JsonObject d = new JsonObject { ["id"] = r.Id, ["name"] = r.Name, ["group"] = r.Group, ["game"] = r.Game, ["maxU"] = r.MaxU,
				["maxS"] = r.MaxS, ["uc"] = UC(r), ["sc"] = SC(r), ["vars"] = vars };
			if (full) d["users"] = new JsonArray(r.Members.Keys.Select(c => (JsonNode)UserD(c, r)).ToArray());
			return d;
		}
		SRoom ById(JsonNode id) { return id == null ? null : rooms.FirstOrDefault(r => r.Id == (int)id); }

		// ---- requests
		void Handle(Conn c, JsonObject m)
		{
			string t = (string)m["t"];
			if (t == "login") { Login(c, m); return; }
			if (!c.In) return;
			switch (t)
			{
				case "logout": LeaveAll(c); c.In = false; Send(c, Ev("logout")); break;
				case "join": Join(c, m); break;
				case "leave": SRoom left = ById(m["room"]); if (left != null) Leave(c, left); break;
				case "create": Create(c, m); break;
				case "ext": Ext(c, (string)m["cmd"], (m["params"] == null ? null : m["params"][1] as JsonObject) ?? new JsonObject()); break;
				case "setvars": SRoom vr = ById(m["room"]); if (vr != null && vr.Members.ContainsKey(c)) SetVars(vr, m["vars"].AsArray()); break;
				case "invite":
					foreach (JsonNode id in m["users"].AsArray())
					{
						Conn to = Online.FirstOrDefault(x => x.Id == (int)id);
						if (to != null) Invite(c, to, null, (int)m["secs"], m["params"]);
					}
					break;
				case "reply": Reply(c, m); break;
				case "pm":
					Conn rcp = Online.FirstOrDefault(x => x.Id == (int)m["to"]);
					if (rcp == null) break;
					JsonObject pm = Ev("privateMessage"); pm["sender"] = UserD(c); pm["msg"] = (string)m["msg"]; pm["params"] = m["params"] == null ? null : m["params"].DeepClone();
					Send(rcp == c ? new[] { c } : new[] { rcp, c }, pm);
					break;
				case "s2p": ToPlayer(c, ById(m["room"])); break;
			}
		}

		void Login(Conn c, JsonObject m)
		{
			string zone = (string)m["zone"], name = (string)m["user"] ?? "", pass = (string)m["pass"] ?? "";
			Player p;
			if (c.In) { Error(c, "loginError", "You are already logged in", 6); return; }
			// Only these three fixed zone names exist, instead of the zones set up in the server's
			// configuration.
			if (!Zones.Contains(zone)) { Error(c, "loginError", "Zone " + zone + " does not exist", 2); return; }
			if (zone == "LoginZone" && !players.TryGetValue(name, out p)) { Error(c, "loginError", "User " + name + " is not signed up", 3); return; }
			if (zone == "LoginZone" && players[name].Pass != pass) { Error(c, "loginError", "Wrong password for user " + name, 3); return; }
			if (name == "") name = "Guest#" + (nextUser + 1);
			if (Online.Any(x => x.Name == name)) { Error(c, "loginError", "User " + name + " is already logged in", 6); return; }
			c.Id = ++nextUser; c.Name = name; c.Zone = zone; c.In = true;
			JsonObject ok = Ev("login");
			ok["user"] = UserD(c); ok["zone"] = zone; ok["rooms"] = new JsonArray(rooms.Select(r => (JsonNode)RoomD(r, false)).ToArray());
			Send(c, ok);
		}

		bool HasSeat(SRoom r, bool spect) { return spect ? SC(r) < r.MaxS : UC(r) < r.MaxU; }

		void Join(Conn c, JsonObject m)
		{
			string name = (string)m["name"];
			int id;
			SRoom r = m["id"] != null ? ById(m["id"]) : rooms.FirstOrDefault(x => x.Name == name);
			if (r == null && name != null && int.TryParse(name, out id)) r = ById(id);
			bool spect = (bool)m["spect"] && r != null && r.Game;
			if (r == null) Error(c, "roomJoinError", "Room " + (name ?? m["id"].ToString()) + " does not exist", 19);
			// a join that names the same room to leave first is a leave and a fresh join
			else if (r.Members.ContainsKey(c) && ById(m["leave"]) != r) Error(c, "roomJoinError", "You are already in room " + r.Name, 21);
			else if (r.Pass != "" && r.Pass != (string)m["pass"]) Error(c, "roomJoinError", "Wrong password for room " + r.Name, 20);
			else if (!HasSeat(r, spect)) Error(c, "roomJoinError", "Room " + r.Name + " is full", 20);
			else
			{
				SRoom old = ById(m["leave"]);
				if (old != null) Leave(c, old);
				Enter(c, r, spect);
			}
		}

		int FreePid(SRoom r) { return Enumerable.Range(1, r.MaxU).First(i => !r.Members.ContainsValue(i)); }

		void Enter(Conn c, SRoom r, bool spect)
		{
			r.Members[c] = !r.Game ? 0 : spect ? -1 : FreePid(r);
			c.Rooms.Add(r);
			JsonObject j = Ev("roomJoin"); j["room"] = RoomD(r, true); Send(c, j);
			JsonObject u = Ev("userEnterRoom"); u["user"] = UserD(c, r);
			Send(r.Members.Keys.Where(x => x != c), WithCounts(u, r));
			Counts(r); GameState(r);
		}

		void Leave(Conn c, SRoom r)
		{
			if (!r.Members.ContainsKey(c)) return;
			JsonObject u = Ev("userExitRoom"); u["user"] = UserD(c, r);
			r.Members.Remove(c); c.Rooms.Remove(r);
			Send(r.Members.Keys.Concat(new[] { c }), WithCounts(u, r));
			if (!r.Static && r.Members.Count == 0)
			{
				rooms.Remove(r);
				JsonObject rm = Ev("roomRemove"); rm["room"] = r.Id; Send(Online, rm);
			}
			else { Counts(r); GameState(r); }
		}

		void LeaveAll(Conn c) { foreach (SRoom r in c.Rooms.ToList()) Leave(c, r); }

		/// <summary>
		/// Count changes go to every logged-in user outside the room, while SmartFoxServer sends
		/// them only to users subscribed to the room's group.
		/// </summary>
		void Counts(SRoom r) { Send(Online.Where(x => !r.Members.ContainsKey(x)), WithCounts(Ev("userCountChange"), r)); }

		void GameState(SRoom r)
		{
			if (!r.Notify) return;
			bool started = UC(r) >= r.Min;
			if (r.Vars.ContainsKey("$GS") && (bool)r.Vars["$GS"][1] == started) return;
			SetVars(r, new JsonArray(new JsonObject { ["n"] = "$GS", ["v"] = T("b", started) }));
		}

		void SetVars(SRoom r, JsonArray vars)
		{
			foreach (JsonNode v in vars)
			{
				JsonNode val = v["v"];
				if (val == null || (string)val[0] == "n") r.Vars.Remove((string)v["n"]); else r.Vars[(string)v["n"]] = val.DeepClone();
			}
			JsonObject m = Ev("roomVariablesUpdate"); m["room"] = r.Id; m["vars"] = vars.DeepClone();
			Send(r.Members.Keys, m);
		}

		void Create(Conn c, JsonObject m)
		{
			JsonObject s = m["settings"].AsObject(), g = m["sfsgame"] as JsonObject;
			string name = (string)s["name"];
			if (rooms.Any(x => x.Name == name)) { Error(c, "roomCreationError", "A room named " + name + " already exists", 12); return; }
			SRoom r = new SRoom { Id = ++nextRoom, Name = name, Group = (string)s["group"], Pass = (string)s["pass"], Game = (bool)s["game"],
				MaxU = (int)s["maxU"], MaxS = (int)s["maxS"] };
			if (g != null) { r.Min = (int)g["min"]; r.Notify = (bool)g["notify"]; r.LeaveLast = (bool)g["leaveLast"]; }
			if (r.Notify) r.Vars["$GS"] = T("b", false);
			foreach (JsonNode v in s["vars"].AsArray()) if (v["v"] != null && (string)v["v"][0] != "n") r.Vars[(string)v["n"]] = v["v"].DeepClone();
			rooms.Add(r);
			JsonObject add = Ev("roomAdd"); add["room"] = RoomD(r, false); Send(Online, add);
			if ((bool)m["join"])
			{
				SRoom old = ById(m["leave"]);
				if (old != null) Leave(c, old);
				Enter(c, r, false);
			}
			if (g == null) return;
			foreach (JsonNode id in g["invited"].AsArray())
			{
				Conn to = Online.FirstOrDefault(x => x.Id == (int)id);
				if (to != null && to != c) Invite(c, to, r, (int)g["secs"], g["params"]);
			}
		}

		void Invite(Conn from, Conn to, SRoom game, int secs, JsonNode prms)
		{
			// Invitations never expire here: secs is only forwarded and an unanswered entry stays
			// in invs, whereas SmartFoxServer sends the inviter an expired reply once the time
			// runs out.
			int id = ++nextInv;
			invs[id] = new Inv { From = from, To = to, Game = game };
			JsonObject m = Ev("invitation");
			m["id"] = id; m["inviter"] = UserD(from); m["invitee"] = UserD(to); m["secs"] = secs; m["params"] = prms == null ? null : prms.DeepClone();
			Send(to, m);
		}

		void Reply(Conn c, JsonObject m)
		{
			Inv i;
			if (!invs.TryGetValue((int)m["inv"], out i) || i.To != c) return;
			invs.Remove((int)m["inv"]);
			int reply = (int)m["reply"];
			if (i.Game == null)
			{
				if (!i.From.In) return;
				JsonObject r = Ev("invitationReply"); r["invitee"] = UserD(c); r["reply"] = reply; r["params"] = m["params"] == null ? null : m["params"].DeepClone();
				Send(i.From, r);
				return;
			}
			if (reply != 0 || !rooms.Contains(i.Game) || i.Game.Members.ContainsKey(c)) return;
			if (!HasSeat(i.Game, false)) { Error(c, "roomJoinError", "Room " + i.Game.Name + " is full", 20); return; }
			if (i.Game.LeaveLast && c.Rooms.Count > 0) Leave(c, c.Rooms.Last());
			Enter(c, i.Game, false);
		}

		void ToPlayer(Conn c, SRoom r)
		{
			if (r == null || !r.Members.ContainsKey(c) || r.Members[c] >= 0) { Error(c, "spectatorToPlayerError", "You are not a spectator in that room", 22); return; }
			if (!HasSeat(r, false)) { Error(c, "spectatorToPlayerError", "Room " + r.Name + " has no free player slot", 20); return; }
			r.Members[c] = FreePid(r);
			JsonObject m = Ev("spectatorToPlayer"); m["user"] = UserD(c, r);
			Send(r.Members.Keys, WithCounts(m, r));
			Counts(r); GameState(r);
		}

		// ---- the game's server extension
		static string Str(JsonObject p, string k) { return p[k] == null || p[k][1] == null ? null : p[k][1].ToString(); }
		static double Num(JsonObject p, string k, double def)
		{
			double d;
			return Str(p, k) != null && double.TryParse(Str(p, k), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : def;
		}

		void Ext(Conn c, string cmd, JsonObject p)
		{
			JsonObject res = new JsonObject();
			Player pl;
			if (cmd == "$SignUp.Submit")
			{
				string name = Str(p, "username") ?? "";
				if (players.ContainsKey(name)) res["errorMessage"] = T("s", "The user name " + name + " is already taken");
				else
				{
					pl = players[name] = new Player { Pass = Str(p, "password") ?? "", Email = Str(p, "email") ?? "", Money = Num(p, "money", 10000),
						Golds = (int)Num(p, "golds", 0), Trophies = (int)Num(p, "trophies", 10) };
					foreach (string k in ExtraKeys) pl.Extras[k] = (int)Num(p, k, 0);
					res["success"] = T("b", true);
				}
			}
			else if (cmd == "GetPlayerData")
			{
				List<string> names = new List<string> { Str(p, "PlayerUsername") };
				if (p["PlayerUsernames"] != null) names.AddRange(p["PlayerUsernames"][1].AsArray().Select(x => x[1].ToString()));
				JsonArray arr = new JsonArray();
				foreach (string n in names.Where(x => x != null && players.ContainsKey(x)).Distinct())
				{
					pl = players[n];
					JsonObject o = new JsonObject { ["username"] = T("s", n), ["money"] = T("d", pl.Money), ["golds"] = T("i", pl.Golds), ["trophies"] = T("i", pl.Trophies) };
					foreach (var kv in pl.Extras) o[kv.Key] = T("i", kv.Value);
					arr.Add(T("o", o));
				}
				res["PlayerData"] = T("a", arr);
				res["ExtensionName"] = T("s", "ChokerExtension");
			}
			else if (cmd == "SetPlayerData")
			{
				string name = Str(p, "PlayerUsername") ?? c.Name;
				if (!players.TryGetValue(name, out pl)) pl = players[name] = new Player { Pass = "", Email = "", Money = 10000, Trophies = 10 };
				pl.Money = Num(p, "money", pl.Money); pl.Golds = (int)Num(p, "golds", pl.Golds); pl.Trophies = (int)Num(p, "trophies", pl.Trophies);
				foreach (string k in ExtraKeys) if (p[k] != null) pl.Extras[k] = (int)Num(p, k, 0);
				res["success"] = T("b", true);
			}
			else return;
			JsonObject m = Ev("extensionResponse"); m["cmd"] = cmd; m["room"] = -1; m["params"] = T("o", res);
			Send(c, m);
		}
	}
}
