/*
 * Plays the chess round of the Game level by point-and-click commands and checks the board on
 * Script2, the bot's answers, check, checkmate, rewards and pawn promotion. Most tests build the
 * round directly with ChessRoundFrom, which loads the Game level with a fixed buy-in and swaps in
 * a PlayGame state built from a placed-pieces string. One test instead plays through the poker and
 * placement rounds to reach it. Pieces are written as colour letter, piece letter and square, such
 * as wKe1, joined by semicolons. Bot replies are awaited by waiting a little over two seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The chess round on "Script1" and "Script2" (G3) and the end of a game (G4).
/// </summary>
public class ChessTests : GameRound {

	/// <summary>
	/// Looked up on each use because Script2 only exists once the Game level has loaded during the
	/// test.
	/// </summary>
	ChessBoard Board { get { return Find ("Script2").GetComponent<ChessBoard> (); } }

	/// <summary>
	/// A move is two point-and-click pairs, the source square and then the target; a refused target
	/// leaves the piece and the turn unchanged.
	/// </summary>
	void Move(string from, string to){
		Run ("point Square_" + from);
		Run ("click");
		Run ("point Square_" + to);
		Run ("click");
	}

	/// <summary>
	/// A game of the given kind whose chess round starts, as the placement round hands over, from
	/// the pieces given (the local player is white and moves first).
	/// </summary>
	void ChessRoundFrom(string pieces, GameManagerNew.GamePlayType kind = GameManagerNew.GamePlayType.Computer){
		// The buy-in figures match a table join: 2875 bought in from 10000 leaves 7125 in
		// ActualMoney.
		StartTitle ("alice");
		Manager._currentGamePlayType = kind;
		Manager.SelectedBuyIn = 2875;
		Manager.currentSelectedBuyInMaxMoney = 10000;
		Manager.ActualMoney = 10000 - 2875;
		Manager.LoadScreen ("Game");
		Engine.Wait (0.1f);
		CurrentGame game = Scene.myGame.GetComponent<CurrentGame> ();
		// CancelInvoke stops the freshly loaded game's scheduled steps. PlayersPlacedPieces must
		// be set before InitState so the new PlayGame starts from these pieces.
		game.CancelInvoke ();
		Manager.PlayersPlacedPieces = pieces;
		game.currentState = new GameObject ().AddComponent<PlayGame> ();
		game.currentState.InitState (game);
	}

	[Fact]
	public void AfterPlacementThePlayerMovesByClicksAndTheBotAnswers(){
		PlayComputer ();
		CallUntilPlacement ();
		string[] squares = { "a2", "b2", "c2", "d2", "f2" };
		for (int i = 0; i < 5; i++) {
			// Waits for the player's turn with exactly i pieces placed, so each pass places the
			// next pawn. The first card still in hand is renamed wp so that a pawn goes on each
			// square.
			WaitUntil (() => State.isMyTurn && ((PiecePlaceState)State).myPiecesPlaced == i);
			Deck.myCards.First (c => c != null).name = "wp";
			Run ("point wp");
			Run ("click");
			Hover ("Square_" + squares [i]);
			Run ("click");
		}
		WaitUntil (() => State is PlayGame);
		Assert.True (Logged ("[tween] TweenPosition CameraSide"));
		// The empty entry after the trailing semicolon is dropped before counting, and each
		// entry's first two letters must match the piece now on its square.
		string[] placed = Manager.PlayersPlacedPieces.Split (';').Where (p => p.Length > 0).ToArray ();
		Assert.Equal (14, placed.Length);
		Assert.All (placed, p => Assert.Equal (p.Substring (0, 2), Board.PieceAt (ChessBoard.SquareIndex (p.Substring (2)))));

		// a2-a5 is three ranks, so it is refused and logged; a2-a3 is then played, and the turn
		// passes to the bot, which answers within 2.1 seconds.
		Move ("a2", "a5");
		Assert.True (Logged ("a2-a5 is not a legal move"));
		Move ("a2", "a3");
		Assert.Equal ("wp", Board.PieceAt (ChessBoard.SquareIndex ("a3")));
		Assert.False (Board.IsMyTurn ());
		Engine.Wait (2.1f);
		Assert.True (Board.IsMyTurn ());
		// The bot's answer must not leave side 1 both in check and without a legal move.
		Assert.False (Board.InCheck (1) && Board.LegalMoves (1).Count == 0);
		AssertNoScriptErrors ();
	}

	[Fact]
	public void CheckIsShownAndTheBotAnswersItWithALegalMove(){
		// a1-b2 is not a rook move and is refused, keeping the turn. a1-a8 then checks the black
		// king on e8 along the eighth rank, which the player's panel shows.
		ChessRoundFrom ("wKe1;wRa1;bKe8;");
		Move ("a1", "b2");
		Assert.Equal ("wR", Board.PieceAt (ChessBoard.SquareIndex ("a1")));
		Assert.True (Board.IsMyTurn ());
		Move ("a1", "a8");
		Assert.True (Find ("YouPlayerPanel/Check").activeSelf);
		// After the bot's answer, side -1 is out of check and the turn is back with the player.
		Engine.Wait (2.1f);
		Assert.False (Board.InCheck (-1));
		Assert.True (Board.IsMyTurn ());
		AssertNoScriptErrors ();
	}

	[Fact]
	public void CheckmateByThePlayerWinsAndTheComputerPaysTheReward(){
		// Qa7-g7, guarded by the king on g6, mates the king on h8; against the computer the win
		// button shows at once and 1000 is added.
		ChessRoundFrom ("wKg6;wQa7;bKh8;");
		double before = Me.GetPlayerMoney ();
		Move ("a7", "g7");
		Assert.True (Find ("WinButton").activeSelf);
		Assert.Equal (before + 1000, Me.GetPlayerMoney ());
		Engine.Wait (2.1f);
		// The queen is still on g7 after 2.1 seconds, so no bot move follows the mate.
		Assert.Equal ("wQ", Board.PieceAt (ChessBoard.SquareIndex ("g7")));
		Run ("GameScene GoToMainMenu");
		WaitUntil (() => Application.loadedLevelName == "PlayerOptions");
	}

	[Fact]
	public void AComputerWinKeepsItsRewardInTheLobbyButNotTheBets(){
		// After a raise the game is ended by calling CheckMateHandler(1) directly; the lobby then
		// shows 12,000, read after the server's answer.
		PlayComputer ("Medium");
		Run ("GameScene RaiseClicked");
		Scene.myGame.GetComponent<CurrentGame> ().CheckMateHandler (1);
		Run ("GameScene GoToMainMenu");
		// the server's answer to the lobby's SetPlayerData fetches the balance back
		WaitUntil (() => Application.loadedLevelName == "PlayerOptions" && Logged ("data updated"));
		// Just over the lobby's one-second label refresh.
		Engine.Wait (1.1f);
		Assert.Equal ("12,000", Text ("PlayerMeta/Money"));
	}

	[Fact]
	public void CheckmateByTheOtherSideLosesATableGameWithThePotRules(){
		// Dummy is the table kind. The rook's a8-a1 is fed in as the engine's answer and mates the
		// white king, which is boxed in by its own pawns.
		ChessRoundFrom ("wKh1;wpg2;wph2;bRa8;bKg8;", GameManagerNew.GamePlayType.Dummy);
		Assert.Equal (2875, Me.GetPlayerMoney ());
		Scene.TotalPotMoney = 400;
		Run ("Script2 EngineAnswer a8-a1");
		Assert.True (Find ("LooseButtonReal").activeSelf && Find ("CheckMateImage").activeSelf);
		// lost: only what was left on the table comes back onto the balance
		Assert.Equal (10000, Me.GetPlayerMoney ());
		Assert.Equal (0, Me.GetPlayerLevel ());
	}

	[Fact]
	public void CheckmateWinsATableGameThePotUpToTwiceTheSmallerBuyIn(){
		// A table win adds the 400 pot to the 10000, and the level rises from 20 to 30.
		ChessRoundFrom ("wKg6;wQa7;bKh8;", GameManagerNew.GamePlayType.Dummy);
		Me.SetChokerLevel (20);
		Scene.TotalPotMoney = 400;
		Move ("a7", "g7");
		Assert.True (Find ("WinButtonReal").activeSelf);
		Assert.Equal (10000 + 400, Me.GetPlayerMoney ());
		Assert.Equal (30, Me.GetPlayerLevel ());
	}

	[Fact]
	public void PawnsOnTheLastRankArePromoted(){
		// a7-a8 opens the promotion panel, and picking the knight card puts wN on a8.
		ChessRoundFrom ("wKe1;wpa7;bKe8;bph2;");
		Move ("a7", "a8");
		Assert.True (Find ("ConvertPawnPanel").activeSelf);
		Run ("point KnightCard");
		Run ("click");
		Assert.Equal ("wN", Board.PieceAt (ChessBoard.SquareIndex ("a8")));
		Assert.True (Scene.isMyPawnConverted);

		// The board's pending invokes are cancelled so the bot does not move on its own. The black
		// promotion is then set, and h2-h1 is fed in as the engine's answer, giving a rook on h1.
		Board.CancelInvoke ();
		Run ("Script2 SetPromotedPiece bR");
		Run ("Script2 EngineAnswer h2-h1");
		Assert.Equal ("bR", Board.PieceAt (ChessBoard.SquareIndex ("h1")));
	}
}
