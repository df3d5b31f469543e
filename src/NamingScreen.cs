/*
 * Handles the naming screen's buttons. Next plays a sound, fades to sceneName and stores the typed
 * name in the save data, or a fixed default name when the field is empty or holds a single half-
 * or full-width space. Back fades to the title menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class NamingScreen : MonoBehaviour {
	public string sceneName;
	public Text naming;

	public void Next () {
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("ok");
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel (sceneName, 0.5f, 0.5f, "000000", false);
		if (naming.text == string.Empty || naming.text.Length <= 0 || naming.text == " " || naming.text == "　") {
			SingletonMonoBehaviour<FlagManager>.Instance.saveData.playerName = "孝志";
		} else {
			SingletonMonoBehaviour<FlagManager>.Instance.saveData.playerName = naming.text;
		}
	}

	public void Back(){
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("cancel");
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("TitleMenu", 0.5f, 0.5f, "000000", false);
	}
}
