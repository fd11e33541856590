/*
 * Keeps references to the game screen's buttons and player views; clicking Sit hides the chair
 * panel and shows the local player.
 */
using UnityEngine;

public class GameScreenButtonManager : MonoBehaviour
{
    public GameObject CallButtonHandler;
    public GameObject RaiseButtonHandler;
    public GameObject FoldButtonHandler;
    public GameObject MePlayer;
    public GameObject ChairPanel;
    public GameObject TutorialManager;

    public void SitButtonClicked(){
        ChairPanel.SetActive(false);
        MePlayer.SetActive(true);
    }
}
