using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The message window: shows pages a character at a time; a click finishes the page or turns it.
/// </summary>
public class EventText : MonoBehaviour, IPointerClickHandler {
	public bool isChoose = false;
	public bool isAutoNextLine = false;
	public float intervalForCharacterDisplay = 0.05f;
	private Text text;
	private List<string> pages = new List<string> ();
	private int pageIndex;
	private string currentPage = string.Empty;
	private float elapsedTime;
	private bool isTyping;
	private char[] comma = new char[] { ',' };

	void Awake () {
		text = gameObject.FindGrandChild ("TextArea").FindGrandChild ("Text").GetComponent<Text> ();
	}

	/// <summary>
	/// Each line is "speaker,name,text"; the text runs to the end of the line.
	/// </summary>
	public void Message (List<string> lines, bool isAutoNextLine) {
		List<string> texts = new List<string> ();
		for (int i = 0; i < lines.Count; i++) {
			string[] fields = lines [i].Split (comma, 3);
			texts.Add (fields [fields.Length - 1]);
		}
		SetTextStart (texts, isAutoNextLine);
	}

	public void SetTextStart (List<string> lines, bool isAutoNextLine) {
		this.isAutoNextLine = isAutoNextLine;
		pages.Clear ();
		for (int i = 0; i < lines.Count; i++) {
			// GetScenario returns a shared list, so its pages are copied.
			pages.AddRange (MessageUtil.GetScenario (lines [i]));
		}
		pageIndex = 0;
		ShowPage ();
	}

	/// <summary>
	/// Turns to the next page; after the last one the window closes or the choices show.
	/// </summary>
	public void NextLine () {
		pageIndex++;
		if (pageIndex < pages.Count) {
			ShowPage ();
		} else if (isChoose) {
			GameObject.Find ("CutScene").transform.GetChild (0).gameObject.SetActive (true);
		} else {
			gameObject.SetActive (false);
		}
	}

	void ShowPage () {
		currentPage = pages [pageIndex];
		elapsedTime = 0f;
		isTyping = true;
		text.text = string.Empty;
	}

	void Update () {
		if (isTyping) {
			elapsedTime += Time.deltaTime;
			int count = currentPage.Length;
			if (intervalForCharacterDisplay > 0f && elapsedTime < currentPage.Length * intervalForCharacterDisplay) {
				count = (int)(elapsedTime / intervalForCharacterDisplay);
			}
			text.text = currentPage.Substring (0, count);
			if (count >= currentPage.Length) {
				isTyping = false;
			}
		}
	}

	/// <summary>
	/// AUTO text ignores clicks: the script turns it with TEXT:NextLine.
	/// </summary>
	public void OnPointerClick (PointerEventData eventData) {
		if (isAutoNextLine) {
			return;
		}
		if (isTyping) {
			isTyping = false;
			text.text = currentPage;
		} else {
			NextLine ();
		}
	}
}
