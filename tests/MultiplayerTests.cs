/*
 * Drives the game through multiplayer scenarios: a player as the inviter or the invited one, in a
 * real game, and as a spectator who then sits down. Extra SmartFox clients made by Client stand in
 * for the other players. Every event such a client receives is queued in seen. Await pumps that
 * client and consumes the oldest matching event, so steps that wait on the same event type line up
 * one by one with the server's replies. Invite and Spectate build the shared opening of several
 * tests and hand back the client the test goes on to drive.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Requests.Game;

/// <summary>
/// Invitations (L8, L9), a real game (R1), spectating (L10), sitting down (G5); the other players are
/// plain SmartFox clients.
/// </summary>
public class MultiplayerTests : GameRound {

	/// <summary>
	/// Per-client event queues, filled by the listeners Client adds and emptied by Await. Its keys
	/// also let a test find a client again by user name after a helper has dropped the reference.
	/// </summary>
	readonly Dictionary<SmartFox, List<BaseEvent>> seen = new Dictionary<SmartFox, List<BaseEvent>> ();

	SmartFox Client(string name){
		// Logs in another player and subscribes a fresh queue to every event type, before any
		// event can arrive unrecorded.
		SmartFox c = OtherPlayer (name);
		seen [c] = new List<BaseEvent> ();
		// Reads each public static field of SFSEvent by reflection and casts its value to string
		// to use as an event type name, so no event type has to be listed by hand.
		foreach (var t in typeof (SFSEvent).GetFields ())
			c.AddEventListener ((string)t.GetValue (null), seen [c].Add);
		return c;
	}

	BaseEvent Await(SmartFox c, string type, string changed = null){
		BaseEvent found = null;
		WaitUntil (() => {
			// Listeners run only inside ProcessEvents, so the queue grows only while this wait
			// pumps it.
			c.ProcessEvents ();
			// With changed set, the event must carry a changedVars list naming that variable; for
			// example, "move" skips an update that only touched "$GS".
			found = seen [c].FirstOrDefault (e => e.Type == type && (changed == null || ((List<string>)e.Params ["changedVars"]).Contains (changed)));
			return found != null;
		});
		// Removing the match lets a second Await of the same type wait for a new event instead of
		// returning this one again.
		seen [c].Remove (found);
		return found;
	}

	static ISFSObject Invitation(string type){
		ISFSObject p = new SFSObject ();
		// Flat key/value array: even indices are keys and the next entry is the value, so the loop
		// runs with i = 0, 2, 4, 6 and writes four strings.
		string[] kv = { "RoomName", "alice", "RoomStake", "25/50", "SenderBuyIn", "2000", "InvitationType", type };
		for (int i = 0; i < kv.Length; i += 2)
			p.PutUtfString (kv [i], kv [i + 1]);
		return p;
	}

	static SFSGameSettings Game(string group){
		// A two-seat game room named after its creator, with up to five spectators; the caller
		// picks the group, such as room_25 or room_500.
		return new SFSGameSettings ("alice") { IsGame = true, MaxUsers = 2, MaxSpectators = 5, GroupId = group, NotifyGameStarted = true };
	}

	// the room variable "move" as PlayWithReal sends it
	static void SendMove(SmartFox c, string turnOf, string move){
		// Written with single quotes for readability and turned into valid JSON by the Replace
		// below; the money figures, pot and piece placements are fixed for every call.
		string m = "{'TurnOfPlayer':'" + turnOf + "','CurrentMove':'" + move + "','Player1Money':2500,'Player2Money':3500,'PotMoney':1000,'shownCards':5,"
			+ "'Player1RemovedCards':[0,1,1,1,1],'Player2RemovedCards':[1,1,1,1,1],'PlayersPlacedPieces':'wpe2;wKe1;bpe7;bKe8;wQd1;','PromotedPiece':'1'}";
		c.Send (new SetRoomVariablesRequest (new List<RoomVariable> { new SFSRoomVariable ("move", m.Replace ('\'', '"')) }, c.LastJoinedRoom));
	}

	void Click(string button){
		// Moves the pointer onto the named object first, so the click lands on it.
		Run ("point " + button);
		Run ("click");
	}

	void InGame(){
		// the level is loaded at a frame's end, and its scene started in the next frame
		WaitUntil (() => Application.loadedLevelName == "Game" && Find ("GameScene") != null && Manager._GameSceneManagerComponent == Scene);
	}

	string Piece(string square){
		// Returns the piece code on a named square, for example "wQ" on d1 once the queen has been
		// placed.
		return Find ("Script2").GetComponent<ChessBoard> ().PieceAt (ChessBoard.SquareIndex (square));
	}

	// alice invites bob from his row in the lobby, at 25/50, through the buy-in panel
	Invitation Invite(out SmartFox bob){
		EnterLobby ("alice");
		Run ("PlayerOptionScene SkipTutorial");
		Click ("Stake_25_50");
		// Bob logs in only after alice is in the lobby, and the wait that follows holds until his
		// row is listed.
		bob = Client ("bob");
		WaitUntil (() => Find ("AvailablePlayers/bob") != null);
		Click ("InviteButton");
		Assert.Equal ("bob", Manager.invitedPlayerName);
		Click ("CreateAndJoin");
		Assert.True (Find ("NotifyingOpponent").activeSelf);
		// Bob is returned through the out parameter because the callers answer the invitation as
		// him.
		return (Invitation)Await (bob, SFSEvent.INVITATION).Params ["invitation"];
	}

	[Fact]
	public void AnInvitationCarriesTheBuyInAndARefusalClosesTheNotice(){
		SmartFox bob;
		Invitation inv = Invite (out bob);
		// One assertion covers both the type and the buy-in sent with it: "PlayWithMe" followed by
		// "500".
		Assert.Equal ("PlayWithMe500", inv.Params.GetUtfString ("InvitationType") + inv.Params.GetUtfString ("SenderBuyIn"));
		// A "rejected" private message to the inviter is what removes alice's notice.
		bob.Send (new PrivateMessageRequest ("rejected", inv.Inviter.Id));
		WaitUntil (() => Find ("NotifyingOpponent") == null);
		AssertNoScriptErrors ();
	}

	[Fact]
	public void AnAcceptedInvitationStartsARealGameWhoseMovesGoThroughTheRoom(){
		SmartFox bob;
		Invitation inv = Invite (out bob);
		// bob accepts as the game does: his buy-in, and the reply taken for a yes
		bob.Send (new PrivateMessageRequest ("AccepterBuyIn_4000", inv.Inviter.Id));
		bob.Send (new InvitationReplyRequest (inv, InvitationReply.REFUSE));
		// The reply is followed by a second invitation, to the game room itself, which bob
		// accepts.
		Invitation game = (Invitation)Await (bob, SFSEvent.INVITATION).Params ["invitation"];
		bob.Send (new InvitationReplyRequest (game, InvitationReply.ACCEPT));
		// The room's group is room_25, following the 25/50 stake chosen in Invite.
		Assert.Equal ("room_25", ((Room)Await (bob, SFSEvent.ROOM_JOIN).Params ["room"]).GroupId);
		InGame ();
		Assert.IsType<PlayWithReal> (Scene.myGame.GetComponent<CurrentGame> ());
		// The inviter sits as player 1; the invited side is -1 in the tests below.
		Assert.Equal (1, Me.PlayerNumber);
		Assert.Equal ("bob", Manager.OpponentChokerPlayer._playerScript.GetPlayerUserName ());
		Assert.Equal (4000, Manager.OpponentBuyIn);

		Engine.Wait (7.1f);
		Run ("GameScene CallClicked");
		Await (bob, SFSEvent.ROOM_VARIABLES_UPDATE, "move");
		// Alice's call reaches bob through the room variable "move", serialized with double
		// quotes.
		Assert.Contains ("\"CurrentMove\":\"call$25\"", bob.LastJoinedRoom.GetVariable ("move").GetStringValue ());
		// Bob raises and hands the turn back to alice.
		SendMove (bob, "alice", "raise$1000");
		WaitUntil (() => State.isMyTurn);
		Assert.Equal (1025, Scene.TotalPotMoney);
		Assert.Equal (3000, Manager.OpponentChokerPlayer._playerScript.GetPlayerMoney ());

		// a spectator going is nothing to the players
		SmartFox carol = Client ("carol"), dave = Client ("dave");
		foreach (SmartFox s in new[]{ carol, dave }) {
			// The fourth argument joins the room as a spectator.
			s.Send (new JoinRoomRequest ("alice", "", null, true));
			Await (s, SFSEvent.ROOM_JOIN);
		}
		dave.Send (new LeaveRoomRequest ());
		// Carol seeing dave's exit shows the leave has reached the room before alice's screen is
		// checked.
		Await (carol, SFSEvent.USER_EXIT_ROOM);
		Engine.Wait (0.3f);
		Assert.Null (Find ("GameEndPanel"));
		// a fold loses; carol takes bob's seat: a new game holds the buy-in back again
		int level = Me.GetPlayerLevel ();
		Run ("GameScene FoldClicked");
		double money = Me.GetPlayerMoney ();
		// From a 10000 balance only the 25 she called is lost by folding.
		Assert.Equal (10000 - 25, money);
		bob.Send (new LeaveRoomRequest ());
		// Carol waits for "$GS" to change after bob leaves before she asks for his seat.
		Await (carol, SFSEvent.ROOM_VARIABLES_UPDATE, "$GS");
		carol.Send (new SpectatorToPlayerRequest ());
		WaitUntil (() => Manager.OpponentChokerPlayer._playerScript.GetPlayerUserName () == "carol" && Find ("GameScene") != null);
		// A new game with carol holds the 500 buy-in back from the balance again.
		Assert.Equal (money - 500, Manager.ActualMoney);
		// alice tells her buy-in again, and takes carol's
		Await (carol, SFSEvent.ROOM_VARIABLES_UPDATE, "Player1Buyin");
		// Buy-ins travel as doubles in the room variables Player1Buyin and Player2Buyin.
		carol.Send (new SetRoomVariablesRequest (new List<RoomVariable> { new SFSRoomVariable ("Player2Buyin", 2100.0) }, carol.LastJoinedRoom));
		WaitUntil (() => Manager.OpponentBuyIn == 2100 && Manager.OpponentChokerPlayer._playerScript.GetPlayerMoney () == 2100);
		// the opponent going is a win
		carol.Send (new LeaveRoomRequest ());
		WaitUntil (() => Find ("WinButtonReal") != null);
		// Winning by the opponent's departure leaves the level as it was.
		Assert.Equal (level, Me.GetPlayerLevel ());
		Run ("GameScene GoToMainMenu");
		WaitUntil (() => Logged ("data updated"));
		AssertNoScriptErrors ();
	}

	[Fact]
	public void AcceptingAnInvitationSendsTheBuyInAndJoinsTheGameRoom(){
		EnterLobby ("bob");
		Run ("PlayerOptionScene SkipTutorial");
		SmartFox alice = Client ("alice");
		// Bob as alice's client sees him, which is the user the invitation must name.
		User me = alice.UserManager.GetUserByName ("bob");
		// the inviter has stored money of its own, more than its buy-in
		ISFSObject stored = new SFSObject ();
		stored.PutUtfString ("PlayerUsername", "alice");
		stored.PutDouble ("money", 10000);
		// The server extension stores 10000 as alice's money, more than the 2000 buy-in her
		// invitation carries.
		alice.Send (new ExtensionRequest ("SetPlayerData", stored));
		alice.Send (new InviteUsersRequest (new List<object> { me }, 100, Invitation ("PlayWithMe")));
		WaitUntil (() => Find ("InvitePlayer(Clone)") != null);
		// past the row's 5 s refresh, after the stored data of the listed players came back
		Engine.Wait (6f);
		// The row shows the invitation's SenderBuyIn, 2000.
		Assert.Equal ("2000", Text ("InvitePlayer(Clone)/Score"));
		Click ("AcceptButton");
		Run ("slide Slider 0.5");
		Click ("Join");
		Assert.Equal ("AccepterBuyIn_5250", Await (alice, SFSEvent.PRIVATE_MESSAGE).Params ["message"]);
		// Accepting replies REFUSE, the same convention bob follows by hand in the real-game test.
		Assert.Equal (InvitationReply.REFUSE, Await (alice, SFSEvent.INVITATION_REPLY).Params ["reply"]);

		SFSGameSettings game = Game ("room_25");
		game.InvitationParams = Invitation ("RoomCreatedNowYouCanJoin");
		game.InvitedPlayers.Add (me);
		alice.Send (new CreateSFSGameRequest (game));
		InGame ();
		Assert.Equal (-1, Me.PlayerNumber);
		Assert.Equal ("alice", Manager.OpponentChokerPlayer._playerScript.GetPlayerUserName ());
		Assert.Equal (2000, Manager.OpponentBuyIn);
		Assert.Equal (2000, Manager.OpponentChokerPlayer._playerScript.GetPlayerMoney ());
		Assert.Equal (5250, Me.GetPlayerMoney ());
		// the server gone: the game ends for network, the balance held outside the table, level unchanged
		int level = Me.GetPlayerLevel ();
		Server.Stop ();
		WaitUntil (() => Find ("GameEndPanel") != null && Find ("MainMenuButton") != null);
		// The server stopped mid-game, so the balance is 10000 less the 5250 buy-in: 4750.
		Assert.Equal (10000 - 5250, Me.GetPlayerMoney ());
		Assert.Equal (level, Me.GetPlayerLevel ());
		AssertNoScriptErrors ();
	}

	[Fact]
	public void AnUnansweredInvitationIsRefusedAfterSixteenSeconds(){
		EnterLobby ("bob");
		SmartFox alice = Client ("alice");
		alice.Send (new InviteUsersRequest (new List<object> { alice.UserManager.GetUserByName ("bob") }, 100, Invitation ("PlayWithMe")));
		WaitUntil (() => Find ("InvitePlayer(Clone)") != null);
		Engine.Wait (15f);
		// After 15 s the countdown already reads 0.
		Assert.Equal ("0", Text ("InvitePlayer(Clone)/TimeLeft"));
		// A further 1.1 s, 16.1 s in all, takes the row away and sends the refusal.
		Engine.Wait (1.1f);
		Assert.Null (Find ("InvitePlayer(Clone)"));
		Assert.Equal ("rejected", Await (alice, SFSEvent.PRIVATE_MESSAGE).Params ["message"]);
		// with no row left, a new invitation's row is back at the top of the list
		alice.Send (new InviteUsersRequest (new List<object> { alice.UserManager.GetUserByName ("bob") }, 100, Invitation ("PlayWithMe")));
		WaitUntil (() => Find ("InvitePlayer(Clone)") != null);
		// The new row sits at y 0, the top slot.
		Assert.Equal (0f, Find ("InvitePlayer(Clone)").transform.localPosition.y);
		AssertNoScriptErrors ();
	}

	// carol spectates alice and bob's room after alice's first placement
	SmartFox Spectate(){
		EnterLobby ("carol");
		Run ("PlayerOptionScene SkipTutorial");
		SmartFox alice = Client ("alice"), bob = Client ("bob");
		// The room is room_500, and bob joins it as a player, not as a spectator.
		alice.Send (new CreateSFSGameRequest (Game ("room_500")));
		Await (alice, SFSEvent.ROOM_JOIN);
		bob.Send (new JoinRoomRequest ("alice"));
		Await (bob, SFSEvent.ROOM_JOIN);
		// Alice's placement of her queen on d1, with the turn passed to bob, is the state carol
		// must see on arrival.
		SendMove (alice, "bob", "0-wQ-d1");
		Await (alice, SFSEvent.ROOM_VARIABLES_UPDATE, "move");
		WaitUntil (() => Find ("RoomsPanel/alice") != null);
		// the row was listed when alice made the room; updated as full, it offers Spectate
		Run ("RoomsPanel/alice SetRoom 2");
		Click ("RoomsPanel/alice/SpectateButton");
		InGame ();
		Engine.Wait (1.1f);
		// Only bob is returned; alice stays reachable through seen.
		return bob;
	}

	[Fact]
	public void ASpectatorSeesThePlayersTheStateSoFarAndEachMove(){
		SmartFox bob = Spectate ();
		Assert.True (Find ("SitButton").activeSelf);
		Assert.Equal ("alice", Text ("MePlayerPanel/Name"));
		Assert.Equal ("bob", Text ("YouPlayerPanel/Name"));
		// Player1Money 2500 from the move variable, shown with a thousands separator.
		Assert.Equal ("2,500", Text ("MePlayerPanel/Score"));
		Assert.Equal ("1,000", Text ("PotMoney"));
		// A spectator is not shown the players' cards.
		Assert.False (Deck.myCards [0].activeSelf);
		Assert.Equal ("wQ", Piece ("d1"));

		SendMove (bob, "alice", "0-bN-c8");
		WaitUntil (() => Piece ("c8") == "bN");
		Assert.True (Deck.opponentCards [0] == null);
		Assert.True (Logged ("Spectator: bob played 0-bN-c8"));
		// A from;to move: the black pawn placed on e7 moves to e5.
		SendMove (bob, "alice", "e7;e5");
		WaitUntil (() => Piece ("e5") == "bp");
		AssertNoScriptErrors ();
	}

	[Fact]
	public void ASpectatorSitsWhenASeatIsFree(){
		SmartFox bob = Spectate ();
		Run ("GameScene SitSpectator");
		// With both seats taken, asking to sit opens no buy-in panel.
		Assert.Null (Find ("BuyInPanel"));
		bob.Send (new LeaveRoomRequest ());
		// Once bob leaves, a free chair is offered and the spectator's own panel is gone.
		WaitUntil (() => Find ("ChairPanel") != null);
		Assert.Null (Find ("MePlayerPanel"));
		Click ("SitButton");
		Click ("JoinButton");
		Assert.True (Find ("MePlayerPanel").activeSelf && Find ("RealPlayerButtons").activeSelf);
		Assert.Null (Find ("ChairPanel"));
		// with both seats taken the game starts: carol plays alice from bob's seat
		WaitUntil (() => Find ("GameScene") != null && Scene.myGame.GetComponent<PlayWithReal> () != null);
		// Carol takes bob's seat, player -1, and faces alice.
		Assert.Equal (-1, Me.PlayerNumber);
		Assert.Equal ("alice", Manager.OpponentChokerPlayer._playerScript.GetPlayerUserName ());
		// the two buy-ins go through the room: carol's out, alice's in
		SmartFox alice = seen.Keys.First (c => c.MySelf.Name == "alice");
		Await (alice, SFSEvent.ROOM_VARIABLES_UPDATE, "Player2Buyin");
		// Carol's chosen buy-in is what reaches the room as Player2Buyin.
		Assert.Equal (Manager.SelectedBuyIn, alice.LastJoinedRoom.GetVariable ("Player2Buyin").GetDoubleValue ());
		alice.Send (new SetRoomVariablesRequest (new List<RoomVariable> { new SFSRoomVariable ("Player1Buyin", 2100.0) }, alice.LastJoinedRoom));
		WaitUntil (() => Manager.OpponentBuyIn == 2100 && Manager.OpponentChokerPlayer._playerScript.GetPlayerMoney () == 2100);
		AssertNoScriptErrors ();
	}
}
