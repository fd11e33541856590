// Stand-in for the SmartFoxServer 2X client API (Sfs2X): users, rooms, room variables and invitations as the client sees them.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
	public class User
	{
		internal readonly Dictionary<int, int> PlayerIds = new Dictionary<int, int>();
		internal SmartFox Sfs;
		public int Id { get; internal set; }
		public string Name { get; internal set; }
		public int PlayerId { get { return GetPlayerId(Sfs == null ? null : Sfs.LastJoinedRoom); } }
		public bool IsSpectator { get { return PlayerId < 0; } }
		public int GetPlayerId(Room room) { int p; return room != null && PlayerIds.TryGetValue(room.Id, out p) ? p : 0; }
		public override string ToString() { return "[User: " + Name + ", Id: " + Id + "]"; }
	}

	public class Room
	{
		internal readonly List<User> Users = new List<User>();
		internal readonly Dictionary<string, RoomVariable> Vars = new Dictionary<string, RoomVariable>();
		internal SmartFox Sfs;
		public int Id { get; internal set; }
		public string Name { get; internal set; }
		public string GroupId { get; internal set; }
		public bool IsGame { get; internal set; }
		public int MaxUsers { get; internal set; }
		public int MaxSpectators { get; internal set; }
		public int UserCount { get; internal set; }
		public int SpectatorCount { get; internal set; }
		public List<User> UserList { get { return new List<User>(Users); } }
		public List<User> PlayerList { get { return Users.Where(u => u.GetPlayerId(this) > 0).ToList(); } }
		public User GetUserByName(string name) { return Users.FirstOrDefault(u => u.Name == name); }
		public User GetUserById(int id) { return Users.FirstOrDefault(u => u.Id == id); }
		public RoomVariable GetVariable(string name) { RoomVariable v; return Vars.TryGetValue(name, out v) ? v : null; }
		public override string ToString() { return "[Room: " + Name + ", Id: " + Id + ", GroupId: " + GroupId + "]"; }
	}

	public class UserManager
	{
		internal readonly Dictionary<int, User> Users = new Dictionary<int, User>();
		public User GetUserById(int id) { User u; return Users.TryGetValue(id, out u) ? u : null; }
		public User GetUserByName(string name) { return Users.Values.FirstOrDefault(u => u.Name == name); }
		public int UserCount { get { return Users.Count; } }
	}
}

namespace Sfs2X.Entities.Variables
{
	public interface UserVariable
	{
		string Name { get; }
		object Value { get; }
		bool IsNull();
		bool GetBoolValue();
		int GetIntValue();
		double GetDoubleValue();
		string GetStringValue();
		ISFSObject GetSFSObjectValue();
		ISFSArray GetSFSArrayValue();
	}

	public interface RoomVariable : UserVariable
	{
		bool IsPrivate { get; set; }
		bool IsPersistent { get; set; }
	}

	public class SFSRoomVariable : RoomVariable
	{
		public SFSRoomVariable(string name, object val) { Name = name; Value = val; }
		public string Name { get; private set; }
		public object Value { get; private set; }
		public bool IsPrivate { get; set; }
		public bool IsPersistent { get; set; }
		public bool IsNull() { return Value == null; }
		public bool GetBoolValue() { return (bool)Value; }
		public int GetIntValue() { return System.Convert.ToInt32(Value); }
		public double GetDoubleValue() { return System.Convert.ToDouble(Value); }
		public string GetStringValue() { return Value == null ? null : Value.ToString(); }
		public ISFSObject GetSFSObjectValue() { return Value as ISFSObject; }
		public ISFSArray GetSFSArrayValue() { return Value as ISFSArray; }
		public override string ToString() { return "[RoomVar: " + Name + ", value: " + Value + "]"; }
	}

	public static class ReservedRoomVariables
	{
		public const string RV_GAME_STARTED = "$GS";
	}
}

namespace Sfs2X.Entities.Invitation
{
	public enum InvitationReply { ACCEPT = 0, REFUSE = 1 }

	/// <summary>
	/// Invitation is a class here with internal setters; in Sfs2X it is an interface, implemented
	/// by SFSInvitation.
	/// </summary>
	public class Invitation
	{
		public int Id { get; internal set; }
		public User Inviter { get; internal set; }
		public User Invitee { get; internal set; }
		public int SecondsForAnswer { get; internal set; }
		public ISFSObject Params { get; internal set; }
	}
}
