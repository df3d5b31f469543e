using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Singleton that loads the flag table and survives scene loads; saveData is the game being played.
/// Initialize starts both afresh for a new game (TitleMenu).
/// </summary>
public class FlagManager : SingletonMonoBehaviour<FlagManager>
{
	/// <summary>
	/// Every flag name stands in the table, so reading a name missing from it throws.
	/// </summary>
	public Dictionary<string,int> flags;
	public SaveData saveData;

	void Awake ()
	{
		// Only the first instance loads the table; a later copy from another scene is destroyed.
		if (this == Instance) {
			Initialize ();
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	public void Initialize ()
	{
		flags = new Dictionary<string, int> ();
		saveData = new SaveData ();

		TextAsset csv = Resources.Load ("CSV/flags") as TextAsset;
		StringReader reader = new StringReader (csv.text);
		// Each line is name,value; blank lines are skipped.
		while (reader.Peek () > -1) {
			string line = reader.ReadLine ();
			if (line.Trim () == string.Empty) {
				continue;
			}
			string[] values = line.Split (',');
			flags.Add (values [0], int.Parse (values [1]));
		}
	}

	public void SetFlag (string flagName, int flagValue)
	{
		flags [flagName] = flagValue;
	}
}
