using UnityEngine;

/// <summary>
/// The title screen's script: a new game starts here. Menu.Tweet reads packageName for the store link.
/// </summary>
public class TitleMenu : MonoBehaviour {
	/// <summary>
	/// The app's id after "jp.lorvirex." (Menu puts that part back), read when asked.
	/// </summary>
	public static string packageName {
		get { return Application.identifier.Replace ("jp.lorvirex.", ""); }
	}

	void Awake () {
		// Before the title's other scripts start: a chase left running ends, and the flags, items and
		// object places start afresh, so the last game does not carry into the next.
		FadeManager fadeManager = SingletonMonoBehaviour<FadeManager>.Instance;
		fadeManager.isChase = false;
		fadeManager.isSuccessEscape = false;
		fadeManager.player_Enemy_distance = 0f;
		SingletonMonoBehaviour<FlagManager>.Instance.Initialize ();
		SingletonMonoBehaviour<ItemManager>.Instance.Initialize ();
		SingletonMonoBehaviour<ObjectPositionManager>.Instance.Initialize ();
	}

	/// <summary>
	/// A tap on the title: on to the naming screen.
	/// </summary>
	public void NewGame () {
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("ok");
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("Naming", 0.5f, 0.5f, "000000", false);
	}
}
