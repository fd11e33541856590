/*
 * Displays a cash amount by writing the integer's text into the amount label.
 */
using UnityEngine;

public class ChokerCashMeta : MonoBehaviour {
    public GameObject ChokerCashLogo;
    public GameObject ChokerCashAmount;

    public void SetChokerCash(int amount){
        ChokerCashAmount.GetComponent<UILabel>().text = amount.ToString();
    }
}
