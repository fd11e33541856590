/*
 * Logs in through the Facebook SDK once it has initialised and shows the user's profile picture on
 * this object's UITexture.
 */
using UnityEngine;
using Facebook;

public class playerTemp : MonoBehaviour {


	public string username;
	public Texture dp;

	// Use this for initialization
	void Start () {
	
	}
	
	void Awake () {
		// Stays disabled until FB.Init reports back through SetInit.
		enabled = false;
		FB.Init (SetInit, OnHideUnity, null);
	}

	void SetInit()
	{
		enabled = true;
		FB.Login("",LoginCallback);
	}
	void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			// Game time stops while the game is hidden and resumes once it is shown.
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}

	void LoginCallback(FBResult result)
	{
		if (FB.IsLoggedIn)
			FB.API("/me/picture", HttpMethod.GET, DpCallback);
	}

	void DpCallback(FBResult result)
	{
		dp = result.Texture; 
		GetComponent<UITexture> ().mainTexture = dp;
	}
	void NameCallBack(FBResult result)
	{

	}
}
