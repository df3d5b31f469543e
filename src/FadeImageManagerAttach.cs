/*
 * Each public call restarts one linear fade through StartFade, which sets the start alpha at once.
 * Update then moves the alpha toward the target every frame, and for FadeOutDestroy destroys the
 * object when the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the alpha of the object's Image, or else of its SpriteRenderer.
/// </summary>
public class FadeImageManagerAttach : MonoBehaviour {
	private float fromAlpha;
	private float toAlpha;
	private float fadeTime;
	private float elapsedTime;
	private bool isFade;
	private bool isDestroy;

	public void FadeIn (float from, float to, float time) {
		StartFade (from, to, time, false);
	}

	public void FadeOut (float from, float to, float time) {
		StartFade (from, to, time, false);
	}

	/// <summary>
	/// Fades from the alpha now to 0 over a second, then destroys the object.
	/// </summary>
	public void FadeOutDestroy () {
		StartFade (GetColor ().a, 0f, 1f, true);
	}

	void StartFade (float from, float to, float time, bool isDestroy) {
		fromAlpha = from;
		toAlpha = to;
		fadeTime = time;
		elapsedTime = 0f;
		this.isDestroy = isDestroy;
		isFade = true;
		SetAlpha (from);
	}

	void Update () {
		if (isFade) {
			elapsedTime += Time.deltaTime;
			// The rate stops at 1 once elapsedTime reaches fadeTime, so a zero fadeTime ends on
			// the first frame. Example: from 1 to 0 over 2 s, at 0.5 s the rate is 0.25 and the
			// alpha 0.75.
			float rate = elapsedTime >= fadeTime ? 1f : elapsedTime / fadeTime;
			SetAlpha (fromAlpha + (toAlpha - fromAlpha) * rate);
			if (rate >= 1f) {
				isFade = false;
				if (isDestroy) {
					Destroy (gameObject);
				}
			}
		}
	}

	Color GetColor () {
		Image image = GetComponent<Image> ();
		return image ? image.color : GetComponent<SpriteRenderer> ().color;
	}

	void SetAlpha (float alpha) {
		// The colour is read afresh each time, so only the alpha changes and the RGB stays as it
		// is.
		Color color = GetColor ();
		color.a = alpha;
		Image image = GetComponent<Image> ();
		if (image) {
			image.color = color;
		} else {
			GetComponent<SpriteRenderer> ().color = color;
		}
	}
}
