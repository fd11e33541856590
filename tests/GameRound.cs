using UnityEngine;
using Xunit;

/// <summary>
/// A game world in the Game level: the scene, its deck and the current game's state, and the
/// player's way from the lobby into a game against the computer.
/// </summary>
public abstract class GameRound : GameWorld {

	protected GameSceneManager Scene { get { return Find ("GameScene").GetComponent<GameSceneManager> (); } }
	protected DeckHandler Deck { get { return Scene.Deck.GetComponent<DeckHandler> (); } }
	protected GameState State {
		get {
			CurrentGame game = Find ("GameScene") == null ? null : Scene.myGame.GetComponent<CurrentGame> ();
			return game == null ? null : game.currentState;
		}
	}

	protected void PlayComputer(string level = "Easy"){
		EnterLobby ("alice");
		Run ("PlayerOptionScene SkipTutorial");
		Run ("PlayerOptionScene PlaywithComputer");
		Assert.True (Find ("LevelManagerScreen").activeSelf);
		Run ("point " + level);
		Run ("click");
		WaitUntil (() => Application.loadedLevelName == "Game" && State != null);
		Engine.Wait (3.1f);
	}

	protected void CallUntilPlacement(){
		WaitUntil (() => {
			if (State is PokerState && State.isMyTurn)
				Run ("GameScene CallClicked");
			return State is PiecePlaceState;
		});
	}

	protected Color Hover(string square){
		Run ("point " + square);
		Engine.Wait (0.05f);
		GameObject plane = Find (square);
		Assert.True (plane.GetComponent<MeshRenderer> ().enabled);
		return plane.GetComponent<MeshRenderer> ().material.color;
	}
}
