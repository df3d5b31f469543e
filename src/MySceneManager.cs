/*
 * Loads scenes in the background with activation held back, keeping each pending operation in a
 * dictionary keyed by scene name. LoadAsync starts such a preload. MoveTo reuses the pending
 * operation or starts a new load and waits for it, then releases activation. Calling LoadAsync
 * early lets MoveTo switch without waiting for the load.
 */
using Pathfinding.Serialization.JsonFx;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


[DisallowMultipleComponent]
public class MySceneManager: SingletonMonoBehaviour<MySceneManager> {

	public Dictionary<string,AsyncOperation> asyncs = new Dictionary<string, AsyncOperation>();

	protected void Awake() {
		//既に存在している場合は自身を消します
		if (this != Instance) {
			Destroy(this.gameObject);
			return;
		}
		//シーンを移動してもオブジェクトが破棄されないようにする
		DontDestroyOnLoad(this);
	}

	public void MoveTo(string sceneName){
		//シーン遷移
		StartCoroutine(MoveToAsync(sceneName));
	}

	public void LoadAsync(string sceneName){
		StartCoroutine (LoadingAsync(sceneName));
	}

	IEnumerator LoadingAsync(string sceneName){
		AsyncOperation async = SceneManager.LoadSceneAsync (sceneName);

		//シーン遷移を停止
		async.allowSceneActivation = false;

		//async変数の中に入れておく
		asyncs [sceneName] = async;

		// Unity holds progress at 0.9 while allowSceneActivation is false, so this loop ends once
		// loading is done but before the scene is shown.
		while (async.progress < 0.9f) {
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator MoveToAsync(string sceneName){
		// A missing entry or a finished operation means no held load exists, so a fresh load is
		// started and awaited before activation is released.
		if (!asyncs.ContainsKey (sceneName) || asyncs [sceneName].isDone) {
			yield return StartCoroutine (LoadingAsync (sceneName));
		}

		yield return new WaitForSeconds(0f);

		//ロード完了したらシーンを移行
		asyncs [sceneName].allowSceneActivation = true;
	}
}
