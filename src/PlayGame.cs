/*
 * Starts and runs the chess phase after piece placement. InitState tweens the side camera, sets
 * whose turn it is, and tells the scene objects to start the game, in bot mode when the game is
 * one of the two computer game types. It also plays a board-rotation sound and then loops the
 * chess music. EvaluateMove forwards each incoming move to the object named Script2.
 */
using UnityEngine;
using System.Collections;



public class PlayGame : GameState {
 
 	private GameSceneManager GameScene;
	
	
	public override void InitState(CurrentGame game)
	{
		GameScene=GameObject.Find("GameScene").GetComponent<GameSceneManager>();
		currentGame=game;
		GameScene.IsShuffulingCards=false;
		GameScene.IsInChessSection=true;
		// Both tweens start together, so the camera moves and turns at once.
		GameObject.Find("CameraSide").GetComponent<TweenPosition>().Play();
		GameObject.Find("CameraSide").GetComponent<TweenRotation>().Play();

		if(Singleton<GameManagerNew>.instance._playerController._playerScript.PlayerNumber==1)
		{
			isMyTurn=true;
			GameScene.MePlayerPanel.GetComponent<MePlayerMeta>().SetMyTurn(2);
			GameScene.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetYourTurn();

		}
		else
		{
			GameScene.MePlayerPanel.GetComponent<MePlayerMeta>().SetYourTurn();
			GameScene.YouPlayerPanel.GetComponent<YouPlayerDetailMeta>().SetMyTurn(2);
			isMyTurn=false;
			
		}

		// Bot mode is chosen by comparing the game's runtime type name with two fixed strings.
		if(currentGame.GetType().ToString().Equals("PlayWithComputer") || currentGame.GetType().ToString().Equals("PlayWithDummy"))
		{
			GameObject.Find("Script1").SendMessage("EnablePlayWithBot");
			GameObject.Find("Script2").SendMessage("EnablePlayWithBot");
		}

		GameObject.Find("Script2").SendMessage("InitiateGame",-1);

		gameObject.AddComponent("AudioSource");
		// PlayOneShot plays the rotation sound alongside the looping clip started just after.
		Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().PlayOneShot(GameObject.Find("SoundManager").GetComponent<SoundManager>().RotateBoardSound);
		Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().loop=true;
		Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().clip=GameObject.Find("SoundManager").GetComponent<SoundManager>().ChessGameSound;
		Singleton<GameManagerNew>.instance.GetComponent<AudioSource>().Play();

		if(Singleton<GameManagerNew>.instance.isTutorial)
		{
			StartCoroutine(EnableTutorialBoardManagement());
		}
	}

	private IEnumerator EnableTutorialBoardManagement()
	{
		// After a three-second wait, depth -1 drops the board camera below others, reversing the
		// depth of 1 set during placement, and then the next tutorial step is shown.
		yield return new WaitForSeconds(3f);
		GameScene.CameraToDisable.GetComponentInChildren<Camera>().depth=-1;
		GameScene.GetComponent<GameSceneManager>().FurtherTutorials.GetComponent<FurtherTutorialManager>().ShowNextTutorial();
	}

	public override void EvaluateMove (mPlayer currentPl, params object [] move)
	{
		Debug.Log("coming here with number: "+ Singleton<GameManagerNew>.instance.PromotedPiece);
		// The promoted piece is passed to Script2 first, then the move's first element is sent as
		// a string.
		GameObject.Find("Script2").SendMessage("SetPromotedPiece",Singleton<GameManagerNew>.instance.PromotedPiece);
		GameObject.Find("Script2").SendMessage("EngineAnswer",move[0].ToString());
		

	}



}
