/*
 * Checks the lobby after a Facebook sign-in: a first signup with its rooms, other players and
 * tutorial, a returning player's kept money, room refresh and creation, stake and buy-in ranges,
 * help pages and mute. Other players are plain SmartFox clients from OtherPlayer on the same
 * server. A row therefore appears and disappears as they join and leave, and it shows what they
 * stored with SetPlayerData. One test calls Engine.Reset and RegisterLevels partway through, so
 * the second sign-in meets the data the server kept from the first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby: entering it (L1), stakes and buy-in (L2), help (L6), sound (L12) and the player's data
/// on the server (S1).
/// </summary>
public class LobbyTests : GameWorld {

	[Fact]
	public void ANewPlayerIsSignedUpAndSeesRoomsPlayersAndTheTutorial(){
		// A new player is signed up with 10000 and sees two rooms and the tutorial panel.
		EnterLobby ("alice");
		Assert.True (Logged ("alice done"));
		Assert.Equal ("10,000", Text ("PlayerMeta/Money"));
		Assert.Equal ("alice", Text ("PlayerMeta/Name"));
		Assert.True (Find ("TutorialPanel").activeSelf);
		Assert.Equal (2, Find ("RoomsPanel").GetComponent<addDynamically> ().CreatedRooms.Count);

		// bob stores his money and trophies on the server through the extension, and his row
		// appears among the available players within 0.3 seconds.
		Sfs2X.SmartFox bob = OtherPlayer ("bob");
		Sfs2X.Entities.Data.ISFSObject stored = new Sfs2X.Entities.Data.SFSObject ();
		stored.PutUtfString ("PlayerUsername", "bob");
		stored.PutDouble ("money", 9975);
		stored.PutInt ("trophies", 12);
		bob.Send (new Sfs2X.Requests.ExtensionRequest ("SetPlayerData", stored));
		Engine.Wait (0.3f);
		Assert.NotNull (Find ("AvailablePlayers/bob"));

		// the row shows what the server holds for that player once the list is refreshed
		Run ("PlayerOptionScene RefreshAvialablePlayers");
		// The refresh button spins for about three seconds; the row's Score and Trophies then show
		// the stored 9975 and 12.
		Assert.True (Find ("RefreshButton").GetComponent<Spin> ().enabled);
		Engine.Wait (3.1f);
		Assert.False (Find ("RefreshButton").GetComponent<Spin> ().enabled);
		Engine.Wait (2f);
		Assert.Equal ("9975", Text ("AvailablePlayers/bob/Score"));
		Assert.Equal ("12", Text ("AvailablePlayers/bob/Trophies"));

		// Disconnecting bob removes his row.
		bob.Disconnect ();
		Engine.Wait (0.3f);
		Assert.Null (Find ("AvailablePlayers/bob"));
		AssertNoScriptErrors ();
	}

	[Fact]
	public void AKnownPlayerLogsInWithTheMoneyTheServerKept(){
		EnterLobby ("alice");
		Me.SetChokerMoney (12345);
		Manager.UpdateMoney ();
		// the answer to SetPlayerData fetches the data back from the server
		Me.SetChokerMoney (1);
		WaitUntil (() => Me.GetPlayerMoney () == 12345);
		Run ("quit");

		// After the restart the player logs in once, skips the signup and the tutorial, and sees
		// the kept 12,345.
		Engine.Reset ();
		Program.RegisterLevels ();
		EnterLobby ("alice");
		Assert.Equal (1, Engine.Log.Count (line => line.Contains ("Successfully logged in to lobby")));
		Assert.False (Logged ("alice done"));
		Assert.Equal ("12,345", Text ("PlayerMeta/Money"));
		Assert.False (Find ("TutorialPanel") != null);
	}

	[Fact]
	public void RefreshingRoomsReloadsTheLobbyAndListsThemAgain(){
		EnterLobby ("alice");
		// RefreshRooms reloads the lobby, so the wait also covers the room panel being rebuilt
		// with its two rooms.
		Run ("PlayerOptionScene RefreshRooms");
		WaitUntil (() => Find ("RoomsPanel") != null && Find ("RoomsPanel").GetComponent<addDynamically> ().CreatedRooms.Count == 2);

		// a room created for the stake is listed with the stake's rooms and names its owner
		Run ("GameManager CreateRoom x");
		WaitUntil (() => Find ("RoomsPanel/alice") != null);
		// The new room's RoomOwner variable, read from the client's room_500 group, holds the
		// creator's name.
		Assert.Equal ("alice", Manager._SmartFoxManager.SFS_Instance.GetRoomListFromGroup ("room_500").Single (r => r.Name == "alice").GetVariable ("RoomOwner").Value);
		AssertNoScriptErrors ();
	}

	[Fact]
	public void AStakeSetsTheBuyInRangeCappedAtThePlayersMoney(){
		EnterLobby ("alice");
		// Stake 25/50 gives a minimum of 25, a maximum of 50 and a default buy-in of 500, twenty
		// times the small stake.
		Run ("point Stake_25_50");
		Run ("click");
		Assert.Equal (25, Manager.currentStakeMinMoney);
		Assert.Equal (50, Manager.currentStakeMaxMoney);
		Assert.Equal (500, Manager.SelectedBuyIn);

		Run ("point JoinButton");
		Run ("click");
		// The range runs from 500 up to the player's 10000; a slider at 0.25 picks 500 + 0.25 ×
		// 9500 = 2875.
		Assert.Equal ("500", Text ("BuyInPanel/LowAmount"));
		Assert.Equal ("10000", Text ("BuyInPanel/HighAmount"));
		Run ("slide Slider 0.25");
		Assert.Equal ("2875", Text ("BuyInPanel/tobeSelected"));

		// the high stakes' ranges follow the others: 20 to 400 times the small stake
		Manager.SetIntegralBuyIn ("500K/1M");
		// 20 × 500,000 = 10,000,000; for 5M the maximum is 400 × 5,000,000 = 2,000,000,000; for
		// 250M the buy-in is 5,000,000,000, beyond the int range.
		Assert.Equal (10000000, Manager.SelectedBuyIn);
		Manager.SetIntegralBuyIn ("5M/10M");
		Assert.Equal (2000000000, Manager.currentSelectedBuyInMaxMoney);
		Manager.SetIntegralBuyIn ("250M/500M");
		Assert.Equal (5000000000, Manager.SelectedBuyIn);
		Manager.SetIntegralBuyIn ("3/7");
		Assert.Equal (10000000, Manager.SelectedBuyIn);
	}

	[Fact]
	public void HelpPagesCycleBothWaysAndClose(){
		EnterLobby ("alice");
		// The pages wrap. Left from the first shows the third, right from the third returns to the
		// first, and right again shows the second, with only one page active at a time.
		Run ("PlayerOptionScene StartHelp");
		Assert.True (Find ("H_Screen1").activeSelf);
		Run ("HelpPanel HS1_L_Clicked");
		Assert.True (Find ("H_Screen3").activeSelf);
		Run ("HelpPanel HS3_R_Clicked");
		Run ("HelpPanel HS1_R_Clicked");
		Assert.True (Find ("H_Screen2").activeSelf && Find ("H_Screen1") == null);
		Run ("HelpPanel CloseHelp");
		Assert.Null (Find ("HelpPanel"));
	}

	[Fact]
	public void MuteSilencesTheGameAndIsKeptAcrossLevels(){
		EnterLobby ("alice");
		// Clicking Volume silences the manager's AudioSource and swaps the icon. The muted state
		// survives RefreshRooms reloading the lobby, and a second click restores volume 1.
		Run ("point Volume");
		Run ("click");
		Assert.Equal (0f, Manager.GetComponent<AudioSource> ().volume);
		Assert.Equal ("mute", Find ("Volume").GetComponent<UISprite> ().spriteName);

		Run ("PlayerOptionScene RefreshRooms");
		Engine.Wait (0.2f);
		Assert.Equal ("mute", Find ("Volume").GetComponent<UISprite> ().spriteName);
		Run ("point Volume");
		Run ("click");
		Assert.Equal (1f, Manager.GetComponent<AudioSource> ().volume);
		Assert.Equal ("sound", Find ("Volume").GetComponent<UISprite> ().spriteName);
	}
}
