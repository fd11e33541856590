/*
 * Builds a vertical list of UI rows, one for each other player, by cloning a hidden template row
 * and placing each copy 110 units below the one before. Start registers this component with the
 * GameManagerNew singleton, hides the template and schedules a refresh that rewrites every row's
 * name, picture, money and level from its player every five seconds. The players list and
 * availablePlayers are appended together, so index i in one matches index i in the other.
 * DestroyAvailablePlayers empties both and resets the offset so the next row starts at the
 * template's position again.
 */
using System;
using Facebook;
using System.Collections;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.user;
using UnityEngine;

public class AddAvailablePlayersDynamically : MonoBehaviour 
{
	//---------------------prefabs and other reference objects----------------------//
	public GameObject AvailablePlayerPrefab;	
	/// <summary>
	/// Row GameObjects, kept in the same order as players.
	/// </summary>
	public ArrayList availablePlayers = new ArrayList();
	public GameObject GameManagerObject;
	//---------------------layout variables-----------------------------//
	private int CellGapBetweenRooms = 0;
	//--------------------username to recreate player object when null-------------//
	private string dummyUserName ;
	
	private List<mPlayer> players = new List<mPlayer>();
	// Use this for initialization
	public void Start () 
	{
		Singleton<GameManagerNew> . instance.AvailablePlayersReference = this;
		if(AvailablePlayerPrefab.activeSelf)
		{
			AvailablePlayerPrefab.SetActive(false);
		}
		Invoke("UpdateProfile",5.0F);	
	}	
	
	public void CreateAvailablePlayersDynamically(mPlayer pl)
	{
		// Skips the local player by comparing usernames. Nothing checks for duplicates, so adding
		// the same player twice gives two rows.
		if(!Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerUserName().Equals(pl.GetPlayerUserName()))
		{
			
			Vector3 temp = AvailablePlayerPrefab .transform.localPosition;
			// The first row sits at the template's y, the second at y-110 and the third at y-220.
			temp.y = temp.y - CellGapBetweenRooms; 
			
			var singleObject = Instantiate(AvailablePlayerPrefab) as GameObject;			
			
			singleObject.transform.parent = AvailablePlayerPrefab.transform.parent ;			
			singleObject.transform.localPosition = temp;
			singleObject.transform.localScale =  AvailablePlayerPrefab.transform.localScale;
			
			// For names containing "_Dummy", the picture is loaded from Resources using the
			// username plus "Pic". Other rows keep the template texture until UpdateProfile
			// replaces it.
			if(pl.GetPlayerUserName().Contains("_Dummy"))
			{
				singleObject.GetComponent<AvailablePlayerMeta>().DP.GetComponent<UITexture>().mainTexture = Resources.Load(pl.GetPlayerUserName()+"Pic") as Texture;
			}
			
			singleObject.GetComponent<AvailablePlayerMeta>().Username.GetComponent<UILabel>().text = pl.GetPlayerUserName();
			// The score stays blank until the first refresh fills it in.
			singleObject.GetComponent<AvailablePlayerMeta>().Score.GetComponent<UILabel>().text = string.Empty;
			//****** giving names as player id to identify system collection
			singleObject.name = pl.GetPlayerUserName();
			
			singleObject.SetActive(true);
			
			CellGapBetweenRooms = CellGapBetweenRooms + 110;
			
			players.Add(pl);		
			availablePlayers.Add(singleObject);
		}
	}
	
	
	public void DestroyAvailablePlayers()
	{
		Debug.Log("destroying players");
		int i=0;
		// i walks through players in step with this loop, which depends on both lists having the
		// same length and order.
		foreach(GameObject r in availablePlayers)
		{
			Destroy(players[i++].gameObject);
			Destroy(r);
		}	
		
		players.Clear();
		availablePlayers.Clear();
		// With the offset reset, the next row created goes back to the template's position.
		CellGapBetweenRooms = 0;
	}
	
	
	private void UpdateProfile()
	{
		int i = 0;
		foreach(GameObject player in availablePlayers)
		{
			player.GetComponent<AvailablePlayerMeta>().Name.GetComponent<UILabel>().text = players[i].GetPlayerFullName();
			player.GetComponent<AvailablePlayerMeta>().DP.GetComponent<UITexture>().mainTexture = players[i].getPlayerFB_DP();
			player.GetComponent<AvailablePlayerMeta>().Score.GetComponent<UILabel>().text = (players[i].GetPlayerMoney()).ToString();
			player.GetComponent<AvailablePlayerMeta>().Trophies.GetComponent<UILabel>().text = (players[i].GetPlayerLevel()).ToString();
			i++;
		}
		
		// Cancelling before re-invoking keeps exactly one pending call, so the refresh repeats
		// every five seconds without stacking up.
		CancelInvoke("UpdateProfile");
		Invoke("UpdateProfile",5.0F);	
	}
}
