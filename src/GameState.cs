/*
 * Base game-state component whose empty virtual hooks subclasses override, sharing the current
 * game and the turn flag.
 */
using UnityEngine;

public class GameState : MonoBehaviour {
    public CurrentGame currentGame;
    public bool isMyTurn;

    public virtual void InitState(CurrentGame game){

    }

    public virtual void EvaluateMove(mPlayer currentPlayer,params object[] move){

    }

    public virtual void CheckStateChange(){

    }
}
