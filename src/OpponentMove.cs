using UnityEngine;

/// <summary>
/// Told of each chess move a real opponent sends ("e2-e4"). The current game has already handed
/// that move to the board (PlayGame sends it to Script2 as EngineAnswer), so this only keeps it.
/// </summary>
public class OpponentMove : Singleton<OpponentMove>
{
	public string LastMove;

	public void MoveManager(string move)
	{
		LastMove=move;
		Debug.Log("Opponent moved "+move);
	}
}
