/*
 * Abstract base for every kind of player: a Unity component holding profile data, in-game currency
 * and level, and counters for takebacks, extra time and piece conversions. Subclasses override the
 * four empty virtual hooks for room, game, callback and message handling to react to network
 * events. Facebook replies are fed back here: FullNameCallback fills the full name, and
 * getFacebookImagePlayer replaces the picture loaded by default. Each call to SetPlayerUsername
 * rebuilds Email from the user name, overwriting any address set earlier through SetEmail.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

public abstract class mPlayer : MonoBehaviour 
{
	/// <summary>
	/// Holds the user names of onlookers. Duplicates are kept.
	/// </summary>
	public List<string> PlayerSpectators = new List<string>();
	
	string FullName;
	string FB_Id;
	string Email;
	
	private string PlayerDpUrl = string.Empty;


	private string UserName = string.Empty;

	private string Password = "123";
	private Texture PlayerDp;

	public int PlayerNumber = 1;
	private int pieceConversion;

	private string role = "real";
	private double _chokerMoney= 10000;
	private int _chokerGolds = 0;
	private int _chokerLevel = 0;
	private String AppWarpID;

	public GameObject[] PlayersBeingSpectated;

	private int takeback = 0;
	private int canConvertPawn = 0;
	private int extraTime = 0;

	public mPlayer()
	{
		// UserName is still empty when the constructor runs, so Email holds only the fixed domain
		// suffix until SetPlayerUsername is called.
		Email = UserName + "@mail.example";
	}
	// The default picture is loaded here: Unity allows no load in a constructor or field initializer.
	void Awake()
	{
		PlayerDp = Resources.Load("defPic") as Texture;
	}
	/// <summary>
	/// ////////////////////////////Choker Money/////////////////////////////
	/// </summary>
	/// <value>The choker money.</value>
	public double ChokerMoney
	{
		get
		{
			// The value is clamped on read, not on write. After SetChokerMoney(10000 - 12000), the
			// field holds -2000 until the next read, which stores and returns 0.
			if(_chokerMoney <= 0)
			{
				_chokerMoney = 0;
			}
			return _chokerMoney;
		}
		set
		{
			_chokerMoney = value;
		}
	}
	/// <summary>
	/// ////////////////////////////Choker Golds/////////////////////////////
	/// </summary>
	/// <value>The choker golds.</value>
	public int ChokerGolds
	{
		get
		{
			// Uses the same read-time clamp as the money: a negative gold count becomes 0 when it
			// is first read.
			if(_chokerGolds <= 0)
			{
				_chokerGolds = 0;
			}
			return _chokerGolds;
		}
		set
		{
			_chokerGolds = value;
		}
	}
	/// <summary>
	/// ////////////////////////////Choker Level/////////////////////////////
	/// </summary>
	/// <value>The choker level.</value>
	public int ChokerLevel
	{
		get
		{
			if(_chokerLevel <= 0)
			{
				_chokerLevel = 0;
			}
			return _chokerLevel;
		}
		set
		{
			_chokerLevel = value;
		}
	}



	public void SetExtraCardConvert(int status)
	{
		canConvertPawn = status;
	}
	public int GetCanConvertPawn()
	{
		return canConvertPawn;
	}
	public void SetExtraTime(int time)
	{
		extraTime = time;
	}
	public void AddExtraTime()
	{
		extraTime ++;
	}
	public void DeductExtraTime()
	{
		// Has no lower bound, so extra time can go below zero, unlike money, golds and level.
		extraTime--;
	}
	public int GetExtraTime()
	{
		return extraTime;
	}

	public void SetTakeBack(int takeb)
	{
		takeback =takeb;
	}
	public void AddTakeback()
	{
		takeback ++;
	}
	public void DeductTakeBack()
	{
		// Has no lower bound either, so the takeback count can go negative.
		takeback--;
	}
	public int GetTakeback()
	{
		return takeback;
	}

	/// <summary>
	/// Url of the player's picture.
	/// </summary>
	/// <param name="url">URL.</param>
	public void SetPlayerDpUrl(string url)
	{
		PlayerDpUrl = url;
	}
	public string GetPlayerDpUrl()
	{
		return PlayerDpUrl;
	}

	public void AddSpectator(string spectatorName)
	{
		PlayerSpectators.Add(spectatorName);
	}
	public void SetEmail(string email)
	{
		Email = email;
	}
	public string GetEmail()
	{
		return Email;
	}
	public void SetPassword(string pwd)
	{
		Password = pwd;
	}
	public string GetPassword()
	{
		return Password;
	}
	public void SetRole(string rol)
	{
		
		role = rol;
	}
	public string GetRole()
	{
		return role;
	}
	public void SetPlayerDp(Texture dp)
	{
		PlayerDp = dp;
	}
	public Texture getPlayerFB_DP()
	{
		return PlayerDp;		
	}
	public void SetPlayerFullName(string fullname)
	{ 
		FullName = fullname;
	}

	public void SetPlayerUsername(string username)
	{
		UserName = username;
		Email = UserName + "@mail.example";
	}

	public void SetPlayerFB_ID(string fbId)
	{
		FB_Id = fbId;
	}
	public void SetChokerMoney(double money)
	{
		ChokerMoney = money;
	}
	public void SetChokerGolds(int golds)
	{
		ChokerGolds= golds;
	}
	public void SetChokerLevel(int level)
	{
		ChokerLevel = level;
	}

	public void SetAppWarpID(string id)
	{
		AppWarpID = id;
	}
	public string GetPlayerFullName()
	{
		return FullName;
	}
	public string GetPlayerUserName()
	{
		return UserName;
	}

	public string GetPlayerFB_Id()
	{
		return FB_Id;
	}
	public double GetPlayerMoney()
	{
		return ChokerMoney;
	}
	public int GetPlayerGolds()
	{
		return ChokerGolds;
	}
	public int GetPlayerLevel()
	{
		return ChokerLevel;
	}
	public void InitializeBeingSpectators()
	{
		// Both template entries are replaced by their clones. The array must therefore hold at
		// least two objects, and a second call would clone the clones.
		PlayersBeingSpectated[0] = Instantiate(PlayersBeingSpectated[0]) as GameObject;
		PlayersBeingSpectated[1] = Instantiate(PlayersBeingSpectated[1]) as GameObject;
	}
	///////////////////****************Facebook Methods********************///////////
	public void PictureCallback(FBResult result)
	{
		SetPlayerDp(result.Texture);
	}
	public void FullNameCallback(FBResult result)
	{
		// Expects the Graph reply to be a JSON object with a name field.
		IDictionary dict = Json.Deserialize(result.Text) as IDictionary;        
		SetPlayerFullName(dict["name"].ToString());

	}
	public void AddExtraPieceConversion()
	{
		pieceConversion ++;
	}
	public int GetExtraPieceConversion()
	{
		return pieceConversion;
	}	
	public void PlayerDataSavedInDatabase()
	{
		Debug.Log("Player Data Updated");

	}

	public System.Collections.IEnumerator getFacebookImagePlayer() {
        // As in FetchDataFromFB, only the text before the first '[' of the user name is used as
        // the Graph id.
        string url = "https://graph.facebook.com/" + GetPlayerUserName().Split('[')[0] +"/picture?width=63&height=59&redirect=false";
        WWW wwwa = new WWW(url);

        yield return wwwa;

        Dictionary<string, object> objJSON = Facebook.MiniJSON.Json.Deserialize(wwwa.text) as Dictionary<string, object>;
        // A reply that is not a JSON object ends the coroutine and leaves the current picture in
        // place.
        if (objJSON == null)
            yield break;
        Dictionary<string, object> data = objJSON["data"] as Dictionary<string, object>;
        url = data["url"] as string;
        WWW www = new WWW(url);

        yield return www;

        // On a download error (of either request) the current picture, the default "defPic", stays in place.
        if (String.IsNullOrEmpty(www.error)) {
			SetPlayerDp(www.texture);
        }
    }

	/// <summary>
	/// The base hooks do nothing, so a subclass that does not override one ignores that event.
	/// </summary>
	public virtual void ManageRoom(string roomID)
	{
	}
	public virtual void ManageGame()
	{
	}
	public virtual void CallbackManager()
	{
	}	
	public virtual void MessageManager(string sender, string move)
	{
	}

}
