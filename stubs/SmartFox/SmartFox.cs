// Stand-in for the SmartFoxServer 2X client API (Sfs2X): the SmartFox client over TCP (one JSON object a line), events queued by a reader thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X.Core
{
	/// <summary>
	/// ProcessEvents, called from the game's thread, drains the queue that Connect and the reader
	/// thread fill with parsed lines, lets Apply update connection, room and user state, and only
	/// then calls the listeners for that event type. A message that Apply drops, such as one for an
	/// unknown room, reaches no listener.
	/// </summary>
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public BaseEvent(string type, Dictionary<string, object> args) { Type = type; Params = args ?? new Dictionary<string, object>(); }
		public string Type { get; private set; }
		public Dictionary<string, object> Params { get; private set; }
		public override string ToString() { return Type + " " + string.Join(", ", Params.Select(p => p.Key + "=" + p.Value)); }
	}

	public class SFSEvent : BaseEvent
	{
		public SFSEvent(string type, Dictionary<string, object> args) : base(type, args) { }
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string CONNECTION_RETRY = "connectionRetry";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string LOGOUT = "logout";
		public const string ROOM_ADD = "roomAdd";
		public const string ROOM_REMOVE = "roomRemove";
		public const string ROOM_CREATION_ERROR = "roomCreationError";
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_JOIN_ERROR = "roomJoinError";
		public const string USER_ENTER_ROOM = "userEnterRoom";
		public const string USER_EXIT_ROOM = "userExitRoom";
		public const string USER_COUNT_CHANGE = "userCountChange";
		public const string ROOM_VARIABLES_UPDATE = "roomVariablesUpdate";
		public const string ROOM_GROUP_SUBSCRIBE = "roomGroupSubscribe";
		public const string EXTENSION_RESPONSE = "extensionResponse";
		public const string INVITATION = "invitation";
		public const string INVITATION_REPLY = "invitationReply";
		public const string PRIVATE_MESSAGE = "privateMessage";
		public const string SPECTATOR_TO_PLAYER = "spectatorToPlayer";
	}
}

namespace Sfs2X.Logging
{
	public enum LogLevel { DEBUG = 100, INFO = 200, WARN = 300, ERROR = 400 }
}

namespace Sfs2X
{
	public class SmartFox
	{
		readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		readonly ConcurrentQueue<JsonObject> queue = new ConcurrentQueue<JsonObject>();
		readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
		readonly object sendLock = new object();
		TcpClient tcp;
		StreamWriter writer;
		volatile bool closing;

		public SmartFox() { UserManager = new UserManager(); JoinedRooms = new List<Room>(); }
		public SmartFox(bool debug) : this() { Debug = debug; }

		public bool Debug { get; set; }
		/// <summary>
		/// The flag is stored but never read: events always wait for ProcessEvents, whereas Sfs2X
		/// with it off dispatches them at once on its own thread.
		/// </summary>
		public bool ThreadSafeMode { get; set; } = true;
		public bool IsConnected { get; private set; }
		public string CurrentZone { get; private set; }
		public User MySelf { get; private set; }
		public Room LastJoinedRoom { get; set; }
		public UserManager UserManager { get; private set; }
		public List<Room> JoinedRooms { get; private set; }
		public List<Room> GetRoomListFromGroup(string groupId) { return rooms.Values.Where(r => r.GroupId == groupId).ToList(); }
		public Room GetRoomById(int id) { Room r; return rooms.TryGetValue(id, out r) ? r : null; }

		public void RemoveJoinedRoom(Room room)
		{
			JoinedRooms.Remove(room);
			if (LastJoinedRoom == room) LastJoinedRoom = JoinedRooms.LastOrDefault();
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			if (!listeners.ContainsKey(eventType)) listeners[eventType] = new List<EventListenerDelegate>();
			listeners[eventType].Add(listener);
		}
		public void RemoveAllEventListeners() { listeners.Clear(); }

		public void Connect(string host, int port)
		{
			try
			{
				closing = false;
				// Sfs2X returns from Connect at once, but this blocks until TCP connects or fails;
				// listeners still hear the result only on the next ProcessEvents.
				tcp = new TcpClient(host, port) { NoDelay = true };
				writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
				IsConnected = true;
				queue.Enqueue(new JsonObject { ["e"] = SFSEvent.CONNECTION, ["success"] = true });
				TcpClient mine = tcp;
				new Thread(() => Read(mine)) { IsBackground = true, Name = "SmartFox reader" }.Start();
			}
			catch (Exception ex)
			{
				queue.Enqueue(new JsonObject { ["e"] = SFSEvent.CONNECTION, ["success"] = false, ["errorMessage"] = ex.Message });
			}
		}

		void Read(TcpClient c)
		{
			try
			{
				StreamReader r = new StreamReader(c.GetStream(), Encoding.UTF8);
				string line;
				while ((line = r.ReadLine()) != null) queue.Enqueue(JsonNode.Parse(line).AsObject());
			}
			catch (Exception) { }
			// The reason is always unknown here, while Sfs2X also reports causes such as idle,
			// kick or ban.
			if (!closing && c == tcp) queue.Enqueue(new JsonObject { ["e"] = SFSEvent.CONNECTION_LOST, ["reason"] = "unknown" });
		}

		/// <summary>
		/// Sfs2X follows Disconnect with a connectionLost event whose reason is manual; here
		/// closing keeps the reader from queueing one, so state is cleared with no event.
		/// </summary>
		public void Disconnect()
		{
			closing = true;
			IsConnected = false;
			if (tcp != null) tcp.Close();
			tcp = null;
			Reset();
		}

		public void Send(IRequest request)
		{
			if (!IsConnected || writer == null) return;
			string line = ((BaseRequest)request).Build(this).ToJsonString();
			try { lock (sendLock) writer.WriteLine(line); } catch (Exception) { }
		}

		void Reset()
		{
			rooms.Clear(); JoinedRooms.Clear(); UserManager.Users.Clear();
			LastJoinedRoom = null; MySelf = null; CurrentZone = null;
		}

		public void ProcessEvents()
		{
			JsonObject m;
			while (queue.TryDequeue(out m))
			{
				string type = (string)m["e"];
				Dictionary<string, object> p = Apply(type, m);
				List<EventListenerDelegate> ls;
				if (p == null || !listeners.TryGetValue(type, out ls)) continue;
				BaseEvent evt = new SFSEvent(type, p);
				foreach (EventListenerDelegate l in ls.ToList()) l(evt);
			}
		}

		User U(JsonNode n, Room room = null)
		{
			if (n == null) return null;
			int id = (int)n["id"];
			User u = UserManager.GetUserById(id);
			if (u == null) { u = new User { Id = id, Name = (string)n["name"], Sfs = this }; UserManager.Users[id] = u; }
			if (room != null && n["pid"] != null) u.PlayerIds[room.Id] = (int)n["pid"];
			return u;
		}

		Room R(JsonNode n) { return GetRoomById((int)n); }

		void Counts(Room r, JsonObject m) { if (m["uc"] != null) { r.UserCount = (int)m["uc"]; r.SpectatorCount = (int)m["sc"]; } }

		Room Upsert(JsonObject d)
		{
			int id = (int)d["id"];
			Room r = GetRoomById(id);
			if (r == null) { r = new Room { Id = id, Sfs = this }; rooms[id] = r; }
			r.Name = (string)d["name"]; r.GroupId = (string)d["group"]; r.IsGame = (bool)d["game"];
			r.MaxUsers = (int)d["maxU"]; r.MaxSpectators = (int)d["maxS"];
			Counts(r, d);
			r.Vars.Clear();
			SetVars(r, d["vars"].AsArray());
			if (d["users"] != null) { r.Users.Clear(); foreach (JsonNode u in d["users"].AsArray()) r.Users.Add(U(u, r)); }
			return r;
		}

		List<string> SetVars(Room r, JsonArray vars)
		{
			List<string> names = new List<string>();
			foreach (JsonNode v in vars)
			{
				string n = (string)v["n"];
				object val = Wire.Decode(v["v"]);
				if (val == null) r.Vars.Remove(n); else r.Vars[n] = new SFSRoomVariable(n, val);
				names.Add(n);
			}
			return names;
		}

		Dictionary<string, object> Apply(string type, JsonObject m)
		{
			Room room; User user;
			switch (type)
			{
				case SFSEvent.CONNECTION:
					IsConnected = (bool)m["success"];
					return new Dictionary<string, object> { { "success", IsConnected }, { "errorMessage", (string)m["errorMessage"] } };
				case SFSEvent.CONNECTION_LOST:
					IsConnected = false; Reset();
					return new Dictionary<string, object> { { "reason", (string)m["reason"] } };
				case SFSEvent.LOGIN:
					Reset();
					MySelf = U(m["user"]); CurrentZone = (string)m["zone"];
					foreach (JsonNode d in m["rooms"].AsArray()) Upsert(d.AsObject());
					// Data is always an empty SFSObject here, whereas Sfs2X passes what the
					// server's custom login sent.
					return new Dictionary<string, object> { { "user", MySelf }, { "zone", CurrentZone }, { "data", new SFSObject() } };
				case SFSEvent.LOGOUT:
					string zone = CurrentZone; Reset();
					return new Dictionary<string, object> { { "zoneName", zone } };
				case SFSEvent.ROOM_ADD:
					return new Dictionary<string, object> { { "room", Upsert(m["room"].AsObject()) } };
				case SFSEvent.ROOM_REMOVE:
					room = R(m["room"]);
					if (room == null) return null;
					rooms.Remove(room.Id); RemoveJoinedRoom(room);
					return new Dictionary<string, object> { { "room", room } };
				case SFSEvent.ROOM_JOIN:
					room = Upsert(m["room"].AsObject());
					if (!JoinedRooms.Contains(room)) JoinedRooms.Add(room);
					LastJoinedRoom = room;
					return new Dictionary<string, object> { { "room", room } };
				case SFSEvent.USER_ENTER_ROOM:
				case SFSEvent.USER_EXIT_ROOM:
				case SFSEvent.USER_COUNT_CHANGE:
				case SFSEvent.SPECTATOR_TO_PLAYER:
					room = R(m["room"]);
					if (room == null) return null;
					Counts(room, m);
					user = U(m["user"], room);
					if (type == SFSEvent.USER_ENTER_ROOM && !room.Users.Contains(user)) room.Users.Add(user);
					if (type == SFSEvent.USER_EXIT_ROOM)
					{
						room.Users.Remove(user);
						if (user == MySelf) RemoveJoinedRoom(room);
						else if (!JoinedRooms.Any(j => j.Users.Contains(user))) UserManager.Users.Remove(user.Id);
					}
					if (type == SFSEvent.USER_COUNT_CHANGE) return new Dictionary<string, object> { { "room", room }, { "uCount", room.UserCount }, { "sCount", room.SpectatorCount } };
					if (type == SFSEvent.SPECTATOR_TO_PLAYER) return new Dictionary<string, object> { { "room", room }, { "user", user }, { "playerId", user.GetPlayerId(room) } };
					return new Dictionary<string, object> { { "user", user }, { "room", room } };
				case SFSEvent.ROOM_VARIABLES_UPDATE:
					room = R(m["room"]);
					if (room == null) return null;
					return new Dictionary<string, object> { { "room", room }, { "changedVars", SetVars(room, m["vars"].AsArray()) } };
				case SFSEvent.EXTENSION_RESPONSE:
					return new Dictionary<string, object> { { "cmd", (string)m["cmd"] }, { "params", Wire.Decode(m["params"]) ?? new SFSObject() }, { "sourceRoom", (int)m["room"] } };
				case SFSEvent.INVITATION:
					Invitation inv = new Invitation { Id = (int)m["id"], Inviter = U(m["inviter"]), Invitee = U(m["invitee"]),
						SecondsForAnswer = (int)m["secs"], Params = (ISFSObject)Wire.Decode(m["params"]) ?? new SFSObject() };
					return new Dictionary<string, object> { { "invitation", inv } };
				case SFSEvent.INVITATION_REPLY:
					return new Dictionary<string, object> { { "invitee", U(m["invitee"]) }, { "reply", (InvitationReply)(int)m["reply"] }, { "data", Wire.Decode(m["params"]) } };
				case SFSEvent.PRIVATE_MESSAGE:
					return new Dictionary<string, object> { { "sender", U(m["sender"]) }, { "message", (string)m["msg"] }, { "data", Wire.Decode(m["params"]) } };
				default:
					return new Dictionary<string, object> { { "errorMessage", (string)m["errorMessage"] }, { "errorCode", (short)(int)m["errorCode"] } };
			}
		}
	}
}
