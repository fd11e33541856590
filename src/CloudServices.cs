/*
 * Unity component that wraps the App42 user, scoreboard, storage and upload services for the game,
 * sending requests and receiving results through the callbacks in AppWarpServiceCallBacks. Most
 * requests are asynchronous: a public method sends the request with a callback bound to this
 * GameObject, and a matching Response method here stores the result on the current mPlayer or
 * starts the next request. Start must run before any request, since it builds the service objects.
 * User creation runs as a chain driven by a step counter, player reads are tallied in a second
 * counter, and a few lookups block and return their result directly.
 */
using UnityEngine;
using System.Collections;
using System;
using com.shephertz.app42.paas.sdk.csharp.user;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.log;
using System.Collections.Generic;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp.upload;
using System.Security.Cryptography.X509Certificates;
using MiniJSON;
using Facebook.MiniJSON;

public class CloudServices : MonoBehaviour {

    public GameObject GameManagerReference;
	/// <summary>
	/// Player whose fetched values the Response methods write into; set by
	/// FetchPlayerDataFromAppwarp, so those responses need it set first.
	/// </summary>
	private mPlayer CurrentPlayer;
	ServiceAPI serviceAPI;
	UserService userservice;
	ScoreBoardService scoreBoardService;
	StorageService storageService;
	UploadService uploadService;
	IList<string> roles = new List<string>();
	LogService logService;
	string Username="demo.player.01";
	string GameName ="Choker",DB_Name="TEST",CollectionName="ChokerCollection" ;
	/// <summary>
	/// Counts finished player reads; DoneAsynchronousOperations resets it after the third.
	/// </summary>
	int DoneOperations;
	/// <summary>
	/// Last mode requested; each callback keeps its own copy when built, so later changes here do
	/// not affect requests already in flight.
	/// </summary>
	string mode="GetScore";
	/// <summary>
	/// Step in the user-creation chain: values 0 to 3 select which save CreateUserCallbackResponse
	/// issues next.
	/// </summary>
	int CreateUserDoneOperations=0;
	mPlayer UserBeingCreated;

    /// <summary>
    /// Validator the specified sender, certificate, chain and sslPolicyErrors.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="certificate">Certificate.</param>
    /// <param name="chain">Chain.</param>
    /// <param name="sslPolicyErrors">Ssl policy errors.</param>
    public static bool Validator(object sender,
        X509Certificate certificate,
        X509Chain chain,
        System.Net.Security.SslPolicyErrors sslPolicyErrors )
    {
        // Accepts a certificate only when the TLS check reported no policy errors at all.
        return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
    }


    // Use this for initialization
    void Start ()
    {
		// Every service used by the other methods is built here from one ServiceAPI, so they must
		// not be called before Start.
		serviceAPI = new ServiceAPI(GameConstants.appWarpApiKey,GameConstants.appWarpSecretKey);
		userservice = serviceAPI.BuildUserService();
		scoreBoardService = serviceAPI.BuildScoreBoardService();
		storageService = serviceAPI.BuildStorageService();
		uploadService = serviceAPI.BuildUploadService();
		logService = serviceAPI.BuildLogService();
		App42Log.SetDebug(true);
    }


    public void LogButtonClick(string buttonName){
	}



    public void CreateUser(mPlayer newPlayer)
    {
		UserBeingCreated = newPlayer;
		// Resetting the counter restarts the chain; the CreateUserCallback passed below calls
		// CreateUserCallbackResponse once the account exists.
		CreateUserDoneOperations = 0;
		// This local list with a single role shadows the roles field.
		IList<string> roles = new List<string> ();
		roles.Add (UserBeingCreated.GetRole());

		userservice.CreateUser(UserBeingCreated.GetPlayerUserName(),UserBeingCreated.GetPassword(), UserBeingCreated.GetEmail() ,roles, new AppWarpServiceCallBacks ().getCreateUserCallbackObject (this.gameObject));
    }

    public void ValidateUser (string username,string password){
		// The result reaches CredentialValidationResponse through AuthenticateUserCallback as true
		// or false.
		userservice.Authenticate (username, password, new AppWarpServiceCallBacks().getAuthenticateUserCallbackObject(this.gameObject));
    }

	public void GetPlayerDP(mPlayer chokerPlayer)
	{
		// The callback passes the first file's URL to GetPlayerDPResponse, which writes it to
		// CurrentPlayer.
		uploadService.GetAllFilesByUser(chokerPlayer.GetPlayerUserName(),new AppWarpServiceCallBacks ().getPlayerDpCallbackObject(this.gameObject));
    }

	public void GetPlayerChokerMoney(mPlayer chokerPlayer)
	{
		print ("score lene b aya");
		mode = "GetScore";
		// All three getters request the whole score list and let the mode pick entry 0, 1 or 2
		// inside the callback.
		scoreBoardService.GetScoresByUser (GameName, chokerPlayer.GetPlayerUserName (), new AppWarpServiceCallBacks ().getUserMoneyCallbackObject (this.gameObject, mode));
	}

	public void GetPlayerGolds(mPlayer chokerPlayer)
	{
		print ("golds lene b aya");
		mode = "GetGolds";
		scoreBoardService.GetScoresByUser (GameName, chokerPlayer.GetPlayerUserName (), new AppWarpServiceCallBacks ().getUserMoneyCallbackObject (this.gameObject, mode));
	}

	public void GetPlayerLevel(mPlayer chokerPlayer)
	{
		print ("level lene b aya");
		mode = "GetLevel";
		scoreBoardService.GetScoresByUser (GameName, chokerPlayer.GetPlayerUserName (), new AppWarpServiceCallBacks ().getUserMoneyCallbackObject (this.gameObject, mode));
	}

	public void SetUserGoldsAndLevel (string gameName, string username , int golds , double level)
	{

	}

	public void UpdatePlayerDataInAppwarpServer (mPlayer CurrentPlayer)
	{
		Dictionary<string,string> jsonToSend = new Dictionary<string,string>();

		string saveInappsData = MiniJSON.Json.Serialize (jsonToSend);
	}

	private void SaveUserDataInAppwarpDatabase (){

		Dictionary<string,string> jsonToSend = new Dictionary<string,string>();

		// Default purchase record: every counter starts at 0, keyed by the current player's user
		// name so GetPlayerInAppsDataFromServer can find it later.
		jsonToSend.Add("GameName",GameName);
		jsonToSend.Add ("UserName", Singleton<GameManagerNew>.instance._playerController._playerScript.GetPlayerUserName());
		jsonToSend.Add ("ChokerExtraTime", "0");
		jsonToSend.Add ("ChokerExtraCardConversion","0");
		jsonToSend.Add ("ChokerExtraMoveUndo", "0");
		jsonToSend.Add ("ChokerGolds", "0");
		jsonToSend.Add ("ChokerTrophies", "0");
		
		string saveInappsData = MiniJSON.Json.Serialize (jsonToSend);
		// Completion goes through SetChokerInappsCallback to PlayerDataSavedInDatabase.
		storageService.InsertJSONDocument (DB_Name, CollectionName, saveInappsData, new AppWarpServiceCallBacks ().getSetChokerInappsCallback (this));
	}

	public string GetUserRole(string username)
	{
		User myUserObj = userservice.GetUser (username);
		// Both calls block; the method returns the first role listed for the user.
		string role = userservice.GetRolesByUser (username).GetRoleList()[0];
		return role;
	}

	public List<User>  GetUsersByRole ( string role)
	{
		List<User> users = new List<User> ();
		// The user service is rebuilt before the blocking query, and the new one replaces the
		// field.
		userservice = serviceAPI.BuildUserService ();
		foreach (User _user in userservice.GetUsersByRole(role)) {
			users.Add (_user);
		}
		return users;
    }

    public int GetPlayerGolds(string GameName , string Username)
	{
		string PrimaryKey = "UserName";
		// Blocking lookup of the stored document whose UserName equals Username; the first match
		// is used.
		Storage storageResponse = storageService.FindDocumentByKeyValue (DB_Name, CollectionName,PrimaryKey,Username);
		IList<Storage.JSONDocument> jsonDocList = storageResponse.GetJsonDocList();
		string jsonDocument = jsonDocList[0].GetJsonDoc();
		JObject jsonObject=new JObject();
		jsonObject =SimpleJSON.JObject.Parse(jsonDocument);
		string bet=jsonObject["Golds"].ToString();
		// Drops the first and last character of the token text, such as quotes around the number,
		// so "120" with its quotes yields 120; text that is not a whole number makes ToInt32
		// throw.
		string trimmedString = bet.Substring (1, bet.Length - 2);
		return System.Convert.ToInt32 (trimmedString);
				
	}

	public void GetPlayerInAppsDataFromServer (mPlayer currentPlayer){
		string PrimaryKey ="UserName";
		// Results go only to the log inside GetChokerInappsCallback; nothing here is updated.
		storageService.FindDocumentByKeyValue (DB_Name, CollectionName, PrimaryKey, currentPlayer.GetPlayerUserName (), new AppWarpServiceCallBacks ().getChokerInappsCallbackObjects ());
	}

	// callback Method
	public void CredentialValidationResponse (bool isValid)
	{
		Singleton<GameManagerNew>.instance.CredentialValidationResponse (isValid);
	}

	//Main function Call to fetch Player From App Warp Server.
	public void FetchPlayerDataFromAppwarp(mPlayer chokerPlayer)
	{
		
		CurrentPlayer = chokerPlayer;

		// Only the money read and the purchase lookup start here; golds and level are fetched by
		// GetPlayerGolds and GetPlayerLevel.
		GetPlayerChokerMoney (CurrentPlayer);
		GetPlayerInAppsDataFromServer (CurrentPlayer);
	}

	public void GetPlayerDPResponse (string url)
	{
		CurrentPlayer.SetPlayerDpUrl (url);
	}


	public void GetChokerMoneyResponse (double money)
	{
		CurrentPlayer.SetChokerMoney (money);
		DoneAsynchronousOperations ();
	}

	public void GetChokerGoldsResponse (int golds)
	{
		CurrentPlayer.SetChokerGolds (golds);
		DoneAsynchronousOperations ();
	}

	public void GetChokerLevelResponse (double level)
	{
		CurrentPlayer.SetChokerLevel ((int)level);
		DoneAsynchronousOperations ();
	}



	public void SetChokerMoney (string username, double money){
		mode = "SetScore";
		// Setting takes two requests: fetch the score list to learn the entry's id, then
		// SetChokerMoneyResponse edits that entry to money.
		scoreBoardService.GetScoresByUser (GameName, username, new AppWarpServiceCallBacks().getUserMoneyCallbackObject(this.gameObject, mode, money) );
	}

	public void SetChokerGolds (string username, double golds){
		mode = "SetGolds";
		scoreBoardService.GetScoresByUser (GameName, username, new AppWarpServiceCallBacks().getUserMoneyCallbackObject(this.gameObject, mode, golds) );
	}

	public void SetChokerLevel (string username, double level){
		mode = "SetLevel";
		scoreBoardService.GetScoresByUser (GameName, username, new AppWarpServiceCallBacks().getUserMoneyCallbackObject(this.gameObject, mode, level) );
	}

	public void SetChokerMoneyResponse (string scoreID,double score){
		// SetUserScoreCallback refreshes the player through GameManagerNew when the edit succeeds.
		scoreBoardService.EditScoreValueById (scoreID, score, new AppWarpServiceCallBacks ().getSetUserScoreCallbackObject());
	}

	public void SetChokerGoldsResponse (string scoreID,double score){
		scoreBoardService.EditScoreValueById (scoreID, score, new AppWarpServiceCallBacks ().getSetUserScoreCallbackObject());
	}

	/// <summary>
	/// Each success of the CreateUserCallback returns here, and the counter picks the next step:
	/// account, money, golds, level, then the default storage document. Example: after the account
	/// exists the counter is 0, money is saved and it becomes 1; the fourth call stores the
	/// document and leaves it at 4, and later calls only increment it.
	/// </summary>
	public void CreateUserCallbackResponse(){
		if (CreateUserDoneOperations == 0) {
			print("setting player money");
			// The save order money, golds, level matches the positions 0, 1, 2 that
			// GetUserMoneyCallback reads.
			scoreBoardService.SaveUserScore (GameName, UserBeingCreated.GetPlayerUserName (),UserBeingCreated.GetPlayerMoney(), new AppWarpServiceCallBacks ().getCreateUserCallbackObject(this.gameObject));

		} else if(CreateUserDoneOperations == 1){
			scoreBoardService.SaveUserScore (GameName, UserBeingCreated.GetPlayerUserName (), UserBeingCreated.GetPlayerGolds (), new AppWarpServiceCallBacks ().getCreateUserCallbackObject (this.gameObject));
		} else if(CreateUserDoneOperations == 2){
			scoreBoardService.SaveUserScore (GameName, UserBeingCreated.GetPlayerUserName (), UserBeingCreated.GetPlayerLevel (), new AppWarpServiceCallBacks ().getCreateUserCallbackObject (this.gameObject));
		} else if(CreateUserDoneOperations == 3){
			SaveUserDataInAppwarpDatabase ();
		}
		CreateUserDoneOperations++;
	}

	public void SetChokerLevelResponse (string scoreID,double score){
		scoreBoardService.EditScoreValueById (scoreID, score, new AppWarpServiceCallBacks ().getSetUserScoreCallbackObject());
	}

	public void DoneAsynchronousOperations ()
	{
		DoneOperations++;

		// Counts completed money, golds and level reads up to three, then returns to 0 for the
		// next fetch.
		if (DoneOperations == 3) {
			//finshed all asynchronous operations to fetch player data
			DoneOperations=0;
		}
	}

	public void PlayerDataSavedInDatabase ()
	{
		// Final step of user creation, reached after the storage insert succeeds.
		Singleton<GameManagerNew>.instance.UserCreated ();
	}
}
