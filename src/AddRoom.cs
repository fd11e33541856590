using UnityEngine;

public class AddRoom : MonoBehaviour {

	public GameObject RoomPrefab;

	// Use this for initialization
	void Start () {
		// One room spawned 20 units above the template's y, then parented under this object.
		GameObject room = Instantiate(RoomPrefab, new Vector3(RoomPrefab.transform.localPosition.x, RoomPrefab.transform.localPosition.y + 20, RoomPrefab.transform.localPosition.z), Quaternion.identity) as GameObject;
		room.transform.localScale = RoomPrefab.transform.localScale;
		room.transform.parent = this.gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
