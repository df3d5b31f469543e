/*
 * Runs a code-entry safe. Key presses append to a buffer, and Enter compares it with the stored
 * answer. While the unlock flag is 0, Enter starts the success or failure cut scene. Back fades to
 * another scene with FadeManager's stored position, direction and run state, and every input is
 * ignored while a cut scene runs.
 */
using UnityEngine;

public class Safe : MonoBehaviour {
	public CutScene cutScene;
	public string successCutSceneName;
	public string failedCutSceneName;
	private string answer = "1130";
	private string numbers = string.Empty;
	// Use this for initialization
	void Start () {
		
	}

	public void SetNumber(string num){
		if (cutScene.isStart)
			return;
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("click");
		numbers += num;
	}

	public void Back(){
		if (cutScene.isStart)
			return;
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("cancel");
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("zousyositu", 0.5f, 0.5f, "000000", false,SingletonMonoBehaviour<FadeManager>.Instance.position,SingletonMonoBehaviour<FadeManager>.Instance.dir,SingletonMonoBehaviour<FadeManager>.Instance.isRun);
	}

	public void Enter(){
		if (cutScene.isStart)
			return;
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("click");
		if (answer == numbers) {
			if (SingletonMonoBehaviour<FlagManager>.Instance.flags ["zousyosituSafeUnlock"] == 0) {
				cutScene.SetStart (successCutSceneName);
			}
		} else {
			// Clear plays the click as well, so a wrong entry plays it twice.
			Clear ();
			if (SingletonMonoBehaviour<FlagManager>.Instance.flags ["zousyosituSafeUnlock"] == 0) {
				cutScene.SetStart (failedCutSceneName);
			}
		}
	}

	public void Clear(){
		if (cutScene.isStart)
			return;
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("click");
		numbers = string.Empty;
	}
}
