/*
 * Reads the typed username and password from label text and toggles the invalid-login notice for
 * the login screen.
 */
using UnityEngine;

public class LoginPanelManager : MonoBehaviour {
    public GameObject UsernameFieldReference;
    public GameObject PasswordFieldReference;
    public GameObject InvalidLableReference;
    public GameObject LoginButton;

    public string GetUsername(){
        return UsernameFieldReference.GetComponent<UILabel>().text;
    }

    public string GetPassword(){
        return PasswordFieldReference.GetComponent<UILabel>().text;
    }

    public void SetInvalidLabel(bool isSet){
        InvalidLableReference.SetActive(isSet);
    }
}
