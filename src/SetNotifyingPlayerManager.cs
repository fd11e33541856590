using UnityEngine;

public class SetNotifyingPlayerManager : MonoBehaviour {

	public GameObject Dp;
	public UILabel Name;
	public UILabel Score;
	public UILabel Timer;
	int secondsElapsed=15;
	int totalSecondsToDisplayNotification=17;

	public void SetNotifyingPlayerPanel(AvailablePlayerMeta pl)
	{
		// A panel shown again drops the earlier panel's ticks and close.
		CancelInvoke();
		// Label starts at 15; first tick, one second later, shows 14.
		secondsElapsed=14;
		Timer.text="15";
		// Bind the player data on the invitation notification panel
		Dp.GetComponent<UITexture>().mainTexture =pl.DP.GetComponent<UITexture>().mainTexture;
		Name.text=pl.Name.GetComponent<UILabel>().text;;
		Score.text=pl.Score.GetComponent<UILabel>().text;
		InvokeRepeating("TimeController",1f,1f);
		// Fires at 17 seconds, so 0 stays shown about two seconds.
		Invoke("CancelInvitation",totalSecondsToDisplayNotification);


	}
	void TimeController()
	{
		// Post-decrement: ticks show 14 down to 0, then stop.
		Timer.text = secondsElapsed--+"";
		if (secondsElapsed < 0) {
		
			CancelInvoke("TimeController");
			}
	}
	public void CancelInvitation()
	{
		// Set the background panel for selecting friend invitation disappear
		if(this.gameObject.activeSelf)
		{GameObject.Find("PlayerOptionScene").GetComponent<PlayerOptionSceenManager>().InviteFriendDisplay.SetActive(false);
			gameObject.SetActive(false);}
	}
}
