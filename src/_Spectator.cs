/*
 * Follows a two-player match as an onlooker. SetPlayers supplies both seats, ManageRoom records
 * the room and subscribes to it, and MessageManager routes each incoming move string to a money
 * update, a fold result, a card placement or a board move. Board effects go by SendMessage to the
 * scene object named Script2, and results are shown through the GameScene notification controller.
 * Player1 and Player2 must be set before any move or checkmate arrives, because the call, raise,
 * fold, placement and checkmate paths all read their user names.
 */
using UnityEngine;

public class _Spectator : mPlayer
{
	mPlayer Player1;
	mPlayer Player2;
	string CurrentRoomID;
	public void SetPlayers(mPlayer p1, mPlayer p2)
	{
		Player1 = p1;
		Player2 = p2;
	}
	/// <summary>
	/// The id is stored first so that CallbackManager can later ask for the current players of this
	/// same room.
	/// </summary>
	public override void ManageRoom(string roomId)
	{ 
		CurrentRoomID = roomId;
		SubscribeRoom(roomId);
	}
	private void SubscribeRoom(string roomId)
	{
		Singleton<GameManagerNew>.instance._appwarpController.SubscribeRoom(roomId);
	}
	public override void CallbackManager()
	{
		Singleton<GameManagerNew>.instance.GetCurrentPlayersOfRoom(CurrentRoomID);
	}
	public void SitInRoom()
	{
	}
	public override void ManageGame()
	{
		GameObject.Find("Script2").SendMessage("SetSide", 1);

	}

	public override void MessageManager(string sender, string move)
	{
		// The checks run in this order and the first match wins, so a string holding both "call"
		// and "-" is treated as a call. Only the exact text "Fold" ends the hand.
		if (move.Contains("call"))
		{
			Call(sender);
		}
		else if (move.Contains("raise"))
		{
			Raise(sender, move);
		}
		else if (move.Equals("Fold"))
		{
			GameObject.Find("GameScene").GetComponent<GameSceneManager>().GamePanel.SetActive(false);
			// Any sender other than Player1 is treated as Player2 folding, so Player1 is named the
			// winner.
			string winner = sender.Equals(Player1.GetPlayerUserName()) ? Player2.GetPlayerUserName() : Player1.GetPlayerUserName();
			GameObject.Find("GameScene").GetComponent<GameSceneManager>().NotificationController.GetComponent<notificationController>().SetPlayerMessage(winner + " wins");
		
		}
		else if (move.Contains("-"))
		{
			// A placement has the form card-piece-position. For example, "3-X-Y" destroys card 3
			// of the sender's hand and sends "XY" to Script2. A non-numeric first part is ignored.
			string[] Moves = move.Split('-');
			int cardIndex;
			if (Moves.Length >= 3 && int.TryParse(Moves[0], out cardIndex))
			{
				PlacePieceOnBoard(sender, cardIndex, Moves[1],Moves[2]);
			}
		}
		else
		{
			// Anything else is read as "a;b" and forwarded to Script2 as "a-b".
			string[] parse = move.Split(';');
			if (parse.Length >= 2)
			{
				PieceMovement(parse[0]+"-"+parse[1]);
			}
		}
	}

	private void Call(string sender)
	{
		GameObject.Find("GameScene").GetComponent<GameSceneManager>().Deck.GetComponent<DeckHandler>().ShowOpponentNextCard();
		GameObject.Find("GameScene").GetComponent<GameSceneManager>().Deck.GetComponent<DeckHandler>().ShowMyNextCard();
		if(sender.Equals(Player1.GetPlayerUserName()))
		{
			Player1.SetChokerMoney(Player1.GetPlayerMoney() - GameObject.Find("GameScene").GetComponent<GameSceneManager>().callMoney);
		}
		else
		{
			Player2.SetChokerMoney(Player2.GetPlayerMoney() -  GameObject.Find("GameScene").GetComponent<GameSceneManager>().callMoney);
		}
		
	}
	private void Raise(string sender, string amount)
	{
		// "raise$50" splits so that parts[1] is "50", and 50 is subtracted. A missing or
		// non-numeric amount leaves both balances unchanged.
		string[] parts = amount.Split('$');
		int raiseAmount;
		if (parts.Length < 2 || !int.TryParse(parts[1], out raiseAmount))
		{
			return;
		}
		if(sender.Equals(Player1.GetPlayerUserName()))
		{
			Player1.SetChokerMoney(Player1.GetPlayerMoney() - raiseAmount);
		}
		else
		{
			Player2.SetChokerMoney(Player2.GetPlayerMoney() - raiseAmount);
		}
	}
	private static bool IsValidIndex(System.Collections.IList items, int index)
	{
		return items != null && index >= 0 && index < items.Count;
	}
	private void PlacePieceOnBoard(string sender, int opponentCardIndex, string SelectedPiece, string Position)
	{
		GameObject.Find("Script2").SendMessage("SetPieceIndiv", SelectedPiece +Position );
		DeckHandler deck = GameObject.Find("GameScene").GetComponent<GameSceneManager>().Deck.GetComponent<DeckHandler>();
		if(sender.Equals(Player1.GetPlayerUserName()))
		{
			if (IsValidIndex(deck.myCards, opponentCardIndex))
			{
				Destroy(deck.myCards[opponentCardIndex]);
			}
		}
		else
		{
			if (IsValidIndex(deck.opponentCards, opponentCardIndex))
			{
				Destroy(deck.opponentCards[opponentCardIndex]);	
			}
		}
	}
	private void PieceMovement(string move)
	{
		GameObject.Find("Script2").SendMessage("EngineAnswer",move);
	}
	public void CheckMateHandler(int status)
	{
		// Status 1 names Player1 the winner, and any other value names Player2.
		if(status == 1)
		{
			GameObject.Find("GameScene").GetComponent<GameSceneManager>().NotificationController.GetComponent<notificationController>().SetPlayerMessage( Player1.GetPlayerUserName() + " wins"); 
		}
		else
		{			
			GameObject.Find("GameScene").GetComponent<GameSceneManager>().NotificationController.GetComponent<notificationController>().SetPlayerMessage( Player2.GetPlayerUserName() + " wins"); 
		}
	}
}
