/*
 * Drives the local player's seat: turn indicators, a per-turn countdown or a longer clock, and a
 * once-a-second refresh of picture, name and money from the assigned player. SetMyTurn picks the
 * timer mode and starts it, Update advances it every frame, and SetYourTurn stops it and resets
 * the bar. When the 20-second turn countdown runs out it calls the scene manager's Call action;
 * when the minutes clock runs past zero it calls Fold.
 */
using UnityEngine;

public class MePlayerMeta : MonoBehaviour {
    public UITexture DP;
    public UILabel Name;
    public UILabel Score;
    public GameObject MyTurnLogo;
    public GameObject YourTurnLogo;
    public GameObject MyTurnDpFrameLogo;
    public GameObject YourTurnDpFrameLogo;
    public GameObject TimeBar;
    public GameObject TimeLeft;
    public GameObject Clock;
    public GameObject GameSceneManagerObject;
    /// <summary>
    /// Seconds left in the turn countdown, set back to 20 whenever a status-1 turn starts or the
    /// countdown expires.
    /// </summary>
    float mytime = 20.0f;
    /// <summary>
    /// Together with minutes this forms the clock used when the status is not 1, starting at 4:59.
    /// </summary>
    float seconds = 59.0f;
    int minutes = 4;
    int gamestatus=1;
    public mPlayer chokerPlayer;

    bool startTimer=false;
    public int currentTime;
    int previousTime;
    public GameObject Check;

    

    /// <summary>
    /// Extends the minutes clock only; the 20-second turn countdown is unaffected.
    /// </summary>
    public void AddMinutes(int timeToBeAdded){
    	minutes += timeToBeAdded;
    }
	
	public void SetMyTurn(int status)
	{
        gamestatus = status;

        if (status == 1)
        {
            mytime = 20.0f;
        }
        else
        {
            TimeBar.SetActive(false);
        }
        YourTurnLogo.SetActive(false);
        YourTurnDpFrameLogo.SetActive(false);
        MyTurnLogo.SetActive(true);
        MyTurnDpFrameLogo.SetActive(true);
        startTimer = true;
       
	}
	
	public void SetYourTurn()
	{
        startTimer = false;
        TimeBar.GetComponent<UISlider>().value = 1;
        TimeLeft.GetComponent<UILabel>().text = "20";
		MyTurnLogo.SetActive(false);
        MyTurnDpFrameLogo.SetActive(false);
		YourTurnLogo.SetActive(true);
        YourTurnDpFrameLogo.SetActive(true);
    }

    public void SetPlayerData(mPlayer chokerPlayer)
    {
        this.chokerPlayer = chokerPlayer;
    }

    void Update()
    {
        RunTimeManager(gamestatus);
    }

    void Start()
    {
        InvokeRepeating("KeepUpdatingPlayerData", 1.0f, 1.0f);
    }

    void KeepUpdatingPlayerData()
    {
        if (chokerPlayer != null)
        {
            DP.mainTexture = chokerPlayer.getPlayerFB_DP();
            Name.text = chokerPlayer.GetPlayerFullName();
            ShowCurrencyInCommaSeparatedFormat();
        }
    }

    public void ShowCurrencyInCommaSeparatedFormat()
    {
        // Money from 10,000 upward is scaled to thousands, millions or billions with one decimal,
        // e.g. 25,000 gives "25.0K"; below 10,000 the whole amount is shown with group separators.
        if (chokerPlayer.GetPlayerMoney() >= 10000  && chokerPlayer.GetPlayerMoney() < 1000000)
        {
            double quotient = chokerPlayer.GetPlayerMoney() / 1000;
            Score.text = string.Format("{0:n1}", quotient) + "K";
        }
        else if (chokerPlayer.GetPlayerMoney() >= 1000000 && chokerPlayer.GetPlayerMoney() < 1000000000)
        {
            double quotient = chokerPlayer.GetPlayerMoney() / 1000000;
            Score.text = string.Format("{0:n1}", quotient) + "M";
        }
        else if (chokerPlayer.GetPlayerMoney() >= 1000000000)
        {
            double quotient = chokerPlayer.GetPlayerMoney() / 1000000000;
            Score.text = string.Format("{0:n1}", quotient) + "B";
        }
        else
        {

            Score.text = string.Format("{0:n0}", chokerPlayer.GetPlayerMoney());
        }
    }

    void RunTimeManager(int status){
    	if(startTimer){
			if(status==1)
			{
                if (mytime > 0)
                {
                    mytime = mytime - Time.deltaTime;
                    // F0 rounds to the nearest second, e.g. 19.6 becomes 20, and the bar and label
                    // change only when that whole number changes; 10 seconds left sets the slider
                    // to 0.5.
                    currentTime = System.Convert.ToInt32(mytime.ToString("F0"));
                    if (currentTime != previousTime)
                    {
                        TimeBar.GetComponent<UISlider>().value = (float)currentTime / 20.0f;
                        TimeLeft.GetComponent<UILabel>().text = currentTime.ToString();
                        previousTime = currentTime;
                    }
                }
                else
            {
                    GameSceneManagerObject.GetComponent<GameSceneManager>().CallClicked();
                    startTimer = false;
                mytime = 20;
            }
			}
			else
			{
				// Clock mode pads seconds to two digits, so 4 minutes and 7 seconds shows "4:07".
				// When seconds drop below zero a minute is taken off and seconds restart at 59;
				// Fold fires only once minutes reach -1.
				if (seconds >= 0) {
                    seconds = seconds - Time.deltaTime;
                    currentTime = System.Convert.ToInt32(seconds.ToString("F0"));
                    if (currentTime != previousTime)
                    {
                        Clock.GetComponent<UILabel>().text = minutes.ToString() + ":" + (currentTime < 10 ? "0" + currentTime.ToString() : currentTime.ToString());
                        previousTime = currentTime;
                    }
                }
                else
				{
					minutes--;
					if(minutes==-1)
					{
						GameSceneManagerObject.GetComponent<GameSceneManager>().FoldClicked();
						startTimer=false;
					}
                   
					seconds = 59.0f;
				}
			}
    	}
    }

    /// <summary>
    /// Assigns the player and overwrites its money with the given amount.
    /// </summary>
    public void SetDummy(mPlayer chokerPlayer,double currentMoney){
        this.chokerPlayer = chokerPlayer;
        this.chokerPlayer.SetChokerMoney(currentMoney);
    }


 
}
