using UnityEngine;

/// <summary>
/// Adds no behaviour, since Start and Update are empty.
/// </summary>
public class Zone_Manager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
