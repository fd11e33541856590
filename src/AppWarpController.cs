using UnityEngine;
using System.Collections.Generic;
using System.Text;
using AssemblyCSharp;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;

/// <summary>
/// Owns the AppWarp client and sits on the same object as the Listener, which forwards every client
/// callback here. Start only initializes the client and registers the Listener: it does not connect,
/// since the lobby, the rooms and the moves go through SmartFox.
/// </summary>
public class AppWarpController : MonoBehaviour {

	// The game's rooms are SmartFox's (or the computer's table): the player is in one while the Game
	// level is up. The Listener reads it on a lost connection.
	public bool isInRoom { get { return Application.loadedLevelName.Equals ("Game"); } }
	private string joinedRoomID;

	void Start () {
		WarpClient.initialize (GameConstants.appWarpApiKey, GameConstants.appWarpSecretKey);
		Listener listener = GetComponent<Listener> ();
		WarpClient client = WarpClient.GetInstance ();
		client.AddConnectionRequestListener (listener);
		client.AddChatRequestListener (listener);
		client.AddLobbyRequestListener (listener);
		client.AddNotificationListener (listener);
		client.AddRoomRequestListener (listener);
		client.AddUpdateRequestListener (listener);
		client.AddZoneRequestListener (listener);
	}

	private GameManagerNew Manager {
		get { return Singleton<GameManagerNew>.instance; }
	}

	private string MyName () {
		return Manager._playerController._playerScript.GetPlayerUserName ();
	}

	#region callbacks from the Listener
	public void OnConnected () {
		Manager.OnConnected ();
	}

	// Joined the lobby: subscribe to it to hear about its users and rooms.
	public void OnJoinedLobby () {
		WarpClient.GetInstance ().SubscribeLobby ();
	}

	public void OnSubscribeLobbyDone () {
		WarpClient.GetInstance ().GetLiveLobbyInfo ();
	}

	public void SetOnlineUsers (LiveRoomInfoEvent eventObj) {
		if (eventObj.getResult () != WarpResponseResultCode.SUCCESS) {
			return;
		}
		foreach (string user in eventObj.getJoinedUsers ()) {
			Manager.SetOnineUsers (user, user);
		}
	}

	public void OnLeaveLobbyDone () {
		WarpClient.GetInstance ().UnsubscribeLobby ();
	}

	public void OnUnsubscribeLobbyDone () {
		Manager.OnUnsubscribedLobbyDone ();
	}

	public void RefreshLobby () {
		Manager.RefreshLobby ();
	}

	public void OnRoomCreated (string roomID) {
		Manager.OnRoomCreated (roomID);
	}

	public void OnGetMatchedRoomsDone (RoomData[] rooms) {
		Debug.Log ("AppWarp rooms matched: " + rooms.Length);
	}

	public void onGetLiveUserInfoDone (LiveUserInfoEvent eventObj) {
		Debug.Log ("onGetLiveUserInfoDone : " + eventObj.getResult ());
	}

	public void BuyInHasSet () {
		Debug.Log ("buy-in set on AppWarp");
	}

	public void OnSubscribeRoomDone () {
		Manager.SubscribeRoomDone ();
	}

	public void OnUnsubscribeRoomDone () {
		Debug.Log ("room unsubscribed");
	}

	// The player's role takes over once in the room (a spectator asks for the room's players).
	public void OnJoinedRoom () {
		Manager._playerController._playerScript.CallbackManager ();
	}

	public void onLeaveRoomDone () {
		joinedRoomID = null;
		Manager.onLeaveRoomDone ();
	}

	public void OnGetLiveRoomInfoDone (LiveRoomInfoEvent eventObj) {
		if (eventObj.getResult () == WarpResponseResultCode.SUCCESS) {
			Manager.CurrentPlayerReceived (eventObj.getJoinedUsers (), eventObj.getCustomData ());
		}
	}

	public void OnUserJoinedRoom (string roomID, string username) {
		if (roomID.Equals (Manager.CurrentRoomID) && !username.Equals (MyName ())) {
			Manager.isOpponentJoined = true;
		}
	}

	public void onUserLeft (string roomID, string username) {
		if (roomID.Equals (Manager.CurrentRoomID) && !username.Equals (MyName ())) {
			Manager.isOpponentJoined = false;
		}
	}

	// The room's chat comes back to its sender too; only the others' messages are moves to apply.
	public void OnPrivateChatReceived (string sender, string message) {
		if (!sender.Equals (MyName ())) {
			Manager._playerController._playerScript.MessageManager (sender, message);
		}
	}

	public void onBytes (byte[] update) {
		Debug.Log ("AppWarp update received: " + Encoding.UTF8.GetString (update));
	}
	#endregion

	#region requests from the game
	public void JoinRoom (string roomID) {
		joinedRoomID = roomID;
		WarpClient.GetInstance ().JoinRoom (roomID);
	}

	public void SubscribeRoom (string roomID) {
		WarpClient.GetInstance ().SubscribeRoom (roomID);
	}

	public void GetCurrentPlayers (string roomID) {
		WarpClient.GetInstance ().GetLiveRoomInfo (roomID);
	}

	public void LeaveRoom () {
		string roomID = joinedRoomID;
		WarpClient.GetInstance ().LeaveRoom (roomID);
		WarpClient.GetInstance ().UnsubscribeRoom (roomID);
	}

	public void Disconnect () {
		joinedRoomID = null;
		WarpClient.GetInstance ().Disconnect ();
	}

	public void OnApplicationQuit () {
		if (WarpClient.GetInstance () != null) {
			Disconnect ();
		}
	}

	// The invitation goes to the invited player as a private chat naming the room, stake and buy-in.
	public void SendInvitation (string username, string roomID, string stake, string buyIn) {
		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("InvitationType", "PlayWithMe");
		data.Add ("RoomName", roomID);
		data.Add ("RoomStake", stake);
		data.Add ("SenderBuyIn", buyIn);
		WarpClient.GetInstance ().SendPrivateChat (username, MiniJSON.Json.Serialize (data));
	}

	public void FetchPlayerDataFromAppwarp (mPlayer chokerPlayer) {
		Manager.ServiceLayerReference.GetComponent<CloudServices> ().FetchPlayerDataFromAppwarp (chokerPlayer);
	}
	#endregion
}
