/*
 * Builds the lobby's list of room rows. It clones a hidden template row once per room, stacks each
 * clone 30 units below the previous one under the template's parent, and keeps every clone in
 * CreatedRooms so that DeleteAllRooms can destroy them together. Real rooms and placeholder rooms
 * share the same layout offset.
 */
using UnityEngine;
using System.Collections.Generic;
public class addDynamically : MonoBehaviour {

	public GameObject RoomPrefab;
	private int CellGapBetweenRooms = 0;
	public List<GameObject>  CreatedRooms = new List<GameObject>();
	public string stake = "25/50";
	private string totalPlayers = "0/2";
	public void SetStake(string stake)
	{
		this.stake = stake;
	}
	public void SetBuyLine(string buyLine)
	{
		totalPlayers = buyLine;
	}

	void Start () 
	{
		
	}
	public void CreateDynamicRooms(List<Sfs2X.Entities.Room> RoomsInfo, string currentStake)
	{
		if(RoomPrefab.activeSelf )
		{
			RoomPrefab.SetActive(false);
		}
		// The offset restarts at zero, so real rooms always begin at the template's position: rows
		// land at y, y-30, y-60 and so on.
		CellGapBetweenRooms = 0;

		foreach(var d in RoomsInfo)
		{
			Vector3 p = RoomPrefab.transform.localPosition;  
            p.y -= CellGapBetweenRooms;
            var row = Instantiate(RoomPrefab) as GameObject;
            row.transform.parent = RoomPrefab.transform.parent;
            row.transform.localPosition = p;
            row.transform.localScale = RoomPrefab.transform.localScale;           
            row.GetComponent<RoomMeta>().RoomName.GetComponent<UILabel>().text = d.Name;
            // Only the part before the slash is shown, so a stake of "25/50" displays as "25".
            row.GetComponent<RoomMeta>().Stake.GetComponent<UILabel>().text = currentStake.Split('/')[0];
			Debug.Log(currentStake.Split('/')[0]);
            row.GetComponent<RoomMeta>().SetRoom(d.UserCount);
            row.GetComponent<RoomMeta>().RoomID = d.Id.ToString();
            row.gameObject.name = d.Name.ToString();
            row.GetComponent<UISprite>().color = new Color(90f/255f, 90f/255f, 90f/255f, 1f);
            row.SetActive(true);
            CellGapBetweenRooms += 30;
            CreatedRooms.Add(row);
		}
    }
	// Dummy Roooms
	public void CreateDynamicDummyRooms(string[] RoomsInfo, string currentStake)
	{
		// The offset is not reset here, so placeholder rows continue below any rows already laid
		// out. Their player count label takes the text last given to SetBuyLine.
		foreach(var d in RoomsInfo)
		{
			Vector3 p = RoomPrefab.transform.localPosition;  
            p.y -= CellGapBetweenRooms;
            var row = Instantiate(RoomPrefab) as GameObject;
            row.transform.parent = RoomPrefab.transform.parent;
            row.transform.localPosition = p;
            row.transform.localScale = RoomPrefab.transform.localScale;           
            row.GetComponent<RoomMeta>().RoomName.GetComponent<UILabel>().text = d;
            row.GetComponent<RoomMeta>().Stake.GetComponent<UILabel>().text = currentStake.Split('/')[0];
            row.GetComponent<RoomMeta>().TotalPlayers.GetComponent<UILabel>().text = totalPlayers;
            row.gameObject.name = d;
            row.SetActive(true);
            CellGapBetweenRooms += 30;
            CreatedRooms.Add(row);

		}

	}
	public void DeleteAllRooms ()
	{		
		foreach(GameObject card in CreatedRooms)
		{
			Destroy (card);
		}
		// Clearing the list stops later calls from destroying rows that are already destroyed. The
		// layout offset is not touched here.
		CreatedRooms.Clear();
	} 
	public List<GameObject> GetRoomsList()
	{
		// Returns the live list, so any changes the caller makes affect which rows DeleteAllRooms
		// destroys.
		return CreatedRooms;
	}
}
