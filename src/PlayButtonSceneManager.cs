/*
 * Runs the title screen: background music, the Play button flow, an optional username and password
 * login, and step-by-step progress messages. Play disables its own collider, rotates the coin and
 * asks the game manager to connect; ConnectedWithFB then treats the credentials as valid, which
 * plays the drum, sends the coin toward the viewer and loads "PlayerOptions" two seconds later. An
 * invalid response instead creates the user, and UserCreated resumes the same path. LoginFailed
 * re-enables the Play button for another attempt.
 */
using UnityEngine;

public class PlayButtonSceneManager : MonoBehaviour {
    public GameObject PlayButtonReference;
    public GameObject LoginPanelReference;
    public GameObject LogoutButtonReference;
    public GameObject ProgressBarReference;
    public GameObject MovingCoinReference;
    public AudioClip DrumSound;
    public AudioClip BackgroundMusic;
    public GameObject TemporaryChokerLogo;
    public GameObject GameManagerReference;
    public GameObject InitializingLogo;
    string username;
    
    bool isFB_DataFetched;
    bool isAppwarp_DataFetched;

    bool doesUserExist;

    [System.Serializable]
    public enum MovingCoinAnimation{
        Rotate,
        ComeToYourFace
    };

	// Use this for initialization
	void Start () {
        // Music plays through the game manager's AudioSource, which waitBeforeLogin later switches
        // to the non-looping drum clip.
        GameManagerReference.GetComponent<AudioSource>().clip = BackgroundMusic;
        GameManagerReference.GetComponent<AudioSource>().loop = true;
        GameManagerReference.GetComponent<AudioSource>().Play();


            // After 20 seconds, if the Play button is still hidden because EnablePlayButton has
            // not run, a connection error message is shown.
            Invoke("CheckIfFbDllIsLoaded",20);
	}

    public void SetProgressBarStatus(string message)
    {
    }

    //1. for play button
    public void RespondPlayButtonClick(){

        Singleton<GameManagerNew>.instance.LogController.LogTracker("First Screen Play Button");
        
        // Disabling the collider blocks repeat clicks while connecting; LoginFailed turns it back
        // on.
        PlayButtonReference.GetComponent<BoxCollider>().enabled = false;
        ManageMovingCoinAnimation(MovingCoinAnimation.Rotate);
        ProgressBarReference.GetComponent<ProgressBarManager>().SetProgressBarStatus("Connecting With Game Server");
        Singleton<GameManagerNew>.instance.ConnectWithFb();
    }

    void waitBeforeLogin(){
        ProgressBarReference.GetComponent<ProgressBarManager>().SetProgressBarStatus("Joining Lobby");
        GameManagerReference.GetComponent<AudioSource>().clip = DrumSound;
        GameManagerReference.GetComponent<AudioSource>().loop = false;
        GameManagerReference.GetComponent<AudioSource>().Play();
        ManageMovingCoinAnimation(MovingCoinAnimation.ComeToYourFace);
        // The next screen loads two seconds later, while the drum and coin animation play.
        Invoke("LoadNextScreen",2);
    }

	void LoadNextScreen(){
		Singleton<GameManagerNew>.instance.LoadScreen("PlayerOptions");
	}

    public void RespondLogoutButtonClick()
    {
}

    public void SetLoginPanel(bool isActive){
        LoginPanelReference.SetActive(isActive);
    }

    public void ManageMovingCoinAnimation(MovingCoinAnimation animation){
        switch(animation){
            case MovingCoinAnimation.Rotate:
                MovingCoinReference.animation.Play("RotateChipNew");
            break;
            case MovingCoinAnimation.ComeToYourFace:
                MovingCoinReference.animation.Play("InUrFaceNew");
            break;
        }
    }

    /// <summary>
    /// A stored non-empty username skips the login panel and goes straight to showing the Play
    /// button.
    /// </summary>
    void GetSessionData(){
        username = PlayerPrefs.GetString("username");
        if(username!=string.Empty){
            LoginPanelReference.SetActive(false);
            MovingCoinReference.SetActive(true);
            TemporaryChokerLogo.SetActive(false);
            PlayButtonReference.SetActive(true);
            print("logging in: "+username);
        }
    }

    public void LoginButtonClicked(){
        username = LoginPanelReference.GetComponent<LoginPanelManager>().GetUsername();
        string password = LoginPanelReference.GetComponent<LoginPanelManager>().GetPassword();
        ValidateCredentials(username,password);
    }

    void ValidateCredentials(string username,string password){
        print("going to game manager: " + username + "|");
        // Credentials are stored on the player script first, since the game manager's
        // ValidateCredentials takes no arguments.
        Singleton<GameManagerNew>.instance._playerController._playerScript.SetPlayerUsername(username);
        Singleton<GameManagerNew>.instance._playerController._playerScript.SetPassword(password);
        Singleton<GameManagerNew>.instance.ValidateCredentials();
    }

    /// <summary>
    /// True continues to the lobby; false is handled as an unknown user, who is created and then
    /// continues through UserCreated.
    /// </summary>
    public void CredentialValidationResponse(bool isValid){
        if(isValid){
            waitBeforeLogin();
        }else{
            ProgressBarReference.GetComponent<ProgressBarManager>().SetProgressBarStatus("Creating User");
            Singleton<GameManagerNew>.instance.ServiceLayerReference.GetComponent<CloudServices>().CreateUser(Singleton<GameManagerNew>.instance._playerController._playerScript);
        }
    }

    public void UserCreated()
    {
        waitBeforeLogin();
    }

    /// <summary>
    /// Reverses the visibility changes made by GetSessionData, returning to the login panel.
    /// </summary>
    public void LogoutButtonClicked(){
        PlayerPrefs.SetString("username",null);
        MovingCoinReference.SetActive(false);
        PlayButtonReference.SetActive(false);
        TemporaryChokerLogo.SetActive(true);
        LoginPanelReference.SetActive(true);
    }

    public void LoginFailed()
    {
        PlayButtonReference.GetComponent<BoxCollider>().enabled = true;
        ProgressBarReference.GetComponent<ProgressBarManager>().LoginFailed();
    }

    public void ConnectedWithFB()
    {
        ProgressBarReference.GetComponent<ProgressBarManager>().SetProgressBarStatus("Validating Credentials");
        // A successful Facebook connection counts as valid credentials, so this goes straight to
        // the lobby step.
        CredentialValidationResponse(true);
    }

    public void EnablePlayButton()
    {
        InitializingLogo.SetActive(false);
        ProgressBarReference.GetComponent<ProgressBarManager>().SetMessage(string.Empty);
        PlayButtonReference.SetActive(true);
    }

    void CheckIfFbDllIsLoaded()
    {
        if (PlayButtonReference.activeSelf == false)
        {
            ProgressBarReference.GetComponent<ProgressBarManager>().SetMessage("Error in connection, please retry in 5 mins");
        }

        // The check runs once, after which this component is disabled.
        this.enabled = false;

    }
}
