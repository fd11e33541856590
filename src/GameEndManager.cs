/*
 * Sets up the end-of-game screen. Enabling it turns off a camera, and the win and loss setters
 * show the mode 0 buttons or the real-game buttons plus a menu button.
 */
using UnityEngine;

public class GameEndManager : MonoBehaviour {
    public GameObject WinButton;
    public GameObject LooseButton;
    public GameObject WinButtonReal;
    public GameObject LooseButtonReal;
    public GameObject GoToMenuButton;
    public GameObject CameraToDisable;
    public GameObject FacebookBtn;
	private void OnEnable () {
        CameraToDisable.GetComponent<Camera>().enabled = false;
    }
	
	public void SetWinButton(int mode) {
	    if(mode==0)
            WinButton.SetActive(true);
        else
        {
            WinButtonReal.SetActive(true);
            GoToMenuButton.SetActive(true);
        }
	}

    public void SetLooseButton(int mode)
    {
        if (mode == 0)
            LooseButton.SetActive(true);
        else
        {
            LooseButtonReal.SetActive(true);
            GoToMenuButton.SetActive(true);
        }
        // Only the loss path hides the Facebook share button.
        FacebookBtn.SetActive(false);
       
    }

    public void SetMenuButton()
    {
        // Finds the scene object by the name GameScene on each call.
        GameObject.Find("GameScene").GetComponent<GameSceneManager>().GoToMainMenu();
    }

    public void ShareOnFB()
    {
        GameManagerNew.instance.PostOnFacebook();
    }
}
