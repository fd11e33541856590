/*
 * Runs the poker phase as a GameState. InitState finds the GameScene manager, shows the real
 * player buttons, sets whose turn it is and flips the first cards. EvaluateMove handles the first
 * move argument as a call or a raise, then asks the game for the opponent's move. CheckStateChange
 * switches to a PiecePlaceState once the deck's card indexer reaches 5.
 */
using UnityEngine;

public class PokerState : GameState {

	private GameObject Deck;
	private GameSceneManager GameScene;
	
	public PokerState(){
	
	}
	
	public override void InitState (CurrentGame game)
	{
		
		GameScene = GameObject.Find ("GameScene").GetComponent<GameSceneManager> ();
		
		GameScene.IsInPokerSection = true;
		GameScene.RealPlayerButtons.SetActive (true);
		
		currentGame = game;
		
		// Player number 1 moves first and Script2 gets side 1; any other number gets the reverse
		// panels and side -1.
		if (Singleton<GameManagerNew>.instance._playerController._playerScript.PlayerNumber == 1)
		{

			isMyTurn = true;
			GameScene.MePlayerPanel.GetComponent<MePlayerMeta>().SetMyTurn (1);
			GameScene.YouPlayerPanel.GetComponent<YouPlayerDetailMeta> ().SetYourTurn ();
			GameObject.Find ("Script2").SendMessage("SetSide",1);
		}else
		{
			GameScene.MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
			GameScene.GetComponent<GameSceneManager>().YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetMyTurn (1);
			isMyTurn = false;
			GameObject.Find ("Script2").SendMessage("SetSide",-1);
		}

		
		// Deck is cached here, so EvaluateMove and CheckStateChange must not run before InitState.
		Deck = GameScene.Deck;
		Deck.GetComponent<DeckHandler>().FlipInitialCards();
		
	}
	
	
	
	
	public override void EvaluateMove (mPlayer currentPlayer, params object[] move)
	{
		
		Debug.Log(Deck.GetComponent<DeckHandler>().MyCardIndexer);
			
	
			DealWithCards( currentPlayer, move[0].ToString());


		currentGame.GetOpponentMove();
	}
	
	private void DealWithCards(mPlayer currentPlayer, string move){
	
		// Moves are matched by substring, so a string holding "call" is handled as a call even if
		// it also holds "raise". A string holding neither does nothing here, but EvaluateMove
		// still requests the opponent's move.
		if(move.Contains("call"))
		{
								
			Deck.GetComponent<DeckHandler>().ShowOpponentNextCard();
			Deck.GetComponent<DeckHandler>().ShowMyNextCard();
		
			GameScene.CallMove( currentPlayer, move);
		}
	
	
		else
		if(move.Contains ("raise"))
		{
			GameScene.RaiseMove( currentPlayer, move);
		}
	}

	public override void CheckStateChange ()
	{
		
		Debug.Log (Deck.GetComponent<DeckHandler>().MyCardIndexer);
		
		if( Deck.GetComponent<DeckHandler>().MyCardIndexer == 5){
			// The next state gets its own fresh GameObject and is initialised before this state's
			// object is destroyed.
			GameObject go = new GameObject();
			go.AddComponent( "PiecePlaceState");
			currentGame.currentState = go.GetComponent<PiecePlaceState>();
			currentGame.currentState.InitState(currentGame);
			Destroy(gameObject);
		}
		
	}	
}
