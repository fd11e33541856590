using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Runs the level "Game": starts the game the play type asks for on myGame, fills the two player
/// panels, takes the player's call, raise and fold, and keeps the pot and the call and raise
/// amounts in step.
/// </summary>
public class GameSceneManager : MonoBehaviour {

	public GameObject myGame;
	public GameObject Deck;
	public GameObject MePlayerPanel;
	public GameObject YouPlayerPanel;
	public GameObject CallMeta;
	public GameObject RaiseMeta;
	public GameObject RealPlayerButtons;
	public GameObject SpectateButtons;
	public GameObject ChairPanel;
	public GameObject BuyInPanel;
	public GameObject ForfietButton;
	public GameObject MainMenuButton;
	public GameObject GameEndPanel;
	public GameObject GamePanel;
	public GameObject CheckImage;
	public GameObject CheckMateImage;
	public GameObject MyCardsPanel;
	public GameObject YouCardsPanel;
	public GameObject FurtherTutorials;
	public GameObject CameraToDisable;
	public GameObject NotificationController;
	public GameObject PotMoneyLabel;

	public double TotalPotMoney;
	public double callMoney;
	public double raiseMoney;
	public double minRaiseMoney;
	public double MyCurrentMoney;

	// 1 poker round (turn clock), 2 placement and chess (match clock), 3 a card picked for placing
	public int turnType = 1;
	public bool isStateChanged;
	public bool isFoldClicked;
	public bool isTutorial;
	public bool IsInPokerSection;
	public bool IsShuffulingCards;
	public bool IsInChessSection;
	public bool isMyPawnConverted;
	public bool isOpponentPawnConverted;

	void Start () {
		GameManagerNew gm = Singleton<GameManagerNew>.instance;
		gm._GameSceneManagerComponent = this;
		gm.DidGameEndDueToNetworkError = false;
		// Every game's chess round starts from the two kings and pawns; the placements add to them.
		if (gm._currentGamePlayType != GameManagerNew.GamePlayType.Spectator)
			gm.PlayersPlacedPieces = "wpe2;wKe1;bpe7;bKe8;";
		isTutorial = gm.isTutorial;
		// The opening call is the stake's small amount and a raise its big one.
		callMoney = gm.currentStakeMinMoney;
		raiseMoney = gm.currentStakeMaxMoney;
		minRaiseMoney = raiseMoney;
		UpdateLabels ();

		switch (gm._currentGamePlayType) {
		case GameManagerNew.GamePlayType.Computer:
			myGame.AddComponent<PlayWithComputer> ();
			break;
		case GameManagerNew.GamePlayType.Dummy:
		case GameManagerNew.GamePlayType.WaitForDummy:
			// The table's dummy has answered: from here on it is a dummy game.
			gm._currentGamePlayType = GameManagerNew.GamePlayType.Dummy;
			myGame.AddComponent<PlayWithDummy> ().dummyName = gm.dummyName;
			break;
		case GameManagerNew.GamePlayType.Real:
			myGame.AddComponent<PlayWithReal> ();
			break;
		case GameManagerNew.GamePlayType.Spectator:
			ShowSpectatorView ();
			return;
		}
		myGame.GetComponent<CurrentGame> ().StartGame ();
	}

	public void PopulateMe(){
		MePlayerPanel.GetComponent<MePlayerMeta> ().SetPlayerData (Singleton<GameManagerNew>.instance._playerController._playerScript);
		MyCurrentMoney = Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerMoney ();
	}

	public void PopulateBotScreen(){
		PopulateMe ();
		YouPlayerPanel.GetComponent<YouPlayerDetailMeta> ().SetBot ();
	}

	public void PopulateDummyScreen(string name){
		// At a table the player plays with the buy-in only; the rest is held back in ActualMoney.
		MePlayerPanel.GetComponent<MePlayerMeta> ().SetDummy (Singleton<GameManagerNew>.instance._playerController._playerScript, Singleton<GameManagerNew>.instance.SelectedBuyIn);
		PopulateMe ();
		YouPlayerPanel.GetComponent<YouPlayerDetailMeta> ().SetDummy (name);
	}

	public void PopulateRealGameScreen(){
		PopulateMe ();
		YouPlayerPanel.GetComponent<YouPlayerDetailMeta> ().SetPlayerData (Singleton<GameManagerNew>.instance.OpponentChokerPlayer._playerScript);
	}

	mPlayer SpecPlayer(int n){
		GameManagerNew gm = Singleton<GameManagerNew>.instance;
		return (n == 1 ? gm.SpecPlayer1 : gm.SpecPlayer2).GetComponent<mPlayer> ();
	}

	/// <summary>
	/// A spectator's view: player 1 on the own panel, player 2 on the other, and the state so far
	/// from the room's last move: cards shown and spent, the pieces on the board, stacks and pot.
	/// </summary>
	void ShowSpectatorView(){
		GameManagerNew gm = Singleton<GameManagerNew>.instance;
		RealPlayerButtons.SetActive (false);
		SpectateButtons.SetActive (true);
		myGame.AddComponent<_Spectator> ().SetPlayers (SpecPlayer (1), SpecPlayer (2));
		MePlayerPanel.GetComponent<MePlayerMeta> ().SetPlayerData (SpecPlayer (1));
		YouPlayerPanel.GetComponent<YouPlayerDetailMeta> ().SetPlayerData (SpecPlayer (2));
		Dictionary<string, object> state = Json.Deserialize (gm.RoomDataForSpectator) as Dictionary<string, object>;
		if (state != null) {
			DeckHandler deck = Deck.GetComponent<DeckHandler> ();
			deck.MyCardIndexer = deck.OpponentCardIndexer = Convert.ToInt32 (state ["shownCards"]);
			deck.ShowCardsTillIndex (deck.MyCardIndexer);
			List<object> spent1 = state ["Player1RemovedCards"] as List<object>, spent2 = state ["Player2RemovedCards"] as List<object>;
			// a chess move: every card went into the placement round
			if (spent1 == null && Convert.ToString (state ["CurrentMove"]).Contains (";"))
				spent1 = spent2 = new List<object> { 0, 0, 0, 0, 0 };
			if (spent1 != null)
				deck.DestroySelective (spent1, spent2);
			gm.PlayersPlacedPieces = Convert.ToString (state ["PlayersPlacedPieces"]);
			ShowStacks (state);
		}
		GameObject.Find ("Script2").SendMessage ("InitiateGame", -1);
		if (SpecPlayer (2).GetPlayerUserName () == string.Empty)
			SeatFreed (string.Empty);
	}

	void ShowStacks(Dictionary<string, object> state){
		SpecPlayer (1).SetChokerMoney (Convert.ToDouble (state ["Player1Money"]));
		SpecPlayer (2).SetChokerMoney (Convert.ToDouble (state ["Player2Money"]));
		TotalPotMoney = Convert.ToDouble (state ["PotMoney"]);
		UpdateLabels ();
	}

	/// <summary>
	/// A move in the spectated room (the room variable "move"): its sender is the player whose turn
	/// it does not give; the spectator applies it, then takes the stacks and pot it carries.
	/// </summary>
	public void SpectatorMove(string move){
		Dictionary<string, object> state = Json.Deserialize (move) as Dictionary<string, object>;
		_Spectator spectator = myGame.GetComponent<_Spectator> ();
		if (state == null || spectator == null)
			return;
		string sender = SpecPlayer (SpecPlayer (1).GetPlayerUserName ().Equals (state ["TurnOfPlayer"]) ? 2 : 1).GetPlayerUserName ();
		Debug.Log ("Spectator: " + sender + " played " + state ["CurrentMove"]);
		GameObject.Find ("Script2").SendMessage ("SetPromotedPiece", Convert.ToString (state ["PromotedPiece"]));
		spectator.MessageManager (sender, Convert.ToString (state ["CurrentMove"]));
		ShowStacks (state);
	}

	/// <summary>
	/// A player left the spectated room: the chair shows the free seat, the other panel the player
	/// who stays.
	/// </summary>
	public void SeatFreed(string leftName){
		YouPlayerPanel.GetComponent<YouPlayerDetailMeta> ().SetPlayerData (SpecPlayer (SpecPlayer (1).GetPlayerUserName ().Equals (leftName) ? 2 : 1));
		MePlayerPanel.SetActive (false);
		ChairPanel.SetActive (true);
	}

	bool IsMyPokerTurn(){
		CurrentGame game = myGame.GetComponent<CurrentGame> ();
		return game != null && game.currentState is PokerState && game.currentState.isMyTurn;
	}

	public void CallClicked(){
		if (IsMyPokerTurn ())
			myGame.GetComponent<CurrentGame> ().SendMove ("call$" + callMoney);
	}

	public void RaiseClicked(){
		if (IsMyPokerTurn ())
			myGame.GetComponent<CurrentGame> ().SendMove ("raise$" + raiseMoney);
	}

	/// <summary>
	/// A card's button: in the placement round the card clicked is the move.
	/// </summary>
	public void CardClicked(){
		myGame.GetComponent<CurrentGame> ().SendMove (UIButton.current.gameObject);
	}

	public void FoldClicked(){
		isFoldClicked = true;
		myGame.GetComponent<CurrentGame> ().SendMove ("Fold");
	}

	/// <summary>
	/// A call pays the amount after '$' into the pot and settles what was owed.
	/// </summary>
	public void CallMove(mPlayer player, object move){
		PayIntoPot (player, move);
		callMoney = Singleton<GameManagerNew>.instance.currentStakeMinMoney;
		UpdateLabels ();
	}

	/// <summary>
	/// A raise pays the amount after '$' into the pot; the other side must call that amount, and
	/// the next raise is twice it.
	/// </summary>
	public void RaiseMove(mPlayer player, object move){
		double paid = PayIntoPot (player, move);
		callMoney = paid;
		raiseMoney = 2 * paid;
		minRaiseMoney = raiseMoney;
		UpdateLabels ();
	}

	double PayIntoPot(mPlayer player, object move){
		double amount = Convert.ToDouble (move.ToString ().Split ('$') [1]);
		// A player short of the amount goes all-in.
		amount = Math.Min (amount, player.GetPlayerMoney ());
		player.SetChokerMoney (player.GetPlayerMoney () - amount);
		TotalPotMoney += amount;
		MyCurrentMoney = Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerMoney ();
		return amount;
	}

	void UpdateLabels(){
		CallMeta.GetComponent<CallButtonMeta> ().SetAmount (callMoney.ToString ());
		RaiseMeta.GetComponent<RaiseButtonMeta> ().SetAmount (raiseMoney.ToString ());
		PotMoneyLabel.GetComponent<UILabel> ().text = string.Format ("{0:n0}", TotalPotMoney);
	}

	public void GoToMainMenu(){
		Singleton<GameManagerNew>.instance.LoadScreen ("PlayerOptions");
	}

	/// <summary>
	/// The connection went away in a game: it ends as lost, and UpdateMoney gives back only what
	/// was held outside the table.
	/// </summary>
	public void GameEndDueToNetwork(){
		Singleton<GameManagerNew>.instance.DidGameEndDueToNetworkError = true;
		CurrentGame game = myGame.GetComponent<CurrentGame> ();
		if (game != null && game.currentGame != null)
			game.CheckMateHandler (-Singleton<GameManagerNew>.instance._playerController._playerScript.PlayerNumber);
		MainMenuButton.SetActive (true);
	}

	/// <summary>
	/// A spectator takes the free seat (the chair shows it): the buy-in panel of this room, whose
	/// Join seats the player.
	/// </summary>
	public void SitSpectator(){
		if (!ChairPanel.activeSelf)
			return;
		BuyInPanel.SetActive (true);
		BuyInPanel.GetComponent<BuyIn_Manager> ().SetBuyInFromRoom ();
	}
}
