using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records each tracked button of the game, in the order pressed.
/// </summary>
public class AnalyticsController : MonoBehaviour {

	public List<string> TrackedEvents = new List<string>();

	public void LogTracker(string eventName){
		TrackedEvents.Add (eventName);
		Debug.Log ("Tracked: " + eventName);
	}
}
