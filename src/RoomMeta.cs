/*
 * One row of the room list. SetRoom shows occupancy out of two and which button applies, Join
 * checks funds before opening the buy-in panel, and Spectate hands the room to the scene manager.
 * The row's GameObject name serves as the room identifier.
 */
using UnityEngine;

public class RoomMeta : MonoBehaviour {
    public GameObject SceneManagerObject;
	public string RoomID;
	public GameObject RoomName;
	public GameObject Stake;
	public GameObject TotalPlayers;
	public GameObject JoinButton;
    public GameObject SpectateButton;
    public int totalJoinedPlayers;
    public GameObject ShowSelectedBuyIn;
    public GameObject CantJoinRoom;
    public GameObject InvitePlayerGiveInvitationPanel;


	public void SetRoom(int joinedUsers){

        print("setting player");
        totalJoinedPlayers = joinedUsers;
        TotalPlayers.GetComponent<UILabel>().text = joinedUsers+"/2";
        // A full room hides Join and shows Spectate. A room with space shows Join and hides
        // Spectate.
        if(totalJoinedPlayers>=2)
        {
            JoinButton.SetActive(false);
            SpectateButton.SetActive(true);
        }
        else
        {
            JoinButton.SetActive(true);
            SpectateButton.SetActive(false);
        }
	}
	
	public void JoinThisRoom(){
        InvitePlayerGiveInvitationPanel.SetActive(false);
        print(Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerMoney()+" "+Singleton<GameManagerNew>.instance.SelectedBuyIn);
        // Money is cast to int before the comparison, e.g. a buy-in of 500 against 499.9 money
        // compares with 499 and is refused; equal values are allowed to join.
        if(Singleton<GameManagerNew>.instance.SelectedBuyIn>(int)Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerMoney())
        {
            CantJoinRoom.SetActive(true);
        }
        else
        {
            ShowSelectedBuyIn.SetActive(true);
            // The buy-in panel receives this row's name as the room, the "JoinRoom" mode and the
            // current stake, with no invitation.
            ShowSelectedBuyIn.GetComponent<BuyIn_Manager>().GetSelectedBuyIn(this.gameObject.name,"JoinRoom",Singleton<GameManagerNew>.instance.currentStake,null,null,null);
        }
	}
	
	public void SpectateThisRoom(){
        SceneManagerObject.GetComponent<PlayerOptionSceenManager>().OnRoomSpectateClicked(this.gameObject.name);
	}	
}
