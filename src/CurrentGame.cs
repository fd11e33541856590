/*
 * Base game controller whose virtual methods forward moves and end-of-game status to the concrete
 * game in currentGame, which a subclass sets to itself.
 */
using UnityEngine;

public class CurrentGame : MonoBehaviour
{
	public CurrentGame currentGame;

	public GameState currentState;

	public virtual void StartGame(){
	}

	public virtual void SendMove(object move){
		// During a pending in-app conversion the move becomes the piece to convert instead of
		// being forwarded.
		if(Singleton<GameManagerNew>.instance.isPieceConvertedFromInApp){
			Singleton<GameManagerNew>.instance.PieceToBeConverted = move as GameObject;
		}else{
			currentGame.SendMove (move);
		}
	}

	public virtual void GetOpponentMove(params object[] move){
	}

	public virtual void SendRemoteMove(params object[] move){
		currentGame.SendRemoteMove (move);
	}

	public void RemoteMove(string move){
		SendRemoteMove (move);
	}

	public virtual void CheckMateHandler (int status)
	{
		currentGame.CheckMateHandler (status);
	}

	public virtual void ManageSound(){
	}
}
