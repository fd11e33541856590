/*
 * Swaps the player behaviour on this GameObject by game play type. Any existing mPlayer component
 * is destroyed, and a new Real, Dummy, Spectator or Computer subclass component is added and kept
 * in _playerScript. One overload reads the type from the GameManagerNew singleton, and the other
 * takes it as an argument.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public mPlayer _playerScript;
	
	public string CurrentRoomID = string.Empty;
	
	public void ChangeRole(){
		
		// Destroy takes effect at the end of the frame, so until then the old and new components
		// both sit on the object.
		if(_playerScript != null)
			Destroy(_playerScript);
		
		switch(Singleton<GameManagerNew>.instance._currentGamePlayType)
		{
		
			case GameManagerNew.GamePlayType.Real:
			_playerScript = gameObject.AddComponent<_ChokerPlayer>();
			break;
			
			case GameManagerNew.GamePlayType.Dummy:
			_playerScript = gameObject.AddComponent<_DummyUser>();
			
			break;
			
			case GameManagerNew.GamePlayType.Spectator:
			_playerScript = gameObject.AddComponent<_Spectator>();
			
			break;
			
			case GameManagerNew.GamePlayType.Computer:
			
			_playerScript = gameObject.AddComponent<_BotPlayer>();
			
			break;
		}
		
	}
	
	public void ChangeRole(GameManagerNew.GamePlayType role){
		
		if(_playerScript != null)
			Destroy(_playerScript);
		
		switch(role)
		{
		
			case GameManagerNew.GamePlayType.Real:
			_playerScript = gameObject.AddComponent<_ChokerPlayer>();
			break;
			
			case GameManagerNew.GamePlayType.Dummy:
			_playerScript = gameObject.AddComponent<_DummyUser>();
			
			break;
			
			case GameManagerNew.GamePlayType.Spectator:
			_playerScript = gameObject.AddComponent<_Spectator>();
			
			break;
			
			case GameManagerNew.GamePlayType.Computer:
			
			_playerScript = gameObject.AddComponent<_BotPlayer>();
			
			break;
		}
		
	}
	
	
	// Update is called once per frame
	void Update () {
		
	}
}
