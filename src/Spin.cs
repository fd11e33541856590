using UnityEngine;

/// <summary>
/// Turns its object while enabled (the refresh buttons' spinner).
/// </summary>
public class Spin : MonoBehaviour {

	public float DegreesPerSecond = 360f;

	void Update () {
		transform.Rotate (0, 0, -DegreesPerSecond * Time.deltaTime);
	}
}
