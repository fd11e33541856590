using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


/// <summary>
/// Deals chess-piece cards to two hands of five: it rolls each card's piece, names it for the side
/// that owns it, hides the opponent's face and tags opponent cards with a board square.
/// </summary>
public class DeckHandler : MonoBehaviour {

	public GameObject[] myCards;
	public GameObject[] opponentCards;


	/// <summary>
	/// These four counters are shared by both hands and never reset here. They cap each piece kind
	/// across the whole deal, and any roll past the cap becomes a pawn.
	/// </summary>
	private int queenInderxer = 0;
	private int rookIndexer = 0;
	private int bishopIndexer = 0;
	private int knightIndexer = 0;
	/// <summary>
	/// A value of 1 gives the player's cards "w" names; any other value gives them "b" names.
	/// </summary>
	private int mySide = 1;

	/// <summary>
	/// These indexes point to the next card to reveal in each hand; every reveal path increments
	/// them.
	/// </summary>
	public int MyCardIndexer = 0;
	public int OpponentCardIndexer =0;

	/// <summary>
	/// Set true just before Randomizer deals an opponent card, and cleared by Randomizer itself, so
	/// the next call defaults to the player's side.
	/// </summary>
	private bool isBot= false;
	private OpponentCardParents YourCardsParent;
	private MyCardParents MyCardParent;

	/// <summary>
	/// Square suffixes appended to opponent card names. Pawns and other pieces are looked up by the
	/// card's slot, and bishops by their own counter.
	/// </summary>
	private string[] BotPawnPositions = new string[5];
	private string[] BotBishopPositions = new string[2];

	private string[] BotPosition = new string[5];
	private int  BotBishopPositionIndexer= 0;

	void Start(){
		BotPositionRandomizer1();
	}
	private void BotPositionRandomizer1(){
		
		BotPosition[0]="_a7";
		BotPosition[1]="_h8";
		BotPosition[2]="_g8";
		BotPosition[3]="_h7";
		BotPosition[4]="_f8";
		
		BotPawnPositions[0]="_b7";
		BotPawnPositions[1]="_e6";
		BotPawnPositions[2]="_d6";
		BotPawnPositions[3]="_a6";
		BotPawnPositions[4]="_f6";

		BotBishopPositions[0]="_c7";
		BotBishopPositions[1]="_f7";
		
	}
	private void BotPositionRandomizer2(){
		
		BotPosition[0]="_b8";
		BotPosition[1]="_f7";
		BotPosition[2]="_c8";
		BotPosition[3]="_h7";
		BotPosition[4]="_f8";
		
		BotPawnPositions[0]="_b7";
		BotPawnPositions[1]="_e6";
		BotPawnPositions[2]="_d6";
		BotPawnPositions[3]="_a6";
		BotPawnPositions[4]="_f6";
		
	}
	private void BotPositionRandomizer3(){
		
		BotPosition[0]="_a7";
		BotPosition[1]="_h8";
		BotPosition[2]="_g8";
		BotPosition[3]="_h7";
		BotPosition[4]="_f8";
		
		BotPawnPositions[0]="_b7";
		BotPawnPositions[1]="_e6";
		BotPawnPositions[2]="_d6";
		BotPawnPositions[3]="_a6";
		BotPawnPositions[4]="_f6";
		
	}
	public void FlipInitialCards(){

		// The side must be read before any card is dealt, because Randomizer picks the name prefix
		// from it.
		mySide = Singleton<GameManagerNew>.instance._playerController._playerScript.PlayerNumber;
		StartCoroutine (FlipTwoCards ());
		
	}

	/// <summary>
	/// Deals in the order mine, wait 1s, opponent, wait 1s, mine, wait 1s, opponent, so each hand
	/// shows two cards.
	/// </summary>
	IEnumerator FlipTwoCards(){

		Randomizer (myCards [MyCardIndexer++]);
			for (int j = 0; j <= 1; j++) {
				yield return new WaitForSeconds (1.0f);	
				isBot = true;
				Randomizer (opponentCards [OpponentCardIndexer]);
				// The opponent's face is hidden after Randomizer set the real sprite; the card's
				// name still records the piece.
				opponentCards [OpponentCardIndexer].GetComponent<UISprite> ().spriteName = "Card";
				if (opponentCards [OpponentCardIndexer].name.Contains ("p")) {
					// C# evaluates the left side before the index increments. For example, slot 0
					// named "bp" becomes "bp_b7" and the indexer moves to 1.
					opponentCards [OpponentCardIndexer].name += BotPawnPositions [OpponentCardIndexer++];
				} else if (opponentCards [OpponentCardIndexer].name.Contains ("B")) {
					opponentCards [OpponentCardIndexer++].name += BotBishopPositions [BotBishopPositionIndexer++];
				} else {
					opponentCards [OpponentCardIndexer].name += BotPosition [OpponentCardIndexer++];
				}
				if (j == 0) {
					yield return new WaitForSeconds (1.0f);	
					Randomizer (myCards [MyCardIndexer++]);
				}
			}
	}

	private void Randomizer(GameObject card){
		// The integer overload excludes the upper bound, so 1 to 5 each come up with probability
		// one fifth.
		int cardNumber = UnityEngine.Random.Range (1, 6);
		if (cardNumber == 1) {
			card.GetComponent<UISprite>().spriteName = "PawnCard";
			if(mySide == 1 && !isBot){
				card.gameObject.name = "wp";
			
			}
			else{
				card.gameObject.name = "bp";
				
			}
		} else if (cardNumber == 2) {
			// The counter rises before the check, so only the first queen roll yields a queen.
			// From 0 it goes to 1 for a queen, then to 2 for a pawn.
			queenInderxer++;
			if(queenInderxer > 1){
				card.GetComponent<UISprite>().spriteName = "PawnCard";
				if(mySide == 1&& !isBot){
					card.gameObject.name = "wp";
				}
				else{
					card.gameObject.name = "bp";
				}
			}
			else{
				card.GetComponent<UISprite>().spriteName = "QueenCard";
				if(mySide == 1 && !isBot){
					card.gameObject.name = "wQ";
				}
				else{
					card.gameObject.name = "bQ";
				}
			}
						
		} else if (cardNumber == 3) {
			knightIndexer++;
			// Knights, bishops and rooks allow two each before falling back to a pawn.
			if(knightIndexer > 2){
				card.GetComponent<UISprite>().spriteName = "PawnCard";
				
				if(mySide == 1 && !isBot){
					card.gameObject.name = "wp";
				}
				else{
					card.gameObject.name = "bp";
				}
			}
			else{
				card.GetComponent<UISprite>().spriteName = "KnightCard";
				
				if(mySide == 1 && !isBot){
					card.gameObject.name = "wN";
				}
				else{
					card.gameObject.name = "bN";
				}
				
			}
		} else if (cardNumber == 4) {
			
			bishopIndexer++;
			if(bishopIndexer > 2){
				card.GetComponent<UISprite>().spriteName = "PawnCard";
				
				if(mySide == 1 && !isBot){
					card.gameObject.name = "wp";
				}
				else{
					card.gameObject.name = "bp";
				}
			}
			else{
				
				card.GetComponent<UISprite>().spriteName = "BishopCard";
				if(mySide == 1 && !isBot){
					card.gameObject.name = "wB";
				}
				else{
					card.gameObject.name = "bB";
				}
			}

		} else {
			
			rookIndexer++;
			if(rookIndexer > 2){
				card.GetComponent<UISprite>().spriteName = "PawnCard";
				if(mySide == 1 && !isBot){
					card.gameObject.name = "wp";
				}
				else{
					card.gameObject.name = "bp";
				}
			}
			else{
				
				card.GetComponent<UISprite>().spriteName = "RookCard";
				if(mySide == 1 && !isBot){
					card.gameObject.name = "wR";
				}
				else{
					card.gameObject.name = "bR";
				}

				
			}

		}
		// Opponent cards get this pressed sprite before their face is replaced, so it still
		// carries the real piece, for example "QueenCardSelected".
		card.GetComponent<UIButton>().pressedSprite=card.GetComponent<UISprite>().spriteName+"Selected";
		isBot = false;
		card.SetActive (true);
	}

	public void ShowMyNextCard(){
		// Each hand holds at most five cards.
		if (MyCardIndexer < 5) {
			Randomizer (myCards [MyCardIndexer++]);
		}
	}
	public void ShowOpponentNextCard(){
		if (OpponentCardIndexer < 5) {
			isBot = true;
			// The opponent's card is tagged the same way as in FlipTwoCards.
			Randomizer (opponentCards [OpponentCardIndexer]);
			
			opponentCards [OpponentCardIndexer].GetComponent<UISprite> ().spriteName = "Card";
			
			
			if(opponentCards [OpponentCardIndexer].name.Contains("p")){
				opponentCards [OpponentCardIndexer].name += BotPawnPositions[OpponentCardIndexer++];

			}
			else if(opponentCards [OpponentCardIndexer].name.Contains("B")){
				opponentCards [OpponentCardIndexer++].name += BotBishopPositions[BotBishopPositionIndexer++];
				
			}
			else{
				
				opponentCards [OpponentCardIndexer].name += BotPosition[OpponentCardIndexer++];
			}




		}
	}
	/// <summary>
	/// Linear search that skips null slots and returns -1 when the object isn't in the player's
	/// hand.
	/// </summary>
	public  int FindIndexOf(GameObject gob)
	{

		for (int i = 0; i < myCards.Length; i++)
		{
			
			if (myCards[i] != null && myCards[i].Equals(gob))

				return i;
		}
		return -1;
	}

	/// <summary>
	/// Only the player's indexer bounds the loop, so the opponent's indexer has to advance in step
	/// with it.
	/// </summary>
	public void ShowAllCards(){
		
		while (MyCardIndexer < 5) {
			Randomizer (myCards [MyCardIndexer++]);
			isBot = true ;
			Randomizer (opponentCards [OpponentCardIndexer]);
			opponentCards [OpponentCardIndexer].GetComponent<UISprite> ().spriteName = "Card";
			
			if(opponentCards [OpponentCardIndexer].name.Contains("p")){
				opponentCards [OpponentCardIndexer].name += BotPawnPositions[OpponentCardIndexer++];
				
			}

			else if(opponentCards [OpponentCardIndexer].name.Contains("B")){
				opponentCards [OpponentCardIndexer++].name += BotBishopPositions[BotBishopPositionIndexer++];
			}
			else{
				
				opponentCards [OpponentCardIndexer].name += BotPosition[OpponentCardIndexer++];
			}


		}
		
	}
	/// <summary>
	/// Spectators see both hands face down, with no piece rolled or named.
	/// </summary>
	public void ShowAllCardsSpectator(){
		
		while (MyCardIndexer < 5) {
			 myCards [MyCardIndexer].SetActive(true);
			myCards [MyCardIndexer++].GetComponent<UISprite>().spriteName = "Card";
			opponentCards[OpponentCardIndexer].SetActive(true);
			opponentCards[OpponentCardIndexer++].GetComponent<UISprite>().spriteName = "Card";
			
		}
		
	}
	/// <summary>
	/// Activates the first index slots on both sides; index may not exceed either array's length.
	/// </summary>
	public void ShowCardsTillIndex(int index){
		Debug.Log (index);
		for (int i = 0; i < index; i++) {
			myCards[i].SetActive(true);
			opponentCards[i].SetActive(true);

		}
		
	}

	/// <summary>
	/// Each list holds one flag per slot, and it needs at least five entries. A flag of 0 hides the
	/// card and its blank, and any other value shows both.
	/// </summary>
	public void DestroySelective(List<object>player1Cards,List<object>player2Cards){
		// The parents are looked up by object name on every call, so both objects must exist in
		// the scene.
		YourCardsParent = GameObject.Find ("YourCards").GetComponent<OpponentCardParents> ();
		MyCardParent =  GameObject.Find ("MyCards").GetComponent<MyCardParents>();
		for(int i = 0 ; i < 5 ; i++){
			if(Convert.ToInt32(player1Cards[i])==0){
				if(myCards[i]!=null)
				{
					myCards[i].SetActive(false);
					MyCardParent.MyBlankCards[i].SetActive(false);
				}
			}
			else{
				myCards[i].SetActive(true);
				MyCardParent.MyBlankCards[i].SetActive(true);
			}

			if(Convert.ToInt32(player2Cards[i])==0){
				if(opponentCards[i]!=null)
				{
					opponentCards[i].SetActive(false);
					YourCardsParent.OpponentBlankCards[i].SetActive(false);
				}
			}
			else{
				opponentCards[i].SetActive(true);
				YourCardsParent.OpponentBlankCards[i].SetActive(true);
			}
		
		}
	}

}
