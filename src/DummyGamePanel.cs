/*
 * Records the name of the last button clicked and prints it.
 */
using UnityEngine;

public class DummyGamePanel : MonoBehaviour {
    [SerializeField]
    public GameObject MainPanel;
    public string CurrentButtonClicked=string.Empty;
    public void ClickOnThisButton(string buttonName)
    {
        print(buttonName);
        CurrentButtonClicked = buttonName;
    }
}
