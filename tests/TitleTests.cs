using UnityEngine;
using Xunit;

/// <summary>
/// The title level: signing in with Facebook (T1) and the money a game leaves on the balance.
/// </summary>
public class TitleTests : GameWorld {

	[Fact]
	public void UpdateMoneyAddsWhatWasLeftOnTheTableAndMovesTheLevel(){
		StartTitle ("alice");
		Manager._playerController.ChangeRole (GameManagerNew.GamePlayType.Real);
		// the same role again: the player is the new component, not the one destroyed at the frame's end
		Engine.Frame ();
		Assert.True (Me != null);
		Assert.Equal ("defPic", Me.getPlayerFB_DP ().name);
		Me.SetChokerLevel (50);
		Manager.ActualMoney = 90000;

		Manager.UpdateMoney (true, 25000);
		Assert.Equal (115000, Me.GetPlayerMoney ());
		Assert.Equal (60, Me.GetPlayerLevel ());

		Manager.UpdateMoney (false, 25000);
		Assert.Equal (50, Me.GetPlayerLevel ());

		Manager.DidGameEndDueToNetworkError = true;
		Manager.UpdateMoney (true, 25000);
		Assert.Equal (90000, Me.GetPlayerMoney ());
		Assert.Equal (50, Me.GetPlayerLevel ());
	}

	[Fact]
	public void SigningInWithFacebookLoadsTheLobbyAsThatUser(){
		StartTitle ("alice");
		Assert.True (Find ("PlayButton").activeSelf);

		Run ("PlayButtonScene RespondPlayButtonClick");
		// "Connecting With Game Server", "Validating Credentials", "Joining Lobby": three steps of the bar.
		Assert.Equal ("Joining Lobby", Text ("ProgressBar/Message"));
		Assert.Equal (0.6f, Find ("ProgressBar").GetComponent<UISlider> ().value, 3);
		Assert.Equal ("alice", Me.GetPlayerUserName ());
		Assert.True (Logged ("[animation] RotateChipNew") && Logged ("[sound] Drum"));

		Engine.Wait (2.1f);
		Assert.Equal ("PlayerOptions", Application.loadedLevelName);
		Assert.Contains ("First Screen Play Button", Manager.LogController.TrackedEvents);
		AssertNoScriptErrors ();
	}

	[Fact]
	public void AnEmptyFacebookUserIsRefusedAndPlayCanBeClickedAgain(){
		StartTitle ("");
		Run ("PlayButtonScene RespondPlayButtonClick");
		Engine.Wait (0.1f);

		Assert.True (Find ("LoginFailed").activeSelf);
		Assert.Equal (0f, Find ("ProgressBar").GetComponent<UISlider> ().value);
		Assert.True (Find ("PlayButton").GetComponent<BoxCollider> ().enabled);
		Engine.Wait (2.1f);
		Assert.Equal (TitleLevel.Name, Application.loadedLevelName);
	}

	[Fact]
	public void WithoutTheSdkTheConnectionErrorShowsAndPlaySignsInWithTheTypedName(){
		StartTitle ("alice", () => Manager.FbManager.isTesting = true);
		Engine.Wait (20.1f);
		Assert.False (Find ("PlayButton") != null);
		Assert.Equal ("Error in connection, please retry in 5 mins", Text ("ProgressBar/Message"));

		Run ("PlayButtonScene RespondPlayButtonClick");
		Assert.Equal ("test.user.01", Me.GetPlayerUserName ());
		Engine.Wait (2.1f);
		Assert.Equal ("PlayerOptions", Application.loadedLevelName);
	}
}
