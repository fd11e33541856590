/*
 * Plays the poker and placement rounds of the Game level against the computer, and joins a table
 * with a dummy opponent. It checks the deal, bets and pot, the turn clock, folding, the mix of
 * pieces dealt, the placement highlights and how a buy-in is split. Each game starts through
 * GameRound's PlayComputer, which waits for the level and its first state; placement tests then
 * call until the state becomes PiecePlaceState. Bot replies are awaited with waits just over two
 * seconds. Card names are overwritten wherever a test needs a known piece in hand, since the deal
 * is random.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The Game level against the computer and a table's dummy: the poker round (G1), the placement
/// round (G2), joining a table (L3) and playing the computer (L4).
/// </summary>
public class GameTests : GameRound {

	[Fact]
	public void PlayingTheComputerDealsTwoCardsEachAndGivesThePlayerTheFirstTurn(){
		PlayComputer ();
		// The game component is a PlayWithComputer, and the player's panel names the bot.
		Assert.IsType<PlayWithComputer> (Scene.myGame.GetComponent<CurrentGame> ());
		Assert.Equal ("Bot", Text ("YouPlayerPanel/Name"));
		// Two cards each after the deal, with the first turn and its bet buttons on the player's
		// side.
		Assert.Equal (2, Deck.MyCardIndexer);
		Assert.Equal (2, Deck.OpponentCardIndexer);
		Assert.True (State.isMyTurn && Find ("RealPlayerButtons").activeSelf);
		// a spectator's deal: the rest of both hands face down
		Deck.ShowAllCardsSpectator ();
		Assert.True (Deck.opponentCards [4].activeSelf && Deck.opponentCards [4].GetComponent<UISprite> ().spriteName == "Card");
		AssertNoScriptErrors ();
	}

	[Fact]
	public void CallsAndRaisesMoveTheStacksThePotAndTheAmounts(){
		PlayComputer ();
		// The raise moves 50 from the 10000 into the pot. The buttons then show 50 to call and
		// +100 for the next raise, and the turn passes to the bot with no new card yet.
		Run ("GameScene RaiseClicked");
		Assert.Equal (50, Scene.TotalPotMoney);
		Assert.Equal (9950, Me.GetPlayerMoney ());
		Assert.Equal ("50", Text ("CallButton/Amount"));
		Assert.Equal ("+100", Text ("RaiseButton/Amount"));
		Assert.Equal (2, Deck.MyCardIndexer);
		Assert.False (State.isMyTurn);

		// not the player's turn: the buttons do nothing
		Run ("GameScene CallClicked");
		Assert.Equal (50, Scene.TotalPotMoney);

		// Once the bot has answered, the pot has grown; calling adds exactly callMoney to it and
		// deals at least a third card.
		Engine.Wait (2.1f);
		Assert.True (State.isMyTurn);
		double pot = Scene.TotalPotMoney;
		Assert.True (pot > 50);
		double owed = Scene.callMoney;
		Run ("GameScene CallClicked");
		Assert.Equal (pot + owed, Scene.TotalPotMoney);
		Assert.True (Deck.MyCardIndexer >= 3);
		AssertNoScriptErrors ();
	}

	[Fact]
	public void TheTurnClockMakesTheCallWhenItRunsOut(){
		PlayComputer ();
		// 21 seconds outlasts the turn clock, which then calls for the player: a third card is
		// dealt and 25 leaves the balance.
		Engine.Wait (21f);
		Assert.Equal (3, Deck.MyCardIndexer);
		Assert.Equal (9975, Me.GetPlayerMoney ());
		AssertNoScriptErrors ();
	}

	[Fact]
	public void AFoldLosesAndTheMainMenuGoesBackToTheLobby(){
		PlayComputer ();
		// A fold loses at once and plays the lose sound; GoToMainMenu returns to the lobby with
		// its room list.
		Run ("GameScene FoldClicked");
		Assert.True (Find ("LooseButton").activeSelf);
		Assert.True (Logged ("[sound] Loose"));
		Run ("GameScene GoToMainMenu");
		WaitUntil (() => Application.loadedLevelName == "PlayerOptions" && Find ("RoomsPanel") != null);
		AssertNoScriptErrors ();
	}

	[Fact]
	public void AGameDealsOneQueenTwoKnightsTwoBishopsAndTwoRooksTheRestPawns(){
		PlayComputer ();
		// Slot 4 is reused as a scratch card: Randomizer renames it on each of the 40 draws, and
		// the four cards already dealt join the tally.
		GameObject card = Deck.myCards [4];
		var dealt = new System.Collections.Generic.List<string> { Deck.myCards [0].name, Deck.myCards [1].name, Deck.opponentCards [0].name, Deck.opponentCards [1].name };
		for (int i = 0; i < 40; i++) {
			Deck.SendMessage ("Randomizer", card);
			dealt.Add (card.name);
		}
		// A name's second letter is the piece kind; across the 44 names there must be exactly one
		// Q, two N, two B and two R.
		foreach (var kind in new[]{ ('Q', 1), ('N', 2), ('B', 2), ('R', 2) })
			Assert.Equal (kind.Item2, dealt.Count (name => name [1] == kind.Item1));
	}

	[Fact]
	public void FiveCardsEachOpenThePlacementRound(){
		PlayComputer ();
		CallUntilPlacement ();
		// After calling until placement, both hands hold five cards, the bet buttons are gone and
		// the forfeit button is shown.
		Assert.Equal (5, Deck.MyCardIndexer);
		Assert.False (Find ("RealPlayerButtons") != null);
		Assert.True (Find ("ForfeitButton").activeSelf);
	}

	/// <summary>
	/// Green where the card may go: pawns on ranks 2 to 4, others on 1 and 2, one bishop a square
	/// colour, never an occupied square; red elsewhere.
	/// </summary>
	[Fact]
	public void PlacementIsGreenOnlyWhereTheCardMayGo(){
		PlayComputer ();
		CallUntilPlacement ();
		WaitUntil (() => State.isMyTurn);
		// Known pieces are forced by name: a pawn and two bishops.
		GameObject[] cards = Deck.myCards;
		cards [0].name = "wp";
		cards [1].name = "wB";
		cards [2].name = "wB";

		Run ("point " + cards [0].name);
		Run ("click");
		// For the pawn, e6 and e2 are red while e3 is green; clicking e3 records wpe3 and uses up
		// the card.
		Assert.Equal (Color.red, Hover ("Square_e6"));
		Assert.Equal (Color.red, Hover ("Square_e2"));
		Assert.Equal (Color.green, Hover ("Square_e3"));
		Run ("click");
		Engine.Wait (0.1f);
		Assert.Contains ("wpe3;", Manager.PlayersPlacedPieces);
		Assert.True (cards [0] == null);

		// Placement alternates with the bot, so the next card waits for the bot's first piece.
		WaitUntil (() => State.isMyTurn && ((PiecePlaceState)State).opponentPiecesPlaced == 1);
		Run ("point wB");
		Run ("click");
		// For the first bishop, c3 is red and c1 is green.
		Assert.Equal (Color.red, Hover ("Square_c3"));
		Assert.Equal (Color.green, Hover ("Square_c1"));
		Run ("click");
		WaitUntil (() => State.isMyTurn && ((PiecePlaceState)State).opponentPiecesPlaced == 2);
		Run ("point wB");
		Run ("click");
		// a1 has c1's colour: the second bishop must take the other one
		Assert.Equal (Color.red, Hover ("Square_a1"));
		Assert.Equal (Color.green, Hover ("Square_f1"));
		AssertNoScriptErrors ();
	}


	[Fact]
	public void JoiningATableHoldsTheBuyInBackAndPlaysItsDummy(){
		// Stake 25/50 with the slider at a quarter gives a 2875 buy-in out of 10000 before joining
		// the table.
		EnterLobby ("alice");
		Run ("PlayerOptionScene SkipTutorial");
		Run ("point Stake_25_50");
		Run ("click");
		Run ("point JoinButton");
		Run ("click");
		Run ("slide Slider 0.25");
		Run ("point Join");
		Run ("click");
		WaitUntil (() => Application.loadedLevelName == "Game" && Find ("GameScene") != null);
		Engine.Wait (1.1f);

		Assert.IsType<PlayWithDummy> (Scene.myGame.GetComponent<CurrentGame> ());
		// The buy-in becomes the in-game balance and the other 7125 stays in ActualMoney; the
		// dummy sits with 5750, twice the buy-in, under dummyName.
		Assert.Equal (10000 - 2875, Manager.ActualMoney);
		Assert.Equal (2875, Me.GetPlayerMoney ());
		Assert.Equal (5750, Manager.OpponentChokerPlayer._playerScript.GetPlayerMoney ());
		Assert.Equal (Manager.dummyName, Text ("YouPlayerPanel/Name"));
		AssertNoScriptErrors ();
	}
}
