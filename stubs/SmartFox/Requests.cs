// Stand-in for the SmartFoxServer 2X client API (Sfs2X): the requests the game sends, each written as one JSON line.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;

namespace Sfs2X.Requests
{
	public interface IRequest { }

	public abstract class BaseRequest : IRequest
	{
		/// <summary>
		/// Each request leaves here as one JSON object, while the SmartFoxServer 2X client encodes
		/// its requests in its binary protocol.
		/// </summary>
		internal abstract JsonObject Build(SmartFox sfs);
		internal static JsonObject Msg(string t) { return new JsonObject { ["t"] = t }; }
		internal static JsonNode Obj(ISFSObject o) { return o == null ? null : Wire.Encode(o); }
		internal static int RoomId(Room r, SmartFox sfs) { Room x = r ?? sfs.LastJoinedRoom; return x == null ? -1 : x.Id; }
		internal static JsonArray Vars(IEnumerable<RoomVariable> vars)
		{
			JsonArray a = new JsonArray();
			foreach (RoomVariable v in vars ?? new List<RoomVariable>()) a.Add(new JsonObject { ["n"] = v.Name, ["v"] = Wire.Encode(v.Value) });
			return a;
		}
		internal static JsonArray UserIds(IEnumerable<object> users)
		{
			JsonArray a = new JsonArray();
			foreach (object u in users ?? new List<object>()) if (u is User) a.Add(((User)u).Id); else if (u is int) a.Add((int)u);
			return a;
		}
	}

	public class LoginRequest : BaseRequest
	{
		string user, pass, zone;
		/// <summary>
		/// The parameters argument is dropped here, while the SmartFoxServer 2X client sends it to
		/// the server along with the login.
		/// </summary>
		public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null) { user = userName; pass = password; zone = zoneName; }
		internal override JsonObject Build(SmartFox sfs) { JsonObject m = Msg("login"); m["user"] = user ?? ""; m["pass"] = pass ?? ""; m["zone"] = zone; return m; }
	}

	public class LogoutRequest : BaseRequest
	{
		internal override JsonObject Build(SmartFox sfs) { return Msg("logout"); }
	}

	public class JoinRoomRequest : BaseRequest
	{
		object id; string pass; int? leave; bool spect;
		public JoinRoomRequest(object id, string pass = null, int? roomIdToLeave = null, bool asSpect = false) { this.id = id; this.pass = pass; leave = roomIdToLeave; spect = asSpect; }
		internal override JsonObject Build(SmartFox sfs)
		{
			JsonObject m = Msg("join");
			if (id is int) m["id"] = (int)id; else m["name"] = id is Room ? ((Room)id).Name : id.ToString();
			m["pass"] = pass ?? "";
			m["leave"] = leave ?? RoomId(null, sfs);
			m["spect"] = spect;
			return m;
		}
	}

	public class LeaveRoomRequest : BaseRequest
	{
		Room room;
		public LeaveRoomRequest(Room room = null) { this.room = room; }
		internal override JsonObject Build(SmartFox sfs) { JsonObject m = Msg("leave"); m["room"] = RoomId(room, sfs); return m; }
	}

	public class RoomExtension
	{
		public RoomExtension(string id, string className) { Id = id; ClassName = className; }
		public string Id { get; private set; }
		public string ClassName { get; private set; }
	}

	public class RoomSettings
	{
		public RoomSettings(string name) { Name = name; }
		public string Name { get; set; }
		public string Password { get; set; }
		public string GroupId { get; set; } = "default";
		public bool IsGame { get; set; }
		public int MaxUsers { get; set; } = 10;
		public int MaxSpectators { get; set; }
		public int MaxVariables { get; set; } = 5;
		public List<RoomVariable> Variables { get; set; } = new List<RoomVariable>();
		public RoomExtension Extension { get; set; }

		/// <summary>
		/// MaxVariables and Extension are not written here, while the SmartFoxServer 2X client
		/// sends both with the room settings.
		/// </summary>
		internal JsonObject Build()
		{
			return new JsonObject { ["name"] = Name, ["pass"] = Password ?? "", ["group"] = GroupId ?? "default", ["game"] = IsGame,
				["maxU"] = MaxUsers, ["maxS"] = MaxSpectators, ["vars"] = BaseRequest.Vars(Variables) };
		}
	}

	public class CreateRoomRequest : BaseRequest
	{
		RoomSettings settings; bool autoJoin; Room leave;
		public CreateRoomRequest(RoomSettings settings, bool autoJoin = false, Room roomToLeave = null) { this.settings = settings; this.autoJoin = autoJoin; leave = roomToLeave; }
		internal override JsonObject Build(SmartFox sfs)
		{
			JsonObject m = Msg("create");
			m["settings"] = settings.Build(); m["join"] = autoJoin; m["leave"] = leave == null ? -1 : leave.Id;
			return m;
		}
	}

	public class ExtensionRequest : BaseRequest
	{
		string cmd; ISFSObject prms; Room room;
		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null) { cmd = extCmd; prms = parameters; this.room = room; }
		internal override JsonObject Build(SmartFox sfs)
		{
			JsonObject m = Msg("ext"); m["cmd"] = cmd; m["params"] = Obj(prms ?? new SFSObject()); m["room"] = room == null ? -1 : room.Id;
			return m;
		}
	}

	public class SetRoomVariablesRequest : BaseRequest
	{
		ICollection<RoomVariable> vars; Room room;
		public SetRoomVariablesRequest(ICollection<RoomVariable> roomVariables, Room room = null) { vars = roomVariables; this.room = room; }
		internal override JsonObject Build(SmartFox sfs) { JsonObject m = Msg("setvars"); m["room"] = RoomId(room, sfs); m["vars"] = Vars(vars); return m; }
	}

	public class InviteUsersRequest : BaseRequest
	{
		List<object> users; int secs; ISFSObject prms;
		public InviteUsersRequest(List<object> invitedUsers, int secondsForAnswer, ISFSObject parameters) { users = invitedUsers; secs = secondsForAnswer; prms = parameters; }
		internal override JsonObject Build(SmartFox sfs) { JsonObject m = Msg("invite"); m["users"] = UserIds(users); m["secs"] = secs; m["params"] = Obj(prms); return m; }
	}

	public class InvitationReplyRequest : BaseRequest
	{
		Invitation inv; InvitationReply reply; ISFSObject prms;
		public InvitationReplyRequest(Invitation invitation, InvitationReply invitationReply, ISFSObject parameters = null) { inv = invitation; reply = invitationReply; prms = parameters; }
		internal override JsonObject Build(SmartFox sfs) { JsonObject m = Msg("reply"); m["inv"] = inv == null ? -1 : inv.Id; m["reply"] = (int)reply; m["params"] = Obj(prms); return m; }
	}

	public class PrivateMessageRequest : BaseRequest
	{
		string msg; int to; ISFSObject prms;
		public PrivateMessageRequest(string message, int recipientId, ISFSObject parameters = null) { msg = message; to = recipientId; prms = parameters; }
		internal override JsonObject Build(SmartFox sfs) { JsonObject m = Msg("pm"); m["msg"] = msg; m["to"] = to; m["params"] = Obj(prms); return m; }
	}

	public class SpectatorToPlayerRequest : BaseRequest
	{
		Room room;
		public SpectatorToPlayerRequest(Room targetRoom = null) { room = targetRoom; }
		internal override JsonObject Build(SmartFox sfs) { JsonObject m = Msg("s2p"); m["room"] = RoomId(room, sfs); return m; }
	}
}

namespace Sfs2X.Requests.Game
{
	public class SFSGameSettings : RoomSettings
	{
		public SFSGameSettings(string name) : base(name) { }
		public bool IsPublic { get; set; } = true;
		public int MinPlayersToStartGame { get; set; } = 2;
		public List<object> InvitedPlayers { get; set; } = new List<object>();
		public ISFSObject InvitationParams { get; set; }
		public int InvitationExpiryTime { get; set; } = 15;
		public bool LeaveLastJoinedRoom { get; set; } = true;
		public bool NotifyGameStarted { get; set; }
	}

	public class CreateSFSGameRequest : BaseRequest
	{
		SFSGameSettings settings;
		public CreateSFSGameRequest(SFSGameSettings settings) { this.settings = settings; }
		internal override JsonObject Build(SmartFox sfs)
		{
			JsonObject m = Msg("create");
			m["settings"] = settings.Build(); m["join"] = true;
			m["leave"] = settings.LeaveLastJoinedRoom ? RoomId(null, sfs) : -1;
			// IsPublic is left out of this object, while the SmartFoxServer 2X client sends it
			// with the game settings.
			m["sfsgame"] = new JsonObject { ["invited"] = UserIds(settings.InvitedPlayers), ["params"] = Obj(settings.InvitationParams),
				["secs"] = settings.InvitationExpiryTime, ["min"] = settings.MinPlayersToStartGame, ["notify"] = settings.NotifyGameStarted,
				["leaveLast"] = settings.LeaveLastJoinedRoom };
			return m;
		}
	}
}
