/*
 * Drives a raise button's display. SetAmount turns a numeric string into a plus-prefixed amount
 * with thousands separators, and the show and hide methods toggle the money logo and amount
 * together.
 */
using UnityEngine;

public class RaiseButtonMeta : MonoBehaviour {

	public GameObject Background;
	public GameObject MoneyLogo;
	public GameObject Amount;
	public GameObject GameManagerObject;
	public int amountToBeRaised=25;

	// Use this for initialization
	void Start () {
	
	}
	
	public void SetAmount(string amount){
		// With comma separators "25000" becomes "25,000"; the separator follows the current
		// culture, and non-numeric text throws.
		string moneyString=string.Format("{0:n0}", System.Convert.ToDouble(amount));
		Amount.GetComponent<UILabel> ().text = "+"+moneyString;
	}

	public void HideRaisedMoneyComponents(){
		MoneyLogo.SetActive (false);
		Amount.SetActive (false);
	}

	public void ShowRaisedMoneyComponents(){
		MoneyLogo.SetActive (true);
		Amount.SetActive (true);
	}
}
