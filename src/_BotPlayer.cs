/*
 * Bot player behaviour whose ManageGame override does nothing.
 */
using UnityEngine;

public class _BotPlayer : mPlayer{

	public override void ManageGame(){
		
		
	}
	
}
