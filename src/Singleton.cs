using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
	// The scene's T, else a new GameObject named after T with a T added.
	public static T Instance
	{
		get
		{
			T instance = FindObjectOfType ( typeof ( T ) ) as T;
			if ( instance == null )
				instance = new GameObject ( typeof ( T ).Name ).AddComponent<T> ();
			return instance;
		}
	}
}
