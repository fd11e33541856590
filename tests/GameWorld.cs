using System;
using System.Linq;
using UnityEngine;
using Xunit;
using SmartFoxServer;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One engine world a test: the start program's levels, the stand-ins reset, and, where a job needs
/// it, the stand-in server on a free loopback port with the scene's ServerPort pointed at it.
/// </summary>
public abstract class GameWorld : IDisposable {

	protected SmartFoxStandInServer Server;

	protected GameWorld(){
		Engine.Reset ();
		Engine.Quiet = true;
		FB.StandInReset ();
		Soomla.Store.SoomlaStore.StandInReset ();
		com.shephertz.app42.paas.sdk.csharp.App42StandIn.Reset ();
		Program.RegisterLevels ();
	}

	protected GameManagerNew Manager { get { return GameManagerNew.instance; } }
	protected mPlayer Me { get { return Manager._playerController._playerScript; } }

	/// <summary>The title level, as the program starts, with the Facebook user given.</summary>
	protected void StartTitle(string facebookUser, Action beforeAwake = null){
		FB.StandInUser = facebookUser;
		if (Server == null) {
			Server = new SmartFoxStandInServer (0);
			Server.Start ();
		}
		Engine.Build (() => {
			Engine.LoadLevelNow (TitleLevel.Name);
			Manager._SmartFoxManager.ServerPort = Server.Port;
			if (beforeAwake != null)
				beforeAwake ();
		});
		Engine.Wait (0.1f);
	}

	/// <summary>Signs in with Facebook and waits until the lobby has the player's data.</summary>
	protected void EnterLobby(string facebookUser){
		StartTitle (facebookUser);
		Run ("PlayButtonScene RespondPlayButtonClick");
		WaitUntil (() => Application.loadedLevelName == "PlayerOptions" && Logged ("ChokerExtension"));
		// the lobby's labels follow the player's data once a second
		Engine.Wait (1.1f);
	}

	protected string Run(string line){
		return Engine.Execute (line);
	}

	protected bool Logged(string text){
		lock (Engine.Log) return Engine.Log.Any (line => line.Contains (text));
	}

	protected void WaitUntil(Func<bool> condition, float seconds = 20){
		for (System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew (); !condition ();) {
			Assert.True (clock.Elapsed.TotalSeconds < seconds, "timed out; log tail:\n" + string.Join ("\n", Engine.Log.Skip (Math.Max (0, Engine.Log.Count - 15))));
			Engine.Wait (0.1f);
		}
	}

	protected static GameObject Find(string name){
		return GameObject.Find (name);
	}

	protected static string Text(string name){
		return GameObject.Find (name).GetComponent<UILabel> ().text;
	}

	/// <summary>No script threw (the game's own LogError lines are not faults).</summary>
	protected static void AssertNoScriptErrors(){
		Assert.DoesNotContain (Engine.Errors, line => line.Contains ("Exception") || line.Contains ("no receiver"));
	}

	/// <summary>
	/// Another player on the same server: a plain client of the SmartFox stand-in, driven by the
	/// test, logged in and in the lobby; its events are kept in Events.
	/// </summary>
	protected SmartFox OtherPlayer(string name){
		SmartFox other = new SmartFox ();
		bool inLobby = false;
		other.AddEventListener (SFSEvent.CONNECTION, e => other.Send (new LoginRequest (name, "", "BasicExamples")));
		other.AddEventListener (SFSEvent.LOGIN, e => other.Send (new JoinRoomRequest ("Lobby")));
		other.AddEventListener (SFSEvent.ROOM_JOIN, e => inLobby = true);
		other.Connect ("127.0.0.1", Server.Port);
		WaitUntil (() => { other.ProcessEvents (); return inLobby; });
		others.Add (other);
		return other;
	}

	System.Collections.Generic.List<SmartFox> others = new System.Collections.Generic.List<SmartFox> ();

	public void Dispose(){
		foreach (SmartFox other in others)
			other.Disconnect ();
		Engine.Reset ();
		if (Server != null)
			Server.Stop ();
	}
}
