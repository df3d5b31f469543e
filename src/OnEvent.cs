/*
 * Decides whether to start a cut scene for this object and starts it on the shared CutScene.
 * Action(string) folds the inspector settings into one result: flag checks, item matching and a
 * statue side check. It is called directly, on start for detail views, after a delay when a named
 * object enters and sits near a set position, and after a delay when that object leaves the
 * trigger.
 */
using UnityEngine;

public class OnEvent : MonoBehaviour {
	public CutScene cutScene;
	public string cutSceneName = string.Empty;
	[Header("プレイヤーのみ実行")]
	public bool isPlayerOnly = false;
	[Header("アイテムを確認して実行")]
	public string confirmItem = string.Empty;
	[Header("アイテム不一致or装備なし時イベント")]
	public string falseItemCutSceneName = string.Empty;
	[Header("フラグを確認して実行 兼表示、非表示フラグ")]
	public string confirmFlag = string.Empty;
	[Header("フラグが指定した値以外なら実行")]
	public string notConfirmFlag = string.Empty;
	public int confirmValue;
	public int notConfirmValue;
	[Header("複数フラグが指定値と全て一致すれば実行")]
	public string[] confirmFlags;
	public int[] confirmValues;
	[Header("複数フラグが指定値と全て一致しなければ実行")]
	public string[] notConfirmFlags;
	public int[] notConfirmValues;
	[Header("一つでも一致すれば実行")]
	public string[] confirmOrFlags;
	public int[] confirmOrValues;
	[Header("一つでも一致しなければ実行")]
	public string[] notConfirmOrFlags;
	public int[] notConfirmOrValues;
	[Header("踏んだ瞬間に実行する")]
	public bool isStepOnEnter = false;
	[Header("通り過ぎた時に実行する")]
	public bool isStepOnExit = false;
	[Header("オブジェクトの位置を記憶する")]
	public bool isPositionSave = false;
	[Header("アイテムディテール表示の瞬間に実行する")]
	public bool isDetail = false;
	[Header("アニメーションを実行する")]
	public bool isPlayAnimation = false;
	public string animationName;

	[Header("Statueの衝突判定用")]
	public bool isStatue = false;
	public ChildCollider leftCollision;
	public ChildCollider rightCollision;
	public ChildCollider topCollision;
	public ChildCollider bottomCollision;
	private bool isCollision = false;
	[Header("有効なキャラクターの向き")]
	public bool left = true;
	public bool right = true;
	public bool top = true;
	public bool bottom = true;

	[Header("衝突検出時に実行する")]
	public bool isOnTriggerEnter = false;
	public Vector2 position;
	public string objectName;
	public float delayTime = 0;
	[Header("衝突していたものが外れた時に実行する")]
	public bool isOnTriggerExit = false;

	// Use this for initialization
	void Start () {
		if (cutScene == null) {
			// The lookup by object name and the detail-view action both run only when no CutScene
			// was assigned in the inspector.
			cutScene = GameObject.Find ("CutScene").GetComponent<CutScene> ();
			if (isDetail) {
				Action (string.Empty);
			}
		}
		if (isPlayAnimation) {
			GetComponent<Animator> ().Play (animationName);
		}
	}

	void OnTriggerEnter2D(Collider2D collider)  {
			if (isOnTriggerEnter && collider.gameObject.name == objectName) {
				// The check is delayed so the object can settle. PositionCheck then finds the
				// object by name again rather than using this collider.
				Invoke ("PositionCheck", delayTime);
			}
	}

	void PositionCheck(){
		Transform objCheck = GameObject.Find (objectName).transform;
		// Accepts a local position within 0.1 of position on both axes; for a target of (2, 3), x
		// must be 1.9 to 2.1 and y 2.9 to 3.1.
		if (objCheck.localPosition.x >= position.x - 0.1f) {
			if (objCheck.localPosition.x <= position.x + 0.1f) {
				if (objCheck.localPosition.y >= position.y - 0.1f) {
					if (objCheck.localPosition.y <= position.y + 0.1f) {
						Action (string.Empty);
					}
				}
			}
		}
	}

	void OnTriggerExit2D(Collider2D collider)  {
		if (isOnTriggerExit) {
			if (collider.gameObject.name == objectName) {
				// Invoke calls by name with no arguments, so this reaches the parameterless
				// overload, which passes an empty item.
				Invoke ("Action", delayTime);
			}
		}
	}

	public void Action(){
		Action (string.Empty);
	}

	/// <summary>
	/// Later steps overwrite isEvent set by earlier ones, so the order of the checks decides the
	/// result. Each value array is read at the same index as its names array.
	/// </summary>
	public bool Action(string equipItem){
		bool isEvent = true;
		if (cutSceneName == string.Empty) {
			isEvent = false;
		}
		if (cutScene.isStart) {
			isEvent = false;
		}

		if (confirmFlag != string.Empty) {
			if (SingletonMonoBehaviour<FlagManager>.Instance.flags [confirmFlag] != confirmValue) {
				isEvent = false;
			}
		}

		if (notConfirmFlag != string.Empty) {
			if (SingletonMonoBehaviour<FlagManager>.Instance.flags [notConfirmFlag] == notConfirmValue) {
				isEvent = false;
			}
		}

		if (confirmFlags.Length > 0) {
			for (var i = 0; i < confirmFlags.Length; i++) {
				if (SingletonMonoBehaviour<FlagManager>.Instance.flags [confirmFlags [i]] != confirmValues [i]) {
					isEvent = false;
				}
			}
		}

		if (notConfirmFlags.Length > 0) {
			for (var i = 0; i < notConfirmFlags.Length; i++) {
				if (SingletonMonoBehaviour<FlagManager>.Instance.flags [notConfirmFlags [i]] == notConfirmValues [i]) {
					isEvent = false;
				}
			}
		}

		// The result is reset here: it is true if any pair matches and false if none does,
		// whatever the checks above decided.
		if (confirmOrFlags.Length > 0) {
			for (var i = 0; i < confirmOrFlags.Length; i++) {
				if (SingletonMonoBehaviour<FlagManager>.Instance.flags [confirmOrFlags [i]] == confirmOrValues [i]) {
					isEvent = true;
					break;
				} else {
					isEvent = false;
				}
			}
		}

		// This can only set isEvent to true, on the first pair whose flag differs; if every pair
		// matches, the earlier result stands.
		if (notConfirmOrFlags.Length > 0) {
			for (var i = 0; i < notConfirmOrFlags.Length; i++) {
				if (SingletonMonoBehaviour<FlagManager>.Instance.flags [notConfirmOrFlags [i]] != notConfirmOrValues [i]) {
					isEvent = true;
					break;
				}
			}
		}

		bool isFalseCutScene = false;
		// With an item, the result is decided again from the item and confirmFlag. A matching item
		// runs the normal cut scene, and a different item runs falseItemCutSceneName if one is
		// set. Any item fails on an object whose confirmItem is empty.
		if (equipItem != string.Empty) {
			if (confirmItem == string.Empty) {
				isEvent = false;
			} else if (confirmItem == equipItem) {
				isEvent = true;
				if (confirmFlag != string.Empty) {
					if (SingletonMonoBehaviour<FlagManager>.Instance.flags [confirmFlag] != confirmValue) {
						isEvent = false;
					}
				}
			} else {
				isEvent = false;
				if (falseItemCutSceneName != string.Empty) {
					isEvent = true;
					isFalseCutScene = true;
					if (confirmFlag != string.Empty) {
						if (SingletonMonoBehaviour<FlagManager>.Instance.flags [confirmFlag] != confirmValue) {
							isEvent = false;
						}
					}
				}
			}
		} else {
			// Without an item, an object that needs one fails, and confirmFlag is checked once
			// more.
			if (confirmItem != string.Empty) {
				isEvent = false;
			}

			if (confirmFlag != string.Empty) {
				if (SingletonMonoBehaviour<FlagManager>.Instance.flags [confirmFlag] != confirmValue) {
					isEvent = false;
				}
			}
		}

		// Only the first enabled direction, in left, right, top, bottom order, is tested; the
		// event is cancelled if that side's collider reports a collision.
		if (isStatue) {
			if (left) {
				if (leftCollision.isCollision) {
					isEvent = false;
				}
			} else if (right) {
				if (rightCollision.isCollision) {
					isEvent = false;
				}
			} else if (top) {
				if (topCollision.isCollision) {
					isEvent = false;
				}
			} else if (bottom) {
				if (bottomCollision.isCollision) {
					isEvent = false;
				}
			}
		}

		if (isEvent) {
			if (isFalseCutScene) {
				cutScene.SetStart (falseItemCutSceneName);
			} else {
				cutScene.SetStart (cutSceneName);
			}
		}
		return isEvent;
	}
}
