/*
 * Steps through three help screens arranged in a loop: right goes 1→2→3→1 and left goes 1→3→2→1.
 * Each handler hides the screen it belongs to and shows its neighbour, so after StartHelpTutorial
 * one screen is visible at a time.
 */
using UnityEngine;

public class HelpScreenManager : MonoBehaviour
{
    public GameObject H_Screen1;
    public GameObject H_Screen2;
    public GameObject H_Screen3;

    public void StartHelpTutorial()
    {
        H_Screen1.SetActive(true);
    }

    public void HS1_R_Clicked()
    {
        H_Screen1.SetActive(false);
        H_Screen2.SetActive(true);
    }

    public void HS1_L_Clicked()
    {
        H_Screen1.SetActive(false);
        H_Screen3.SetActive(true);
    }

    public void HS2_R_Clicked()
    {
        H_Screen2.SetActive(false);
        H_Screen3.SetActive(true);
    }

    public void HS2_L_Clicked()
    {
        H_Screen2.SetActive(false);
        H_Screen1.SetActive(true);
    }

    public void HS3_R_Clicked()
    {
        H_Screen3.SetActive(false);
        H_Screen1.SetActive(true);
    }

    public void HS3_L_Clicked()
    {
        H_Screen3.SetActive(false);
        H_Screen2.SetActive(true);
    }


    /// <summary>
    /// Hides every screen, not just the current one, and then the host object itself.
    /// </summary>
    public void CloseHelp()
    {
        H_Screen1.SetActive(false);
        H_Screen2.SetActive(false);
        H_Screen3.SetActive(false);
        this.gameObject.SetActive(false);
    }
}
