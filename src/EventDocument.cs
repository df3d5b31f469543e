using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The document window (DOCUMENT): a text shown until the player clicks it away.
/// </summary>
public class EventDocument : MonoBehaviour, IPointerClickHandler {

	/// <summary>
	/// A backslash in text breaks the line; x and y are the Text's local position.
	/// </summary>
	public void DocumentStart (string text, float x, float y, float width, float height, float fontSize, float lineSpacing, bool isCenter) {
		Text documentText = gameObject.FindGrandChild ("Text").GetComponent<Text> ();
		documentText.text = MyUtility.SetNewLine (text);
		documentText.rectTransform.localPosition = new Vector3 (x, y, 0f);
		documentText.rectTransform.sizeDelta = new Vector2 (width, height);
		documentText.fontSize = (int)fontSize;
		documentText.lineSpacing = lineSpacing;
		documentText.alignment = isCenter ? TextAnchor.MiddleCenter : TextAnchor.UpperLeft;
	}

	public void OnPointerClick (PointerEventData eventData) {
		gameObject.SetActive (false);
	}
}
