/*
 * Runs a game against a computer bot through a state object. StartGame wires up scene panels and
 * sounds, then creates a PokerState at once in the tutorial or seven seconds later otherwise, so
 * moves must not arrive before currentState exists. Human moves go through SendMove to the state's
 * EvaluateMove, and "Fold" ends the game as a loss. GetOpponentMove flips the turn, lets the state
 * check for a change, and on the bot's turn schedules a call or raise in PokerState or the next
 * card placement in PiecePlaceState.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayWithComputer : CurrentGame {


	GameSceneManager _GameSceneManager;

	/// <summary>
	/// Both players come from the panels' chokerPlayer fields: the bot from the opponent panel, and
	/// the human from MePlayerPanel at the end of StartGame.
	/// </summary>
	mPlayer BotPlayer;

	/// <summary>
	/// isFirstTurn makes the bot's first call use the pot-based amount; isFirstMove lets only the
	/// first bot move after a human move switch the panels.
	/// </summary>
	bool isFirstTurn=true,isFirstTime=true,isFirstMove=true;

	//this counter contains the no of pieces drag by bot
	int OpponentCardIndexer=0;

	double callMoney,raiseMoney;

	GameObject Deck;

	SoundManager _SoundManager;

	AudioClip LooseSound,PieceMoveSound;

	bool isTutorial;

	mPlayer MePlayer;

	/// <summary>
	/// Delays clearing the pawn-converted flags by one human move, so flags raised during a move
	/// still hold for the next one.
	/// </summary>
	bool shouldResetPawnConvertVarNextTime = false;

	public override void StartGame(){
		currentGame = this;
		_GameSceneManager = GameObject.Find("GameScene").GetComponent<GameSceneManager>();
		_GameSceneManager.PopulateBotScreen ();
		BotPlayer = _GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().chokerPlayer;
		Deck = _GameSceneManager.GetComponent<GameSceneManager>().Deck;
		callMoney=_GameSceneManager.callMoney;
		raiseMoney=_GameSceneManager.raiseMoney;
		_SoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		Singleton<GameManagerNew>.instance.audio.PlayOneShot(_SoundManager.CardShuffleSound);
		PieceMoveSound = _SoundManager.PieceMoveSound;
		LooseSound = _SoundManager.LooseSound;
		isTutorial = _GameSceneManager.isTutorial;
		if(isTutorial){
			WaitAndLoadScreen ();
		}else{
			Invoke ("WaitAndLoadScreen",7f);
		}

		MePlayer = _GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().chokerPlayer;
	}

	void WaitAndLoadScreen ()
	{		
		GameObject pokerState = new GameObject ();
		pokerState.AddComponent ("PokerState");
		currentState = pokerState.GetComponent<PokerState>();
		currentState.InitState (currentGame); 
		
	}

	public override void SendMove (object move)
	{
		if (move.ToString ().Equals ("Fold")) {
			Fold(-1);
		} else {
			currentState.EvaluateMove(MePlayer,move);
		}
	}

	void Call ()
	{
		// The bot's first call pays at least 25: a pot of 40 sends "call$40", and a pot of 20
		// sends "call$25". Later calls use the current callMoney.
		if (isFirstTurn) {
			if(_GameSceneManager.TotalPotMoney > 25)
				currentState.EvaluateMove(BotPlayer,"call$" + _GameSceneManager.TotalPotMoney);
			else
				currentState.EvaluateMove(BotPlayer,"call$25");
			isFirstTurn = false;
		} else {
			currentState.EvaluateMove (BotPlayer, "call$" + _GameSceneManager.callMoney);
		}
		
		_GameSceneManager.CallMeta.GetComponent<CallButtonMeta>().ShowCallMoneyComponents();
		_GameSceneManager.RaiseMeta.GetComponent<RaiseButtonMeta>().ShowRaisedMoneyComponents();
	}

	public delegate void myDelegate ();

	IEnumerator WaitBeforeMove(float seconds, myDelegate d ) {
		yield return new WaitForSeconds (2);
		d ();	
	}

	void CallRaiseMove ()
	{
		// Random.Range with ints excludes the top, giving 1 to 9, so 4 of 9 draws are even and
		// call and the rest raise. In the tutorial the bot always takes the raise branch.
		int getMove = UnityEngine.Random.Range (1, 10);

		if (getMove%2==0 && !Singleton<GameManagerNew>.instance.isTutorial)
        {
			Debug.Log("bot call");
			Call ();
		} else {
			Debug.Log("bot raise");

			if(_GameSceneManager.MyCurrentMoney < _GameSceneManager.minRaiseMoney){
				Debug.Log("as player money is low so reverting move to call");
				Call ();
			}else{
				Raise ();
			}

		}
		

		//Force to reveal cards if player is all-in
		if(MePlayer.GetPlayerMoney() <= 0){
			_GameSceneManager.Deck.GetComponent<DeckHandler>().ShowAllCards();
			currentState.CheckStateChange();
		}

		// CheckStateChange may have moved to another state; the turn panels are switched back only
		// if the state is still PokerState.
		if(currentState.GetType().ToString().Equals("PokerState")){
			_GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetMyTurn(1);
			_GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn ();

		}

	}
	
	void PiecePlacementMove (){
		GameObject card;
		string cardName;
		// Each call takes the next opponent card and advances the index. Names are split at '_': a
		// card named A_B is renamed A, and "B" goes to EvaluateMove as the card name.
		card = _GameSceneManager.Deck.GetComponent<DeckHandler>().opponentCards[OpponentCardIndexer++];
		print (card.name);
		cardName = (card.name.Split('_'))[1];
		card.name = (card.name.Split('_'))[0];       
		currentState.EvaluateMove (BotPlayer, card, cardName);
		_GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetMyTurn(2);
		_GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn ();
	}

	void Raise ()
	{
		currentState.EvaluateMove (BotPlayer, "raise$" + _GameSceneManager.raiseMoney);

		_GameSceneManager.RaiseMeta.GetComponent<RaiseButtonMeta>().ShowRaisedMoneyComponents();
		_GameSceneManager.CallMeta.GetComponent<CallButtonMeta>().ShowCallMoneyComponents();
		isFirstTurn = false;
	}

	public override void GetOpponentMove (params object[] move)
	{
		_GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
		_GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetMyTurn(1);
		// The turn flag is flipped before CheckStateChange, and the state type is read afterwards,
		// so the bot acts in whatever state the check leaves.
		currentState.isMyTurn = !currentState.isMyTurn;
		currentState.CheckStateChange ();
		if (!currentState.isMyTurn) {
			if (currentState.GetType ().ToString ().Equals ("PokerState")) {
				myDelegate d = new myDelegate (CallRaiseMove);
				StartCoroutine (WaitBeforeMove (UnityEngine.Random.Range(1,5), d));
			} else if (currentState.GetType ().ToString ().Equals ("PiecePlaceState")) {
				myDelegate d = new myDelegate (PiecePlacementMove);
				StartCoroutine (WaitBeforeMove (UnityEngine.Random.Range(1,5), d));
			}
		}
	}

	public override void SendRemoteMove (params object[] move)
	{
		// A first element of "bot" marks the bot's own move; anything else is a human move.
		if(move[0].ToString().Equals("bot")){
			// Only the first bot move after each human move switches the panels. The human's
			// next move rearms this.
			if(isFirstMove){
				isFirstMove = false;
				_GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().Check.SetActive (false);
				Singleton<GameManagerNew>.instance.audio.PlayOneShot(PieceMoveSound);
				_GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetMyTurn(2);
				_GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn ();
			}
		}else{
			//reset var next time***
			if(shouldResetPawnConvertVarNextTime){
				// Flags seen set on the previous human move are cleared here, before the check
				// below can re-arm the reset.
				_GameSceneManager.isMyPawnConverted = false;
				_GameSceneManager.isOpponentPawnConverted = false;
				shouldResetPawnConvertVarNextTime = false;
			}

			//reset var next time***
			if(_GameSceneManager.isMyPawnConverted || _GameSceneManager.isOpponentPawnConverted){
				shouldResetPawnConvertVarNextTime = true;
			}

			string str = move [0].ToString ().Split ('|') [0];
			Singleton<GameManagerNew>.instance.audio.PlayOneShot(PieceMoveSound);
			// In the tutorial a move string containing ';' ends the tutorial and raises the scene
			// camera's depth to 1.
			if(isTutorial && (move[0].ToString()).Contains(";")){
				_GameSceneManager.FurtherTutorials.GetComponent<FurtherTutorialManager>().EndTutorial();
				_GameSceneManager.GetComponentInChildren<UnityEngine.Camera>().depth = 1;
			}
			isFirstMove = true;
			_GameSceneManager.CheckImage.SetActive (false);
			_GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
			// The opponent panel gets status 1, its 20-second bar timer, in PokerState, and status
			// 2, its minutes clock, in other states.
			if(currentState.GetType().ToString().Equals("PokerState")){
				_GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetMyTurn(1);
			}else{
				_GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetMyTurn(2);
			}
		}

	}

	void Fold (int status)
	{
		_GameSceneManager.MyCardsPanel.SetActive (false);
		_GameSceneManager.YouCardsPanel.SetActive (false);
		_GameSceneManager.Deck.SetActive(false);
		_GameSceneManager.MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
		_GameSceneManager.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn ();
		_GameSceneManager.ForfietButton.SetActive (false);
		_GameSceneManager.GameEndPanel.SetActive (true);
		_GameSceneManager.MainMenuButton.SetActive (true);

		// -1 is the loss; any other status, such as the 1 sent when the opponent clock runs out,
		// updates money and shows a win.
		if (status == -1) {
			_GameSceneManager.GameEndPanel.GetComponent<GameEndManager>().SetLooseButton(0);
			if(!_GameSceneManager.isFoldClicked){
				_GameSceneManager.CheckMateImage.SetActive(true);
			}

			Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().audio.clip = _SoundManager.LooseSound;
			Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().audio.PlayOneShot(_SoundManager.LooseSound);
		} else {
			Singleton<GameManagerNew>.instance.UpdateMoneyAfterPlayWithComputer();
			_GameSceneManager.GameEndPanel.GetComponent<GameEndManager>().SetWinButton(0);
			Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().audio.clip = _SoundManager.WinSound;
			Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().audio.PlayOneShot(_SoundManager.WinSound);
		}
	}

	public override void CheckMateHandler (int status)
	{
		Fold (status);
	}
}
