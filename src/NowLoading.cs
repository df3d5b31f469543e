/*
 * Draws an animated "NowLoading" label with immediate-mode GUI while isNowLoading is true, from
 * one instance kept across scenes. Awake sets white text, a font size of one sixteenth of the
 * screen width, and a position near the lower right. OnGUI adds one trailing dot per second from a
 * running timer.
 */
using UnityEngine;

/// <summary>
/// ロード画面クラス
/// </summary>
public class NowLoading : SingletonMonoBehaviour<NowLoading>
{
	public bool isNowLoading = false; // ローディング画面が表示されているかどうか
	public Font font;
	private GUIStyle guiStyle = new GUIStyle (); //フォントを表示するための変数
	private GUIStyleState styleState = new GUIStyleState ();

	private float time = 0f;

	private float x;
	private float y;

	/// <summary>
	/// Awakeメソッド
	/// </summary>
	public void Awake ()
	{
		if (this != NowLoading.Instance) {
			Destroy (this);
			return;
		}

		// シーンを遷移しても存在し続ける
		DontDestroyOnLoad (gameObject);
		SetColor ("ffffff");
		guiStyle.fontSize = Screen.width / 16;
		guiStyle.font = font;

		x = Screen.width - (Screen.width / 2.2f);
		y = Screen.height - (Screen.height / 6);
	}

	/// <summary>
	/// OnGUIメソッド
	/// </summary>
	public void OnGUI ()
	{
		//表示制御フラグがオフであればスクリプトの処理を終える
		if (isNowLoading == false) {
			return;
		}
		//必要最低限のOnGUIを周りのUIレイヤーより手前（L＋→左手前寄り）に設定
		GUI.depth = 0;
		// time runs from 0 to just over 4: below 1 no dots, then one and two dots, and three dots
		// from 3 until the reset, so each step lasts about a second.
		if (time >= 3f) {
			GUI.Label (new Rect (x, y, 200, 200), "NowLoading...", guiStyle);
		} else if (time >= 2f) {
			GUI.Label (new Rect (x, y, 200, 200), "NowLoading..", guiStyle);
		} else if (time >= 1f) {
			GUI.Label (new Rect (x, y, 200, 200), "NowLoading.", guiStyle);
		} else if (time >= 0f) {
			GUI.Label (new Rect (x, y, 200, 200), "NowLoading", guiStyle);
		}
		time += Time.deltaTime;
		if (time > 4f) {
			time = 0f;
		}
	}

	public void SetColor(string textColor){
		styleState.textColor = HexToColor (textColor);
		guiStyle.normal = styleState;
	}

	/// <summary>
	/// Reads two hex digits each for red, green and blue, then an optional alpha pair that defaults
	/// to opaque; "ffffff" gives (1, 1, 1, 1). Fewer than six digits make Substring throw.
	/// </summary>
	public Color HexToColor(string hex) {
		float r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber)/255f;
		float g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber)/255f;
		float b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber)/255f;
		float a = byte.Parse("FF", System.Globalization.NumberStyles.HexNumber)/255f;
		if (hex.Length>6)
			a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber)/255f;
		return new Color(r, g, b,a);
	}
}
