/*
 * Detects short taps on the title screen, by mouse off Android and by touch on Android. Each tap
 * spawns a Prefabs/Tegata instance under the canvas and calls FadeOutDestroy on it. A press counts
 * as a tap only when it ends within tapLimitDistance on each axis and within touchLimitTime
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class RayCastManager_Title: MonoBehaviour {
	public Canvas canvas;
	private List<RaycastResult> raycastResults = new List<RaycastResult> ();
	private Vector2 buttonDownPos;

	private float tapLimitDistance;
	public bool isTouch;
	private float touchTime = 0f;
	public float touchLimitTime = 1f;

	void Start () {
		// Integer division: a 1080-pixel-wide screen gives a limit of 108 pixels.
		tapLimitDistance = Screen.width / 10;
	}

	// Update is called once per frame
	void Update () {
		if (Application.platform != RuntimePlatform.Android) {
			// 左クリックをしたとき
			if (Input.GetMouseButtonDown (0)) {
				// マウスのポジションをタップポジションに入れる
				buttonDownPos = Input.mousePosition;
				isTouch = true;
			}
			if (isTouch) {
				touchTime += Time.deltaTime;
			}
			// 左クリックを話したとき
			if (Input.GetMouseButtonUp (0)) {
				Vector2 checkPos = Input.mousePosition;
				float distanceX = buttonDownPos.x - checkPos.x;
				if (distanceX < 0)
					distanceX *= -1;
				float distanceY = buttonDownPos.y - checkPos.y;
				if (distanceY < 0)
					distanceY *= -1;
				// Moving past the limit on either axis cancels the tap, and returning here ends
				// this frame's Update.
				if (distanceX > tapLimitDistance || distanceY > tapLimitDistance) {
					isTouch = false;
					touchTime = 0;
					return;
				}

				// イベントを作る
				if (isTouch && touchTime <= touchLimitTime) {
					// The event data serves only to hold the position used for the spawn.
					PointerEventData pointerEventData = new PointerEventData (EventSystem.current);
					pointerEventData.position = Input.mousePosition;

					GameObject prefab = (GameObject)Resources.Load ("Prefabs/Tegata");
					GameObject tegata = Instantiate (prefab, pointerEventData.position, prefab.transform.rotation) as GameObject;
					// Passing true keeps the spawn point when reparenting, and the scale is then
					// set back to 1.
					tegata.transform.SetParent (canvas.transform, true);
					tegata.transform.localScale = new Vector3 (1f, 1f, 1f);
					tegata.GetComponent<FadeImageManagerAttach> ().FadeOutDestroy ();
				}
				isTouch = false;
				touchTime = 0f;
			}
		} 

		if(Application.platform == RuntimePlatform.Android) {
			if (Input.touchCount > 0) {
				// Every touch shares one start position, flag and timer. With several fingers, the
				// last Began sets the start, and the timer grows once per touch each frame.
				for (var i = 0; i < Input.touchCount; i++) {
					Touch touch = Input.GetTouch (i);

					// タッチ開始時（タッチ開始画面内）
					if (touch.phase == TouchPhase.Began) {
						// タッチのポジションをタップポジションに入れる
						buttonDownPos = touch.position;
						isTouch = true;
					}
					if (isTouch) {
						touchTime += Time.deltaTime;
					}
					// タッチ終了時（全画面をタッチ対象）
					if (touch.phase == TouchPhase.Ended) {
						Vector2 checkPos = touch.position;
						float distanceX = buttonDownPos.x - checkPos.x;
						if (distanceX < 0)
							distanceX *= -1;
						float distanceY = buttonDownPos.y - checkPos.y;
						if (distanceY < 0)
							distanceY *= -1;
						if (distanceX > tapLimitDistance || distanceY > tapLimitDistance) {
							isTouch = false;
							touchTime = 0;
							return;
						}

						// イベントを作る
						if (isTouch && touchTime <= touchLimitTime) {
							PointerEventData pointerEventData = new PointerEventData (EventSystem.current);
							pointerEventData.position = touch.position;

							GameObject prefab = (GameObject)Resources.Load ("Prefabs/Tegata");
							GameObject tegata = Instantiate (prefab, pointerEventData.position, prefab.transform.rotation) as GameObject;
							tegata.transform.SetParent (canvas.transform, true);
							tegata.transform.localScale = new Vector3 (1f, 1f, 1f);
							tegata.GetComponent<FadeImageManagerAttach> ().FadeOutDestroy ();
						}
						isTouch = false;
						touchTime = 0f;
					}
				}
			} else {
				// With no touches, the state is reset so an old press cannot later count as a tap.
				isTouch = false;
				touchTime = 0f;
			}
		}
	}
}
