using UnityEngine;
using System;

/// <summary>
/// What the editor did for a scene: objects under a parent, with their widgets and button wiring.
/// The level builders use it.
/// </summary>
public static class Scene {

	public static GameObject Make(string name, GameObject parent = null, bool active = true){
		GameObject go = new GameObject (name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.SetActive (active);
		return go;
	}

	public static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component {
		return Make (name, parent, active).AddComponent<T> ();
	}

	public static GameObject Label(string name, GameObject parent, string text = "", bool active = true){
		GameObject go = Make (name, parent, active);
		go.AddComponent<UILabel> ().text = text;
		return go;
	}

	public static GameObject Sprite(string name, GameObject parent, string spriteName = "", bool active = true){
		GameObject go = Make (name, parent, active);
		go.AddComponent<UISprite> ().spriteName = spriteName;
		return go;
	}

	/// <summary>
	/// A button whose click runs target.method, with an optional string argument, as an NGUI
	/// button's On Click list set in the editor.
	/// </summary>
	public static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method, string argument = null, bool active = true){
		GameObject go = Make (name, parent, active);
		go.AddComponent<BoxCollider> ();
		UIButton button = go.AddComponent<UIButton> ();
		EventDelegate call = new EventDelegate (target, method);
		if (argument != null)
			call.parameters [0].value = argument;
		button.onClick.Add (call);
		return go;
	}
}
