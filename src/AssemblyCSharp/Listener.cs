/*
 * Receives the AppWarp multiplayer client's callbacks for connection, lobby, room, chat, peer
 * update and turn events, and passes most of them on to the AppWarpController that Start fetches
 * from the same GameObject. Callbacks that are not forwarded either write to the Unity console or
 * prepend to an in-memory text log that getDebug returns. The state field links the callbacks to
 * the outgoing side: a successful lobby or room join sets it to 1, and only then do sendMsg and
 * sendBytes reach the WarpClient. Connection loss and an opponent's pause are handled here
 * directly through GameManagerNew and the "GameScene" object rather than through the controller.
 */
namespace AssemblyCSharp {
    using com.shephertz.app42.gaming.multiplayer.client;
    using com.shephertz.app42.gaming.multiplayer.client.events;
    using com.shephertz.app42.gaming.multiplayer.client.listener;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Many of the seven listener interfaces' callbacks have empty bodies here, so those events are
    /// received and dropped.
    /// </summary>
    public class Listener : MonoBehaviour, ConnectionRequestListener, ChatRequestListener, 
    LobbyRequestListener, NotifyListener, RoomRequestListener, UpdateRequestListener, 
    ZoneRequestListener {
        /// <summary>
        /// Assigned in Start, so every callback that forwards to the controller needs Start to have
        /// run first, or it would dereference null.
        /// </summary>
        private AppWarpController m_appwarp;
        private string debug = string.Empty;
        private bool isRoomCreated;
        /// <summary>
        /// Starts at 0. Only onJoinLobbyDone and onJoinRoomDone write it, both with 1 on SUCCESS,
        /// and nothing in this class sets it back.
        /// </summary>
        private int state;

        public Listener() {
        }

        public void onSendPrivateUpdateDone(byte result) {
        }

        /// <summary>
        /// Prepends, so the newest entry comes first: from an empty log, Log("a") gives "a\n" and
        /// then Log("b") gives "b\na\n". The string keeps growing with each call.
        /// </summary>
        private void Log(string msg) {
            this.debug = msg + "\n" + this.debug;
        }

        /// <summary>
        /// Returns the whole accumulated log, newest line first.
        /// </summary>
        public string getDebug() {
            return this.debug;
        }

        /// <summary>
        /// Unity calls Start once before the first frame update. GetComponent looks only on this
        /// component's own GameObject and returns null if no AppWarpController is there.
        /// </summary>
        private void Start() {
            this.m_appwarp = base.GetComponent<AppWarpController>();
        }

        public void onConnectDone(ConnectEvent eventObj) {
            print(eventObj.getResult());
            // SUCCESS and SUCCESS_RECOVERED are handled identically and both report the connection
            // as up. CONNECTION_ERROR_RECOVERABLE is the only code that ends a match or schedules a
            // retry, and any other result is printed and otherwise ignored.
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS) {
                Debug.Log("onConnectDone : " + eventObj.getResult());
                this.m_appwarp.GetComponent<AppWarpController>().OnConnected();
            }
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS_RECOVERED) {
                Debug.Log("onConnectDone : " + eventObj.getResult());
                this.m_appwarp.GetComponent<AppWarpController>().OnConnected();
            }
            if (eventObj.getResult() == WarpResponseResultCode.CONNECTION_ERROR_RECOVERABLE) {
                // Inside a room a recoverable drop ends the match at once. Outside a room the
                // player is marked disconnected and a retry is scheduled instead.
                if (this.m_appwarp.isInRoom) {
                    GameObject.Find("GameScene").GetComponent<GameSceneManager>().GameEndDueToNetwork();
                }
                else {
                    GameManagerNew.instance.isConnected = false;
                    // Invoke finds the method by its name string, so renaming RecoverConnection
                    // would silently stop the retry. The 15f delay is in seconds.
                    base.Invoke("RecoverConnection", 15f);
                }
            }
        }

        /// <summary>
        /// The outcome comes back through onConnectDone. If it is CONNECTION_ERROR_RECOVERABLE
        /// again while not in a room, another attempt is scheduled 15 seconds later, so retries
        /// repeat until one of them succeeds or a room is entered.
        /// </summary>
        private void RecoverConnection() {
            WarpClient.GetInstance().RecoverConnection();
        }

        public void onInitUDPDone(byte res) {
        }

        public void onLog(string message) {
            this.Log(message);
        }

        public void onDisconnectDone(ConnectEvent eventObj) {
            Debug.Log("onDisconnectDone : " + eventObj.getResult());
        }

        public void onJoinLobbyDone(LobbyEvent eventObj) {
            // Any result other than SUCCESS is ignored: nothing is logged, the controller is not
            // told and state is left unchanged.
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS) {
                Debug.Log("onJoinLobbyDone : " + eventObj.getResult());
                this.m_appwarp.OnJoinedLobby();
                this.state = 1;
            }
        }

        public void onLeaveLobbyDone(LobbyEvent eventObj) {
            Debug.Log("onLeaveLobbyDone : " + eventObj.getResult());
            this.m_appwarp.OnLeaveLobbyDone();
        }

        public void onSubscribeLobbyDone(LobbyEvent eventObj) {
            Debug.Log("onSubscribeLobbyDone : " + eventObj.getResult());
            // The controller is told only on SUCCESS, although the result is logged in every
            // case.
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS) {
                this.m_appwarp.OnSubscribeLobbyDone();
            }
        }

        public void onUnSubscribeLobbyDone(LobbyEvent eventObj) {
            Debug.Log("onUnSubscribeLobbyDone : " + eventObj.getResult());
            this.m_appwarp.OnUnsubscribeLobbyDone();
        }

        /// <summary>
        /// The result code is not checked, so the controller receives the event even when the
        /// request failed.
        /// </summary>
        public void onGetLiveLobbyInfoDone(LiveRoomInfoEvent eventObj) {
            print("getting live lobby info");
            this.m_appwarp.SetOnlineUsers(eventObj);
        }

        public void onDeleteRoomDone(RoomEvent eventObj) {
            Debug.Log("onDeleteRoomDone : " + eventObj.getResult());
        }

        public void onGetAllRoomsDone(AllRoomsEvent eventObj) {
            Debug.Log("onGetAllRoomsDone : " + eventObj.getResult());
            // Room ids are only printed to the console; nothing is stored or forwarded.
            foreach (string str in eventObj.getRoomIds()) {
                print(str);
            }
        }

        public void onCreateRoomDone(RoomEvent eventObj) {
            // The controller is not told here; it learns of new rooms through the onRoomCreated
            // notification.
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS) {
                Debug.Log(eventObj.getData().getRoomOwner());
            }
        }

        public void onGetOnlineUsersDone(AllUsersEvent eventObj) {
            Debug.Log("onGetOnlineUsersDone : " + eventObj.getResult());
            foreach (string str in eventObj.getUserNames()) {
                print(str.ToString());
            }
        }

        public void onGetLiveUserInfoDone(LiveUserInfoEvent eventObj) {
            this.m_appwarp.onGetLiveUserInfoDone(eventObj);
        }

        public void onSetCustomUserDataDone(LiveUserInfoEvent eventObj) {
            Debug.Log("onSetCustomUserDataDone : " + eventObj.getResult());
            // BuyInHasSet runs whatever the result, failed requests included.
            this.m_appwarp.BuyInHasSet();
        }

        public void onGetMatchedRoomsDone(MatchedRoomsEvent eventObj) {
            Debug.Log("GetMatchedRooms event received with success status");
            // A null room list is dropped without telling the controller, while an empty array is
            // still forwarded.
            if (eventObj.getRoomsData() != null) {
                foreach (RoomData data in eventObj.getRoomsData()) {
                    Debug.Log("Room ID:" + data.getId());
                }
                this.m_appwarp.OnGetMatchedRoomsDone(eventObj.getRoomsData());
            }
        }

        public void onSubscribeRoomDone(RoomEvent eventObj) {
            print("subscribing room: " + eventObj.getResult());
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS) {
                Debug.Log("onSubscribeRoomDone");
                this.m_appwarp.OnSubscribeRoomDone();
            }
        }

        public void onUnSubscribeRoomDone(RoomEvent eventObj) {
            this.m_appwarp.OnUnsubscribeRoomDone();
        }

        public void onJoinRoomDone(RoomEvent eventObj) {
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS) {
                print("room joined, name is: " + eventObj.getData().getName());
                this.m_appwarp.OnJoinedRoom();
                // Joining a room enables sending in the same way a lobby join does.
                this.state = 1;
            }
            else {
                Debug.Log(eventObj.getResult());
            }
        }

        public void onLockPropertiesDone(byte result) {
            this.Log("onLockPropertiesDone : " + result);
        }

        public void onUnlockPropertiesDone(byte result) {
            this.Log("onUnlockPropertiesDone : " + result);
        }

        public void onLeaveRoomDone(RoomEvent eventObj) {
            Debug.Log("onLeaveRoomDone : " + eventObj.getResult());
            this.m_appwarp.onLeaveRoomDone();
        }

        public void onGetLiveRoomInfoDone(LiveRoomInfoEvent eventObj) {
            Debug.Log("onGetLiveRoomInfoDone : " + eventObj.getResult());
            this.m_appwarp.OnGetLiveRoomInfoDone(eventObj);
        }

        public void onSetCustomRoomDataDone(LiveRoomInfoEvent eventObj) {
            Debug.Log("room data is: " + eventObj.getCustomData());
        }

        public void onUpdatePropertyDone(LiveRoomInfoEvent eventObj) {
            if (eventObj.getResult() == WarpResponseResultCode.SUCCESS) {
                this.Log("UpdateProperty event received with success status");
            }
            else {
                this.Log("Update Propert event received with fail status. Status is :" + eventObj.getResult().ToString());
            }
        }

        public void onSendChatDone(byte result) {
            this.Log("onSendChatDone result : " + result);
        }

        public void onSendPrivateChatDone(byte result) {
            this.Log("onSendPrivateChatDone : " + result);
        }

        public void onSendUpdateDone(byte result) {
        }

        public void onRoomCreated(RoomData eventObj) {
            // Only the room id is passed on, not the rest of the RoomData.
            this.m_appwarp.OnRoomCreated(eventObj.getId());
        }

        public void onRoomDestroyed(RoomData eventObj) {
            Debug.Log("onRoomDestroyed");
        }

        public void onUserLeftRoom(RoomData eventObj, string username) {
            this.m_appwarp.onUserLeft(eventObj.getId(), username);
        }

        public void onUserJoinedRoom(RoomData eventObj, string username) {
            print("onUserJoinedRoom : " + username);
            this.m_appwarp.OnUserJoinedRoom(eventObj.getId(), username);
        }

        public void onUserLeftLobby(LobbyData eventObj, string username) {
            Debug.Log("onUserLeftLobby : " + username);
            // Both a user leaving and a user joining the lobby trigger the same RefreshLobby call,
            // and the username is only logged.
            this.m_appwarp.RefreshLobby();
        }

        public void onUserJoinedLobby(LobbyData eventObj, string username) {
            print("user joined: " + username);
            this.m_appwarp.RefreshLobby();
        }

        /// <summary>
        /// This four-argument overload logs only the sender, while the three-argument one below
        /// logs every changed property.
        /// </summary>
        public void onUserChangeRoomProperty(RoomData roomData, string sender, 
        Dictionary<string, object> properties, 
        Dictionary<string, string> lockedPropertiesTable) {
            this.Log("onUserChangeRoomProperty : " + sender);
        }

        public void onPrivateChatReceived(string sender, string message) {
        }

        public void onMoveCompleted(MoveEvent move) {
        }

        public void onChatReceived(ChatEvent eventObj) {
            // Room chat is forwarded to the controller's OnPrivateChatReceived, while
            // onPrivateChatReceived itself does nothing.
            this.m_appwarp.OnPrivateChatReceived(eventObj.getSender(), eventObj.getMessage());
        }

        public void onUpdatePeersReceived(UpdateEvent eventObj) {
            // The raw byte payload goes to the controller unchanged, and any decoding happens
            // there.
            this.m_appwarp.onBytes(eventObj.getUpdate());
        }

        public void onUserChangeRoomProperty(RoomData roomData, string sender, 
        Dictionary<string, object> properties) {
            this.Log("Notification for User Changed Room Property received");
            this.Log(roomData.getId());
            this.Log(sender);
            // Each key and each value becomes its own log line, so a two-property change adds four
            // lines after the id and sender lines.
            foreach (KeyValuePair<string, object> pair in properties) {
                this.Log("KEY:" + pair.Key);
                this.Log("VALUE:" + pair.Value.ToString());
            }
        }

        public void sendMsg(string msg) {
            // Until state is 1 the message is dropped without any error or log entry.
            if (this.state == 1) {
                WarpClient.GetInstance().SendChat(msg);
            }
        }

        public void sendBytes(byte[] msg, bool useUDP) {
            if (this.state == 1) {
                // useUDP picks between the client's UDP and TCP peer updates; both calls are gated
                // by the same state check.
                if (useUDP) {
                    WarpClient.GetInstance().SendUDPUpdatePeers(msg);
                }
                else {
                    WarpClient.GetInstance().SendUpdatePeers(msg);
                }
            }
        }

        public void onUserPaused(string roomName, bool inLobby, string username) {
            // All three conditions must hold: the user paused inside a room rather than in the
            // lobby, the room matches CurrentRoomID, and the name matches the opponent's. A pause
            // by the local player or in another room therefore does nothing.
            if (!inLobby && roomName.Equals(GameManagerNew.instance.CurrentRoomID) && username.Equals(GameManagerNew.instance.OpponentChokerPlayer._playerScript.GetPlayerUserName())) {
                // CheckMateHandler receives the local player's PlayerNumber, not the opponent's.
                GameObject.Find("GameScene").GetComponent<GameSceneManager>().myGame.GetComponent<CurrentGame>().CheckMateHandler(GameManagerNew.instance._playerController._playerScript.PlayerNumber);
            }
        }

        public void onUserResumed(string roomName, bool inLobby, string username) {
        }

        public void onGameStarted(string sender, string roomId, string nextTurn) {
            // The three game-start values are only printed, one per line, and nothing else
            // happens.
            print(sender);
            print(roomId);
            print(nextTurn);
        }

        public void onGameStopped(string sender, string roomId) {
        }

        public void onStartGameDone(byte data) {
            print(data);
        }

        public void onStopGameDone(byte data) {
        }

        public void onGetMoveHistoryDone(byte data, MoveEvent[] move) {
            print("what d hell");
        }

        public void onSendMoveDone(byte move) {
            print("on send move");
        }

        public void onNextTurnRequest(string lastTurn) {
            // Turn requests are only recorded in the debug log, and no turn is taken.
            this.Log("onNextTurnRequest");
        }

        public void onPrivateUpdateReceived(string sender, byte[] update, bool isUDP) {
        }
    }
}
