using UnityEngine;

/// <summary>
/// Counts the play time into FlagManager's saveData.gameTime, across scenes.
/// </summary>
public class GameTimer : SingletonMonoBehaviour<GameTimer>
{
	void Awake ()
	{
		// The first instance persists; a later copy from another scene is destroyed.
		if (this == Instance) {
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	void Update ()
	{
		SingletonMonoBehaviour<FlagManager>.Instance.saveData.gameTime += Time.deltaTime;
	}

	/// <summary>
	/// The play time so far as "hh:mm:ss".
	/// </summary>
	public string GetClearTime ()
	{
		return SingletonMonoBehaviour<FlagManager>.Instance.saveData.GetTime ();
	}
}
