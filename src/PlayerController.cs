using UnityEngine;

public class PlayerController : MonoBehaviour {

	public mPlayer _playerScript;
	
	public string CurrentRoomID = string.Empty;
	
	/// <summary>
	/// Destroys the current player component, then adds the one matching the game manager's current
	/// play type.
	/// </summary>
	public void ChangeRole(){
		
		if(_playerScript != null)
			Destroy(_playerScript);
		
		// For a play type not listed here, no new component is added.
		switch(Singleton<GameManagerNew>.instance._currentGamePlayType)
		{
		
			case GameManagerNew.GamePlayType.Real:
			gameObject.AddComponent<_ChokerPlayer>();
			_playerScript = GetComponent<_ChokerPlayer>();
			break;
			
			case GameManagerNew.GamePlayType.Dummy:
			gameObject.AddComponent<_DummyUser>();
			_playerScript = GetComponent<_DummyUser>();
			
			break;
			
			case GameManagerNew.GamePlayType.Spectator:
			gameObject.AddComponent<_Spectator>();
			_playerScript = GetComponent<_Spectator>();
			
			break;
			
			case GameManagerNew.GamePlayType.Computer:
			
			gameObject.AddComponent<_BotPlayer>();
			_playerScript = GetComponent<_BotPlayer>();
			
			break;
		}
		
	}
	
	/// <summary>
	/// Same as the parameterless overload, but the role is passed in and the manager's play type is
	/// neither read nor changed.
	/// </summary>
	public void ChangeRole(GameManagerNew.GamePlayType role){
		
		if(_playerScript != null)
			Destroy(_playerScript);
		
		switch(role)
		{
		
			case GameManagerNew.GamePlayType.Real:
			gameObject.AddComponent<_ChokerPlayer>();
			_playerScript = GetComponent<_ChokerPlayer>();
			break;
			
			case GameManagerNew.GamePlayType.Dummy:
			gameObject.AddComponent<_DummyUser>();
			_playerScript = GetComponent<_DummyUser>();
			
			break;
			
			case GameManagerNew.GamePlayType.Spectator:
			gameObject.AddComponent<_Spectator>();
			_playerScript = GetComponent<_Spectator>();
			
			break;
			
			case GameManagerNew.GamePlayType.Computer:
			
			gameObject.AddComponent<_BotPlayer>();
			_playerScript = GetComponent<_BotPlayer>();
			
			break;
		}
		
	}
	
	
	// Update is called once per frame
	void Update () {
		
	}
}
