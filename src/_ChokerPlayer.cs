/*
 * Real player behaviour whose room, invite, lobby and game methods have empty bodies. The private
 * JoinRoom only forwards an empty room ID.
 */
using UnityEngine;

public class _ChokerPlayer : mPlayer {

	public override void ManageRoom (string roomID)
	{
		
	}
	
	private void SubscribeRoom(){
		
		
		
	}
	
	private void JoinRoom(){
	
		JoinRoom("");
	}
	

	public override void ManageGame ()
	{
		
	}
	
	public void SendInvite(){
		
	}
	
	public void ReceiveInvite(){
		
	}
	
	
	public void JoinRoom(string roomID){
		
		
		
		
	}
	
	public void LeaveLobby(){
	
		
	}
}
