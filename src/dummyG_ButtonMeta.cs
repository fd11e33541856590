using UnityEngine;

public class dummyG_ButtonMeta : MonoBehaviour {

		/// <summary>
		/// Needs a DummyGamePanel component; GetComponent returns null without one.
		/// </summary>
		public GameObject DummyGameManager;
		public void ClickOnThisButton()
		{	//its calling the function in DummyGame Panel and passing the name of the game object who trigger this function
			DummyGameManager.GetComponent<DummyGamePanel>().ClickOnThisButton(gameObject.name);
		}
}
