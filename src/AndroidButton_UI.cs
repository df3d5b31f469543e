using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A cross-key button: its Image darkens from pointer down to pointer up.
/// </summary>
public class AndroidButton_UI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	private Image image;
	private Color defaultColor;

	void Awake () {
		image = GetComponent<Image> ();
		defaultColor = image.color;
	}

	public void OnPointerDown (PointerEventData eventData) {
		image.color = new Color (defaultColor.r * 0.6f, defaultColor.g * 0.6f, defaultColor.b * 0.6f, defaultColor.a);
	}

	public void OnPointerUp (PointerEventData eventData) {
		ResetButton ();
	}

	/// <summary>
	/// Shows the button released (CutScene calls it when a script starts).
	/// </summary>
	public void ResetButton () {
		if (image) {
			image.color = defaultColor;
		}
	}
}
