/*
 * Handles the Facebook side of the game: SDK start-up, login, friend lists, app requests, feed
 * posts, and fetching player names and pictures. When isTesting is set, the SDK is neither
 * initialised nor used for login; an on-screen text field supplies the user name, and the game
 * manager is told the connection succeeded. Otherwise Awake disables the component until FB.Init
 * reports back through SetInit, and after login LoginCallback requests the friend list and sets
 * the player's user name to the Facebook user id. OnHideUnity pauses the game while the SDK covers
 * it and resumes it afterwards.
 */
using System.Collections;
using UnityEngine;
using System;
using Facebook.MiniJSON;
using System.Collections.Generic;
public class fbTestingScript : MonoBehaviour {
	public bool isTesting = false;
    private int DoneOperations = 0;
    mPlayer currentPlayer;
    private Facebook.OGActionType actionType;
    private string objectId;
    private List<object> filters;
    private string[] excludeIds;
    private string title;
	private string username = "test.user.01";
	private string DirectRequestTitle = "Choker";
	private string DirectRequestMessage = "Dare to play choker with me";
	private string DirectRequestTo = string.Empty;
	public string FriendSelectorMax = string.Empty;
	public string FriendSelectorExcludeIds = string.Empty;
	public string FriendSelectorFilters = "[\"app_non_users\"]";
	public string FriendSelectorTitle = string.Empty;	
	public string FriendSelectorMessage = "Dare To Play Choker With Me";	
	public string FriendSelectorData = "{}";
   	private string message = "hellloooo";
	private string data = string.Empty;	
	void OnGUI()
	{
		if(isTesting)
		username = GUI.TextField(new Rect(200, 100, 100, 20), username);
	}
	public void FetchDataFromFB(mPlayer chokerPlayer)
    {  
        currentPlayer = chokerPlayer;
        StartCoroutine(chokerPlayer.getFacebookImagePlayer());
		if(!isTesting){
			// Only the text before the first '[' is used as the Graph id, so "123[x]" queries
			// "123". The reply goes straight to the player's FullNameCallback.
			FB.API("/" + chokerPlayer.GetPlayerUserName().Split('[')[0] + "?fields=name", Facebook.HttpMethod.GET, chokerPlayer.FullNameCallback);
		}
    } 
	private void NameCallBack(FBResult result)
	{
		IDictionary dict = Json.Deserialize(result.Text) as IDictionary;        
		currentPlayer.SetPlayerFullName(dict["name"].ToString());
	}	
	void Awake()//Used to initialize the Facebook SDK like FB.Init()
    {
		if(!isTesting){
			// The component stays disabled until SetInit runs, so OnGUI is not called before the
			// SDK is ready.
			enabled = false;
        	FB.Init(SetInit, OnHideUnity);			
		}
    }
    void SetInit()
    {        
        enabled = true;
        // The play button is enabled only once the SDK is ready.
        Singleton<GameManagerNew>.instance.CurrentSceneReference.GetComponent<PlayButtonSceneManager>().EnablePlayButton();
    }
    public void ConncetWithFb()
    {    
		if(isTesting){
			Singleton<GameManagerNew>.instance._playerController._playerScript.SetPlayerUsername(username);
			Singleton<GameManagerNew>.instance.ConnectedWithFb();
		}else{
			FB.Login("email,public_profile,user_friends", LoginCallback);
		}                     
    }
	void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
			GameObject LevelNotifierObject = null;
			GameObject ChokerPoints = null;
			GameObject CantJoinRoom = null;	
			// The else-if chain hides at most one popup, the first of the three that is found,
			// before the game is paused.
			if((LevelNotifierObject = GameObject.Find("LevelNotifier")) != null)
			{				
				LevelNotifierObject.SetActive(false);
			}
			else if((ChokerPoints = GameObject.Find("CartConfirmationNotification")) != null)
			{				
				ChokerPoints.SetActive(false);
			}
			else if((CantJoinRoom = GameObject.Find("CantJoinRoom")) != null)
			{				
				CantJoinRoom.SetActive(false);
			}
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }
	public void SendNotificationToFriends()
    {
        CallAppRequestAsFriendSelector();
    }
	private void CallAppRequestAsFriendSelector()
    {
        int? maxRecipients = null;
        // An unparsable maximum is swallowed and left null, so no recipient limit is passed to the
        // dialog.
        if (FriendSelectorMax != string.Empty)
        {
            try
            {
                maxRecipients = int.Parse(FriendSelectorMax);
            }
            catch (Exception)
            {
            }
        }
        // "a,b" becomes two excluded ids. An empty setting passes null instead of a one-element
        // array holding an empty string.
        string[] excludeIds = FriendSelectorExcludeIds == string.Empty ?
            null : FriendSelectorExcludeIds.Split(',');
        List<object> filters = null;
        if (!string.IsNullOrEmpty(FriendSelectorFilters))
        {
            try
            {
                // The default text yields a list with one filter string. Text that is not a JSON
                // array makes the cast yield null, the loop then throws, and the catch reports it
                // as a parse error.
                filters = Json.Deserialize(FriendSelectorFilters) as List<object>;
                foreach (var item in filters){
                    print(item.ToString());
                }                    
            }
            catch
            {
                throw new Exception("JSON Parse error");
            }
        }       
        FB.AppRequest(FriendSelectorMessage,null, filters, excludeIds, maxRecipients, FriendSelectorData, FriendSelectorTitle, Callback);
    }
	public void GetGamePlayerFacebookFriends()
	{
		 FB.API ("v2.2/me/friends?fields=name",Facebook.HttpMethod.GET, getFriendsCallback, null);
	}
	private void getFriendsCallback(FBResult res)
	{
		Dictionary<string, object> resJson  = (MiniJSON.Json.Deserialize(res.Text) as Dictionary<string, object>);
		List<object> list = (List<object>) resJson["data"];
		foreach (object item in list){
			// Each friend entry is stored under its id, with its name as the value.
			Singleton<GameManagerNew>.instance.MyFacebookFriendsGamePlayers.Add(((Dictionary<string, object>)item)["id"].ToString(),((Dictionary<string, object>)item)["name"].ToString());
		}
	}	
    protected void Callback(FBResult result)
    {
		// The invite display is hidden before the result is examined, so it closes on success,
		// error and cancellation alike.
		GameObject.Find("PlayerOptionScene").GetComponent<PlayerOptionSceenManager>().InviteFriendDisplay.SetActive(false);	
        if (!String.IsNullOrEmpty(result.Error))
        {					
        }
        else if (!String.IsNullOrEmpty(result.Text))
        {     
        }
        else if (result.Texture != null)
        {     
        }
        else
        {
        }
    }
	private void LoginCallback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {	
			// The friend list reply arrives later through getFriendsCallback, so ConnectedWithFb
			// can run before the friend dictionary is filled.
			GetGamePlayerFacebookFriends();
			// Set a Player Filed Name same as FB UserId
			Singleton<GameManagerNew>.instance._playerController._playerScript.SetPlayerUsername(FB.UserId);
            Singleton<GameManagerNew>.instance.ConnectedWithFb();
        }
        else
        {
            Singleton<GameManagerNew>.instance.LoginFailed();
        }
    }
	private void appRequestCallback(FBResult result)
    {
		if(result !=null){
		}
    }
	public IEnumerator getFacebookImagePlayer(mPlayer chokerPlayer) {
        // Because of redirect=false, the first request returns JSON rather than the image. Its
        // data.url field is then downloaded, and the texture replaces the picture only when that
        // second download succeeds.
        string url = "https://graph.facebook.com/" + chokerPlayer.GetPlayerUserName() +"/picture?width=63&height=59&redirect=false";
        WWW www = new WWW(url);
        yield return www;

        Dictionary<string, object> objJSON = Facebook.MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
        Dictionary<string, object> data = objJSON["data"] as Dictionary<string, object>;
        url = data["url"] as string;
        Debug.Log(url);
        www = new WWW(url);

        yield return www;

        if (String.IsNullOrEmpty(www.error)) {
			chokerPlayer.SetPlayerDp(www.texture);

        }
    }	
	public IEnumerator getFacebookInfo(ChokerPlayer chokerPlayer) {
        string url = "https://graph.facebook.com/" + chokerPlayer.GetPlayerUserName() + "/";
        WWW www = new WWW(url);
        yield return www;
        SimpleJSON.JSONNode data = new SimpleJSON.JObject();
        data = SimpleJSON.JObject.Parse(www.text);
        if (data["name"] == null || data["name"] == string.Empty)
        {
            // While the reply has no name, the coroutine restarts itself and sends the request
            // again.
            StartCoroutine("getFacebookInfo", chokerPlayer);
        }
        else
        {
            print(data["name"]);
            string PlayerName = data["name"].ToString();
            // The name text still carries its surrounding quote characters, so the first and last
            // characters are removed.
            chokerPlayer.SetPlayerFullName(PlayerName.Substring(1, PlayerName.Length - 2));
        }
    }
	void OnApplicationQuit()
	{
        // Clears Unity's download cache when the application quits.
        Caching.CleanCache();
	}
	public void ChallangeOfflinePlayer(string username)
    {     
        DirectRequestTo = username;
        // A recipient is required: an empty value throws before any request is made. A comma list
        // such as "a,b" targets two users.
        if (DirectRequestTo == string.Empty)
        {
            throw new System.ArgumentException(
                "\"To Comma Ids\" must be specificed", "to");
        }       
        FB.AppRequest(
            DirectRequestMessage,                    
            DirectRequestTo.Split(','),
            null,null,null,string.Empty,
            DirectRequestTitle,FacebookGamePlayers);        
    }
	private void FacebookGamePlayers(FBResult result)
    {        
        if (!String.IsNullOrEmpty(result.Error))
        {
            Debug.Log ("error occured: "+result.Error);
        }
        else if (!String.IsNullOrEmpty(result.Text))
        {
           Dictionary<string,object> cancel= MiniJSON.Json.Deserialize(result.Text) as Dictionary<string,object>;	
		   Debug.Log(result.Text);
		   // A reply holding a "cancelled" key means the user closed the dialog. Any other text is
		   // taken to mean the request was sent.
		   if(!cancel.ContainsKey("cancelled")){
		   		Debug.Log("request sent");
		   }else{
		   	Debug.Log("request cancelled");
		   }
        }
        else if (result.Texture != null)
        {
        }
        else
        {
            Debug.Log ("request cancelled");
        }
    }
    public void PostOnFacebook(string message) {
        // The message is posted as the name of the shared link.
        FB.Feed(link: "https://www.facebook.com/examplegamepage", linkName: message, linkCaption: "Dare to challenge me", picture: "http://www.studio.example/choker/iconchoker.png");
    }
}
