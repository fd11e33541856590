/*
 * Runs the lobby screen. Start resets shared match state on the GameManagerNew singleton, restores
 * the player's money according to the mode the previous game ran in, and then either connects to
 * the server or rejoins the lobby. Once connected, OnConnected requests rooms for currentStake,
 * and OnGetMatchedRoomsDone rebuilds the rooms panel from the result plus two invented rooms.
 * Buttons hand joining, spectating, computer play and refreshing to the singleton, while cart
 * items priced in golds are deducted locally and then pushed with UpdateMoney. Store purchases
 * remember the bought amount in AddedCoins or AddedGolds so the payment callbacks can credit it
 * once the status is completed.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class PlayerOptionSceenManager : MonoBehaviour {

	public GameObject ConfirmationDialogue;
	public GameObject MoneyConfirmationDialogue;
	public GameObject ChokerMePlayer;
	public GameObject PlayerMeta;
	public GameObject RoomsPanel;
	public GameObject GameManagerReference;
	public GameObject TutorialPanel;
	public GameObject Popup;
	public GameObject HelpPanel;
	public GameObject CartPanel;
	public GameObject NotificationPanel;
	public GameObject LoadingRooms;
	public GameObject CartConfirmationNotification;
	public AudioClip BackgroundMusic;
	/// <summary>
	/// Script of the scene object named "MePlayer", looked up in Start.
	/// </summary>
	private mPlayer ChokerMePlayerNew;
	public GameObject InviteFriendDisplay;
	public GameObject JoinRoomNotificationScreen;
	public GameObject SpectateRoomScreen;
	public GameObject GiveInvitationInternal;
	public GameObject RefreshButton;
	public GameObject DailyBonus;
	public GameObject tempPopUp;
	public GameObject ErrorTextOnLoadingRooms;
	public GameObject InvitationPanelRefreshButton;
	private bool isFirstTime = true;
	/// <summary>
	/// Default stake label; Start sets it to this same value again and copies it into the
	/// singleton, so room requests use it.
	/// </summary>
	public string currentStake = "500/1K";
	public string CartElement = string.Empty;
	/// <summary>
	/// Amounts requested by AddCoins and AddGolds, kept so the payment callbacks know how much to
	/// credit.
	/// </summary>
	public double AddedCoins;
	public int AddedGolds;

	void Start () {

		//Temporary
		Singleton<GameManagerNew>.instance.currentStakeMinMoney = 25;
		Singleton<GameManagerNew>.instance.currentStakeMaxMoney = 50;
		Singleton<GameManagerNew>.instance.OpponentBuyIn = 0;
		Singleton<GameManagerNew>.instance.SelectedBuyIn = 0;
		//Temporary

		Singleton<GameManagerNew>.instance.RestrictedToBeShownAvialable.Clear ();
		// Binds the opponent placeholder to the opponent controller's script first, because the
		// next call sets the default picture through that binding.
		Singleton<GameManagerNew>.instance.OpponentChokerPlayer._playerScript = Singleton<GameManagerNew>.instance.OpponentPlayerControllerScript;
		Singleton<GameManagerNew>.instance.OpponentChokerPlayer._playerScript.SetPlayerDp(Resources.Load("defPic") as Texture);
		Singleton<GameManagerNew>.instance.MuteInternalSound ();
		Singleton<GameManagerNew>.instance.hasJoinedRoom = false;
		currentStake = "500/1K";
		Singleton<GameManagerNew>.instance.currentStake = currentStake;
		Singleton<GameManagerNew>.instance.CurrentSceneReference = this.gameObject;
		// Needs a scene object named "MePlayer" that has a PlayerController; if there is none,
		// Find returns null and this line throws.
		ChokerMePlayerNew = GameObject.Find ("MePlayer").GetComponent<PlayerController> ()._playerScript;
		LoadingRooms.SetActive (true);
		Singleton<GameManagerNew>.instance._playerController._playerScript.PlayerNumber = 1;
		// When not yet connected, this only starts the connection, and OnConnected is what
		// requests rooms. When connected, the previous mode decides the money. Spectator joins no
		// lobby here. WaitForDummy adds ActualMoney to the current money, so 1000 plus 500 gives
		// 1500. Computer restores the money saved before the computer game. Every other case,
		// including Real with GameStatus not 0, just joins the lobby.
		if (!Singleton<GameManagerNew>.instance.isConnected) {
			Singleton<GameManagerNew>.instance.ConnectWithServer ();
		} else {
			if (!Singleton<GameManagerNew>.instance._currentGamePlayType.Equals (GameManagerNew.GamePlayType.Real)
			    || Singleton<GameManagerNew>.instance.GameStatus == 0) {
				if(!Singleton<GameManagerNew>.instance._currentGamePlayType.Equals (GameManagerNew.GamePlayType.Spectator)){
					if(Singleton<GameManagerNew>.instance._currentGamePlayType.Equals (GameManagerNew.GamePlayType.WaitForDummy)){
						Singleton<GameManagerNew>.instance._playerController._playerScript.SetChokerMoney(Singleton<GameManagerNew>.instance.ActualMoney + Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerMoney());
						Singleton<GameManagerNew>.instance.JoinLobby ();
					} else {
						if(Singleton<GameManagerNew>.instance._currentGamePlayType.Equals(GameManagerNew.GamePlayType.Computer))
						{
							Debug.Log("coming from tutorial");
							Singleton<GameManagerNew>.instance._playerController._playerScript.SetChokerMoney(Singleton<GameManagerNew>.instance.ActualMoneyBeforePlayWithComputer);
						}
						Singleton<GameManagerNew>.instance.JoinLobby ();
					}
				}
			} else {
				Singleton<GameManagerNew>.instance.JoinLobby ();
			}
		}
		// The mode is reset only after the branch above, because that branch reads the previous
		// mode.
		Singleton<GameManagerNew>.instance._currentGamePlayType = GameManagerNew.GamePlayType.Real;
		Singleton<GameManagerNew>.instance.isOpponentJoined = false;
		Singleton<GameManagerNew>.instance.isTutorial = false;
		Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().loop = true;
		Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().clip = BackgroundMusic;
		// Plays BackgroundMusic in a loop on the singleton's AudioSource rather than on a source
		// belonging to this screen.
		Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().Play ();
		Singleton<GameManagerNew>.instance.GameStatus = -1;
		Singleton<GameManagerNew>.instance.hasLostAndSpectating = false;
		PopulatePlayerDetails();
		// Invoke finds the method by its string name 20 seconds after Start, so renaming
		// CheckIfRoomsHaveLoaded would stop the call without a compile error.
		Invoke ("CheckIfRoomsHaveLoaded", 20f);
	}

	private void CheckIfRoomsHaveLoaded(){
	}
	public void InviteFriend(){
		InviteFriendDisplay.SetActive (true);
		Singleton<GameManagerNew>.instance.FbManager.SendNotificationToFriends ();
	}
	/// <summary>
	/// Marks the connection so that a later Start takes the connected branch, then requests rooms
	/// for currentStake.
	/// </summary>
	public void OnConnected(){
		Singleton<GameManagerNew>.instance.isConnected = true;
		PopulateRoomsOfCurrentStake ();
	}

	/// <summary>
	/// Keeps this screen's stake and the singleton's in step; passing false for shouldPopulateRooms
	/// changes the stake without asking the server for rooms.
	/// </summary>
	public void UpdateStake(string stake,bool shouldPopulateRooms){
		currentStake = stake;
		Singleton<GameManagerNew>.instance.UpdateStake(stake);
		if(shouldPopulateRooms){
			PopulateRoomsOfCurrentStake();
		}

	}
	/// <summary>
	/// Fills the player info panel from the local player's script, then has the singleton populate
	/// the player.
	/// </summary>
	private void PopulatePlayerDetails(){
		PlayerMeta.GetComponent<PlayerDetailMeta> ().SetPlayerData (Singleton<GameManagerNew>.instance._playerController._playerScript);
		Singleton<GameManagerNew>.instance.PopulatePlayer ();
	}
	private void PopulateRoomsOfCurrentStake(){
		Singleton<GameManagerNew>.instance.RequestRoomsOfGivenStake (currentStake);
	}

	/// <summary>
	/// Old entries are cleared before new ones are created so repeated results don't stack, and the
	/// two invented rooms go after the real ones. isUserCreated is cleared before StartTutorial, so
	/// the tutorial opens only on the first room list after the flag is set.
	/// </summary>
	public void OnGetMatchedRoomsDone(List<Sfs2X.Entities.Room> rooms){
		LoadingRooms.SetActive (false);
		RoomsPanel.GetComponent<addDynamically> ().DeleteAllRooms ();
		RoomsPanel.GetComponent<addDynamically>().CreateDynamicRooms(rooms, Singleton<GameManagerNew>.instance.currentStake);
		CreateDummyRooms ();
		if (Singleton<GameManagerNew>.instance.isUserCreated) {
			Singleton<GameManagerNew>.instance.isUserCreated = false;
			StartTutorial();
		}
	}

	/// <summary>
	/// Picks two different names from the 13 below. Random.Range with ints excludes its upper
	/// bound, which gives indices 0 to 12. On a clash the second index moves up by one and wraps,
	/// so 12 and 12 become 12 and 0.
	/// </summary>
	void CreateDummyRooms(){
		string[] dummyNames=new string[13] { "Muller Nesson", "David Wine","William Berd","Elen Stefen",
			"Garry H.Sail","Celeion","Methews","Luis Fery","Andrew Gates","Wayle Bayn","Richard",
				"Fernendo","Elijiah Watson" };
		string[] dummyRoomNames = new string[2];
		int firstRoomIndex = Random.Range (0, 13);
		int secondRoomIndex = Random.Range (0, 13);
		if (firstRoomIndex == secondRoomIndex) {
			secondRoomIndex = (secondRoomIndex+1)%13;
		}
		dummyRoomNames [0] = dummyNames [firstRoomIndex];
		dummyRoomNames [1] = dummyNames [secondRoomIndex];
		RoomsPanel.GetComponent<addDynamically>().CreateDynamicDummyRooms(dummyRoomNames,Singleton<GameManagerNew>.instance.currentStake);
	}

	void SetDummyRoomsName(){
	}

	public void OnRoomJoinClicked(string roomID){
		JoinRoomNotificationScreen.SetActive (true);
		Singleton<GameManagerNew>.instance.JoinRoom (roomID);
	}

	public void StartTutorial(){
		Singleton<GameManagerNew>.instance.LogController.LogTracker ("Tutorial Button");
		TutorialPanel.SetActive(true);
	}

	public void StartHelp(){
		Singleton<GameManagerNew>.instance.LogController.LogTracker ("Help Button");
		Popup.SetActive (false);
		HelpPanel.SetActive (true);
		HelpPanel.GetComponent<HelpScreenManager>().StartHelpTutorial ();
	}

	/// <summary>
	/// Unlike OpenCartGolds and OpenCartCoins, this leaves CartElement at whatever value was last
	/// set.
	/// </summary>
	public void OpenCart(){
		Singleton<GameManagerNew>.instance.LogController.LogTracker ("Cart Button");
		CartPanel.SetActive (true);
		GiveInvitationInternal.SetActive (false);
	}

	public void OpenCartGolds(){
		CartElement = "Golds";
		CartPanel.SetActive (true);
		GiveInvitationInternal.SetActive (false);
	}

	public void OpenCartCoins(){
		CartElement = "Coins";
		CartPanel.SetActive (true);
		GiveInvitationInternal.SetActive (false);
	}

	public List<GameObject> GetRoomsList(){
		return RoomsPanel.GetComponent<addDynamically> ().GetRoomsList ();
	}


	public void SkipTutorial(){
		Singleton<GameManagerNew>.instance.isTutorial = false;
		TutorialPanel.SetActive (false);
	}

	public void OnRoomSpectateClicked(string roomID){
		SpectateRoomScreen.SetActive (true);
		Singleton<GameManagerNew>.instance.SpectateRoom (roomID);
	}

	/// <summary>
	/// Only opens the level screen through NotificationManager; the string overload below starts
	/// the game with the chosen mode.
	/// </summary>
	public void PlaywithComputer(){
		Singleton<GameManagerNew>.instance.LogController.LogTracker ("Play with computer");
		NotificationPanel.GetComponent<NotificationManager> ().SetLevelManagerScreen ();
	}

	public void PlayWithComputer(string mode){
		Singleton<GameManagerNew>.instance.PlayWithComputer (mode);
	}

	public void AddCoins(string coins){
		Singleton<GameManagerNew>.instance.LogController.LogTracker ("Buy coins");
		Debug.Log("Android Player");
		Singleton<GameManagerNew>.instance.GetComponent<Soomla.Store.Choker.IAPManager>().BuyChokerCoins_Android(coins);
		AddedCoins = System.Convert.ToDouble (coins);
	}

	/// <summary>
	/// Starts the Android gold purchase and records the amount for GoldPaymentCallback;
	/// Convert.ToInt32 throws on non-numeric text.
	/// </summary>
	public void AddGolds(string golds){
		Singleton<GameManagerNew>.instance.LogController.LogTracker ("Buy golds");
		Debug.Log("Android Player");
		Singleton<GameManagerNew>.instance.GetComponent<Soomla.Store.Choker.IAPManager>().BuyGoldBars_Android(golds);
		AddedGolds= System.Convert.ToInt32 (golds);
	}

	/// <summary>
	/// Costs 25 golds. The check is &gt;=, so a balance of exactly 25 buys it and leaves 0. The
	/// notification is activated before the check, so either message appears.
	/// </summary>
	public void AddTakeBack(){
		CartConfirmationNotification.SetActive (true);
		if (Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerGolds () >= 25) {
			Singleton<GameManagerNew>.instance._playerController._playerScript.SetChokerGolds (Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerGolds () - 25);
			Singleton<GameManagerNew>.instance._playerController._playerScript.AddTakeback();
			CartConfirmationNotification.GetComponent<CartNotificationManager>().SetNotificatoin("Extra Takeback Added Successfully");
			Singleton<GameManagerNew>.instance.UpdateMoney ();
		}
		else{
			CartConfirmationNotification.GetComponent<CartNotificationManager>().SetNotificatoin("You do not have enough golds to buy this product");
		}
	}

	/// <summary>
	/// Same flow as AddTakeBack at a price of 10 golds.
	/// </summary>
	public void AddExtraTime(){
		CartConfirmationNotification.SetActive (true);
		if (Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerGolds () >= 10) {
			Singleton<GameManagerNew>.instance._playerController._playerScript.SetChokerGolds (Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerGolds () - 10);
			Singleton<GameManagerNew>.instance._playerController._playerScript.AddExtraTime();
			CartConfirmationNotification.GetComponent<CartNotificationManager>().SetNotificatoin("Extra Time Added Successfully");
			Singleton<GameManagerNew>.instance.UpdateMoney ();
		}
		else{
			CartConfirmationNotification.GetComponent<CartNotificationManager>().SetNotificatoin("You do not have enough golds to buy this product");
		}
	}

	/// <summary>
	/// Same flow as AddTakeBack at a price of 50 golds.
	/// </summary>
	public void AddConversion(){
		CartConfirmationNotification.SetActive (true);
		if (Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerGolds () >= 50 ) {
			Singleton<GameManagerNew>.instance._playerController._playerScript.SetChokerGolds (Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerGolds () - 50);
			Singleton<GameManagerNew>.instance._playerController._playerScript.AddExtraPieceConversion();
			CartConfirmationNotification.GetComponent<CartNotificationManager>().SetNotificatoin("Extra Conversion Added Successfully");
			Singleton<GameManagerNew>.instance.UpdateMoney ();
		}
		else{
			CartConfirmationNotification.GetComponent<CartNotificationManager>().SetNotificatoin("You do not have enough golds to buy this product");
		}
	}

	public void QuitGame(){
		Application.Quit ();
	}

	/// <summary>
	/// Any left click or touch hides an open cart notification.
	/// </summary>
	void Update(){
		if (Input.GetMouseButtonDown (0)) {
			if(CartConfirmationNotification.activeSelf){
				CartConfirmationNotification.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Spins the button and disables its collider, so it can't be pressed again for 3 seconds while
	/// the singleton refreshes the lobby.
	/// </summary>
	public void RefreshAvialablePlayers(){
		RefreshButton.GetComponent<Spin> ().enabled = true;
		RefreshButton.GetComponent<BoxCollider> ().enabled = false;
		Invoke ("StopRefreshButton", 3f);
		Singleton<GameManagerNew>.instance.RefreshLobby ();
	}
	void StopRefreshButton(){
		RefreshButton.GetComponent<Spin> ().enabled = false;
		RefreshButton.GetComponent<BoxCollider> ().enabled = true;
	}
	/// <summary>
	/// Asks the singleton to load the "PlayerOptions" screen instead of requesting rooms directly.
	/// </summary>
	public void RefreshRooms(){
		Singleton<GameManagerNew>.instance.LoadScreen ("PlayerOptions");
	}

	/// <summary>
	/// Only animates and locks the invitations button for 3 seconds; no refresh request is made
	/// here.
	/// </summary>
	public void RefreshInvitations(){
		InvitationPanelRefreshButton.GetComponent<Spin> ().enabled = true;
		InvitationPanelRefreshButton.GetComponent<BoxCollider> ().enabled = false;
		Invoke ("StopRefreshInvitations", 3f);
	}

	private void StopRefreshInvitations(){
		InvitationPanelRefreshButton.GetComponent<Spin> ().enabled = false;
		InvitationPanelRefreshButton.GetComponent<BoxCollider> ().enabled = true;
	}

	/// <summary>
	/// Parses the payment result JSON and credits AddedGolds only when status is "completed"; any
	/// other status leaves the balance unchanged. With 200 golds and AddedGolds at 100, the balance
	/// becomes 300.
	/// </summary>
	private void GoldPaymentCallback(FBResult result){
		var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
		string status = dict["status"] as string;
		if (status.Equals ("completed")) {
			Singleton<GameManagerNew>.instance._playerController._playerScript.SetChokerGolds (Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerGolds () + AddedGolds);
			CartConfirmationNotification.SetActive (true);
			CartConfirmationNotification.GetComponent<CartNotificationManager>().SetNotificatoin(AddedGolds + " Golds Added Successfully");
			Singleton<GameManagerNew>.instance.UpdateMoney ();
		}		
	}

	/// <summary>
	/// Same as GoldPaymentCallback, but adds AddedCoins to the player's money.
	/// </summary>
	private void CoinPaymentCallback(FBResult result){
		var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
		string status = dict["status"] as string;
		if (status.Equals ("completed")) {
			Singleton<GameManagerNew>.instance._playerController._playerScript.SetChokerMoney (Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerMoney () + AddedCoins);
			CartConfirmationNotification.SetActive (true);
			CartConfirmationNotification.GetComponent<CartNotificationManager>().SetNotificatoin(AddedCoins + " Coins Added Successfully");
			Singleton<GameManagerNew>.instance.UpdateMoney ();
		}		
	}
}
