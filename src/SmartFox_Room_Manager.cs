/*
 * Lets the user join one of two named SmartFox rooms with on-screen buttons, and logs room and
 * user events. Start takes the SmartFox client from a SmartFox_Manager on the same GameObject and
 * registers the four listeners. OnGUI's buttons call JoinRoom, while the user enter and exit
 * handlers change the label text that OnGUI draws.
 */
using UnityEngine;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Util;
public class SmartFox_Room_Manager : MonoBehaviour {

	private SmartFox CurrentSmartFoxInstance;

	string message = "asdfasd";
	private void Start()
	{
		// Needs a SmartFox_Manager on this GameObject whose SFS_Instance is already set when Start
		// runs.
		CurrentSmartFoxInstance = GetComponent<SmartFox_Manager>().SFS_Instance;
		CurrentSmartFoxInstance.AddEventListener(SFSEvent.ROOM_JOIN , OnJoinRoom);
		CurrentSmartFoxInstance.AddEventListener(SFSEvent.ROOM_JOIN_ERROR , OnJoinRoomError);
		CurrentSmartFoxInstance.AddEventListener(SFSEvent.USER_ENTER_ROOM , OnOtherUserJoinedRoom);
		CurrentSmartFoxInstance.AddEventListener(SFSEvent.USER_EXIT_ROOM , OnOtherUserLeftRoom);
	}

	void OnJoinRoom(BaseEvent e)
	{
		Debug.Log(e.Params["room"]);
	}
	void OnJoinRoomError(BaseEvent e)
	{
		Debug.Log("room join error occured");
	}	
	void OnOtherUserJoinedRoom(BaseEvent e)
	{
		message = "other user joined";
		Debug.Log(e.Params["user"]);
	}
	
	void OnOtherUserLeftRoom(BaseEvent e)
	{
		message = "other user left";
		User otherUser = (User)e.Params["user"];
		Debug.Log(otherUser.Id);
	}	
	public void JoinRoom(string roomName)
	{
		// Joins with an empty password, leaves no other room, and does not join as a spectator.
		GetComponent<SmartFox_Manager>().SFS_Instance.Send(new JoinRoomRequest(roomName, string.Empty, null, false));
	}

	void OnGUI()
	{
		if (GUI.Button (new Rect (0, 0, 100, 100), "Alice Room"))
		{
			JoinRoom("AliceRoom");
		}
		else if (GUI.Button (new Rect (150, 0, 100, 100), "Bob Room"))
		{
			JoinRoom("BobRoom");
		}
		// Shows whichever message the enter or exit handler set last.
		GUI.Label(new Rect(200,150,100,100),message);

	}

	
}
