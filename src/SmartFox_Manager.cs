/*
 * Connects a Unity client to a SmartFoxServer and logs the player in, going through a separate
 * signup zone when that login fails. It keeps the lobby, game rooms, invitations and moves in step
 * with GameManagerNew. Start registers the event handlers, and FixedUpdate pumps the client's
 * event queue so those handlers run on Unity's update loop. A successful login joins the lobby.
 * That join lists stake rooms and lobby users and exchanges player data through the GetPlayerData
 * and SetPlayerData extension commands. Games are set up by an invitation handshake that ends in
 * CreateGame, and moves travel as a JSON "move" room variable read in OnRoomVariableUpdated.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Requests.Game;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities;

public partial class SmartFox_Manager : MonoBehaviour {
	/// <summary>
	/// Created in Start, and every request in this class goes through it, so Start must run before
	/// any public method is called.
	/// </summary>
	public SmartFox SFS_Instance;
	SmartFox_Room_Manager SF_Room_Manager;
	/// <summary>
	/// Set on joining the lobby. OnRoomVariableUpdated ignores updates for this room, and
	/// GetLobbyUsers reads its user list.
	/// </summary>
	Room LobbyRoom;
	/// <summary>
	/// Holds a RoomCreatedNowYouCanJoin invitation so OnUserSubscribedRoomGroup can reply to it
	/// later. Only OnInvitationReceive assigns it.
	/// </summary>
	Sfs2X.Entities.Invitation.Invitation inv;

	bool hasPlayerAssignedId;
	string username="demo_player";
	string password="YOUR_PASSWORD";
	string email="@gmail.com";
	/// <summary>
	/// Starts true. OnLoginError clears it so the next OnLogin is treated as the guest login into
	/// the signup zone, and OnLogin sets it back.
	/// </summary>
	bool HasLogin=true;
	string LoginZoneName="LoginZone";
	string SignupZoneName="SignupZone";
	public string ServerIP="127.0.0.1";
	public int ServerPort=9933;
	string CMD_Signup="$SignUp.Submit";
	string LobbyRoomName="Lobby";
	/// <summary>
	/// Makes only the first lobby join fetch player data; later lobby joins push local data through
	/// UpdatePlayerData instead.
	/// </summary>
	bool isGettingDataFirstTime=true;

	// Use this for initialization
	void Start () {
        SFS_Instance = new SmartFox();
        // Fetches the socket policy from the same address and port that ConnectWithSmartFoxServer
        // later connects to.
        Security.PrefetchSocketPolicy(ServerIP, ServerPort);

        SFS_Instance.AddEventListener (SFSEvent.CONNECTION, OnConnection);
		SFS_Instance.AddEventListener (SFSEvent.LOGIN, OnLogin);
		SFS_Instance.AddEventListener (SFSEvent.LOGIN_ERROR,OnLoginError);
		SFS_Instance.AddEventListener (SFSEvent.ROOM_ADD,OnRoomCreated);
		SFS_Instance.AddEventListener (SFSEvent.ROOM_CREATION_ERROR,RoomCreateError);
		SFS_Instance.AddEventListener (SFSEvent.ROOM_JOIN, OnRoomJoined);
		// A spectator switching to player is handled like a room join, so OnRoomJoined runs its
		// player branch for that room.
		SFS_Instance.AddEventListener (SFSEvent.SPECTATOR_TO_PLAYER, OnRoomJoined);
		SFS_Instance.AddEventListener (SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);
		SFS_Instance.AddEventListener (SFSEvent.USER_EXIT_ROOM, OnRoomLeft);
		SFS_Instance.AddEventListener (SFSEvent.LOGOUT, OnLogout);
		SFS_Instance.AddEventListener (SFSEvent.USER_ENTER_ROOM, OnUserJoinedRoom);
		SFS_Instance.AddEventListener (SFSEvent.INVITATION_REPLY, OnInvitationReply);
		SFS_Instance.AddEventListener (SFSEvent.INVITATION, OnInvitationReceive);
		SFS_Instance.AddEventListener (SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		SFS_Instance.AddEventListener (SFSEvent.ROOM_GROUP_SUBSCRIBE, OnUserSubscribedRoomGroup);
		SFS_Instance.AddEventListener (SFSEvent.ROOM_VARIABLES_UPDATE,OnRoomVariableUpdated);
		SFS_Instance.AddEventListener (SFSEvent.PRIVATE_MESSAGE, PrivateMessageReceived);
		SFS_Instance.AddEventListener (SFSEvent.CONNECTION_LOST, OnConnectionLost);
		SFS_Instance.AddEventListener (SFSEvent.CONNECTION_RETRY, OnConnectionRetry);

	}

	void OnConnectionRetry(BaseEvent e){

	}

	void OnConnectionLost (BaseEvent e){
		Debug.Log ("disconnecting");
		// Only a real online match in the Game scene is ended on connection loss; other play types
		// just disconnect.
		if (Application.loadedLevelName.Equals ("Game") && GameManagerNew.instance._currentGamePlayType.Equals (GameManagerNew.GamePlayType.Real))
			GameObject.Find ("GameScene").GetComponent<GameSceneManager> ().GameEndDueToNetwork ();
		if (SFS_Instance != null && SFS_Instance.IsConnected) {
			SFS_Instance.Disconnect ();
		}
	}

	/// <summary>
	/// Publishes a move as the "move" variable of the last joined room. Peers read it in
	/// OnRoomVariableUpdated, which expects JSON with a TurnOfPlayer field.
	/// </summary>
	public void UpdateRoomVariable(string myMove){
		List<RoomVariable> listOfVars = new List<RoomVariable>();
		RoomVariable updatedMove=new SFSRoomVariable("move",myMove);
		listOfVars.Add(updatedMove);
		SFS_Instance.Send(new SetRoomVariablesRequest(listOfVars, SFS_Instance.LastJoinedRoom));
	}

	void OnRoomVariableUpdated(BaseEvent e){

		// Lobby updates are ignored; only game-room variables drive the match.
		if (!SFS_Instance.LastJoinedRoom.Equals (LobbyRoom)) {
			Room room = (Room)e.Params ["room"];
			IList changedVars = (IList)e.Params["changedVars"];
		
			foreach (var item in changedVars) {
				Debug.LogError ("move updated: " + item);
			}


			// Only one branch runs per update, and buy-ins are checked before the move. An update
			// that changes Player1Buyin and move together therefore handles only the buy-in.
			if (!changedVars.Contains (ReservedRoomVariables.RV_GAME_STARTED)) {
			
				if (changedVars.Contains ("Player1Buyin")) {
					// PlayerNumber -1 marks the seat whose PlayerId is not 1, so Player1Buyin is
					// the opponent's buy-in for it. The Player2Buyin branch mirrors this for
					// PlayerNumber 1.
					if (GameManagerNew.instance._playerController._playerScript.PlayerNumber == -1) {
						GameManagerNew.instance.OpponentBuyIn = Convert.ToDouble (room.GetVariable ("Player1Buyin").Value);
						GameManagerNew.instance.OpponentChokerPlayer._playerScript.SetChokerMoney (GameManagerNew.instance.OpponentBuyIn);
					}
				} else if (changedVars.Contains ("Player2Buyin")) {
					if (GameManagerNew.instance._playerController._playerScript.PlayerNumber == 1) {
						GameManagerNew.instance.OpponentBuyIn = Convert.ToDouble (room.GetVariable ("Player2Buyin").Value);
						GameManagerNew.instance.OpponentChokerPlayer._playerScript.SetChokerMoney (GameManagerNew.instance.OpponentBuyIn);
					}
				}else if (changedVars.Contains ("move")) {
					Dictionary<string,object> moveData =
								MiniJSON.Json.Deserialize (room.GetVariable ("move").Value.ToString ()) as Dictionary<string,object>;
					// The sender names the next player. The client whose username matches applies
					// the move, a spectator replays it, and any other client does nothing.
					string nextTurn = moveData ["TurnOfPlayer"] as string;
					Debug.Log (nextTurn);
					if (nextTurn != null && nextTurn != string.Empty) {
						if (nextTurn.Equals (GameManagerNew.instance._playerController._playerScript.GetPlayerUserName ())) {
							GameManagerNew.instance.MessageReceived (GameManagerNew.instance.invitedPlayerName, room.GetVariable ("move").Value.ToString ());
							Debug.Log ("move changed");
						} else if (IsSpectating ()) {
							SpectatorMove (room.GetVariable ("move").Value.ToString ());
						}
					}
				}

			}else if(room!=null && (bool)room.GetVariable (ReservedRoomVariables.RV_GAME_STARTED).Value){
				foreach (User eachUser in room.UserList) {
					if (eachUser.Name.Equals (GameManagerNew.instance._playerController._playerScript.GetPlayerUserName ())) {
						// Server PlayerId 1 becomes PlayerNumber 1 and the other seat becomes -1;
						// for example, local PlayerId 2 gives local -1 and opponent 1. Every other
						// user in the list is written as the opponent's username, and the last one
						// wins.
						if (eachUser.PlayerId == 1) {
							GameManagerNew.instance._playerController._playerScript.PlayerNumber = 1;
							GameManagerNew.instance.OpponentChokerPlayer._playerScript.PlayerNumber = -1;
						} else {
							GameManagerNew.instance._playerController._playerScript.PlayerNumber = -1;
							GameManagerNew.instance.OpponentChokerPlayer._playerScript.PlayerNumber = 1;
						}
					} else {
						GameManagerNew.instance.OpponentChokerPlayer._playerScript.SetPlayerUsername (eachUser.Name);
						//set opponent
					}
				}

				// Opponent data, the joined flag and the Real play type are set only after both
				// seats are known.
				GameManagerNew.instance.PopulateOpponentData ();
				GameManagerNew.instance.isOpponentJoined = true;
				GameManagerNew.instance.RoomJoined ();
				GameManagerNew.instance._currentGamePlayType = GameManagerNew.GamePlayType.Real;


				//GameStarted
				Debug.Log ("Game started: ");
			}else{
				Debug.Log ("Game end");
			}
		}
	}
		
	/// <summary>
	/// Pushes local money, golds and trophies (taken from the player level) to the SetPlayerData
	/// extension. Its response triggers GetPlayerData for the local user, which reloads these
	/// values from the server.
	/// </summary>
	public void UpdatePlayerData(){
		ISFSObject p = new SFSObject ();
		p.PutDouble ("money", GameManagerNew.instance._playerController._playerScript.GetPlayerMoney ());
		p.PutInt ("golds", GameManagerNew.instance._playerController._playerScript.GetPlayerGolds ());
		p.PutInt ("trophies", GameManagerNew.instance._playerController._playerScript.GetPlayerLevel ());
		Debug.LogError (GameManagerNew.instance._playerController._playerScript.GetExtraTime());
		p.PutUtfString ("PlayerUsername", GameManagerNew.instance._playerController._playerScript.GetPlayerUserName ());
		SFS_Instance.Send (new ExtensionRequest ("SetPlayerData", p, SFS_Instance.LastJoinedRoom));
	}

	void GameStarted(){
	}
	/// <summary>
	/// Branches on the InvitationType param. PlayWithMe goes to GenerateInvitation with the
	/// sender's buy-in parsed from text. RoomCreatedNowYouCanJoin, sent by CreateGame, is stored in
	/// inv and accepted at once.
	/// </summary>
	void OnInvitationReceive (BaseEvent	e){
		Sfs2X.Entities.Invitation.Invitation invite = (Sfs2X.Entities.Invitation.Invitation)e.Params ["invitation"];
		User invitee = invite.Invitee;
		User invitedUser = invite.Inviter;
		SFSObject res = (SFSObject)invite.Params;
		string roomName=res.GetUtfString("RoomName");
		string roomStake=res.GetUtfString("RoomStake");
		string senderBuyIn=res.GetUtfString("SenderBuyIn");
		string invitationType=res.GetUtfString("InvitationType");
		string roomGroup=res.GetUtfString("RoomGroup");
		if(invitationType.Equals("PlayWithMe")){
			GameManagerNew.instance.GenerateInvitation (invitedUser.Name, roomName, roomStake, Convert.ToDouble(senderBuyIn), invite);
		}else if(invitationType.Equals("RoomCreatedNowYouCanJoin")){
			inv = invite;
			
			SFS_Instance.Send(new InvitationReplyRequest(invite, Sfs2X.Entities.Invitation.InvitationReply.ACCEPT));
		}
		Debug.Log ("invitation received by: "+invitedUser.Name+" "+roomName+" "+roomStake+" "+senderBuyIn);
		
	}
	/// <summary>
	/// In this handshake a REFUSE reply from the invitee signals acceptance (see
	/// InvitationResponse). REFUSE therefore makes the inviter create a game named after itself
	/// with the invitee, and any other reply is passed to InvitationRejected.
	/// </summary>
	void OnInvitationReply (BaseEvent e){

		Debug.Log ("invitation received: "+Convert.ToInt32(e.Params ["reply"]));

		int invitationReply = Convert.ToInt32 (e.Params ["reply"]);
		if (invitationReply == (int)Sfs2X.Entities.Invitation.InvitationReply.REFUSE) {
			User invitee = (User)e.Params["invitee"];
			SFSObject data = (SFSObject)e.Params["data"];
			
			CreateGame (GameManagerNew.instance._playerController._playerScript.GetPlayerUserName(), invitee);
			
		} else {
			Debug.Log ("rejected");
			GameManagerNew.instance.InvitationRejected();
		}
	}
	/// <summary>
	/// Replies ACCEPT again to the invitation stored in inv once a room group subscription arrives.
	/// </summary>
	void OnUserSubscribedRoomGroup(BaseEvent e){

		SFS_Instance.Send(new InvitationReplyRequest(inv, Sfs2X.Entities.Invitation.InvitationReply.ACCEPT));
		Debug.Log ("room subscribed");
	}
	
	void FindUser(){
	}
	/// <summary>
	/// Another user entering the lobby refreshes the lobby list; entries into other rooms are only
	/// logged.
	/// </summary>
	void OnUserJoinedRoom (BaseEvent e){
		Room room = (Room)e.Params ["room"];
		Debug.Log ("Room joined: "+room.Id);
		if(room.Name.Equals(LobbyRoomName)){
			LobbyRoom=room;			
			GetLobbyUsers();
		}
	}
	void RoomCreateError (BaseEvent e){
		Debug.Log("room created error: "+e.Params ["errorMessage"]);
	}

	/// <summary>
	/// Credentials are read from the player script at connect time and the login targets LoginZone.
	/// A failure leads to OnLoginError and the signup path.
	/// </summary>
	void OnConnection(BaseEvent e){

		if ((bool)e.Params ["success"]) {
				username=GameManagerNew.instance._playerController._playerScript.GetPlayerUserName();
				password=GameManagerNew.instance._playerController._playerScript.GetPassword();
				Debug.Log ("Successfully Connected!");
				SFS_Instance.Send(new LoginRequest(username,password, LoginZoneName));
		} else {
			Debug.Log ("Connection Failed! "+e.Params ["errorMessage"]);
		}
	}
	/// <summary>
	/// On the signup path this runs twice. After the guest login into SignupZone (HasLogin false)
	/// it sends the signup command, and after OnLogout's re-login it joins the lobby. Normal logins
	/// go straight to the lobby branch.
	/// </summary>
	void OnLogin (BaseEvent e){
		if (!HasLogin) {
			HasLogin=true;
			Debug.Log ("Logged In: " + e.Params ["user"]);
			ISFSObject SignupParams = new SFSObject ();
			SignupParams.PutUtfString ("username", username);
			SignupParams.PutUtfString ("password", password);
			// The email is the username followed by the email field. New accounts start with 10000
			// money, 10 trophies and zero for the rest.
			SignupParams.PutUtfString ("email",username+email);
			SignupParams.PutDouble ("money", 10000);
			SignupParams.PutInt ("golds", 0);
			SignupParams.PutInt ("trophies", 10);
			SignupParams.PutInt ("extra_card_conversion", 0);
			SignupParams.PutInt ("extra_time", 0);
			SignupParams.PutInt ("extra_move_undo", 0);
			SFS_Instance.Send( new ExtensionRequest( CMD_Signup, SignupParams ));
			GameManagerNew.instance.isUserCreated=true;
		} else {

			Debug.Log ("Successfully logged in to lobby");
			SFS_Instance.Send (new JoinRoomRequest (LobbyRoomName));
			GameManagerNew.instance.OnConnected();
		}
	}
	void OnLoginError (BaseEvent e){
		// Empty credentials log in as a guest to the signup zone. The password kept for signup is
		// the one read in OnConnection.
		HasLogin = false;
		username=GameManagerNew.instance._playerController._playerScript.GetPlayerUserName();
		SFS_Instance.Send(new LoginRequest(String.Empty,String.Empty,SignupZoneName));
	}
	void OnExtensionResponse (BaseEvent e){
		Debug.Log ("response coming");
		// Intercept messages from the server
		string cmd = (string)e.Params ["cmd"];
		SFSObject sfsParams = (SFSObject)e.Params ["params"];
		// A signup success logs out, and OnLogout then logs in to LoginZone with the new username
		// and password, which completes the signup path.
		if(cmd==CMD_Signup){
			if (sfsParams.ContainsKey ("errorMessage")) {
				Debug.Log ("Signup Error: " + sfsParams.GetUtfString ("errorMessage"));
			}
			if (sfsParams.ContainsKey ("success")) {
				Debug.Log (username + " done");
				SFS_Instance.Send(new LogoutRequest());
				
			}
		}else if(cmd.Equals("GetPlayerData")){
			// Each PlayerData entry updates the local player if the username matches. Otherwise,
			// unless the name is in RestrictedToBeShownAvialable, it updates every _ChokerPlayer
			// without a PlayerController that carries that username. A null array skips all
			// updates.
			ISFSArray data = sfsParams.GetSFSArray("PlayerData");
			if(data!=null){
			for (int i = 0; i < data.Size (); i++) {
					ISFSObject player=data.GetSFSObject(i);
						if(player.GetUtfString("username").Equals(GameManagerNew.instance._playerController._playerScript.GetPlayerUserName())){
							GameManagerNew.instance._playerController._playerScript.SetChokerMoney(player.GetDouble("money"));
							GameManagerNew.instance._playerController._playerScript.SetChokerLevel(player.GetInt("trophies"));
							GameManagerNew.instance._playerController._playerScript.SetChokerGolds(player.GetInt("golds"));
							Debug.LogError(GameManagerNew.instance._playerController._playerScript.GetExtraTime());
						} else if (!GameManagerNew.instance.RestrictedToBeShownAvialable.Contains (player.GetUtfString ("username"))) foreach (_ChokerPlayer listed in FindObjectsOfType (typeof(_ChokerPlayer))) {
							if (listed.GetComponent<PlayerController> () == null && listed.GetPlayerUserName ().Equals (player.GetUtfString ("username"))) {
								listed.SetChokerMoney (player.GetDouble ("money"));
								listed.SetChokerLevel (player.GetInt ("trophies"));
								listed.SetChokerGolds (player.GetInt ("golds"));
							}
						}
						
				}
			}
			Debug.Log(sfsParams.GetUtfString("ExtensionName"));
		} else if(cmd.Equals("SetPlayerData")){
			Debug.Log ("data updated");
			GetPlayerData (GameManagerNew.instance._playerController._playerScript.GetPlayerUserName());
		}
	}
	public void ConnectWithSmartFoxServer(){
		SFS_Instance.Connect (ServerIP, ServerPort);
	}
	/// <summary>
	/// Only the part before '/' selects the group: a stake of "500/1000" looks up group "room_500"
	/// among the rooms this client already knows.
	/// </summary>
	public void GetRoomsOfGivenStakes(string stake){
		Debug.Log("getting rooms of given stake: "+stake.Split ('/')[0]);
		List<Room> roomList = SFS_Instance.GetRoomListFromGroup("room_"+stake.Split ('/')[0]);
		foreach (Room room in roomList) {
			Debug.Log(room.Name);
		}
		GameManagerNew.instance.SetRoomsInScene (roomList);
	}


	/// <summary>
	/// Creates and auto-joins a two-player room with up to three spectators in the current stake's
	/// group, leaving the last joined room. The room starts with RoomOwner set and both buy-ins at
	/// "0".
	/// </summary>
	public void CreateRoom(string roomName){
		string stake = GameManagerNew.instance.currentStake.Split('/')[0];
		RoomSettings settings = new RoomSettings(roomName);
		settings.GroupId = "room_" + stake;
		settings.MaxUsers=2;
		settings.IsGame=true;
		settings.MaxSpectators=3;
		RoomVariable owner=new SFSRoomVariable("RoomOwner",GameManagerNew.instance._playerController._playerScript.GetPlayerUserName());
		settings.Variables.Add(owner);
		settings.Variables.Add(new SFSRoomVariable("Player1Buyin","0"));
		settings.Variables.Add(new SFSRoomVariable("Player2Buyin","0"));
		SFS_Instance.Send( new CreateRoomRequest(settings, true, SFS_Instance.LastJoinedRoom) );
	}

	public void JoinRoom(string roomID){
		Debug.Log (roomID);
		Debug.Log (SFS_Instance.LastJoinedRoom);
		// From the lobby, -1 as the room to leave keeps the lobby joined; from any other room,
		// that room is left.
		SFS_Instance.Send ( new JoinRoomRequest (roomID, "12345678", (SFS_Instance.LastJoinedRoom.Name.Equals(LobbyRoomName))?-1:SFS_Instance.LastJoinedRoom.Id ) );
		// Stored so SendInvitation can send it as RoomName.
		GameManagerNew.instance.CurrentRoomID = roomID;
	}
	public void SpectateRoom(string roomID){
		// Joins as a spectator with no password.
		SFS_Instance.Send(new JoinRoomRequest(roomID, string.Empty, null, true));
	}
	/// <summary>
	/// A local user leaving the lobby for computer, dummy or spectating play finishes the lobby
	/// exit. A leave from a game room goes to SpectatorLeft first, then ends the match if users
	/// remain in the Game scene. Other lobby leaves refresh the lobby list.
	/// </summary>
	void OnRoomLeft (BaseEvent e){
		User leftUser = (User)e.Params["user"];
		Room roomLeft=(Room)e.Params["room"];

		if(leftUser.Name.Equals(GameManagerNew.instance._playerController._playerScript.GetPlayerUserName()) && roomLeft.Name.Equals(LobbyRoomName)){
			if(GameManagerNew.instance._currentGamePlayType.Equals(GameManagerNew.GamePlayType.Computer) || GameManagerNew.instance._currentGamePlayType.Equals(GameManagerNew.GamePlayType.Dummy) || IsSpectating()){
				GameManagerNew.instance.OnUnsubscribedLobbyDone ();
				return;
			}
		}
		if (!roomLeft.Name.Equals (LobbyRoomName)) {
			if (SpectatorLeft (leftUser, roomLeft))
				return;
			// CheckMateHandler gets the number of the player who stayed. With local PlayerNumber
			// 1, the opponent leaving passes 1 and the local user leaving passes -1.
			if (roomLeft.UserCount > 0 && Application.loadedLevelName.Equals("Game")) {
				if(leftUser.Name.Equals(GameManagerNew.instance._playerController._playerScript.GetPlayerUserName())){
					GameObject.Find("GameScene").GetComponent<GameSceneManager>().myGame.GetComponent<CurrentGame> ().CheckMateHandler (-GameManagerNew.instance._playerController._playerScript.PlayerNumber);
					return;
				}else{
					GameObject.Find("GameScene").GetComponent<GameSceneManager>().myGame.GetComponent<CurrentGame> ().CheckMateHandler (GameManagerNew.instance._playerController._playerScript.PlayerNumber);
					return;
				}
			}
		} else {
					GetLobbyUsers ();
		}
	}
	/// <summary>
	/// Lobby joins record the lobby, list rooms of the default 500 stake group and the lobby users,
	/// then load or push player data. Game-room joins send this player's buy-in and ready flag, or
	/// hand over to SpectatorJoined for a spectator.
	/// </summary>
	void OnRoomJoined(BaseEvent e) {
		Room room = (Room)e.Params ["room"];
		Debug.Log ("Room joined: "+room.Id);
		if (room.Name.Equals (LobbyRoomName)) {
			LobbyRoom = SFS_Instance.LastJoinedRoom;
			GetRoomsOfGivenStakes ("500");
			GetLobbyUsers ();
			if (isGettingDataFirstTime) {
				GetPlayerData (GameManagerNew.instance._playerController._playerScript.GetPlayerUserName());
				isGettingDataFirstTime=false;
			} else {
				UpdatePlayerData ();
			}
			
		} else {
			List<RoomVariable> listOfVars = new List<RoomVariable> ();
			RoomVariable buyin, isReady;
			User currentRoomUser = room.GetUserByName (GameManagerNew.instance._playerController._playerScript.GetPlayerUserName ());
			if (currentRoomUser.IsSpectator) {
				SpectatorJoined (room);
				return;
			}
			// PlayerId 1 writes the Player1 variables and any other id writes the Player2 ones,
			// matching the seats assigned when the game starts.
			if (currentRoomUser.PlayerId == 1) {
					isReady = new SFSRoomVariable ("IsPlayer1Ready", true);
					buyin = new SFSRoomVariable ("Player1Buyin", GameManagerNew.instance.SelectedBuyIn);
				} else {
					isReady = new SFSRoomVariable ("IsPlayer2Ready", true);
					buyin = new SFSRoomVariable ("Player2Buyin", GameManagerNew.instance.SelectedBuyIn);
				}

				listOfVars.Add (buyin);
				listOfVars.Add (isReady);

				// Both variables go in one request, so peers get them in a single update, which
				// OnRoomVariableUpdated handles through the buy-in name.
				SFS_Instance.Send (new SetRoomVariablesRequest (listOfVars, SFS_Instance.LastJoinedRoom));
		}
		
	}
	void OnRoomJoinError (BaseEvent e){
		Debug.Log ( e.Params [ "errorMessage" ] );
	}
	

	void FixedUpdate() {
		// The client queues events and dispatches them here, so every handler registered in Start
		// runs on the Unity update loop.
		SFS_Instance.ProcessEvents();
	}
	/// <summary>
	/// Runs only while connected, in this order: leave, logout, local room removal, then listener
	/// removal before Disconnect. Removing the listeners first stops OnLogout, which logs back in,
	/// and OnConnectionLost from handling the resulting events. The object is then destroyed.
	/// </summary>
	public void OnApplicationQuit(){
		if (SFS_Instance != null && SFS_Instance.IsConnected) {
			Debug.Log("quitting");
			SFS_Instance.Send( new LeaveRoomRequest() );
			SFS_Instance.Send( new LogoutRequest() );
			SFS_Instance.RemoveJoinedRoom(SFS_Instance.LastJoinedRoom);
			SFS_Instance.RemoveAllEventListeners();
			SFS_Instance.Disconnect ();
			Destroy(this.gameObject);
		}
	}
	/// <summary>
	/// Needs LobbyRoom set by a lobby join. Clears the shown players, adds each lobby user, and
	/// requests data for every user except this client; the answers fill their entries in
	/// OnExtensionResponse.
	/// </summary>
	public void GetLobbyUsers(){
		GameManagerNew.instance.AvailablePlayersReference.DestroyAvailablePlayers();
		foreach (User eachUser in LobbyRoom.UserList) {
			GameManagerNew.instance.SetOnineUsers(eachUser.Name,eachUser.Name);
			if (eachUser != SFS_Instance.MySelf)
				GetPlayerData (eachUser.Name);
		}
	}
	/// <summary>
	/// Builds a two-player room with up to five spectators and the move, buy-in, ready and owner
	/// variables, then requests it without auto-joining.
	/// </summary>
	void CreateGameRoom (string gameName, User invitee){

		RoomSettings settings = new RoomSettings( gameName );
		settings.IsGame = true;
		settings.MaxUsers = 2;
		settings.MaxSpectators = 5;
		List<RoomVariable> vars = new List<RoomVariable>();
		vars.Add(new SFSRoomVariable("move", "0-0"));
		vars.Add(new SFSRoomVariable("Player1Buyin", "0"));
		vars.Add(new SFSRoomVariable("Player2Buyin", "0"));
		vars.Add(new SFSRoomVariable("IsPlayer1Ready", false));
		vars.Add(new SFSRoomVariable("IsPlayer2Ready", false));
		vars.Add(new SFSRoomVariable("RoomOwner",GameManagerNew.instance._playerController._playerScript.GetPlayerUserName()));
		settings.Variables = vars;
		List<object> invitedUsersid = new List<object>();
		invitedUsersid.Add(invitee);
		SFS_Instance.Send(new CreateRoomRequest(settings, false, SFS_Instance.LastJoinedRoom));
	}
	public void JoinLobby(){
		// Passes the last joined room's id as the room to leave, or -1 when none has been joined.
		SFS_Instance.Send( new JoinRoomRequest (LobbyRoomName,string.Empty,SFS_Instance.LastJoinedRoom!=null?SFS_Instance.LastJoinedRoom.Id:-1,false));
	}
	public void LeaveLobby(){
		SFS_Instance.Send(new LeaveRoomRequest(SFS_Instance.LastJoinedRoom));
	}


	/// <summary>
	/// Creates a private server-side game named gameName with the ChokerExtension extension and
	/// invites the given user. The invitation params tell the invitee, in OnInvitationReceive, that
	/// the room exists. The inviter runs this after a REFUSE reply or an "accepted" private
	/// message.
	/// </summary>
	void CreateGame(string gameName, User invitee){
		SFSGameSettings settings = new SFSGameSettings( gameName );
		
		ISFSObject data = new SFSObject ();
		data.PutUtfString ("RoomName", gameName);
		data.PutUtfString ("RoomStake", GameManagerNew.instance.currentStake);
		data.PutUtfString ("SenderBuyIn", GameManagerNew.instance.SelectedBuyIn.ToString());
		data.PutUtfString ("InvitationType", "RoomCreatedNowYouCanJoin");
		
		settings.IsGame = true;
		settings.MaxUsers = 2;
		settings.MaxSpectators = 5;
		// The invitation expires after 100 seconds.
		settings.InvitationExpiryTime = 100;
		settings.IsPublic = false;
		// The three variables below plus one IsPlayerNReady flag per player, added in
		// OnRoomJoined, make five and stay within this cap.
		settings.MaxVariables = 6;
		settings.MinPlayersToStartGame = 2;
		// With two players required and start notification on, the server sets the reserved
		// game-started variable, which OnRoomVariableUpdated uses to assign seats.
		settings.NotifyGameStarted = true;
		settings.LeaveLastJoinedRoom = true;
		settings.GroupId = "room_" + GameManagerNew.instance.currentStake.Split ('/') [0];
		data.PutUtfString ("RoomGroup", settings.GroupId);
		
		List<RoomVariable> vars = new List<RoomVariable>();
		vars.Add(new SFSRoomVariable("move", "0-0"));
		vars.Add(new SFSRoomVariable("Player1Buyin", "0"));
		vars.Add(new SFSRoomVariable("Player2Buyin", "0"));

		settings.Variables = vars;
		settings.InvitationParams = data;
		RoomExtension se=new RoomExtension("ChokerExtension","com.telvarel.com.ChokerRequestHandlerExtension");
		settings.Extension = se;
		List<object> invitedUsersid = new List<object>();
		invitedUsersid.Add(invitee);
		settings.InvitedPlayers = invitedUsersid;
		SFS_Instance.Send(new CreateSFSGameRequest(settings));
}

	/// <summary>
	/// Sends an invitation with a 100 second expiry to a user looked up by name. The params carry
	/// CurrentRoomID as RoomName, the stake, this player's buy-in as text, and requestType, which
	/// the receiver's OnInvitationReceive switches on.
	/// </summary>
	public void SendInvitation(string invitedUsername,string requestType){
		GameManagerNew.instance.LogController.LogTracker("Challenge player");
		User invitedUser = SFS_Instance.UserManager.GetUserByName (invitedUsername);
		List<object> invitedUsersid = new List<object>();
		invitedUsersid.Add(invitedUser);
		
		ISFSObject data = new SFSObject ();
		data.PutUtfString ("RoomName", GameManagerNew.instance.CurrentRoomID);
		data.PutUtfString ("RoomStake", GameManagerNew.instance.currentStake);
		data.PutUtfString ("SenderBuyIn", GameManagerNew.instance.SelectedBuyIn.ToString());
		data.PutUtfString ("InvitationType", requestType);
		
		SFS_Instance.Send (new InviteUsersRequest (invitedUsersid, 100, data));
	}

	/// <summary>
	/// Accepting sends the private message AccepterBuyIn_ followed by the local buy-in, then a
	/// REFUSE reply that the inviter's OnInvitationReply treats as the cue to create the game.
	/// Rejecting only sends "rejected" as a private message.
	/// </summary>
	public void InvitationResponse(string invitation_response,Sfs2X.Entities.Invitation.Invitation invitation_Data){
		if (invitation_response.Equals ("accepted")) {
			Debug.Log ("accepting invitation");
			SFS_Instance.Send (new PrivateMessageRequest ("AccepterBuyIn_" + GameManagerNew.instance.SelectedBuyIn.ToString (),invitation_Data.Inviter.Id));
			SFS_Instance.Send (new InvitationReplyRequest (invitation_Data, Sfs2X.Entities.Invitation.InvitationReply.REFUSE));
		} else if (invitation_response.Equals ("rejected")) {
			Debug.Log ("rejecting invitation");
			SFS_Instance.Send (new PrivateMessageRequest ("rejected",invitation_Data.Inviter.Id));
		}
	}

	/// <summary>
	/// Messages sent by this client are ignored. For example, "AccepterBuyIn_250" sets the
	/// opponent's buy-in to 250 by taking the text after '_'.
	/// </summary>
	void PrivateMessageReceived(BaseEvent e){
		User u = (User)e.Params ["sender"];
		if (u != SFS_Instance.MySelf) {
			string response = (string)e.Params ["message"];
			if (response.Equals ("rejected")) {
				GameManagerNew.instance.InvitationRejected();
			} else if (response.Equals ("accepted")) {
				User invitee = (User)e.Params["invitee"];
				SFSObject data = (SFSObject)e.Params["data"];
				CreateGame (GameManagerNew.instance._playerController._playerScript.GetPlayerUserName(), invitee);
			}else if(response.Contains("AccepterBuyIn")){
				GameManagerNew.instance.OpponentBuyIn=Convert.ToDouble(response.Split('_')[1]);
				GameManagerNew.instance.OpponentChokerPlayer._playerScript.SetChokerMoney(GameManagerNew.instance.OpponentBuyIn);
			}
		}

	}
	/// <summary>
	/// Any logout, including the one after signup, immediately logs back in to LoginZone with the
	/// stored credentials.
	/// </summary>
	void OnLogout (BaseEvent e){
		SFS_Instance.Send (new LoginRequest (username, password, LoginZoneName));
	}
	/// <summary>
	/// Asks the GetPlayerData extension in the last joined room for one player's data; the answer
	/// arrives in OnExtensionResponse as a PlayerData array.
	/// </summary>
	void GetPlayerData (string username)
	{
		ISFSObject p = new SFSObject ();
		p.PutUtfString ("PlayerUsername", username);
		SFS_Instance.Send (new ExtensionRequest ("GetPlayerData", p, SFS_Instance.LastJoinedRoom));
	}


}
