/*
 * Shows a short cart message and hides its own object two seconds after each enable or each
 * SetNotificatoin call.
 */
using UnityEngine;

public class CartNotificationManager : MonoBehaviour {
    public GameObject Text;

    public void SetNotificatoin (string text)
    {
			Text.GetComponent<UILabel>().text = text;
			Invoke ("Disable",2f);
    }

    private void OnEnable()
    {
			Invoke ("Disable", 2f);
    }

    void Disable()
    {
			gameObject.SetActive (false);
    }
}
