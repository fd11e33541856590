/*
 * A MonoBehaviour whose only method, hogya, prints a fixed message.
 */
using UnityEngine;

public class gggg : MonoBehaviour {
    public gggg()
    {
    }

    public void hogya()
    {
        print("asdfasdf");
    }
}
