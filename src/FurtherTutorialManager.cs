/*
 * Steps through an array of tutorial panels. Each ShowNextTutorial call hides the previous panel
 * and shows the next one, and EndTutorial resets the index to the start.
 */
using UnityEngine;

public class FurtherTutorialManager : MonoBehaviour {
    public GameObject[] tutorials;
    public GameObject TutorialBackground;
    private int tutorialIndexer;
    public void ShowNextTutorial()
    {
        // At index 0 there is no previous panel to hide, and from index 8 on the previous panel
        // stays shown.
        if(tutorialIndexer<8 && (tutorialIndexer-1)>=0)
            tutorials[tutorialIndexer - 1].SetActive(false);
        // At the sixth step the background is dropped and the game camera's depth is set to 1.
        if(tutorialIndexer==5)
        {
            TutorialBackground.SetActive(false);
            GameObject.Find("GameScene").GetComponent<GameSceneManager>().CameraToDisable.GetComponentInChildren<Camera>().depth = 1;
        }
        else
        {
            TutorialBackground.SetActive(true);
        }
        tutorials[tutorialIndexer++].SetActive(true);
    }

    public void LoadTutorialGame()
    {
        gameObject.SetActive(false);
        GameObject.Find("GameScene").GetComponent<GameSceneManager>().CameraToDisable.GetComponentInChildren<Camera>().depth = 1;
    }

    public void EndTutorial()
    {
        gameObject.SetActive(true);
        // Requires at least one step to have been shown and the index to be inside the array. The
        // panel at the current index is shown before the index resets to 0.
        tutorials[tutorialIndexer - 1].SetActive(false);
        tutorials[tutorialIndexer].SetActive(true);
        tutorialIndexer = 0;
    }
}
