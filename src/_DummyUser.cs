/*
 * Dummy user behaviour whose ManageRoom and ManageGame overrides do nothing.
 */
using UnityEngine;

public class _DummyUser : mPlayer {

	public override void ManageRoom(string roomId){
	
		
		
	}
	
	public override void ManageGame ()
	{
		
	}
}
