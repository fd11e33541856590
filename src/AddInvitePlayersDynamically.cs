/*
 * Clones a hidden template row into a stack of invitation cards and keeps a player list matched to
 * the cards by index. Removing a card also drops its player from the game manager's restricted set
 * and refreshes the lobby. A five-second timer keeps each card's profile fields current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class AddInvitePlayersDynamically : MonoBehaviour {

	public GameObject InvitePlayerPrefab;
	/// <summary>
	/// Cards and players are added together and removed at the same index, so entry i here belongs
	/// to players[i].
	/// </summary>
	public ArrayList invitePlayers = new ArrayList();
	private int CellGapBetweenRooms;
	private List<mPlayer> players=new List<mPlayer>();
	/// <summary>
	/// The template is hidden so only its clones show, but it still supplies their position, parent
	/// and scale.
	/// </summary>
	void Start () {
		if(InvitePlayerPrefab.activeSelf){InvitePlayerPrefab.SetActive(false);}
		Invoke ("UpdateProfile", 5f);
	}
	
	public void CreateInvitelayersDynamically(mPlayer pl,string roomID,string stake,Sfs2X.Entities.Invitation.Invitation inv)
	{
		Vector3 placePos = InvitePlayerPrefab.transform.localPosition;		
		placePos.y -= CellGapBetweenRooms;
		GameObject invitePl= Instantiate(InvitePlayerPrefab) as GameObject;
		invitePl.transform.parent=InvitePlayerPrefab.transform.parent;
		invitePl.transform.localPosition=placePos;
		invitePl.transform.localScale=InvitePlayerPrefab.transform.localScale;
		invitePl.GetComponent<InvitePlayerMeta>().Name.GetComponent<UILabel>().text=pl.GetPlayerFullName();	
		invitePl.GetComponent<InvitePlayerMeta>().Score.GetComponent<UILabel>().text=pl.GetPlayerMoney().ToString();
		invitePl.GetComponent<InvitePlayerMeta>().Stake.GetComponent<UILabel>().text=stake;
		invitePl.GetComponent<InvitePlayerMeta>().RoomToBeJoined=roomID;
		invitePl.GetComponent<InvitePlayerMeta>().invitation_Data=inv;

		invitePl.SetActive(true);
		// This is the offset for the next card: the first lands at the template's y, the second
		// 210 below it, the third 420 below.
		CellGapBetweenRooms += 210; 
		players.Add(pl);
		invitePlayers.Add (invitePl);
	}

	public void DestroyPlayer(GameObject pl){
		int counter = 0;
		foreach(GameObject i in invitePlayers){
			if(i.Equals(pl)){
				// The loop counter finds the matching player, and returning right after the
				// removals stops iteration over the changed list.
				GameObject playerName = players[counter].gameObject;
				invitePlayers.Remove(pl);
				Singleton<GameManagerNew>.instance.RestrictedToBeShownAvialable.Remove(players[counter].GetPlayerUserName());
				players.Remove(players[counter]);
				// With no row left, the next one starts again at the template's position.
				if(invitePlayers.Count==0){CellGapBetweenRooms = 0;}
				Destroy(i);
				Destroy(playerName);
				Singleton<GameManagerNew>.instance.RefreshLobby();
				return;
			}
			counter++;
		}
		CellGapBetweenRooms = 0;
		Singleton<GameManagerNew>.instance.RefreshLobby();
	}

	void UpdateProfile()
	{
		int upDateIndex = 0;
		foreach(GameObject i in invitePlayers){		
			i.GetComponent<InvitePlayerMeta>().Name.GetComponent<UILabel>().text= players[upDateIndex].GetPlayerFullName();
			i.GetComponent<InvitePlayerMeta>().Dp.GetComponent<UITexture>().mainTexture=players[upDateIndex].getPlayerFB_DP();
			i.GetComponent<InvitePlayerMeta>().Trophies.GetComponent<UILabel>().text= players[upDateIndex].GetPlayerLevel().ToString();
			i.GetComponent<InvitePlayerMeta>().Score.GetComponent<UILabel>().text=players[upDateIndex].GetPlayerMoney().ToString() ;
			upDateIndex++;
		}
		// Cancelling first leaves only one pending call, so the refresh repeats every five
		// seconds.
		CancelInvoke("UpdateProfile");
		Invoke ("UpdateProfile", 5f);
	}
}
