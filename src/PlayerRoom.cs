/*
 * Plain data holder for one room's ID, name, owner and joined-player count.
 */
using UnityEngine;

public class PlayerRoom {
	public string roomID;
	public string roomName;
	public string roomOwner;
	public int totalJoinedPlayers;
}
