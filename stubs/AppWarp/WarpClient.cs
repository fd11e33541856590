// Stand-in for the AppWarp multiplayer client (com.shephertz.app42.gaming.multiplayer.client.WarpClient): no server; this one client, its lobby and rooms are kept in memory and each request is answered at once with the callbacks a server would send.
using System;
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;

namespace com.shephertz.app42.gaming.multiplayer.client
{
    public static class WarpResponseResultCode
    {
        public const byte SUCCESS = 0;
        public const byte RESOURCE_NOT_FOUND = 2;
        public const byte BAD_REQUEST = 4;
        public const byte CONNECTION_ERROR = 5;
        public const byte SUCCESS_RECOVERED = 8;
        public const byte CONNECTION_ERROR_RECOVERABLE = 9;
    }

    /// <summary>
    /// Notifications (room created, user joined, chat, updates) go to this client when it is subscribed
    /// to where they happen (the lobby or the room), its own actions included.
    /// Test hooks: SimulateConnectionLost(), SimulateUserPaused(user, roomId).
    /// </summary>
    public class WarpClient
    {
        private class RoomState
        {
            public RoomData data;
            public int maxUsers;
            public List<string> users = new List<string>();
        }

        private static WarpClient instance;
        private static readonly LobbyData lobby = new LobbyData("0", "Lobby");

        private readonly List<ConnectionRequestListener> connectionListeners = new List<ConnectionRequestListener>();
        private readonly List<LobbyRequestListener> lobbyListeners = new List<LobbyRequestListener>();
        private readonly List<ZoneRequestListener> zoneListeners = new List<ZoneRequestListener>();
        private readonly List<RoomRequestListener> roomListeners = new List<RoomRequestListener>();
        private readonly List<ChatRequestListener> chatListeners = new List<ChatRequestListener>();
        private readonly List<UpdateRequestListener> updateListeners = new List<UpdateRequestListener>();
        private readonly List<NotifyListener> notifyListeners = new List<NotifyListener>();

        private readonly Dictionary<string, RoomState> rooms = new Dictionary<string, RoomState>();
        private readonly HashSet<string> subscribedRooms = new HashSet<string>();
        private bool connected, recoverable, inLobby, lobbySubscribed;
        private string userName, joinedRoomId;
        private int nextRoomId = 1000001;

        /// <summary>Makes a fresh client (no listeners, rooms or connection); GetInstance returns it.</summary>
        public static void initialize(string apiKey, string secretKey) { instance = new WarpClient(); }

        public static WarpClient GetInstance() { return instance; }

        /// <summary>
        /// Listeners can only be added in this stub, while AppWarp's client also has a Remove
        /// method for each kind.
        /// </summary>
        public void AddConnectionRequestListener(ConnectionRequestListener l) { connectionListeners.Add(l); }
        public void AddLobbyRequestListener(LobbyRequestListener l) { lobbyListeners.Add(l); }
        public void AddZoneRequestListener(ZoneRequestListener l) { zoneListeners.Add(l); }
        public void AddRoomRequestListener(RoomRequestListener l) { roomListeners.Add(l); }
        public void AddChatRequestListener(ChatRequestListener l) { chatListeners.Add(l); }
        public void AddUpdateRequestListener(UpdateRequestListener l) { updateListeners.Add(l); }
        public void AddNotificationListener(NotifyListener l) { notifyListeners.Add(l); }

        private static void Tell<T>(List<T> listeners, Action<T> call)
        {
            foreach (T l in listeners.ToArray()) call(l);
        }

        // ---- connection ----
        public void Connect(string user)
        {
            byte result = WarpResponseResultCode.BAD_REQUEST;
            if (!string.IsNullOrEmpty(user))
            {
                if (user != userName) LeaveAll();
                connected = true; recoverable = false; userName = user;
                result = WarpResponseResultCode.SUCCESS;
            }
            Tell(connectionListeners, l => l.onConnectDone(new ConnectEvent(result)));
        }

        public void Disconnect()
        {
            LeaveAll();
            connected = false; recoverable = false;
            Tell(connectionListeners, l => l.onDisconnectDone(new ConnectEvent(WarpResponseResultCode.SUCCESS)));
        }

        /// <summary>After a lost connection (result 9) the session comes back with result 8; otherwise result 5.</summary>
        public void RecoverConnection()
        {
            byte result = WarpResponseResultCode.CONNECTION_ERROR;
            if (recoverable)
            {
                connected = true; recoverable = false;
                result = WarpResponseResultCode.SUCCESS_RECOVERED;
            }
            Tell(connectionListeners, l => l.onConnectDone(new ConnectEvent(result)));
        }

        /// <summary>Test hook: the network drops, as a server would report it: onConnectDone with
        /// CONNECTION_ERROR_RECOVERABLE (9). Lobby and room are kept; a connected session can be recovered.</summary>
        public void SimulateConnectionLost()
        {
            recoverable = connected;
            connected = false;
            Tell(connectionListeners, l => l.onConnectDone(new ConnectEvent(WarpResponseResultCode.CONNECTION_ERROR_RECOVERABLE)));
        }

        /// <summary>Test hook: another user's client pauses in a room, as a server would tell it (onUserPaused).</summary>
        public void SimulateUserPaused(string user, string roomId)
        {
            Tell(notifyListeners, l => l.onUserPaused(roomId, false, user));
        }

        private void LeaveAll()
        {
            if (joinedRoomId != null && rooms.ContainsKey(joinedRoomId)) rooms[joinedRoomId].users.Remove(userName);
            joinedRoomId = null; inLobby = false; lobbySubscribed = false;
            subscribedRooms.Clear();
        }

        // ---- lobby ----
        public void JoinLobby()
        {
            byte result = connected ? WarpResponseResultCode.SUCCESS : WarpResponseResultCode.CONNECTION_ERROR;
            if (connected) inLobby = true;
            bool notify = connected && lobbySubscribed;
            Tell(lobbyListeners, l => l.onJoinLobbyDone(new LobbyEvent(result)));
            if (notify) Tell(notifyListeners, l => l.onUserJoinedLobby(lobby, userName));
        }

        public void LeaveLobby()
        {
            byte result = !connected ? WarpResponseResultCode.CONNECTION_ERROR : inLobby ? WarpResponseResultCode.SUCCESS : WarpResponseResultCode.BAD_REQUEST;
            if (connected) inLobby = false;
            bool notify = result == WarpResponseResultCode.SUCCESS && lobbySubscribed;
            Tell(lobbyListeners, l => l.onLeaveLobbyDone(new LobbyEvent(result)));
            if (notify) Tell(notifyListeners, l => l.onUserLeftLobby(lobby, userName));
        }

        public void SubscribeLobby()
        {
            byte result = connected ? WarpResponseResultCode.SUCCESS : WarpResponseResultCode.CONNECTION_ERROR;
            if (connected) lobbySubscribed = true;
            Tell(lobbyListeners, l => l.onSubscribeLobbyDone(new LobbyEvent(result)));
        }

        public void UnsubscribeLobby()
        {
            byte result = !connected ? WarpResponseResultCode.CONNECTION_ERROR : lobbySubscribed ? WarpResponseResultCode.SUCCESS : WarpResponseResultCode.BAD_REQUEST;
            if (connected) lobbySubscribed = false;
            Tell(lobbyListeners, l => l.onUnSubscribeLobbyDone(new LobbyEvent(result)));
        }

        public void GetLiveLobbyInfo()
        {
            byte result = connected ? WarpResponseResultCode.SUCCESS : WarpResponseResultCode.CONNECTION_ERROR;
            string[] users = connected && inLobby ? new[] { userName } : new string[0];
            Tell(lobbyListeners, l => l.onGetLiveLobbyInfoDone(new LiveRoomInfoEvent(result, new RoomData(lobby.getId(), lobby.getName(), null), users, string.Empty)));
        }

        // ---- rooms (zone) ----
        public void CreateRoom(string name, string owner, int maxUsers, Dictionary<string, object> tableProperties)
        {
            RoomData data = new RoomData(null, name, owner);
            byte result = WarpResponseResultCode.CONNECTION_ERROR;
            if (connected)
            {
                data = new RoomData((nextRoomId++).ToString(), name, owner);
                rooms[data.getId()] = new RoomState { data = data, maxUsers = maxUsers };
                result = WarpResponseResultCode.SUCCESS;
            }
            bool notify = result == WarpResponseResultCode.SUCCESS && lobbySubscribed;
            Tell(zoneListeners, l => l.onCreateRoomDone(new RoomEvent(result, data)));
            if (notify) Tell(notifyListeners, l => l.onRoomCreated(data));
        }

        public void DeleteRoom(string roomId)
        {
            RoomState room;
            byte result = Check(roomId, out room);
            RoomData data = room != null ? room.data : new RoomData(roomId, null, null);
            if (result == WarpResponseResultCode.SUCCESS)
            {
                rooms.Remove(roomId);
                subscribedRooms.Remove(roomId);
                if (joinedRoomId == roomId) joinedRoomId = null;
            }
            bool notify = result == WarpResponseResultCode.SUCCESS && lobbySubscribed;
            Tell(zoneListeners, l => l.onDeleteRoomDone(new RoomEvent(result, data)));
            if (notify) Tell(notifyListeners, l => l.onRoomDestroyed(data));
        }

        private byte Check(string roomId, out RoomState room)
        {
            room = null;
            if (!connected) return WarpResponseResultCode.CONNECTION_ERROR;
            if (roomId == null || !rooms.TryGetValue(roomId, out room)) return WarpResponseResultCode.RESOURCE_NOT_FOUND;
            return WarpResponseResultCode.SUCCESS;
        }

        private static RoomData DataOf(RoomState room, string roomId) { return room != null ? room.data : new RoomData(roomId, null, null); }

        // ---- a room ----
        public void SubscribeRoom(string roomId)
        {
            RoomState room;
            byte result = Check(roomId, out room);
            if (result == WarpResponseResultCode.SUCCESS) subscribedRooms.Add(roomId);
            Tell(roomListeners, l => l.onSubscribeRoomDone(new RoomEvent(result, DataOf(room, roomId))));
        }

        public void UnsubscribeRoom(string roomId)
        {
            RoomState room;
            byte result = Check(roomId, out room);
            if (result == WarpResponseResultCode.SUCCESS && !subscribedRooms.Remove(roomId)) result = WarpResponseResultCode.BAD_REQUEST;
            Tell(roomListeners, l => l.onUnSubscribeRoomDone(new RoomEvent(result, DataOf(room, roomId))));
        }

        public void JoinRoom(string roomId)
        {
            RoomState room;
            byte result = Check(roomId, out room);
            if (result == WarpResponseResultCode.SUCCESS && !room.users.Contains(userName) && room.users.Count >= room.maxUsers)
                result = WarpResponseResultCode.BAD_REQUEST;
            if (result == WarpResponseResultCode.SUCCESS)
            {
                if (joinedRoomId != null && joinedRoomId != roomId && rooms.ContainsKey(joinedRoomId)) rooms[joinedRoomId].users.Remove(userName);
                if (!room.users.Contains(userName)) room.users.Add(userName);
                joinedRoomId = roomId;
            }
            bool notify = result == WarpResponseResultCode.SUCCESS && subscribedRooms.Contains(roomId);
            Tell(roomListeners, l => l.onJoinRoomDone(new RoomEvent(result, DataOf(room, roomId))));
            if (notify) Tell(notifyListeners, l => l.onUserJoinedRoom(room.data, userName));
        }

        public void LeaveRoom(string roomId)
        {
            RoomState room;
            byte result = Check(roomId, out room);
            if (result == WarpResponseResultCode.SUCCESS && joinedRoomId != roomId) result = WarpResponseResultCode.BAD_REQUEST;
            if (result == WarpResponseResultCode.SUCCESS)
            {
                room.users.Remove(userName);
                joinedRoomId = null;
            }
            bool notify = result == WarpResponseResultCode.SUCCESS && subscribedRooms.Contains(roomId);
            Tell(roomListeners, l => l.onLeaveRoomDone(new RoomEvent(result, DataOf(room, roomId))));
            if (notify) Tell(notifyListeners, l => l.onUserLeftRoom(room.data, userName));
        }

        public void GetLiveRoomInfo(string roomId)
        {
            RoomState room;
            byte result = Check(roomId, out room);
            string[] users = room != null ? room.users.ToArray() : new string[0];
            // The custom data is always empty and no room properties are sent, unlike AppWarp's
            // event, which also carries them.
            Tell(roomListeners, l => l.onGetLiveRoomInfoDone(new LiveRoomInfoEvent(result, DataOf(room, roomId), users, string.Empty)));
        }

        // ---- chat and updates ----
        /// <summary>Chat goes to the joined room, else to the lobby, and reaches this client if it is subscribed there.</summary>
        public void SendChat(string message)
        {
            string location = joinedRoomId ?? (inLobby ? lobby.getId() : null);
            byte result = !connected ? WarpResponseResultCode.CONNECTION_ERROR : location == null ? WarpResponseResultCode.BAD_REQUEST : WarpResponseResultCode.SUCCESS;
            bool notify = result == WarpResponseResultCode.SUCCESS && (joinedRoomId != null ? subscribedRooms.Contains(joinedRoomId) : lobbySubscribed);
            Tell(chatListeners, l => l.onSendChatDone(result));
            if (notify) Tell(notifyListeners, l => l.onChatReceived(new ChatEvent(userName, message)));
        }

        /// <summary>Only this client is online here: a private chat to anyone else finds no one.</summary>
        public void SendPrivateChat(string toUser, string message)
        {
            byte result = !connected ? WarpResponseResultCode.CONNECTION_ERROR : toUser == userName ? WarpResponseResultCode.SUCCESS : WarpResponseResultCode.RESOURCE_NOT_FOUND;
            Tell(chatListeners, l => l.onSendPrivateChatDone(result));
            if (result == WarpResponseResultCode.SUCCESS) Tell(notifyListeners, l => l.onPrivateChatReceived(userName, message));
        }

        public void SendUpdatePeers(byte[] update)
        {
            byte result = !connected ? WarpResponseResultCode.CONNECTION_ERROR : joinedRoomId == null ? WarpResponseResultCode.BAD_REQUEST : WarpResponseResultCode.SUCCESS;
            bool notify = result == WarpResponseResultCode.SUCCESS && subscribedRooms.Contains(joinedRoomId);
            Tell(updateListeners, l => l.onSendUpdateDone(result));
            if (notify) Tell(notifyListeners, l => l.onUpdatePeersReceived(new UpdateEvent(update)));
        }

        /// <summary>As SendUpdatePeers, without the done callback.</summary>
        public void SendUDPUpdatePeers(byte[] update)
        {
            if (connected && joinedRoomId != null && subscribedRooms.Contains(joinedRoomId)) Tell(notifyListeners, l => l.onUpdatePeersReceived(new UpdateEvent(update)));
        }
    }
}
