/*
 * Tracks two players' chip counts, a shared pot and the pending call and raise amounts for a
 * two-player betting round, and writes them to labels every frame. Update sets the raise amount
 * from slider1 as a fraction of maxSelectedBuyIn. A raise moves that amount into the pot and sets
 * it as the amount the other player must call; a call pays that amount and clears it. A fold
 * awards the pot label's shown value to the opponent and displays the winner.
 */
using UnityEngine;

public class dummyCallRaise : MonoBehaviour {
	public GameObject PotMoney;
	public GameObject tormerixMoney;
	public GameObject tormerixCalledMoney;
	public GameObject tormerixRaiseMoney;
	public GameObject galbetroMoney;
	public GameObject galbetroCalledMoney;
	public GameObject galbetroRaiseMoney;
	public GameObject GameStatus;
	public GameObject slider1;
	public GameObject slider2;

	public GameObject Player1Slider;
	public GameObject Player2Slider;
	
	private int tormerixActualMoney = 5000;
	private int galbetroActualMoney = 8000;
	private int tormerixRaisedMoney = 25;
	private int galbetroRaisedmoney = 25;
	private int maxSelectedBuyIn = 1000;
	private int TotalPotMoney = 100;
	private bool allowP1ToRaise = true;
	private bool allowP2ToRaise;
	private bool isRoundFinished = true;
	private int callMoney;
	private int raiseMoney = 25;
	private float temp;

	public void pl1Call(){
		// Pays whatever the last raise left outstanding; with no pending raise, callMoney is 0 and
		// nothing moves.
		TotalPotMoney = TotalPotMoney + callMoney;
		tormerixActualMoney = tormerixActualMoney - callMoney;
		callMoney = 0;
	}

	public void pl1Raise(){
		if(raiseMoney < maxSelectedBuyIn)
		{
			TotalPotMoney = TotalPotMoney+raiseMoney;
			tormerixActualMoney = tormerixActualMoney - raiseMoney;
			// Only player 1's raise shrinks the remaining buy-in, which lowers both the cap on
			// later raises and the slider scale in Update.
			maxSelectedBuyIn = maxSelectedBuyIn - raiseMoney;
			callMoney = raiseMoney;
			// The doubled value lasts only until the next Update, which recomputes raiseMoney from
			// the slider.
			raiseMoney = 2 * raiseMoney;
		}
		else
		{
			print("you reached at maximum raise limit");
		}	
	}

	public void pl2Call()
	{
		TotalPotMoney = TotalPotMoney + callMoney;
		galbetroActualMoney = galbetroActualMoney - callMoney;
		
	  callMoney = 0;
	}
	
	public void pl2Raise()
	{
		if(raiseMoney < maxSelectedBuyIn)
		{    
		   TotalPotMoney = TotalPotMoney+raiseMoney;
			galbetroActualMoney = galbetroActualMoney - raiseMoney;
			callMoney = raiseMoney;
				raiseMoney = 2 * raiseMoney;
		}
		else
		{
			print("you reached at maximum raise limit");
		}	
	}
	public void pl1Fold ()
	{
		// The pot comes from the label text written by the last Update, not from TotalPotMoney;
		// Convert throws if that text is not an integer.
		galbetroActualMoney = galbetroActualMoney + System.Convert.ToInt32(PotMoney.GetComponent<UILabel>().text);
		TotalPotMoney = 0;
		GameStatus.SetActive(true);
		GameStatus.GetComponentInChildren<UILabel>().text = ("Player 2 Wins");
	}
	public void p21Fold ()
	{
		tormerixActualMoney = tormerixActualMoney + System.Convert.ToInt32(PotMoney.GetComponent<UILabel>().text);
		TotalPotMoney = 0;
		GameStatus.SetActive(true);
		GameStatus.GetComponentInChildren<UILabel>().text = ("Player 1 Wins");
	}
	void Update () 
	{      
		temp = slider1.GetComponent<UISlider>().value;
		// For example, a slider value of 0.3 with maxSelectedBuyIn 1000 gives 300, and the cast
		// truncates any fraction.
		raiseMoney =(int)(temp * maxSelectedBuyIn);
		print(raiseMoney);
		tormerixMoney.GetComponent<UILabel>().text = tormerixActualMoney.ToString();
		galbetroMoney.GetComponent<UILabel>().text = galbetroActualMoney.ToString();
		PotMoney.GetComponent<UILabel>().text = TotalPotMoney.ToString();
		tormerixRaiseMoney.GetComponent<UILabel>().text = raiseMoney.ToString();
		galbetroRaiseMoney.GetComponent<UILabel>().text = raiseMoney.ToString();
		tormerixCalledMoney.GetComponent<UILabel>().text = callMoney.ToString();
		galbetroCalledMoney.GetComponent<UILabel>().text = callMoney.ToString();
	}
}
