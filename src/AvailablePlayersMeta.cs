/*
 * Holds a public array of available-player objects and has no logic.
 */
using UnityEngine;

public class AvailablePlayersMeta : MonoBehaviour {

	public  GameObject[] availablePlayers;
}
