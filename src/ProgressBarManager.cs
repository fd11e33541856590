/*
 * Progress bar for the title screen: each status message advances the slider by one fifth, or by
 * one third in the web player, and hides the login-failed notice. LoginFailed clears the message,
 * resets the slider to zero and shows that notice again.
 */
using UnityEngine;

public class ProgressBarManager : MonoBehaviour {
    public GameObject Background;
    public GameObject Foreground;
    public GameObject Message;
    public GameObject _LoginFailed;

    /// <summary>
    /// Static, so the web-player value set by any instance applies to all of them.
    /// </summary>
    static float totalLevels = 5;

    void Start()
    {
        if (Application.isWebPlayer)
        {
            totalLevels = 3;
        }
    }

    public void SetProgressBarStatus(string message){
        _LoginFailed.SetActive(false);

        float currentProgress = this.GetComponent<UISlider>().value;
        currentProgress = currentProgress + (1.0f / totalLevels);
        Message.GetComponent<UILabel>().text = message;
        this.GetComponent<UISlider>().value = currentProgress;
    }

    public void SetMessage(string message)
    {
        Message.GetComponent<UILabel>().text = message;
    }

    public void LoginFailed()
    {
        Message.GetComponent<UILabel>().text = string.Empty;
        this.GetComponent<UISlider>().value = 0;
        _LoginFailed.SetActive(true);
    }
}
