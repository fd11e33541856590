// Stand-in for the AppWarp client's events and listener interfaces (com.shephertz.app42.gaming.multiplayer.client.events / .listener), as AssemblyCSharp.Listener uses them.
using com.shephertz.app42.gaming.multiplayer.client.events;

namespace com.shephertz.app42.gaming.multiplayer.client.events
{
    /// <summary>
    /// Has no maximum user count, unlike AppWarp's RoomData, which also gives getMaxUsers.
    /// </summary>
    public class RoomData
    {
        private readonly string id, name, owner;
        public RoomData(string id, string name, string owner) { this.id = id; this.name = name; this.owner = owner; }
        public string getId() { return id; }
        public string getName() { return name; }
        public string getRoomOwner() { return owner; }
    }

    public class LobbyData
    {
        private readonly string id, name;
        public LobbyData(string id, string name) { this.id = id; this.name = name; }
        public string getId() { return id; }
        public string getName() { return name; }
    }

    public class ConnectEvent
    {
        private readonly byte result;
        public ConnectEvent(byte result) { this.result = result; }
        public byte getResult() { return result; }
    }

    public class LobbyEvent
    {
        private readonly byte result;
        public LobbyEvent(byte result) { this.result = result; }
        public byte getResult() { return result; }
    }

    public class RoomEvent
    {
        private readonly byte result;
        private readonly RoomData data;
        public RoomEvent(byte result, RoomData data) { this.result = result; this.data = data; }
        public byte getResult() { return result; }
        public RoomData getData() { return data; }
    }

    public class LiveRoomInfoEvent
    {
        private readonly byte result;
        private readonly RoomData data;
        private readonly string[] joinedUsers;
        private readonly string customData;
        public LiveRoomInfoEvent(byte result, RoomData data, string[] joinedUsers, string customData)
        {
            this.result = result; this.data = data; this.joinedUsers = joinedUsers; this.customData = customData;
        }
        public byte getResult() { return result; }
        public RoomData getData() { return data; }
        public string[] getJoinedUsers() { return joinedUsers; }
        public string getCustomData() { return customData; }
    }

    public class LiveUserInfoEvent
    {
        private readonly byte result;
        public LiveUserInfoEvent(byte result) { this.result = result; }
        public byte getResult() { return result; }
    }

    public class AllRoomsEvent
    {
        private readonly byte result;
        private readonly string[] roomIds;
        public AllRoomsEvent(byte result, string[] roomIds) { this.result = result; this.roomIds = roomIds; }
        public byte getResult() { return result; }
        public string[] getRoomIds() { return roomIds; }
    }

    public class AllUsersEvent
    {
        private readonly byte result;
        private readonly string[] userNames;
        public AllUsersEvent(byte result, string[] userNames) { this.result = result; this.userNames = userNames; }
        public byte getResult() { return result; }
        public string[] getUserNames() { return userNames; }
    }

    public class MatchedRoomsEvent
    {
        private readonly byte result;
        private readonly RoomData[] roomsData;
        public MatchedRoomsEvent(byte result, RoomData[] roomsData) { this.result = result; this.roomsData = roomsData; }
        public byte getResult() { return result; }
        public RoomData[] getRoomsData() { return roomsData; }
    }

    public class ChatEvent
    {
        private readonly string sender, message;
        public ChatEvent(string sender, string message) { this.sender = sender; this.message = message; }
        public string getSender() { return sender; }
        public string getMessage() { return message; }
    }

    public class UpdateEvent
    {
        private readonly byte[] update;
        public UpdateEvent(byte[] update) { this.update = update; }
        public byte[] getUpdate() { return update; }
    }

    /// <summary>
    /// Empty here, unlike AppWarp's MoveEvent, which gives the sender, the move data and the next
    /// turn.
    /// </summary>
    public class MoveEvent
    {
    }
}

namespace com.shephertz.app42.gaming.multiplayer.client.listener
{
    public interface ConnectionRequestListener
    {
        void onConnectDone(ConnectEvent eventObj);
        void onDisconnectDone(ConnectEvent eventObj);
    }

    public interface LobbyRequestListener
    {
        void onJoinLobbyDone(LobbyEvent eventObj);
        void onLeaveLobbyDone(LobbyEvent eventObj);
        void onSubscribeLobbyDone(LobbyEvent eventObj);
        void onUnSubscribeLobbyDone(LobbyEvent eventObj);
        void onGetLiveLobbyInfoDone(LiveRoomInfoEvent eventObj);
    }

    /// <summary>
    /// Declares only two callbacks, while AppWarp's ZoneRequestListener also has others, such as
    /// onGetAllRoomsDone and onGetMatchedRoomsDone, for the events declared above.
    /// </summary>
    public interface ZoneRequestListener
    {
        void onCreateRoomDone(RoomEvent eventObj);
        void onDeleteRoomDone(RoomEvent eventObj);
    }

    public interface RoomRequestListener
    {
        void onSubscribeRoomDone(RoomEvent eventObj);
        void onUnSubscribeRoomDone(RoomEvent eventObj);
        void onJoinRoomDone(RoomEvent eventObj);
        void onLeaveRoomDone(RoomEvent eventObj);
        void onGetLiveRoomInfoDone(LiveRoomInfoEvent eventObj);
    }

    public interface ChatRequestListener
    {
        void onSendChatDone(byte result);
        void onSendPrivateChatDone(byte result);
    }

    public interface UpdateRequestListener
    {
        void onSendUpdateDone(byte result);
    }

    /// <summary>
    /// Lacks some of AppWarp's notifications, such as onUserResumed and onMoveCompleted.
    /// </summary>
    public interface NotifyListener
    {
        void onRoomCreated(RoomData eventObj);
        void onRoomDestroyed(RoomData eventObj);
        void onUserJoinedRoom(RoomData eventObj, string username);
        void onUserLeftRoom(RoomData eventObj, string username);
        void onUserJoinedLobby(LobbyData eventObj, string username);
        void onUserLeftLobby(LobbyData eventObj, string username);
        void onChatReceived(ChatEvent eventObj);
        void onPrivateChatReceived(string sender, string message);
        void onUpdatePeersReceived(UpdateEvent eventObj);
        void onUserPaused(string roomName, bool inLobby, string username);
    }
}
