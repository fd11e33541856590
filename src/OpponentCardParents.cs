using UnityEngine;

/// <summary>
/// The blank card slots under the opponent's cards.
/// </summary>
public class OpponentCardParents : MonoBehaviour {

	public GameObject[] OpponentBlankCards;
}
