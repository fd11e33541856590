/*
 * Gives each component type T one shared instance. On a read while empty, the instance getter adds
 * T to a "-SingletonManager" GameObject, which is created on demand and kept across scene loads.
 * Any constructed Singleton also registers itself, so the last one created wins.
 * ExecuteAfterCoroutine runs an action after a given coroutine ends.
 */
using UnityEngine;
using System.Collections;

public class Singleton<T> : MonoBehaviour where T: class{
	
	
	
	protected static T _instance = null;
	
	public Singleton()
	{
		_instance = this as T;
	}

	public static T instance{

		get{ 
			
			if(_instance == null)
				_instance = SingletonManager.gameObject.AddComponent(typeof(T)) as T;
				
			return _instance;
		}			
	}
	
	
	protected virtual void Start(){
		
		DontDestroyOnLoad (gameObject);	
		
	}
	
	
	public static void Instantiate(){
	
		_instance = instance;
		
	}
	
	public void ExecuteAfterCoroutine(IEnumerator coroutine, System.Action action) 
	{
        StartCoroutine(ExecuteAfterCoroutineActual(coroutine, action));
    }

    public IEnumerator ExecuteAfterCoroutineActual(IEnumerator coroutine, System.Action action) {
        yield return StartCoroutine(coroutine);
        action();
    }

	
}
public class SingletonManager{

	private static GameObject _gameObject = null;
	
	public static GameObject gameObject{
	
		get{ 
			
			if(_gameObject == null)
				_gameObject = new GameObject("-SingletonManager");
			
			Object.DontDestroyOnLoad (_gameObject);
			
			return _gameObject;
		}
	}
	

}
