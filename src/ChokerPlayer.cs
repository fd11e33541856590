/*
 * Holds one player's profile and match counters as a MonoBehaviour, with each value read and
 * written through paired get and set methods. Setting the picture URL starts a coroutine that
 * downloads the image with WWW and stores the texture only when the request reports no error.
 * Setting the username also rebuilds the email from it.
 */
using UnityEngine;
using System.Collections;


public class ChokerPlayer : MonoBehaviour {
	
	
	public GameObject[] PlayersBeingSpectated;
	
	private Texture PlayerDp;
	private string PlayerDpUrl = string.Empty;
	private string UserName = string.Empty;
	private string FullName;
	private string FB_Id;
	private string Email;
	private string Password = "123";
	private string role = "real";
	
	private double ChokerMoney = 55555;
	private double ChokerGolds = 10;
	private double ChokerLevel = 1200;
	
	private string AppWarpID;
	public System.Collections.Generic.List<string> PlayerSpectators = new System.Collections.Generic.List<string>();
	public int PlayerNumber = 1;
	
	/// <summary>
	/// Both counters only ever go up: takeback starts at 0 and extraTime at 2, so after one
	/// AddExtraTime call GetExtraTime returns 3.
	/// </summary>
	private int takeback = 0;
	private int extraTime = 2;
	
	private bool canConvertPawn = false;
	
	public ChokerPlayer(){
		Email = (UserName + "@mail.example");
	}
	
	public void SetCanConvertPawn(bool status){
		canConvertPawn = status;
	}
	
	public bool GetCanConvertPawn(){
		return canConvertPawn;
	}
	
	public void AddExtraTime(){
		extraTime ++;
	}
	
	public int GetExtraTime(){
		return extraTime;
	}
	
	public void AddTakeback(){
		takeback ++;
	}
	
	public int GetTakeback(){
		return takeback;
	}
	
	/// <summary>
	/// The picture arrives some frames later, so getPlayerFB_DP keeps returning the old texture
	/// until the download finishes.
	/// </summary>
	public void SetPlayerDpUrl(string url){
	
		PlayerDpUrl = url;
		StartCoroutine(LoadPlayerDp());
	}
	
	public string GetPlayerDpUrl(){
		return PlayerDpUrl;
	}
	
	public void AddSpectator(string spectatorName){
	
		PlayerSpectators.Add (spectatorName);
		
	}
	
	public void SetEmail(string email){
		Email = email;
	}
	
	public string GetEmail(){
		return Email;
	}
	
	public void SetPassword(string pwd){
		Password = pwd;
	}
	
	public string GetPassword(){
		return Password;
	}
	
	public void SetRole(string rol){
		role = rol;
	}
	
	public string GetRole(){
		return role;
	}
	
	public void SetPlayerDp(Texture dp){
		PlayerDp = dp;
	}
	
	public Texture getPlayerFB_DP(){
		return PlayerDp;
	}
	
	public void SetPlayerFullName(string fullname){
		FullName = fullname;
	}
	
	/// <summary>
	/// This overwrites any address set earlier with SetEmail, so call SetEmail after this one if
	/// that address must be kept.
	/// </summary>
	public void SetPlayerUsername(string username){
		UserName = username;
		Email = (username + "@mail.example");
	}
	
	public void SetPlayerFB_ID(string fbId){
		FB_Id = fbId;
	}
	
	public void SetChokerMoney(double money){
		
		ChokerMoney = money;
		
	}
	
	public void SetChokerGolds(double golds){
		ChokerGolds = golds;
	}
	
	public void SetChokerLevel(double level){
		ChokerLevel = level;
	}
	
	public void SetAppWarpID(string id){
		AppWarpID = id;
	}
	
	public string GetPlayerFullName(){
		return FullName;
	}
	
	public string GetPlayerUserName(){
		return UserName;
	}
	
	public string GetPlayerFB_Id(){
		return FB_Id;
	}
	
	public double GetPlayerMoney(){
		return ChokerMoney;
	}
	
	public double GetPlayerGolds(){
		return ChokerGolds;
	}
	
	public double GetPlayerLevel(){
		return ChokerLevel;
	}
	
	
	/// <summary>
	/// Replaces the first two array entries with scene clones of them, so the array needs at least
	/// two elements, and a second call clones the clones.
	/// </summary>
	public void InitializeBeingSpectators(){
		
		
		PlayersBeingSpectated[0] = (GameObject)Instantiate (PlayersBeingSpectated[0]);
		PlayersBeingSpectated[1] = (GameObject)Instantiate (PlayersBeingSpectated[1]);
		
	}
	
	private IEnumerator LoadPlayerDp(){
	
		print("came here");
		
		WWW www = new WWW(GetPlayerDpUrl());
		
		yield return www;
		
		// On an error the previous texture is kept, and the request is disposed either way.
		if(string.IsNullOrEmpty(www.error))
		{
			SetPlayerDp(www.texture);
		}
		www.Dispose();
	}
	
	
}
