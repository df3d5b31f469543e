using UnityEngine;

/// <summary>
/// The title screen's script; Menu.Tweet reads packageName for the store link.
/// </summary>
public class TitleMenu : MonoBehaviour {
	/// <summary>
	/// The app's id after "jp.lorvirex." (Menu puts that part back), read when asked.
	/// </summary>
	public static string packageName {
		get { return Application.identifier.Replace ("jp.lorvirex.", ""); }
	}
}
