/*
 * Fills and toggles a call button: SetAmount shows a formatted number, and the two toggles show or
 * hide the amount and money logo together.
 */
using UnityEngine; using System.Collections; using System;
public class CallButtonMeta : MonoBehaviour
{
    public GameObject Background;
    public GameObject Amount;
    public GameObject MoneyLogo;
    public GameObject GameManagerObject;
    public GameObject TotalStake;
    public GameObject GameScreenManager;
    void Start()
    {

    }

    public void SetAmount(string amount)
    {
        string formattedAmount = String.Format("{0:n0}", Convert.ToDouble(amount));
        Amount.GetComponent<UILabel>().text = formattedAmount;
    }

    public void HideCallMoneyComponents()
    {
			MoneyLogo.SetActive (false);
			Amount.SetActive (false);
    }

    public void ShowCallMoneyComponents()
    {
			MoneyLogo.SetActive (true);
			Amount.SetActive (true);
    }
}
