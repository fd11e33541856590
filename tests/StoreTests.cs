/*
 * Tests the lobby's cart, paid purchases, golds spent on takeback, time and pawn conversion,
 * Facebook invitations and the guided tutorial game. Purchases are finished by calling the store's
 * completion hook with a product id. What the server keeps is checked through ServerHolds, which
 * polls GetPlayerData from a second client until the saved golds and money match, since the game's
 * saves reach the server later. The tutorial test follows one game from the poker round through
 * placement into chess. After each step it reads which Tutorial panels exist.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// The store (L7), the tutorial (L5) and Facebook friends (L11).
/// </summary>
public class StoreTests : GameWorld {

	/// <summary>
	/// The cart's confirmation text, read afresh after each action.
	/// </summary>
	string Note { get { return Text ("CartConfirmationNotification/Text"); } }

	/// <summary>
	/// Created on the first ServerHolds call and kept for the rest of the test; held is replaced by
	/// each reply to its GetPlayerData request.
	/// </summary>
	Sfs2X.SmartFox clerk;
	ISFSObject held;

	// another client asks the server what it keeps for ann until the game's saves have reached it
	void ServerHolds(int golds, double money){
		if (clerk == null) {
			clerk = OtherPlayer ("clerk");
			// The first object in the reply's PlayerData array is taken as the held record.
			clerk.AddEventListener (SFSEvent.EXTENSION_RESPONSE, e => held = ((ISFSObject)e.Params ["params"]).GetSFSArray ("PlayerData").GetSFSObject (0));
		}
		ISFSObject ask = new SFSObject ();
		ask.PutUtfString ("PlayerUsername", "ann");
		// Each poll first processes events so that a reply can land in held. It returns once both
		// golds and money match, and otherwise sends another request. A record left over from an
		// earlier call keeps failing until a fresh reply matches, and WaitUntil's timeout bounds
		// the loop.
		WaitUntil (() => {
			clerk.ProcessEvents ();
			if (held != null && held.GetInt ("golds") == golds && held.GetDouble ("money") == money)
				return true;
			clerk.Send (new ExtensionRequest ("GetPlayerData", ask));
			return false;
		});
	}

	[Fact]
	public void TheCartOpensOnItsTabAndBuyingUnpaidAddsNothing(){
		EnterLobby ("ann");
		Run ("PlayerOptionScene SkipTutorial");
		Run ("point CartGoldsButton");
		Run ("click");
		// The golds tab opens with only its own section present, and OpenCartCoins shows only
		// coins.
		Assert.True (Find ("CartPanel/Golds").activeSelf && Find ("CartPanel/Coins") == null);
		Run ("CartPanel CloseCart");
		Run ("PlayerOptionScene OpenCartCoins");
		Assert.True (Find ("CartPanel/Coins").activeSelf && Find ("CartPanel/Golds") == null);
		// every pack the cart offers is one the store knows
		foreach (string pack in new[] { "Coins_10000", "Coins_50000", "Coins_100000", "Coins_500000", "SelectGolds", "Golds_50", "Golds_100", "Golds_250", "Golds_500" }) {
			Run ("point " + pack);
			Run ("click");
		}
		// Eight of the nine clicks must be logged as cancelled purchases, and the balance and
		// golds stay at 10000 and 0.
		Assert.Equal (8, Engine.Log.Count (line => line.Contains ("OnMarketPurchaseCancelled")));
		Assert.Equal (10000, Me.GetPlayerMoney ());
		Assert.Equal (0, Me.GetPlayerGolds ());

		// With no golds, a takeback is refused and the count stays 0.
		Run ("CartPanel AddTakeback");
		Assert.Equal ("You do not have enough golds to buy this product", Note);
		Assert.Equal (0, Me.GetTakeback ());
		AssertNoScriptErrors ();
	}

	[Fact]
	public void GoldsBuyTakebackTimeAndConversionAndTheServerKeepsWhatIsLeft(){
		EnterLobby ("ann");
		Run ("PlayerOptionScene OpenCart");
		// With 35 golds the takeback leaves 10 on the server. Pawn conversion is refused at 10,
		// time uses the last 10, and with 50 golds conversion succeeds.
		Me.SetChokerGolds (35);
		Run ("CartPanel AddTakeback");
		Assert.Equal ("Extra Takeback Added Successfully", Note);
		Assert.Equal (1, Me.GetTakeback ());
		ServerHolds (10, 10000);
		Run ("CartPanel AddConvertPawn");
		Assert.Equal ("You do not have enough golds to buy this product", Note);
		Run ("CartPanel AddTime");
		Assert.Equal ("Extra Time Added Successfully", Note);
		ServerHolds (0, 10000);
		Me.SetChokerGolds (50);
		Run ("CartPanel AddConvertPawn");
		Assert.Equal (1, Me.GetExtraPieceConversion ());
		AssertNoScriptErrors ();
	}

	[Fact]
	public void ACompletedPurchaseAddsTheCartsAmountAndSavesIt(){
		EnterLobby ("ann");
		Run ("PlayerOptionScene SkipTutorial");
		Run ("PlayerOptionScene OpenCartCoins");
		Run ("point Coins_50000");
		Run ("click");
		// Completing the product's purchase adds 50000 to the 10000 and reports it.
		Soomla.Store.SoomlaStore.StandInCompletePurchase ("Soomla_IAP_ChokerCoins_50000");
		Assert.Equal (60000, Me.GetPlayerMoney ());
		Assert.Equal ("50000 Coins Added Successfully", Note);

		// A purchase of 100 golds is completed the same way, and the server then holds both new
		// totals.
		Run ("CartPanel AddGolds 100");
		Soomla.Store.SoomlaStore.StandInCompletePurchase ("Soomla_IAP_GOLDBARS_100");
		Assert.Equal (100, Me.GetPlayerGolds ());
		Assert.Equal ("100 Golds Added Successfully", Note);
		ServerHolds (100, 60000);
		AssertNoScriptErrors ();
	}

	[Fact]
	public void FriendsAreInvitedAndAnOfflinePlayerChallenged(){
		EnterLobby ("ann");
		Run ("PlayerOptionScene SkipTutorial");
		// The invitation goes to the friend selector, filtered to app non-users; its notice shows
		// and is gone within 0.1 seconds.
		Find ("PlayerOptionScene").GetComponent<PlayerOptionSceenManager> ().InviteFriend ();
		Assert.True (Find ("InviteFriendDisplay").activeSelf);
		Assert.True (Logged ("AppRequest \"Dare To Play Choker With Me\" to (friend selector) filters [\"app_non_users\"]"));
		Engine.Wait (0.1f);
		Assert.Null (Find ("InviteFriendDisplay"));

		// The offline invitation sends an app request addressed to bob, and an empty name throws
		// ArgumentException.
		Run ("GameManager SendInvitationToOfflinePlayer bob");
		Engine.Wait (0.1f);
		Assert.True (Logged ("AppRequest -> {\"request\":\"2\",\"to\":[\"bob\"]}") && Logged ("request sent"));
		Assert.Throws<ArgumentException> (() => Manager.SendInvitationToOfflinePlayer (""));
		AssertNoScriptErrors ();
	}

	[Fact]
	public void TheTutorialShowsItsStepsInOrderToThePlayersMove(){
		EnterLobby ("ann");
		// A new player starts with the tutorial panel open, and its Play button starts the guided
		// game.
		Assert.True (Find ("TutorialPanel").activeSelf);
		Run ("point Play");
		Run ("click");
		WaitUntil (() => Application.loadedLevelName == "Game" && Find ("GameScene") != null);
		GameSceneManager scene = Find ("GameScene").GetComponent<GameSceneManager> ();
		// Read through a lambda because the game component may be missing while the level builds.
		Func<GameState> state = () => scene.myGame.GetComponent<CurrentGame> () == null ? null : scene.myGame.GetComponent<CurrentGame> ().currentState;
		Camera board = Find ("BoardCamera").GetComponent<Camera> ();
		// Calls whenever the poker round gives the player the turn, until placement begins.
		WaitUntil (() => {
			if (state () is PokerState && state ().isMyTurn)
				Run ("GameScene CallClicked");
			return state () is PiecePlaceState;
		});
		// Placement opens tutorial steps 1 to 5, each closed by its Next button; step 6 then stays
		// up with the board camera at depth 1.
		for (int step = 1; step <= 5; step++) {
			Assert.Equal ("Tutorial" + step, Shown ());
			Run ("point Tutorial" + step + "/Next");
			Run ("click");
		}
		Assert.Equal ("Tutorial6", Shown ());
		Assert.Null (Find ("TutorialBackground"));
		Assert.Equal (1, board.depth);

		// Five pawns go on the second rank, and the first card in hand is renamed each time since
		// the deal is random.
		foreach (string square in new[] { "a2", "b2", "c2", "d2", "f2" }) {
			WaitUntil (() => state () is PiecePlaceState && state ().isMyTurn);
			scene.Deck.GetComponent<DeckHandler> ().myCards.First (c => c != null).name = "wp";
			Run ("point wp");
			Run ("click");
			Run ("point Square_" + square);
			Engine.Wait (0.05f);
			Run ("click");
		}
		WaitUntil (() => state () is PlayGame);
		Assert.Equal ("Tutorial6", Shown ());
		// About three seconds into chess, step 7 appears with the board camera dropped to depth
		// -1; step 7 leads to 8, and Play closes the further tutorials.
		Engine.Wait (3.1f);
		Assert.Equal ("Tutorial7", Shown ());
		Assert.Equal (-1, board.depth);
		Run ("point Tutorial7/Next");
		Run ("click");
		Assert.Equal ("Tutorial8", Shown ());
		Run ("point Tutorial8/Play");
		Run ("click");
		Assert.Null (Find ("FurtherTutorials"));

		// The player's first move, e2-e3, brings step 9 and returns the board camera to depth 1.
		Run ("point Square_e2");
		Run ("click");
		Run ("point Square_e3");
		Run ("click");
		Engine.Wait (0.1f);
		Assert.Equal ("Tutorial9", Shown ());
		Assert.Equal (1, board.depth);
		AssertNoScriptErrors ();
	}

	/// <summary>
	/// Joins with commas the names among Tutorial1 to Tutorial9 that Find returns, so a single
	/// active step reads as its own name.
	/// </summary>
	static string Shown(){
		return string.Join (",", Enumerable.Range (1, 9).Select (i => "Tutorial" + i).Where (name => Find (name) != null));
	}
}
