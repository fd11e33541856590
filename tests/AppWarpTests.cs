/*
 * Drives the AppWarp client through simulated connection loss, user pauses, room joins and chat,
 * and checks how the game's manager, screens and balance react. Each test first reaches the lobby
 * or a game against the computer through the helpers inherited from GameWorld. It then calls a
 * Simulate, Connect or Join method on the WarpClient instance and asserts straight after, apart
 * from the timed reconnect.
 */
using UnityEngine;
using Xunit;
using AssemblyCSharp;
using com.shephertz.app42.gaming.multiplayer.client;

/// <summary>
/// The AppWarp listener on the service layer (S3): what the client reports reaches the game.
/// </summary>
public class AppWarpTests : GameWorld {

	/// <summary>
	/// Fetched through GetInstance on every use rather than stored in a field.
	/// </summary>
	static WarpClient Warp { get { return WarpClient.GetInstance (); } }

	/// <summary>
	/// True only when the object is found and active in the hierarchy, so a hidden object and a
	/// missing one both give false.
	/// </summary>
	static bool Shown(string name){
		GameObject go = Find (name);
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// Goes from the lobby into an easy game against the computer, skipping the tutorial; the
	/// eight-second wait lets the game's opening steps run before the test acts.
	/// </summary>
	void PlayComputer(string user){
		EnterLobby (user);
		Run ("PlayerOptionScene SkipTutorial");
		Run ("PlayerOptionScene PlayWithComputer easy");
		WaitUntil (() => Application.loadedLevelName == "Game");
		Engine.Wait (8);
	}

	[Fact]
	public void LostConnectionInAGameEndsItForNetworkWithoutTheReward(){
		PlayComputer ("s3_gina");
		double money = Me.GetPlayerMoney ();

		// In a game, a lost connection ends the game as a network error, shows the lose and
		// main-menu buttons, and leaves the balance as it was.
		Warp.SimulateConnectionLost ();
		Assert.True (Manager.DidGameEndDueToNetworkError);
		Assert.True (Shown ("LooseButton") && Shown ("MainMenuButton"));
		Assert.Equal (money, Me.GetPlayerMoney ());
		// No retry in a game: the connection flag is left as it was.
		Engine.Wait (15.1f);
		Assert.True (Manager.isConnected);
		AssertNoScriptErrors ();
	}

	[Fact]
	public void LostConnectionOutsideAGameIsRecoveredFifteenSecondsLater(){
		EnterLobby ("s3_lena");
		Warp.Connect ("s3_lena");

		Warp.SimulateConnectionLost ();
		Assert.False (Manager.isConnected);
		// The flag is still false at 14.9 seconds and true by 15.1, which pins the reconnect to
		// fifteen seconds after the loss.
		Engine.Wait (14.9f);
		Assert.False (Manager.isConnected);
		Engine.Wait (0.2f);
		Assert.True (Manager.isConnected);
		Assert.True (Logged ("onConnectDone : 8"));
		Assert.Equal ("PlayerOptions", Application.loadedLevelName);
		AssertNoScriptErrors ();
	}

	[Fact]
	public void OnlyTheOpponentPausingInTheCurrentRoomWinsTheGame(){
		PlayComputer ("s3_otto");
		// A real game names the opponent from the room's users.
		Manager.OpponentChokerPlayer._playerScript.SetPlayerUsername ("s3_rita");
		double money = Me.GetPlayerMoney ();

		// A pause by a user who is not the named opponent ends nothing, even in the current room.
		Warp.SimulateUserPaused ("s3_stranger", Manager.CurrentRoomID);
		Assert.False (Shown ("GameEndPanel"));

		// The opponent's pause wins the game: the win button shows and 1000 is added to the
		// balance.
		Warp.SimulateUserPaused ("s3_rita", Manager.CurrentRoomID);
		Assert.True (Shown ("WinButton"));
		Assert.Equal (money + 1000, Me.GetPlayerMoney ());
		AssertNoScriptErrors ();
	}

	[Fact]
	public void ChatIsDroppedUntilAJoinSucceedsAndSentAfter(){
		EnterLobby ("s3_sam");
		Listener listener = Find ("ServiceLayer").GetComponent<Listener> ();
		Warp.Connect ("s3_sam");

		// Before any join, and after joining a room that does not exist, sendMsg drops the chat,
		// so no onSendChatDone is logged.
		listener.sendMsg ("hello");
		Warp.JoinRoom ("no such room");
		listener.sendMsg ("hello");
		Assert.DoesNotContain ("onSendChatDone", listener.getDebug ());

		// Joining the lobby counts as a successful join, so the next chat is sent and logged with
		// result 0.
		Warp.JoinLobby ();
		listener.sendMsg ("hello");
		Assert.Contains ("onSendChatDone result : 0", listener.getDebug ());
		AssertNoScriptErrors ();
	}
}
