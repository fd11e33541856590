/*
 * Shows one incoming game invitation with a countdown and lets the player accept or reject it.
 * Accepting updates the stake and checks the player's money against the buy-in minimum, then shows
 * either a can't-join notice or the buy-in panel with the invitation. Rejecting, by click or
 * automatically after 16 seconds while the row is still active, removes this row and sends a
 * "rejected" message for the invitation.
 */
using UnityEngine;
using  Sfs2X.Entities;
using  Sfs2X.Entities.Invitation;


public class InvitePlayerMeta : MonoBehaviour {

    public  Invitation invitation_Data;
    public GameObject Name;
    public GameObject Dp;
    public GameObject Score;
    public GameObject Stake;
    public GameObject Trophies;
    public GameObject BuyInManager;
    public UILabel TimeLeft;
    public GameObject CantJoinRoom;
    int secondsElapsed = 14;
    int totalSecondsToDisplayNotification = 17;
    
    /// <summary>
    /// Room identifier handed to the buy-in panel on accept; empty until assigned.
    /// </summary>
    public string RoomToBeJoined = string.Empty;

    public void AcceptButtonClicked()
    {
        Singleton<GameManagerNew>.instance.UpdateStake(Stake.GetComponent<UILabel>().text);
        if(Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerMoney()<Singleton<GameManagerNew>.instance.currentSelectedBuyInMinMoney)
        {
            CantJoinRoom.SetActive(true);
        }
        else
        {
            BuyInManager.SetActive(true);
            Singleton<GameManagerNew>.instance.OpponentBuyIn = System.Convert.ToDouble(Score.GetComponent<UILabel>().text);
            Singleton<GameManagerNew>.instance.OpponentChokerPlayer._playerScript.SetChokerMoney(Singleton<GameManagerNew>.instance.OpponentBuyIn);
            BuyInManager.GetComponent<BuyIn_Manager>().GetSelectedBuyIn(RoomToBeJoined,"AcceptedJoinRoom",Singleton<GameManagerNew>.instance.currentStake,null,null,invitation_Data);
        }
    }

    public void RejectButtonClicked()
    {
        print("refusing invitation");
        Singleton<GameManagerNew>.instance.InvitePlayersReference.GetComponent<AddInvitePlayersDynamically>().DestroyPlayer(this.gameObject);
        Singleton<GameManagerNew>.instance.SendMessageFromLobby("rejected", invitation_Data);
    }

    void Start()
    {
        InvokeRepeating("TimeController",1.0f,1.0f);
        Invoke("RejectInvitation", 16f);
    }

    void RejectInvitation()
    {
        if (this.gameObject.activeSelf == true)
        {
            RejectButtonClicked();
        }
    }

    void TimeController()
    {
          // Shows the value and then decrements it: the first tick at one second shows 14, the
          // fifteenth shows 0, and the value is then -1, so the repeat is cancelled.
          TimeLeft.text = (secondsElapsed--).ToString();

          if (secondsElapsed < 0)
        {
            CancelInvoke("TimeController");
            return;
        }
    }
}
