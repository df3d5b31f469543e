using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Full-screen fade and scene change. The first instance is kept across scenes, so a scene change
/// it starts goes on after the load; later copies destroy themselves. It also carries the chase and
/// the player's state from one scene to the next.
/// </summary>
public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
	//チェイス
	public bool isChase;
	public bool isSuccessEscape;
	public float player_Enemy_distance;
	/// <summary>
	/// The scenes left, the last one first.
	/// </summary>
	public List<string> sceneHistory = new List<string> ();

	//次のシーンへの引継ぎ (MyCharacterController.Start)
	public bool isTakeOver;
	public Vector3 position;
	public string dir;
	public bool isRun;
	public Vector3 enemyPosition;

	private Color fadeColor = new Color (0f, 0f, 0f, 1f);
	private float fadeAlpha = 0f;
	private float fromAlpha;
	private float toAlpha;
	private float fadeTime;
	private float elapsedTime;
	private bool isFading;

	void Awake ()
	{
		//既に存在している場合は自身を消す
		if (this != Instance) {
			Destroy (gameObject);
			return;
		}
		//シーンを遷移しても存在し続ける
		DontDestroyOnLoad (gameObject);
	}

	void Update ()
	{
		if (!isFading) {
			return;
		}
		elapsedTime += Time.deltaTime;
		if (elapsedTime >= fadeTime) {
			fadeAlpha = toAlpha;
			isFading = false;
		} else {
			fadeAlpha = fromAlpha + (toAlpha - fromAlpha) * elapsedTime / fadeTime;
		}
	}

	void OnGUI ()
	{
		if (fadeAlpha <= 0f) {
			return;
		}
		// Behind NowLoading's label (depth 0), in front of everything else.
		GUI.depth = 1;
		Color guiColor = GUI.color;
		GUI.color = new Color (fadeColor.r, fadeColor.g, fadeColor.b, fadeAlpha);
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
		GUI.color = guiColor;
	}

	/// <summary>
	/// Takes the cover of colour "RRGGBB" from its alpha now to alpha over time seconds (0: at once).
	/// </summary>
	public void Fade (float time, float alpha, string color)
	{
		fadeColor = SingletonMonoBehaviour<NowLoading>.Instance.HexToColor (color);
		fromAlpha = fadeAlpha;
		toAlpha = alpha;
		fadeTime = time;
		elapsedTime = 0f;
		isFading = time > 0f;
		if (!isFading) {
			fadeAlpha = alpha;
		}
	}

	/// <summary>
	/// Fades out, loads the scene with the loading label shown, then fades in when isFadeIn is true
	/// (else the cover stays for the new scene's script to fade in).
	/// </summary>
	public void LoadLevel (string scene, float fadeOutTime, float fadeInTime, string color, bool isFadeIn)
	{
		sceneHistory.Insert (0, SceneManager.GetActiveScene ().name);
		StartCoroutine (Load (scene, fadeOutTime, fadeInTime, color, isFadeIn));
	}

	/// <summary>
	/// As above; the player takes over position, dir and isRun in the next scene.
	/// </summary>
	public void LoadLevel (string scene, float fadeOutTime, float fadeInTime, string color, bool isFadeIn, Vector3 position, string dir, bool isRun)
	{
		isTakeOver = true;
		this.position = position;
		this.dir = dir;
		this.isRun = isRun;
		LoadLevel (scene, fadeOutTime, fadeInTime, color, isFadeIn);
	}

	IEnumerator Load (string scene, float fadeOutTime, float fadeInTime, string color, bool isFadeIn)
	{
		Fade (fadeOutTime, 1f, color);
		while (isFading) {
			yield return null;
		}

		SingletonMonoBehaviour<NowLoading>.Instance.isNowLoading = true;
		SingletonMonoBehaviour<MySceneManager>.Instance.MoveTo (scene);
		// MoveTo holds the scene's load in asyncs; a scene may load itself again, so the name alone
		// does not tell that the load is over.
		AsyncOperation loading = SingletonMonoBehaviour<MySceneManager>.Instance.asyncs [scene];
		while (!loading.isDone) {
			yield return null;
		}
		yield return null;
		SingletonMonoBehaviour<NowLoading>.Instance.isNowLoading = false;

		if (isFadeIn) {
			Fade (fadeInTime, 0f, color);
		}
	}
}
