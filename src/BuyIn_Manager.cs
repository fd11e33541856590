/*
 * Runs a buy-in slider panel. A caller fills it through GetSelectedBuyIn from the lobby or
 * SetBuyInFromRoom from inside a room. Both read the stake's minimum and maximum from
 * GameManagerNew, cap the maximum at the player's money and show both bounds. Once startsliding is
 * set, Update rewrites the selected label every frame, and a button handler parses that label into
 * GameManagerNew.SelectedBuyIn before handing off to a join, invite or reply path.
 */
using Sfs2X.Entities.Invitation;
using System.Collections; using System.Collections.Generic; using UnityEngine;
public class BuyIn_Manager : MonoBehaviour
{
    public Invitation invitation_Data;
    public GameObject slider;
    public GameObject LowAmount;
    public GameObject HighAmount;
    public GameObject tobeSelected;
    double highAm;
    double lowAmt;
    public GameObject SceneManagerObject;
    public GameSceneManager gsmRef;
    public string currentRoom;
    public string status;
    public GameObject CantJoinRoom;
    bool startsliding;
    public GameObject NotifyingPlayerPanel;
    AvailablePlayerMeta playerBeingInvited;
    GameObject tobRm;
    /// <summary>
    /// Stores the context the button handlers read later: status picks the branch in JoinRoom and
    /// CreateAndJoinRoom, pl and toBeRemoved are used only by CreateAndJoinRoom, and invit_Data is
    /// used only by the accepted-invitation reply.
    /// </summary>
    public void GetSelectedBuyIn(string room, string s, string stake, AvailablePlayerMeta pl, GameObject toBeRemoved, Invitation invit_Data)
    {

        invitation_Data = invit_Data;
        tobRm = toBeRemoved;
        playerBeingInvited = pl;
        status = s;
        GameManagerNew.instance.currentStake = stake;
        // The bounds below are read only after the new stake is stored and SetIntegralBuyIn has
        // been called with it.
        GameManagerNew.instance.SetIntegralBuyIn(stake);

        lowAmt = GameManagerNew.instance.currentSelectedBuyInMinMoney;
        highAm = GameManagerNew.instance.currentSelectedBuyInMaxMoney;
        // Caps the upper bound at the player's money truncated to int. For example, a maximum of
        // 5000 with 3200.7 in hand gives 3200.
        highAm = highAm < (int)GameManagerNew.instance._playerController._playerScript.GetPlayerMoney() ? highAm : (int)GameManagerNew.instance._playerController._playerScript.GetPlayerMoney();
         currentRoom = room;
        LowAmount.GetComponent<UILabel>().text = lowAmt.ToString();
        HighAmount.GetComponent<UILabel>().text = highAm.ToString();
        highAm = highAm < (int)GameManagerNew.instance._playerController._playerScript.GetPlayerMoney() ? highAm : (int)GameManagerNew.instance._playerController._playerScript.GetPlayerMoney();

        startsliding = true;
    }

    private void Update()
    {
        if (startsliding)
        {
            // Maps the slider value from 0 to 1 linearly onto lowAmt..highAm and truncates the
            // offset to int. For example, low 1000, high 3200 and value 0.5 give 1000 + 1100 =
            // 2100.
            tobeSelected.GetComponent<UILabel>().text = (lowAmt + (int)(slider.GetComponent<UISlider>().value * (highAm - lowAmt))).ToString();
        }
    }

    public void JoinRoom()
    {
        if (status.Equals("JoinRoom"))
        {
            // Checks against the minimum only, and the panel is hidden afterwards whether or not
            // the join goes ahead.
            if (GameManagerNew.instance._playerController._playerScript.GetPlayerMoney() < lowAmt)
                CantJoinRoom.SetActive(true);
            else
            {
                // The buy-in is parsed back from the label text that Update writes, so it is the
                // amount shown on the last frame.
                GameManagerNew.instance.SelectedBuyIn = System.Convert.ToInt32(tobeSelected.GetComponent<UILabel>().text);
                SceneManagerObject.GetComponent<PlayerOptionSceenManager>().OnRoomJoinClicked(currentRoom);
            }
             gameObject.SetActive(false);
        }
        else if (status.Equals("AcceptedJoinRoom"))
        {
            // The accepted-invitation path does no money check and replies with the stored
            // invitation data.
            GameManagerNew.instance.SelectedBuyIn = System.Convert.ToInt32(tobeSelected.GetComponent<UILabel>().text);
            GameManagerNew.instance.SendMessageFromLobby("accepted", invitation_Data);

            gameObject.SetActive(false);       
        }
       

    }

    public void CreateAndJoinRoom()
    {
        if (status.Equals("CreateAndJoin"))
        {
            // The removed object and this panel are hidden before the money check, so they close
            // even when the stake is unaffordable.
            tobRm.SetActive(false);
            gameObject.SetActive(false);
            if (GameManagerNew.instance._playerController._playerScript.GetPlayerMoney() < lowAmt)
                CantJoinRoom.SetActive(true);
            else
            {
                GameObject.Find("PlayerOptionScene").GetComponent<PlayerOptionSceenManager>().InviteFriendDisplay.SetActive(true);
                NotifyingPlayerPanel.SetActive(true);
                NotifyingPlayerPanel.GetComponent<SetNotifyingPlayerManager>().SetNotifyingPlayerPanel(playerBeingInvited);
                // SelectedBuyIn is stored before SendInvitation is called.
                GameManagerNew.instance.SelectedBuyIn = System.Convert.ToInt32(tobeSelected.GetComponent<UILabel>().text);
                GameManagerNew.instance.SendInvitation();
            }
        }
    }

    public void SetBuyInFromRoom()
    {
        GameManagerNew.instance.SetIntegralBuyIn(GameManagerNew.instance.currentStake);
        lowAmt = GameManagerNew.instance.currentSelectedBuyInMinMoney;
        // Unlike the lobby path, an unaffordable stake closes this panel at once and shows the
        // warning for one second. The Invoke string must match DisableCantJoinRoom's name.
        if (lowAmt > GameManagerNew.instance._playerController._playerScript.GetPlayerMoney())
        {
            CantJoinRoom.SetActive(true);
            this.Invoke("DisableCantJoinRoom", 1f);
            gameObject.SetActive(false);
        }
        else
        {
            highAm = GameManagerNew.instance.currentSelectedBuyInMaxMoney;
            highAm = highAm < (int)GameManagerNew.instance._playerController._playerScript.GetPlayerMoney() ? highAm : (int)GameManagerNew.instance._playerController._playerScript.GetPlayerMoney();
            // The room id comes from GameManagerNew's current room and not from a parameter.
            currentRoom = GameManagerNew.instance.CurrentRoomID;
            LowAmount.GetComponent<UILabel>().text = lowAmt.ToString();
            HighAmount.GetComponent<UILabel>().text = highAm.ToString();
            highAm = highAm < (int)GameManagerNew.instance._playerController._playerScript.GetPlayerMoney() ? highAm : (int)GameManagerNew.instance._playerController._playerScript.GetPlayerMoney();

            startsliding = true;
        }
    }
    public void DisableCantJoinRoom()
    {
        CantJoinRoom.SetActive(false);
    }

    /// <summary>
    /// Joins the current room at the chosen buy-in, with no money check here. It then swaps the
    /// game scene from spectator buttons and the chair panel to the player's own buttons and panel.
    /// </summary>
    public void JoinRoomFromRoom()
    {
        GameManagerNew.instance.SelectedBuyIn = System.Convert.ToInt32(tobeSelected.GetComponent<UILabel>().text);
        GameManagerNew.instance.JoinRoomFromRoom(GameManagerNew.instance.CurrentRoomID);
        gsmRef.SpectateButtons.SetActive(false);
        gsmRef.RealPlayerButtons.SetActive(true);
        gsmRef.ChairPanel.SetActive(false);
        gsmRef.MePlayerPanel.SetActive(true);
        gameObject.SetActive(false);

    }

    public void CloseBuyInManager()
    {
        gameObject.SetActive(false);
    }
}
