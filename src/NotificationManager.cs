using UnityEngine;

/// <summary>
/// The lobby's notification panel. The level screen's easy, medium and hard buttons call
/// PlayerOptionSceenManager.PlayWithComputer with their mode.
/// </summary>
public class NotificationManager : MonoBehaviour {

	public GameObject LevelManagerScreen;

	public void SetLevelManagerScreen(){
		gameObject.SetActive (true);
		LevelManagerScreen.SetActive (true);
	}
}
