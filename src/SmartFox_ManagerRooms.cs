using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities;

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
}
