/*
 * Keeps the player's money, stake and room state in one place and relays calls between the scene
 * managers, the SmartFox and AppWarp network layers, and the Facebook and cloud services. Start
 * builds the stake and buy-in lookup tables and lists the objects that must survive scene loads;
 * LoadScreen marks them persistent before every level change. Entering any game follows the same
 * path: set _currentGamePlayType, call LeaveLobby, and OnUnsubscribedLobbyDone then starts a
 * computer game, a dummy game or spectating based on that mode. Joining a table moves the buy-in
 * out of the balance into ActualMoney, and UpdateMoney later settles the result against it.
 * Opponent moves arrive as JSON through MessageReceived.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities;
using com.shephertz.app42.gaming.multiplayer.client;

public class GameManagerNew : Singleton<GameManagerNew>
{

	/// <summary>
	/// The current mode decides what OnUnsubscribedLobbyDone does once the lobby is left, which
	/// name PostOnFacebook inserts, and whether MessageReceived acts on moves; Spectator ignores
	/// them. Start leaves it at InLobby.
	/// </summary>
	public enum GamePlayType
	{
		InLobby,
		Real,
		Dummy,
		Computer,
		Spectator,
		WaitForDummy,
		WaitingForOpponentResponse
	};	
	

	
	public AnalyticsController LogController;
	/*
	 * getting references 
	 */
	public mPlayer OpponentPlayerControllerScript;
	public AppWarpController _appwarpController; // referencing to appwarpController !!!!!!!!!!! IMPORTANT
	public fbTestingScript FbManager;
	public SmartFox_Manager _SmartFoxManager;

	public PlayerController _playerController;
	public GameObject CurrentSceneReference;
	public GameObject ServiceLayerReference;
	public PlayerController OpponentChokerPlayer;

	public string IndividualInvitePlayerRoomID="322775192"; 
	public GameObject PopUpOfStakes;


	public string currentStake = "1";
	private string currentBuyLine = "100/500";
	public double currentStakeMoney = 25;
	public double currentStakeMinMoney = 25;
	public double currentStakeMaxMoney = 50;
	/// <summary>
	/// Amount taken from the balance when a table is joined. Start sets it to 10000, replacing this
	/// initializer, and SetIntegralBuyIn sets it to the minimum buy-in of the chosen stake.
	/// </summary>
	public double SelectedBuyIn = 15000;

	#region room request
	public AddAvailablePlayersDynamically AvailablePlayersReference;
	public GameObject InvitePlayersReference;
	public List<GameObject> Rooms=new List<GameObject>();
	private bool isMyTurn;
	private int OpponentPlayerDoneOperaions=0;
	public string Mode="easy";
	private bool dpFetched = false;
	private bool nameFetched = false;

	#endregion

	/// <summary>
	/// Set by the join, spectate and invitation paths and used for later join, spectate and delete
	/// calls; DeleteRoom clears it.
	/// </summary>
	public string CurrentRoomID=string.Empty;

	#region AppWarp Callbacks
	/// <summary>
	/// Acts only in the PlayerOptions scene and only when the created room's stake matches the
	/// current one. When I_CreatedRoom is set, it sends the invitation, records the room and clears
	/// the flag so the next creation is treated as quick play; otherwise it asks SmartFox for the
	/// rooms of that stake.
	/// </summary>
	public void OnRoomCreated(string roomID)
	{
		if (Application.loadedLevelName.Equals ("PlayerOptions")) {
			if (currentStake.Equals (recentRoomCreatedStake)) {
				// if creator wants to play with friend 
				if (I_CreatedRoom) {
					_appwarpController.SendInvitation (this.invitedPlayerName, roomID, recentRoomCreatedStake, SelectedBuyIn.ToString());
					print ("invited player name: " + this.invitedPlayerName);

					I_CreatedRoom = false;
					CurrentRoomID = roomID;
				} else {
					// for choker game quick play 
					RequestRoomsOfGivenStake (currentStake);
				}

			}
		}

	}

	/*
         * Cancelling the invitation and removing that room
         */

	void CancelSendInvitation ()
	{
		// The room was created only for the invitation, so it is deleted before the invite panels
		// are hidden.
		WarpClient.GetInstance ().DeleteRoom (CurrentRoomID); // removing the user created room because there is no need to
		GameObject.Find ("PlayerOptionScene").GetComponent<PlayerOptionSceenManager> ().InviteFriendDisplay.SetActive (false);
		GameObject.Find ("NotifyingOpponent").SetActive (false);
	}

	#endregion


	private int SpectateModeIndexer;
	public GamePlayType _currentGamePlayType;
	public bool isConnected;
	public string[] SpectatorQueue;
	public bool isOpponentJoined = false;
	public bool areBothPlayerJoined = false;

	public void UserCreated ()
	{
		// CurrentSceneReference must point at an object carrying PlayButtonSceneManager, otherwise
		// GetComponent returns null and the call throws.
		isUserCreated = true;
		CurrentSceneReference.GetComponent<PlayButtonSceneManager> ().UserCreated ();
	}
    

	#region Variable

	public double currentSelectedBuyInMinMoney;
	public double currentSelectedBuyInMaxMoney;
	public bool isInternalDummy=false;
	public string dummyName;
	public string recentRoomCreatedStake;
	private string recentCreatedRoomName;
	private bool I_CreatedRoom=false;
	public bool isTutorial = false;
	public double OpponentBuyIn;
	public string invitedPlayerName;
	public GameObject ShowSelectedBuyIn;
	public bool isLeaving=false;
	/// <summary>
	/// When set, SpectateRoom skips leaving the lobby and runs the lobby-left callback directly.
	/// </summary>
	public bool hasLostAndSpectating=false;
	public bool isPieceConvertedFromInApp=false;
	public GameObject PieceToBeConverted;
	/// <summary>
	/// UpdateMoney reads this to choose between settling the game result and only restoring the
	/// balance kept off the table. Start resets it to false.
	/// </summary>
	public bool DidGameEndDueToNetworkError = false;
	public bool isNotifyingOpponentPanelClosedByMe = false;
	#endregion

	#region new Credential Module
	public CloudServices _CloudServicesReference;
	#endregion

	#region Start

	public GameSceneManager _GameSceneManagerComponent;
	public Dictionary<string, string> MyFacebookFriendsGamePlayers;
	public bool isUserCreated;
	/// <summary>
	/// Balance kept aside while at a table, excluding the buy-in. For example, a balance of 50000
	/// with a buy-in of 100 leaves 49900 here while the player's money becomes 100.
	/// </summary>
	public double ActualMoney;
	/// <summary>
	/// Snapshot taken before a computer game or tutorial; UpdateMoneyAfterPlayWithComputer adds the
	/// reward onto it.
	/// </summary>
	public double ActualMoneyBeforePlayWithComputer;

	/*
     * check and get reference of all objects as we are launching an Applaication It will save bettery and time for not finding
     *               every object when needed
     */
	public void Start ()
	{
		// The AnalyticsController must sit on the same GameObject, since MuteSound logs through
		// it.
		LogController = GetComponent<AnalyticsController>();
		MyFacebookFriendsGamePlayers = new Dictionary<string, string>();

		DidGameEndDueToNetworkError = false;

		VolumeStatus = true;
		_currentGamePlayType = GamePlayType.Real;


		/*
         * changing the roles for the two players
         * 		mine as local player
         * 		opponent as local boardPlayer
         * 
         */
		_playerController.ChangeRole ();
		OpponentChokerPlayer.ChangeRole ();
		OpponentPlayerControllerScript = OpponentChokerPlayer._playerScript;

		// Lets the player keep updating while the application is unfocused.
		Application.runInBackground = true;

		// Both table builders use Dictionary.Add, which throws ArgumentException on a duplicate
		// key, so each must run only once.
		UpdateRoomSelectedBuyIn ();
		UpdateIntegralStakes ();
		SelectedBuyIn = 10000;

		_currentGamePlayType = GamePlayType.InLobby;
/*
	Adding to be persisted objects here only
*/
		NotToBeDestroyed.Add (this.gameObject);
		// Listing an object here does not persist it yet; LoadScreen calls DontDestroyOnLoad on
		// the whole list before each level load.
		NotToBeDestroyed.Add (ServiceLayerReference);
		NotToBeDestroyed.Add (_playerController.gameObject);
		NotToBeDestroyed.Add (OpponentChokerPlayer.gameObject);
		NotToBeDestroyed.Add (GameObject.Find ("SoundManager"));

	}

	/// <summary>
	/// Maps a stake label to "min/max" buy-in. The minimum is always 20 times the small stake and
	/// the maximum 400 times it; for "25/50" that gives 500 and 10000.
	/// </summary>
	public Dictionary<string, string> roomsSelectedBuyIn = new Dictionary<string, string>();
	private Dictionary<string, string> IntegralStakes = new Dictionary<string, string>();

	public void UpdateRoomSelectedBuyIn ()
	{
		roomsSelectedBuyIn.Add ("1/2", "20/400");
		roomsSelectedBuyIn.Add ("2/5", "40/800");
		roomsSelectedBuyIn.Add ("5/10", "100/2000");
		roomsSelectedBuyIn.Add ("10/20", "200/4000");
		roomsSelectedBuyIn.Add ("25/50", "500/10000");
		roomsSelectedBuyIn.Add ("100/200", "2000/40000");
		roomsSelectedBuyIn.Add ("200/400", "4000/80000");
		roomsSelectedBuyIn.Add ("500/1K", "10000/200000");
		roomsSelectedBuyIn.Add ("1K/2K", "20000/400000");
		roomsSelectedBuyIn.Add ("2K/4K", "40000/800000");
		roomsSelectedBuyIn.Add ("5K/10K", "100000/2000000");
		roomsSelectedBuyIn.Add ("10K/20K", "200000/4000000");
		roomsSelectedBuyIn.Add ("20K/40K", "400000/8000000");
		roomsSelectedBuyIn.Add ("40K/80K", "800000/16000000");
		roomsSelectedBuyIn.Add ("100K/200K", "2000000/40000000");
		roomsSelectedBuyIn.Add ("200K/400K", "4000000/80000000");
		roomsSelectedBuyIn.Add ("400K/800K", "8000000/160000000");
		roomsSelectedBuyIn.Add ("500K/1M", "10000000/200000000");
		roomsSelectedBuyIn.Add ("1M/2M", "20000000/400000000");
		roomsSelectedBuyIn.Add ("2M/4M", "40000000/800000000");
		roomsSelectedBuyIn.Add ("5M/10M", "100000000/2000000000");
		roomsSelectedBuyIn.Add ("10M/20M", "200000000/4000000000");
		roomsSelectedBuyIn.Add ("20M/40M", "400000000/8000000000");
		roomsSelectedBuyIn.Add ("50M/100M", "1000000000/20000000000");
		roomsSelectedBuyIn.Add ("250M/500M", "5000000000/100000000000");
	}

	private void UpdateIntegralStakes ()
	{
		IntegralStakes.Add ("1/2", "1/2");
		IntegralStakes.Add ("2/5", "2/5");
		IntegralStakes.Add ("5/10", "5/10");
		IntegralStakes.Add ("10/20", "10/20");
		IntegralStakes.Add ("25/50", "25/50");
		IntegralStakes.Add ("100/200", "100/200");
		IntegralStakes.Add ("200/400", "200/400");
		IntegralStakes.Add ("500/1K", "500/1000");
		IntegralStakes.Add ("1K/2K", "1000/2000");
		IntegralStakes.Add ("2K/4K", "2000/4000");
		IntegralStakes.Add ("5K/10K", "5000/10000");
		IntegralStakes.Add ("10K/20K", "10000/20000");
		IntegralStakes.Add ("20K/40K", "20000/40000");
		IntegralStakes.Add ("40K/80K", "40000/80000");
		IntegralStakes.Add ("100K/200K", "100000/200000");
		IntegralStakes.Add ("200K/400K", "200000/400000");
		IntegralStakes.Add ("400K/800K", "400000/800000");
		IntegralStakes.Add ("500K/1M", "500000/1000000");
		IntegralStakes.Add ("1M/2M", "1000000/2000000");
		IntegralStakes.Add ("2M/4M", "2000000/4000000");
		IntegralStakes.Add ("5M/10M", "5000000/10000000");
		IntegralStakes.Add ("10M/20M", "10000000/20000000");
		IntegralStakes.Add ("20M/40M", "20000000/40000000");
		IntegralStakes.Add ("50M/100M", "50000000/100000000");
		IntegralStakes.Add ("250M/500M", "250000000/500000000");
	}

	/*
     * it updates the money of person after playing game with computer when quits the match
     */
	public void UpdateMoneyAfterPlayWithComputer ()
	{
		// The reward depends on the difficulty: 1000 for easy, 2000 for medium and 3000 for hard.
		// An unrecognised mode adds nothing, so the difference added to the snapshot is 0.
		double moneyBeforeReward = _playerController._playerScript.GetPlayerMoney ();
		if (PlayWithComputerMode.Equals ("easy")) {
			_playerController._playerScript.SetChokerMoney (_playerController._playerScript.GetPlayerMoney () + 1000);
		} else if (PlayWithComputerMode.Equals ("medium")) {
			_playerController._playerScript.SetChokerMoney (_playerController._playerScript.GetPlayerMoney () + 2000);
		} else if (PlayWithComputerMode.Equals ("hard")) {
			_playerController._playerScript.SetChokerMoney (_playerController._playerScript.GetPlayerMoney () + 3000);
		}
		// the lobby gives back the balance from before the game: the reward goes onto it
		ActualMoneyBeforePlayWithComputer += _playerController._playerScript.GetPlayerMoney () - moneyBeforeReward;
	}

	public void GetAllRooms ()
	{

	}

	public void SetSpectator (string spectators)
	{
		// "alice;bob" yields two entries. An empty string yields one empty entry, not an empty
		// array.
		SpectatorQueue = spectators.Split (';');
	}

	public void UpdateStake (string stake)
	{
		currentStake = stake;
		SetIntegralBuyIn (stake);
	}

	public void RequestRoomsOfGivenStake (string stake)
	{
		// The reply comes back through SetRoomsInScene.
		_SmartFoxManager.GetRoomsOfGivenStakes(stake);
	}

	public void SetIntegralBuyIn (string stake)
	{
		// For "5/10" this sets the stake bounds to 5 and 10, the buy-in bounds to 100 and 2000,
		// and SelectedBuyIn to 100.
		currentStake = stake;
		print (currentStake.Length);

		try{
			// A label missing from the table makes the indexer throw KeyNotFoundException, and the
			// catch below handles it.
			if (IntegralStakes [currentStake] != null) // if it is integral stakes and not the BUYin value
			{
				currentStakeMinMoney = Convert.ToDouble (IntegralStakes [currentStake].Split (new char[]{ '/' }) [0]);
				currentStakeMaxMoney = Convert.ToDouble (IntegralStakes [currentStake].Split (new char[]{ '/' }) [1]);
				currentSelectedBuyInMinMoney = Convert.ToDouble (roomsSelectedBuyIn [currentStake].Split (new char[]{ '/' }) [0]);
				currentSelectedBuyInMaxMoney = Convert.ToDouble (roomsSelectedBuyIn [currentStake].Split (new char[]{ '/' }) [1]);
				SelectedBuyIn = currentSelectedBuyInMinMoney;
			}
		}
		catch(Exception ex){
			Debug.Log(ex.ToString());
			// Any label without a table entry, or with a value that fails to convert, leaves the
			// buy-in at 10000000.
			SelectedBuyIn=10000000;
		}
	}




	public void SetRoomsInScene (List<Room> rooms)
	{
		// Matched rooms are shown only outside the Game scene; in the game they are dropped.
		if (!Application.loadedLevelName.Equals ("Game")) {
			CurrentSceneReference.GetComponent<PlayerOptionSceenManager>().OnGetMatchedRoomsDone(rooms);
		}



	}

	public void ConnectWithServer ()
	{
		_SmartFoxManager.ConnectWithSmartFoxServer();
	}
	public void JoinRoom (string roomID)
	{
		// Treats the room as a dummy game: after the lobby is left, OnUnsubscribedLobbyDone routes
		// to PlayWithDummy(string), which takes the buy-in and loads the Game scene.
		CurrentRoomID = roomID;

		_currentGamePlayType = GamePlayType.Dummy;
		dummyName = roomID;
		LeaveLobby ();

	}


	public void JoinRoomFromRoom (string roomID)
	{
		// In dummy mode the buy-in is moved out right away and the Game scene is loaded with no
		// server call. Any other mode asks SmartFox to take a seat in roomID.
		if(_currentGamePlayType.Equals(GamePlayType.Dummy)){
			ActualMoney = _playerController._playerScript.GetPlayerMoney ();
			ActualMoney = ActualMoney-SelectedBuyIn;
			print(ActualMoney);
			_playerController._playerScript.SetChokerMoney (SelectedBuyIn);
			LoadScreen ("Game");
		}
		else{

			CurrentRoomID = roomID;
			_SmartFoxManager.SitInRoom ();
		}
	}

	public void JoinRoom (string roomID, string stake)
	{
		// Sets the buy-in from the stake before leaving the lobby. The mode is left unchanged, so
		// OnUnsubscribedLobbyDone only starts something if the mode already asks for it.
		SetIntegralBuyIn (stake);
		CurrentRoomID = roomID;
		LeaveLobby ();
	}

	public bool hasJoinedRoom = false; // to ensure whethe he has join the room from this user or inviting player side.

	public void RoomJoined ()
	{
		// Guards against deducting the buy-in twice when both the joining and inviting side report
		// the join; it is cleared when UpdateMoney applies the game's result.
		if (!hasJoinedRoom) {
			// With money 50000 and a buy-in of 100, ActualMoney becomes 49900 and the player's
			// money at the table becomes 100.
			ActualMoney = _playerController._playerScript.GetPlayerMoney ();
			ActualMoney = ActualMoney - SelectedBuyIn;
			print (ActualMoney);
			_playerController._playerScript.SetChokerMoney (SelectedBuyIn);
			hasJoinedRoom = true;

		}
		// Loads the Game scene even on a repeated join, but without a second deduction.
		LoadScreen ("Game");
	}

	/*
     * Method to pass message to the opponent
     */
	public void MyMove (string move)
	{ // JSON		
		print ("my move: " + move);
		// The move string is sent as a SmartFox room variable; the other side receives it through
		// MessageReceived.
		_SmartFoxManager.UpdateRoomVariable(move);
	}

	public void GetPlayersDataFromFB (GameObject chokerPlayer)
	{

	}

	/*
     * it populates the data of the player fetched from FB
     */
	public void PopulateOpponentData ()
	{
		GetPlayerDataFromFB (OpponentChokerPlayer._playerScript);
	}

	/*
     * it is for first time when i am creating my profile
     * so i need username, money and other profile data to be populated from the server
     * 
     */
	public void GetPlayerDataFromAppwarp (mPlayer chokerPlayer) {
		ServiceLayerReference.GetComponent<CloudServices> ().FetchPlayerDataFromAppwarp (chokerPlayer);
	}

	public void GetOpponentDataFromAppwarp (mPlayer chokerPlayer)
	{
		_appwarpController.FetchPlayerDataFromAppwarp (chokerPlayer);
	}

	public bool GetMyTurnStatus ()
	{
		return isMyTurn;
	}




	public void SendInvitation ()
	{
		// The room ID is the local username, the same name CreateRoom gives the room it creates.
		CurrentRoomID = _playerController._playerScript.GetPlayerUserName ();
		_SmartFoxManager.SendInvitation(invitedPlayerName, "PlayWithMe");
	}


	public void GenerateInvitation (string username, string roomID, string stake, double opponentBuyIn,Invitation inv)
	{
		print (username);

		// The invite's stake becomes the current stake, and the temporary player object's money is
		// the opponent's buy-in, not their full balance.
		currentStake = stake;
		InvitePlayersReference = GameObject.Find ("InvitePlayersList");
		GameObject player = new GameObject ();
		player.AddComponent<_ChokerPlayer> ();

		_ChokerPlayer cp = player.GetComponent<_ChokerPlayer> ();
		cp.SetPlayerUsername (username);
	
		cp.SetChokerMoney (opponentBuyIn);

		PopulatePlayer (cp);
		player.name = cp.GetPlayerUserName ();
		InvitePlayersReference.GetComponent<AddInvitePlayersDynamically> ().CreateInvitelayersDynamically (cp, roomID, stake,inv);
		// Keeps the inviter out of the available-players list that SetOnineUsers fills.
		RestrictedToBeShownAvialable.Add (username);

		// Asks SmartFox for the lobby users again so the list is rebuilt with the inviter
		// excluded.
		RefreshLobby ();

	}

	public void SetDummies ()
	{
		// Adds one fixed placeholder name through the normal online-user path; the empty full name
		// is not used there.
		SetOnineUsers ("David_Dummy", string.Empty);

	}

	public List<string> RestrictedToBeShownAvialable = new List<string>();

	public void SetOnineUsers (string NewOnlineUser, string Fullname)
	{
		// Skips adding a player in the Game scene, for the local player's own name, and for anyone
		// already shown as an inviter. A new GameObject is created per call, so the same user
		// reported twice gets two entries.
		if (!Application.loadedLevelName.Equals ("Game") && !NewOnlineUser.Equals(Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerUserName()) && !RestrictedToBeShownAvialable.Contains(NewOnlineUser)) {
			// is not dummy operation
			GameObject player = new GameObject ();
			player.AddComponent<_ChokerPlayer> ();

			_ChokerPlayer cp = player.GetComponent<_ChokerPlayer> ();
			cp.SetPlayerUsername (NewOnlineUser);

			PopulatePlayer (cp);

				AvailablePlayersReference.CreateAvailablePlayersDynamically (cp);
		}

	}

	/*
	 * finding the room with new data and updating it
	 */
	public void UpdateRoomData (string roomID, int joinedUsers)
	{
		if (!Application.loadedLevelName.Equals ("Game")) {
			// Re-reads the room list from the scene each time. Every entry whose RoomMeta ID
			// matches gets the new joined-user count.
			Rooms = CurrentSceneReference.GetComponent<PlayerOptionSceenManager> ().GetRoomsList ();
			foreach (GameObject pos in Rooms) {
				if (pos.GetComponent<RoomMeta> ().RoomID.Equals (roomID)) {
					pos.GetComponent<RoomMeta> ().SetRoom (joinedUsers);
				}
			}
		}
	}

	public void OnUnsubscribedLobbyDone ()
	{
		// Leaving the lobby is asynchronous; this callback is where computer and dummy games
		// actually start, and a spectator joins the room, based on the mode set before LeaveLobby.
		if (_currentGamePlayType.Equals (GamePlayType.Computer)) {
			LoadScreen ("Game");
		} else if (_currentGamePlayType.Equals (GamePlayType.Dummy)) {
			this.PlayWithDummy("Muller Nesson");
		} else if (_currentGamePlayType.Equals (GamePlayType.Spectator)) {
			_SmartFoxManager.SpectateRoom (CurrentRoomID);
		}
	}

	public void LeaveLobby ()
	{
		// Asynchronous: the game actually starts in OnUnsubscribedLobbyDone.
		_SmartFoxManager.LeaveLobby ();
	}
	#endregion

	#region UI

	public void ValidateCredentials ()
	{
		// The username and password are read from the local player script; the result comes back
		// through CredentialValidationResponse.
		_CloudServicesReference.ValidateUser (_playerController._playerScript.GetPlayerUserName (), _playerController._playerScript.GetPassword ());
	}

	public void CredentialValidationResponse (bool isValid)
	{
		/*
         * callback from the server to client with the result of the player credentials validation
         */

		CurrentSceneReference.GetComponent<PlayButtonSceneManager>().CredentialValidationResponse(isValid);
	}

	#endregion
	/*
     * Populating the player instance from the Facebook server
     */
	public void GetPlayerDataFromFB(mPlayer player)
	{
		FbManager.FetchDataFromFB(player);

	}

	public void DisplayChokerPlayer ()
	{
		print (_playerController._playerScript.GetPlayerUserName ());
		print (_playerController._playerScript.GetPlayerFullName ());
		print (_playerController._playerScript.getPlayerFB_DP ());
		print (_playerController._playerScript.GetPlayerMoney ());
		print (_playerController._playerScript.GetPlayerGolds ());
		print (_playerController._playerScript.GetPlayerLevel ());

		// The printed values only go to the log; the visible effect is loading the PlayerOptions
		// scene.
		LoadScreen ("PlayerOptions");
	}

	public void LoadScreenPreWork() {
		// Persisting the objects which Scene will tell us
		foreach(GameObject obj in NotToBeDestroyed) {
			// Objects marked this way survive Application.LoadLevel, so references held here stay
			// valid in the next scene.
			DontDestroyOnLoad (obj);
		}
	}

	/// <summary>
	/// Persistent objects: Start fills it once, and CurrentPlayerReceived adds the two spectated
	/// players.
	/// </summary>
	List<GameObject> NotToBeDestroyed=new List<GameObject>();

	public void LoadScreen (string level)
	{
		// Method to perform operation before any level is loaded && [level] specified Callback
		LoadScreenPreWork();
		// Runs the persistence step first; objects missing from the list are destroyed with the
		// old scene.
		Application.LoadLevel (level);
	}

	/*
     * callback method when connection with server is established
     */
	public void OnConnected ()
	{
		// Forwarded only outside the Game scene, where CurrentSceneReference is expected to carry
		// PlayerOptionSceenManager.
		if (!Application.loadedLevelName.Equals ("Game")) {
			CurrentSceneReference.GetComponent<PlayerOptionSceenManager>().OnConnected();
		}

	}

	private void OpponentPlayerOperationDone ()
	{
		OpponentPlayerDoneOperaions++;

	}

	/*
     * Tutorial
     */
	public void FurtherTutorial ()
	{
		// Same flow as PlayWithComputer, but it keeps the last chosen difficulty ("easy" by
		// default) and sets isTutorial.
		_currentGamePlayType = GamePlayType.Computer;
		isTutorial = true;
		ActualMoneyBeforePlayWithComputer = _playerController._playerScript.GetPlayerMoney ();
		LeaveLobby ();
	}

	public void SubscribeRoomDone ()
	{
		// Joins the room through AppWarp, using the ID stored earlier.
		_appwarpController.JoinRoom (CurrentRoomID);

	}

	public void SpectateRoom (string RoomID)
	{
		// When the player has just lost inside a game, the lobby-left callback is called directly,
		// so its Spectator branch spectates CurrentRoomID at once.
		_currentGamePlayType = GamePlayType.Spectator;
		CurrentRoomID = RoomID;
		if (!hasLostAndSpectating) {
			LeaveLobby ();
		} else {
			OnUnsubscribedLobbyDone ();
		}
	}

	public void DeleteRoom ()
	{
		// Only clears the local ID; no server call is made here.
		CurrentRoomID = string.Empty;
	}

	public void PopulatePlayer ()
	{
		GetPlayerDataFromFB (_playerController._playerScript);

	}
	public void PopulatePlayer (mPlayer player)
	{
		GetPlayerDataFromFB (player);
	}

	/*
     * Spectator mode
     */

	public GameObject SpecPlayer1;

	public GameObject SpecPlayer2;

	public void GetCurrentPlayersOfRoom(string RoomID){
		_appwarpController.GetCurrentPlayers (RoomID);
	}

	public string RoomDataForSpectator;
	public string InviteSenderName;
	public void CurrentPlayerReceived(string[] players, string roomData){
		// Needs at least two names: the first becomes player number 1 and the second player number
		// -1.
		SpecPlayer1 = new GameObject();
		SpecPlayer1.AddComponent<_ChokerPlayer>();

		SpecPlayer2 = new GameObject();
		SpecPlayer2.AddComponent<_ChokerPlayer>();  

		mPlayer player1 = SpecPlayer1.GetComponent<_ChokerPlayer> ();
		mPlayer player2 = SpecPlayer2.GetComponent<_ChokerPlayer> ();

		player1.SetPlayerUsername(players[0]);
		player1.PlayerNumber = 1;
		player2.SetPlayerUsername(players[1]);
		player2.PlayerNumber = -1;

		// Added before LoadScreen so these objects are marked persistent and reach the Game scene.
		NotToBeDestroyed.Add (SpecPlayer1);
		NotToBeDestroyed.Add (SpecPlayer2);


		PopulatePlayer(player1);
		PopulatePlayer(player2);

		// Kept for the Game scene to read after the load.
		RoomDataForSpectator = roomData;

		LoadScreen ("Game");

	}
    #region messages
    public string PlayersPlacedPieces = "wpe2;wKe1;bpe7;bKe8;";
    public string PromotedPiece = "1";
    /// <summary>
    /// -1 until set. onLeaveRoomDone reacts only to 0 and 1.
    /// </summary>
    public int GameStatus = -1;
    private bool SpectatingFirstTime = true;
    /*
     * 
     * sending message handling 
     */
    public void MessageReceived (string sender, string message)
    {
		print ("message receiving: " + message);

		// Expects a JSON object with CurrentMove and optionally PromotedPiece and MyTimeLeft.
		// Non-object JSON or a missing CurrentMove stops here. PromotedPiece is overwritten, with
		// null when absent, even for spectators.
		var dict = Json.Deserialize (message) as Dictionary<string, object>;
		if (dict == null) {
			return;
		}
		object value;
		PromotedPiece = dict.TryGetValue ("PromotedPiece", out value) ? value as string : null;
		message = dict.TryGetValue ("CurrentMove", out value) ? value as string : null;
		if (message == null) {
			return;
		}

        if (!Singleton<GameManagerNew>.instance._currentGamePlayType.Equals(GameManagerNew.GamePlayType.Spectator))
        {

			print ("coming in real");
			if (message.Contains ("-")) {
				string[] moveCoordinates = message.Split ('-');
				// "-" is tested first, so a move holding both "-" and ";" takes this branch. It
				// needs three parts; for example "a-b-c" passes "a", "b" and "c".
				if (moveCoordinates.Length < 3) {
					return;
				}
				_GameSceneManagerComponent.myGame.GetComponent<CurrentGame> ().currentGame.GetOpponentMove (moveCoordinates [0], moveCoordinates [1], moveCoordinates [2]);
			}else if (message.Contains (";")) {
				string[] moveCoordinates = message.Split (';');
				if (moveCoordinates.Length < 2) {
					return;
				}
				// A move such as "e2;e4" is rejoined as "e2-e4" and passed both to the game and to
				// OpponentMove.
				_GameSceneManagerComponent.myGame.GetComponent<CurrentGame> ().currentGame.GetOpponentMove (moveCoordinates [0] + "-" + moveCoordinates [1]);
				Singleton<OpponentMove>.instance.MoveManager (moveCoordinates [0] + "-" + moveCoordinates [1]);
			} else if (message.Contains ("LeavingSpectator")) {

			}else{
				
				string time = dict.TryGetValue ("MyTimeLeft", out value) ? value as string : null;
				// Any other message is treated as a betting action: the call and raise controls
				// are shown before the game applies it.
				_GameSceneManagerComponent.CallMeta.GetComponent<CallButtonMeta> ().ShowCallMoneyComponents();
				_GameSceneManagerComponent.RaiseMeta.GetComponent<RaiseButtonMeta> ().ShowRaisedMoneyComponents();
				_GameSceneManagerComponent.myGame.GetComponent<CurrentGame> ().currentGame.GetOpponentMove (message);
				int timeLeft = 0;
				// A missing time leaves timeLeft at 0, which is then written. A time that fails to
				// parse skips the write and keeps the old value.
				if (time == null || int.TryParse (time, out timeLeft)) {
					_GameSceneManagerComponent.YouPlayerPanel.GetComponent<YouPlayerDetailMeta> ().currentTime = timeLeft;
				}
			}

		
        }


    }
    #endregion
    #region play with Computer
    /// <summary>
    /// Read by UpdateMoneyAfterPlayWithComputer and PostOnFacebook; only "easy", "medium" and
    /// "hard" earn a reward.
    /// </summary>
    private string PlayWithComputerMode = "easy";

    public void PlayWithComputer (string mode)
    {
        PlayWithComputerMode = mode;
        // The local player always takes player number 1 against the computer.
        _playerController._playerScript.PlayerNumber = 1;
        _currentGamePlayType = GamePlayType.Computer;

		// The snapshot must be taken before leaving the lobby, since the reward is later added
		// onto it.
		ActualMoneyBeforePlayWithComputer = _playerController._playerScript.GetPlayerMoney ();
        LeaveLobby();
    }
    #endregion
    #region appwarp zombie methods

    public void Disconnect ()
    {
        _appwarpController.Disconnect();
    }

	public void JoinLobby(){
		_SmartFoxManager.JoinLobby ();
	}

    public void PlayWithDummy ()
    {
        // Only sets the mode; nothing is joined or loaded here.
        _currentGamePlayType = GamePlayType.Dummy;
    }

	public void UpdateMoney (bool hasWon, double resultantMoney)
	{
		// Settles the balance against ActualMoney. With 49900 set aside and 250 left at the table,
		// the new balance is 50150. A win adds 10 to the level and a loss subtracts 10. Either way
		// hasJoinedRoom is cleared so the next join deducts again.
		if (!DidGameEndDueToNetworkError) {
			// update all the parameters from here

			print (ActualMoney);
			_playerController._playerScript.SetChokerMoney (ActualMoney + resultantMoney);

			if (hasWon) { // if game ended with win
				_playerController._playerScript.SetChokerLevel (_playerController._playerScript.GetPlayerLevel () + 10);

				hasJoinedRoom = false;

			} else { // if game ended with lost
				_playerController._playerScript.SetChokerLevel (_playerController._playerScript.GetPlayerLevel () - 10);
				hasJoinedRoom = false;
			}	

		} else { // due to some error game ended so, do not update the parameters
			// After a network error only the set-aside balance is written back; the level and
			// hasJoinedRoom are left unchanged.
			_playerController._playerScript.SetChokerMoney (ActualMoney);
		}
	}
	public void UpdateMoney(){
		// Pushes the local player's data to the server through SmartFox.
		_SmartFoxManager.UpdatePlayerData ();
	}

    public void HasLostAndSpectateManager()
    {
        // The flag must be set before SpectateRoom so that the lobby step is skipped.
        hasLostAndSpectating = true;
        SpectateRoom(CurrentRoomID);
    }

    public void LeaveRoom()
    {
	}

	public void SitSpectator ()
	{
		GameObject.Find ("GameScene").GetComponent<GameSceneManager> ().SitSpectator (); 
	}

	/*
     * to handle the case when game will start only if 
     * dummy has responsed later.
     */
	public void PlayWithDummy (string name)
	{
		// Unlike RoomJoined, the player's money is not set to the buy-in here; only ActualMoney is
		// reduced before the Game scene loads.
		_currentGamePlayType = GamePlayType.WaitForDummy;
		ActualMoney = _playerController._playerScript.GetPlayerMoney ();
		ActualMoney = ActualMoney-SelectedBuyIn;
		Debug.Log(ActualMoney);
		LoadScreen ("Game");
	


	}

	public void onLeaveRoomDone(){
		// Outside the game this rejoins the lobby. In the game, status 0 shows the main menu
		// button, and status 1 also re-enables the win button's collider.
		if (!Application.loadedLevelName.Equals ("Game")) {
			JoinLobby();
		} else {

			if (GameStatus == 0) {
				_GameSceneManagerComponent.MainMenuButton.SetActive (true);
			} else if (GameStatus == 1) {
				_GameSceneManagerComponent.MainMenuButton.SetActive (true);
				GameObject.Find ("WinButtonReal").GetComponent<BoxCollider> ().enabled = true;
			}

		}

	}

	private void OnlyLeaveRoom(){
		isOpponentJoined = false;
	}

	public void UnsubscribeRoom(){
		isLeaving = true;


	}

	public void OnUnLeaveRoom(){
		// Asks AppWarp to leave the room.
		_appwarpController.LeaveRoom ();
	}


	public void CreateRoom (string roomName)
	{
		// The room is created under the local player's username.
		_SmartFoxManager.CreateRoom( Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerUserName());
	}
	#endregion

	/*
	* Connect with Facebook from PlayerOption Scene
	* because setting is saying user needs to reconnect
	* FB SDK has an issue as it lost fb token sometimes
	*/

	public void ConnectWithFb() {
		FbManager.ConncetWithFb();
	}

	public void SendInvitationToOfflinePlayer(string playerUsername){
		FbManager.ChallangeOfflinePlayer (playerUsername);
	}

	public void ConnectedWithFb ()
	{
		CurrentSceneReference.GetComponent<PlayButtonSceneManager>().ConnectedWithFB();
	}

	public void LoginFailed ()
	{
		CurrentSceneReference.GetComponent<PlayButtonSceneManager>().LoginFailed();
	}

	/*
     * 
     * mute volume
     * 
     */
	bool VolumeStatus=true;

	public void MuteSound ()
	{

		// changing value
		VolumeStatus = !VolumeStatus;
		// Toggling happens before the branch, so the branch sees the new state. Only turning sound
		// off is logged to analytics.
		Debug.Log (VolumeStatus);
		// operations
		if (VolumeStatus) {
			gameObject.GetComponent<AudioSource> ().volume = 1;
			GameObject.Find ("Volume").GetComponent<UISprite> ().spriteName = "sound";
		} else {
			Singleton<GameManagerNew>.instance.LogController.LogTracker ("Mute Button");
			gameObject.GetComponent<AudioSource> ().volume = 0;
			GameObject.Find ("Volume").GetComponent<UISprite> ().spriteName = "mute";
		}
	}

	public void MuteInternalSound ()
	{
		Debug.Log (VolumeStatus);

		// Sets the icon from the current state without toggling it.
		if (!VolumeStatus) {

			GameObject.Find ("Volume").GetComponent<UISprite> ().spriteName = "mute";
		} else {
			GameObject.Find ("Volume").GetComponent<UISprite> ().spriteName = "sound";
		}
	}

	public void SpectatorJoiningRoom ()
	{
		// Joins the stored room through AppWarp.
		_appwarpController.JoinRoom (CurrentRoomID);
	}

	/*
     * for sending the message
     */
	public void SendMessageFromLobby (string response, Sfs2X.Entities.Invitation.Invitation invitation_Data)
	{
		// Sends the lobby user's reply to a SmartFox invitation.
		_SmartFoxManager.InvitationResponse (response,invitation_Data);
	}

	public void QuitGame ()
	{
		_appwarpController.OnApplicationQuit ();
	}
	#region Credentials exchanging

	IEnumerator getDailyBonusCheck ()
	{
		
		string url = "https://www.gamestudio.example/choker/datetime.php";
		// A coroutine: it waits for the request, then logs the returned text and disposes the
		// request.
		WWW www = new WWW (url);
		yield return www;
		Debug.Log ("DATE TIME:" + www.text);
		string datetime = www.text;
		
		print (datetime);
		
		www.Dispose ();
	}
	#endregion

	public void UpdatePlayerGolds (int golds)
	{
		// The notice is shown and the golds added before UpdateMoney, so the pushed player data
		// already includes them.
		CurrentSceneReference.GetComponent<PlayerOptionSceenManager> ().CartConfirmationNotification.GetComponent<CartNotificationManager> ().SetNotificatoin (golds + " Golds Added Successfully");
		_playerController._playerScript.SetChokerGolds (_playerController._playerScript.GetPlayerGolds () + golds);
		UpdateMoney ();
	}

	/*
     * 
     * for coins (money)
     * 
     */
	public void UpdatePlayerCoins (double coins)
	{
		// Same order as for golds: the coins are added locally first, then the updated player data
		// is sent to the server.
		CurrentSceneReference.GetComponent<PlayerOptionSceenManager> ().CartConfirmationNotification.GetComponent<CartNotificationManager> ().SetNotificatoin (coins + " Coins Added Successfully");
		_playerController._playerScript.SetChokerMoney (_playerController._playerScript.GetPlayerMoney () + coins);
		UpdateMoney ();

	}


	public void InvitationRejected ()
	{
		// Requires an active NotifyingOpponent object, since GameObject.Find does not return
		// inactive objects.
		GameObject.Find ("NotifyingOpponent").GetComponent<SetNotifyingPlayerManager> ().CancelInvitation ();
	}
	#region daily bonus check mehtods


	public void RefreshLobby(){
		// Asks SmartFox for the current lobby users again.
		_SmartFoxManager.GetLobbyUsers();
	}

	#region Views Controlling of app


	/*
     * 
     * Post on Facebook
     * 
     */

	public void PostOnFacebook ()
	{
		// The name depends on the mode: the AI difficulty for computer games, dummyName for dummy
		// games, or the opponent's full name for real games. In any other mode nothing is inserted
		// between "outclassed" and the fixed ending.
		string message = "I just outclassed ";

		if (_currentGamePlayType.Equals (GamePlayType.Computer)) {
			message = message + "AI (" + PlayWithComputerMode + ")";
		} else if (_currentGamePlayType.Equals (GamePlayType.Dummy)) {
			message += dummyName;
		} else if (_currentGamePlayType.Equals (GamePlayType.Real)) {
			message += OpponentChokerPlayer._playerScript.GetPlayerFullName ();
		}
		
		message += " in the game of Choker";

		FbManager.PostOnFacebook (message);

		message = "I just outclassed ";
	}
    #endregion

	#endregion
}
