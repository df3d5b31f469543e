using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads cut-scene scripts: steps opened by TIME, their commands, each command's fields (tag first).
/// </summary>
public static class CutSceneUtil {
	private static string[] commandEnd = new string[] { "_," };

	public static List<List<List<string>>> GetCutSceneData (string cutSceneName) {
		TextAsset textAsset = Resources.Load ("CutScenes/" + cutSceneName) as TextAsset;
		return GetCutSceneData_String (textAsset.text);
	}

	/// <summary>
	/// "TIME:0_,SETFLAG:a,1_," gives one step: ["TIME:", "0"] then ["SETFLAG:", "a", "1"]. Line
	/// breaks are ignored, and every call returns new lists.
	/// </summary>
	public static List<List<List<string>>> GetCutSceneData_String (string text) {
		List<List<List<string>>> cutScenes = new List<List<List<string>>> ();
		string[] commands = text.Replace ("\r", string.Empty).Replace ("\n", string.Empty).Split (commandEnd, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < commands.Length; i++) {
			int tagEnd = commands [i].IndexOf (':') + 1;
			List<string> values = new List<string> ();
			values.Add (commands [i].Substring (0, tagEnd));
			values.AddRange (commands [i].Substring (tagEnd).Split (','));
			// Each TIME opens a step; the commands up to the next TIME belong to it.
			if (values [0] == "TIME:") {
				cutScenes.Add (new List<List<string>> ());
			}
			cutScenes [cutScenes.Count - 1].Add (values);
		}
		return cutScenes;
	}
}
