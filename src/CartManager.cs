/*
 * Controls a store panel with three tabs (golds, coins and premium purchases), keeping one
 * visible, and forwards each purchase button to PlayerOptionSceenManager.
 */
using UnityEngine;

public class CartManager : MonoBehaviour {

    public GameObject Golds;
    public GameObject Coins;
    public GameObject PremiumPurchases;
    public GameObject StoreButtons;

    public PlayerOptionSceenManager PlayerOptionSceneManagerObject;

    public void SelectGolds()
    {
			PremiumPurchases.SetActive(false);
			Coins.SetActive (false);
			Golds.SetActive (true);
     }

    public void SelectCoins()
    {
			PremiumPurchases.SetActive (false);
			Golds.SetActive (false);
			Coins.SetActive (true);
   }

    public void SelectPremiumPurchases()
    {
			PremiumPurchases.SetActive(true);
			Golds.SetActive (false);
			Coins.SetActive (false);
    }

    public void CloseCart()
    {
			gameObject.SetActive (false);
    }

    /// <summary>
    /// The amount string is logged and passed on unchanged.
    /// </summary>
    public void AddCoins(string amount)
    {
			Debug.Log (amount);
			PlayerOptionSceneManagerObject.AddCoins (amount);
    }

    public void AddGolds(string amount)
    {
			Debug.Log (amount);
			PlayerOptionSceneManagerObject.AddGolds (amount);
    }

    public void AddTime()
    {
			PlayerOptionSceneManagerObject.AddExtraTime ();
    }

    public void AddTakeback()
    {
			PlayerOptionSceneManagerObject.AddTakeBack ();
    }

    public void AddConvertPawn()
    {
			PlayerOptionSceneManagerObject.AddConversion ();
    }

	/// <summary>
	/// On each enable, the tab is chosen from the scene manager's CartElement. Any other value
	/// leaves the tabs as they were.
	/// </summary>
	private void OnEnable()
	{
				if (PlayerOptionSceneManagerObject.CartElement.Equals ("Golds"))
						SelectGolds ();
				else if (PlayerOptionSceneManagerObject.CartElement.Equals ("Coins"))
						SelectCoins ();
	}
}
