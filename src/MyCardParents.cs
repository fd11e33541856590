using UnityEngine;

/// <summary>
/// The blank card slots under the player's own cards.
/// </summary>
public class MyCardParents : MonoBehaviour {

	public GameObject[] MyBlankCards;
}
