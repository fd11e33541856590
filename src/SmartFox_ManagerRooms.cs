using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;

public partial class SmartFox_Manager {

	/// <summary>
	/// A room was added on the server: the lobby lists the rooms of the current stake again.
	/// </summary>
	void OnRoomCreated (BaseEvent e){
		Room room = (Room)e.Params ["room"];
		Debug.Log ("room created: " + room.Name);
		if (Application.loadedLevelName.Equals ("PlayerOptions")) {
			GetRoomsOfGivenStakes (GameManagerNew.instance.currentStake);
		}
	}

	bool IsSpectating (){
		return GameManagerNew.instance._currentGamePlayType.Equals (GameManagerNew.GamePlayType.Spectator);
	}

	/// <summary>
	/// Joined a room as a spectator: its players (player id 1 first) with their buy-ins, and the last
	/// move, which carries the state so far, go to the Game level.
	/// </summary>
	void SpectatorJoined (Room room){
		List<string> players = room.PlayerList.OrderBy (u => u.GetPlayerId (room)).Select (u => u.Name).ToList ();
		while (players.Count < 2)
			players.Add (string.Empty);
		RoomVariable move = room.GetVariable ("move");
		GameManagerNew gm = GameManagerNew.instance;
		gm.CurrentPlayerReceived (players.ToArray (), move == null ? string.Empty : move.Value.ToString ());
		SetStack (gm.SpecPlayer1.GetComponent<mPlayer> (), room.GetVariable ("Player1Buyin"));
		SetStack (gm.SpecPlayer2.GetComponent<mPlayer> (), room.GetVariable ("Player2Buyin"));
	}

	static void SetStack (mPlayer player, RoomVariable buyIn){
		if (buyIn != null)
			player.SetChokerMoney (Convert.ToDouble (buyIn.Value));
	}

	void SpectatorMove (string move){
		GameObject scene = GameObject.Find ("GameScene");
		if (scene != null)
			scene.GetComponent<GameSceneManager> ().SpectatorMove (move);
	}

	/// <summary>
	/// Someone left a game room. A spectator going is nothing to the players; a player going shows a
	/// spectator the free seat. True when that was all.
	/// </summary>
	bool SpectatorLeft (User leftUser, Room room){
		if (!IsSpectating ())
			return leftUser.GetPlayerId (room) < 0;
		GameObject scene = GameObject.Find ("GameScene");
		if (scene != null && leftUser.GetPlayerId (room) > 0)
			scene.GetComponent<GameSceneManager> ().SeatFreed (leftUser.Name);
		return true;
	}

	/// <summary>
	/// The spectator takes the free seat of the room: the server gives a player id, and with both
	/// players in, the game-started variable starts the game.
	/// </summary>
	public void SitInRoom (){
		SFS_Instance.Send (new SpectatorToPlayerRequest (SFS_Instance.LastJoinedRoom));
	}
}
