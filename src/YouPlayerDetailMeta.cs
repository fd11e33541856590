/*
 * Drives the opponent's panel: it shows the opponent player's picture, name and money, refreshed
 * every second, marks whose turn it is, and runs a timer from Update. Status 1 runs a 20-second
 * bar countdown. Any other status runs a minutes:seconds clock that keeps its remaining time
 * between turns and, when it runs out in Dummy or Computer play, ends the game through the current
 * game's CheckMateHandler(1). SetMyTurn starts the timer and SetYourTurn stops it, while SetBot
 * and SetDummy create the opponent player on a new GameObject.
 */
using UnityEngine;
using System;

public class YouPlayerDetailMeta : MonoBehaviour {

	//UI Components
	public UILabel Name;
	public UITexture DP;
	public UILabel Score;
	public GameObject Golds;
	public GameObject Level;
	public GameObject MyTurnLogo;
	public GameObject YourTurnLogo;
	public GameObject MyTurnDpFrameLogo;
	public GameObject YourTurnDpFrameLogo;
	public mPlayer chokerPlayer;

	public GameObject GameSceneManagerObject;
	public GameObject Clock,Check,TimeBar,TimeLeft;
	private float mytime = 20f;
	private bool startTimer;
	private float seconds = 59f;
	private int minutes = 4;
	public int currentTime;
	private int previousTime;
	private int status;
	/// <summary>
	/// Timer mode that Update passes on; it takes status only when the timer actually starts.
	/// </summary>
	private int gamestatus = 1;
	
	public void AddMinutes(int timeToBeAdded){
		minutes+=timeToBeAdded;
	}
	
	private void RunTimeManager(int status)
	{
		if(startTimer){
			if(status==1){
				if(mytime>0){
					mytime-=Time.deltaTime;
					// Remaining time is rounded to whole seconds: 12.6 gives 13, which sets the
					// bar to 13/20 = 0.65. The UI updates only when that whole number changes.
					currentTime=System.Convert.ToInt32(mytime.ToString("F0"));
					if(currentTime!=previousTime)
					{
						TimeBar.GetComponent<UISlider>().value = (float)currentTime/20f;
						TimeLeft.GetComponent<UILabel>().text=currentTime.ToString();
						previousTime=currentTime;
					}		
				}else{
					startTimer=false;
					mytime= 20f;
				}
			}else{
				if(seconds>=0){	
					seconds-=Time.deltaTime;
					currentTime = System.Convert.ToInt32(seconds.ToString("F0"));
					if(currentTime != previousTime){
						Clock.GetComponent<UILabel>().text=minutes+":"+((currentTime<10)?"0"+currentTime:""+currentTime);
						previousTime=currentTime;
					}
				}else{
					// When seconds drop below zero a minute is taken and seconds restart at 59, so
					// 1:00 becomes 0:59.
					minutes--;
					// Minutes reaching -1 means the clock ran out: Dummy and Computer games end
					// with status 1, and other play types hold at 0. Either way the timer stops.
					if(minutes==-1){
						if(Singleton<GameManagerNew>.instance._currentGamePlayType.Equals(GameManagerNew.GamePlayType.Dummy) || Singleton<GameManagerNew>.instance._currentGamePlayType.Equals(GameManagerNew.GamePlayType.Computer)){
							GameObject.Find ("GameScene").GetComponent<GameSceneManager>().myGame.GetComponent<CurrentGame>().currentGame.CheckMateHandler(1);
						}else{
							minutes=0;
						}    					
						startTimer=false;
					}else{
						seconds=59;
					}
				}
			}
		}
	}

	public void SetPlayerData(mPlayer chokerPlayer) {
		this.chokerPlayer=chokerPlayer;
	}

	public void SetMyTurn(int stat)
	{	
		status=stat;
		YourTurnLogo.SetActive (false);
		YourTurnDpFrameLogo.SetActive (false);   
		MyTurnLogo.SetActive (true); 
		MyTurnDpFrameLogo.SetActive (true); 
		// In Real play the timer starts after one second, and SetYourTurn can cancel that pending
		// start.
		if (Singleton<GameManagerNew>.instance._currentGamePlayType == GameManagerNew.GamePlayType.Real) {
			this.Invoke("StartOpponentTimerWithDelay",1f);
		}else{
			this.StartOpponentTimerWithDelay();	
		}
	}

	private void StartOpponentTimerWithDelay(){
		gamestatus=status;    
		if(status==1)
		{
			mytime=20;
		}else{
			TimeBar.SetActive(false);
		}
		startTimer=true;
	}
	
	public void SetYourTurn ()
	{		
		// Resets the bar to full and cancels any pending delayed start before handing the turn
		// over.
		TimeBar.GetComponent<UISlider>().value=1;
		TimeLeft.GetComponent<UILabel>().text="20";
		CancelInvoke("StartOpponentTimerWithDelay");
		startTimer=false;
		MyTurnLogo.SetActive (false);  
		MyTurnDpFrameLogo.SetActive (false); 
		YourTurnLogo.SetActive (true);  
		YourTurnDpFrameLogo.SetActive (true);  
	}

	public void SetBot()
	{
		GameObject botObject = new GameObject ();
		botObject.AddComponent<_BotPlayer> ();
		botObject.GetComponent<_BotPlayer>().SetPlayerDp(Resources.Load("iconChoker") as Texture2D);
		botObject.GetComponent<_BotPlayer>().SetChokerMoney(15000);
		botObject.GetComponent<_BotPlayer>().SetPlayerFullName("Bot");
		chokerPlayer = botObject.GetComponent<_BotPlayer> ();
	}

	public void SetDummy(string dummyname)
	{ 
		GameObject dummyObject = new GameObject ();
		dummyObject.AddComponent<PlayerController> ();
		dummyObject.GetComponent<PlayerController>().ChangeRole(GameManagerNew.GamePlayType.Dummy);
		dummyObject.GetComponent<PlayerController> ()._playerScript.
				SetPlayerDp (Resources.Load (dummyname) as Texture2D);
		// Dummy money is twice the selected buy-in, capped at the buy-in maximum: a 500 buy-in
		// with an 800 cap gives 800, and a 300 buy-in gives 600.
		dummyObject.GetComponent<PlayerController>()._playerScript.SetChokerMoney(
			(Singleton<GameManagerNew>.instance.SelectedBuyIn * 2) >= Singleton<GameManagerNew>.instance.currentSelectedBuyInMaxMoney
			?Singleton<GameManagerNew>.instance.currentSelectedBuyInMaxMoney
			:Singleton<GameManagerNew>.instance.SelectedBuyIn*2);
		dummyObject.GetComponent<PlayerController>()._playerScript.SetPlayerFullName(dummyname);
		// The dummy's money is also recorded as the opponent buy-in, and its player script is
		// shared with GameManagerNew.
		Singleton<GameManagerNew>.instance.OpponentBuyIn = dummyObject.GetComponent<PlayerController>()._playerScript.GetPlayerMoney();
		chokerPlayer = dummyObject.GetComponent<PlayerController>()._playerScript;
		Singleton<GameManagerNew>.instance.OpponentChokerPlayer._playerScript = chokerPlayer;
	}

	void Update(){
		RunTimeManager(gamestatus);
        
    }

	void Start ()
	{ 
		InvokeRepeating("KeepUpdatingPlayerData", 1f, 1f);	        
	}



	void KeepUpdatingPlayerData()
	{
		if(chokerPlayer!=null)
			{
				DP.mainTexture = chokerPlayer.getPlayerFB_DP();
				Name.text = chokerPlayer.GetPlayerFullName ();
				ShowCurrencyInCommaSeparatedFormat ();
			}	        
	}
	
	public void ShowCurrencyInCommaSeparatedFormat()
	{
		// Amounts from 10,000 up are shown in thousands, millions or billions with one decimal, so
		// 15000 shows as 15.0K. Smaller amounts are shown in full with group separators, so 9500
		// shows as 9,500.
		if (chokerPlayer.GetPlayerMoney () >= 10000 && chokerPlayer.GetPlayerMoney () < 1000000) { //10K to 999K
			double numberToDisplay = chokerPlayer.GetPlayerMoney () / 1000;
			Score.text = string.Format ("{0:n1}", numberToDisplay) + "K";
		}			
		else if (chokerPlayer.GetPlayerMoney () >= 1000000 && chokerPlayer.GetPlayerMoney () < 1000000000) {//1M to 999M
			double numberToDisplay = chokerPlayer.GetPlayerMoney () / 1000000;
			Score.text = string.Format ("{0:n1}", numberToDisplay) + "M";
		}			
		else if (chokerPlayer.GetPlayerMoney () >= 1000000000) {		//1B and more
			double numberToDisplay = chokerPlayer.GetPlayerMoney () / 1000000000;
			Score.text = string.Format ("{0:n1}", numberToDisplay) + "B";
		}			
		else {
			Score.text = string.Format ("{0:n0}", chokerPlayer.GetPlayerMoney ());
		}
	}
}
