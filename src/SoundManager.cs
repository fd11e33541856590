using UnityEngine;

/// <summary>
/// Holds the clips the game plays; the scene sets them.
/// </summary>
public class SoundManager : MonoBehaviour {

	public AudioClip CardShuffleSound;
	public AudioClip PieceMoveSound;
	public AudioClip PiecePlacementSound;
	public AudioClip RotateBoardSound;
	public AudioClip ChessGameSound;
	public AudioClip WinSound;
	public AudioClip LooseSound;
}
