using UnityEngine;

/// <summary>
/// Base of the game's managers. Instance takes the scene's active instance when there is one
/// (IAPManager lives in the lobby scene with its fields set), otherwise it creates one on its own
/// object that is kept across scenes.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			if (_instance == null)
			{
				// The object is activated only after _instance is set, so an Awake that asks for
				// Instance gets this one.
				GameObject singleton = new GameObject(typeof(T).Name);
				singleton.SetActive(false);
				_instance = singleton.AddComponent<T>();
				DontDestroyOnLoad(singleton);
				singleton.SetActive(true);
			}
			return _instance;
		}
	}
}
