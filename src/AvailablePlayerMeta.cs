using UnityEngine;

public class AvailablePlayerMeta : MonoBehaviour {
	public GameObject DP;
	public GameObject Name;
	public GameObject Score;
	public GameObject Notification;

	public GameObject Username;
	public GameObject Trophies;

	/// <summary>
	/// Opens the buy-in panel for the invitation; this whole card goes with it, so the notifying
	/// panel can read the fields above.
	/// </summary>
	public void InviteButtonClicked()
	{
		GameManagerNew gm = GameManagerNew.instance;
		gm.invitedPlayerName = Username.GetComponent<UILabel>().text;
		gm.ShowSelectedBuyIn.SetActive(true);
		gm.ShowSelectedBuyIn.GetComponent<BuyIn_Manager>().GetSelectedBuyIn(gm.invitedPlayerName, "CreateAndJoin", gm.currentStake, this, gm.CurrentSceneReference.GetComponent<PlayerOptionSceenManager>().GiveInvitationInternal, null);
	}
}
