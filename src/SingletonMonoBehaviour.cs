using UnityEngine;

/// <summary>
/// Base of the game's managers. Instance is the scene's T, kept once found and found again once
/// that one is destroyed; each subclass's Awake compares itself with it to keep the first one.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance {
		get {
			// A destroyed object compares equal to null, so it is looked up again.
			if (instance == null) {
				instance = (T)FindObjectOfType (typeof(T));
			}
			return instance;
		}
	}
}
