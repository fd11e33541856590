using UnityEngine;

public class AvailablePlayerMeta : MonoBehaviour {
	public GameObject DP;
	public GameObject Name;
	public GameObject Score;
	public GameObject Notification;

	public GameObject Username;
	public GameObject Trophies;

	/// <summary>
	/// Passes this whole card, so the panel can read the fields above.
	/// </summary>
	public void InviteButtonClicked()
	{
		Notification.GetComponent<SetNotifyingPlayerManager>().SetNotifyingPlayerPanel(this);
	}
}
