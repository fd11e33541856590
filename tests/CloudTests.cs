using UnityEngine;
using Xunit;

/// <summary>
/// Signing in with a username and password (T2) and the App42 cloud services behind it (S2).
/// The cloud stand-in keeps its users across a restart of the game within a test.
/// </summary>
public class CloudTests : GameWorld {

	void Login(string user, string password){
		Run ("type Username " + user);
		Run ("type Password " + password);
		Run ("point LoginButton");
		Run ("click");
	}

	void CreateUserAndRestart(string user, string password){
		StartTitle ("t2");
		Login (user, password);
		WaitUntil (() => Manager.isUserCreated);
		Engine.Reset ();
		Program.RegisterLevels ();
		StartTitle ("t2");
	}

	[Fact]
	public void ANewUserIsCreatedAndGoesOnAndLaterSignsInStraightAway(){
		StartTitle ("t2");
		Login ("t2_ann", "pw1");
		WaitUntil (() => Text ("ProgressBar/Message") == "Joining Lobby");
		Assert.True (Manager.isUserCreated);
		Assert.True (Logged ("setting player money") && Logged ("objectId is"));
		// another new user in the same session is created in full as well
		Manager.isUserCreated = false;
		Login ("t2_dan", "pw2");
		WaitUntil (() => Manager.isUserCreated);

		Engine.Reset ();
		Program.RegisterLevels ();
		StartTitle ("t2");
		Login ("t2_ann", "pw1");
		WaitUntil (() => Text ("ProgressBar/Message") == "Joining Lobby");
		Assert.False (Manager.isUserCreated || Logged ("setting player money"));
		WaitUntil (() => Application.loadedLevelName == "PlayerOptions" && Logged ("ChokerExtension"));
		Assert.Equal ("t2_ann", Me.GetPlayerUserName ());
		AssertNoScriptErrors ();

		// the game server's account takes the player's own password: another one is refused
		Sfs2X.SmartFox other = new Sfs2X.SmartFox ();
		bool refused = false;
		other.AddEventListener (Sfs2X.Core.SFSEvent.CONNECTION, e => other.Send (new Sfs2X.Requests.LoginRequest ("t2_ann", "YOUR_PASSWORD", "LoginZone")));
		other.AddEventListener (Sfs2X.Core.SFSEvent.LOGIN_ERROR, e => refused = ((string)e.Params ["errorMessage"]).Contains ("Wrong password"));
		other.Connect ("127.0.0.1", Server.Port);
		WaitUntil (() => { other.ProcessEvents (); return refused; });
		other.Disconnect ();
	}

	[Fact]
	public void AWrongPasswordOrEmptyFieldsShowTheInvalidLoginNoticeAndLoginWorksAgain(){
		CreateUserAndRestart ("t2_bob", "pw1");
		// the fields empty as the title opens, then a wrong password (and once more after the loop)
		Run ("point LoginButton");
		for (int tried = 0; tried < 2; tried++) {
			Run ("click");
			Engine.Wait (0.5f);
			Assert.Equal ("Invalid username or password", Text ("InvalidLabel"));
			Assert.Equal ("", Text ("ProgressBar/Message"));
			Assert.Equal (0f, Find ("ProgressBar").GetComponent<UISlider> ().value);
			Login ("t2_bob", "wrong");
		}
		Engine.Wait (2.5f);
		Assert.Equal (TitleLevel.Name, Application.loadedLevelName);
		Assert.False (Manager.isUserCreated);

		Run ("PlayButtonScene LogoutButtonClicked");
		Assert.Equal ("", PlayerPrefs.GetString ("username"));
		Assert.True (Find ("LoginPanel").activeSelf);
		Login ("t2_bob", "pw1");
		WaitUntil (() => Text ("ProgressBar/Message") == "Joining Lobby");
		Assert.False (Manager.isUserCreated || Logged ("setting player money"));
		WaitUntil (() => Application.loadedLevelName == "PlayerOptions");
		AssertNoScriptErrors ();
	}

	[Fact]
	public void ScoresAreReadAndWrittenBackThroughTheScoreBoard(){
		StartTitle ("t2");
		Login ("t2_cid", "pw1");
		WaitUntil (() => Manager.isUserCreated);
		CloudServices cloud = Manager._CloudServicesReference;
		Me.SetChokerMoney (1);
		cloud.FetchPlayerDataFromAppwarp (Me);
		Engine.Wait (0.1f);
		Assert.Equal (10000, Me.GetPlayerMoney ());
		Assert.True (Logged ("\"UserName\":\"t2_cid\""));

		cloud.SetChokerMoney ("t2_cid", 25000);
		cloud.SetChokerGolds ("t2_cid", 7);
		cloud.SetChokerLevel ("t2_cid", 30);
		Engine.Wait (0.1f);
		cloud.GetPlayerChokerMoney (Me);
		cloud.GetPlayerGolds (Me);
		cloud.GetPlayerLevel (Me);
		com.shephertz.app42.paas.sdk.csharp.App42StandIn.AddUpload ("t2_cid", "me.png", "http://cloud/me.png");
		cloud.GetPlayerDP (Me);
		Engine.Wait (0.1f);
		Assert.Equal (25000, Me.GetPlayerMoney ());
		Assert.Equal (7, Me.GetPlayerGolds ());
		Assert.Equal (30, Me.GetPlayerLevel ());
		Assert.Equal ("http://cloud/me.png", Me.GetPlayerDpUrl ());

		// A player the cloud does not know (a Facebook sign-in) keeps what it has.
		Me.SetPlayerUsername ("t2_nobody");
		cloud.FetchPlayerDataFromAppwarp (Me);
		Engine.Wait (0.1f);
		Assert.Equal (25000, Me.GetPlayerMoney ());
		AssertNoScriptErrors ();
	}
}
