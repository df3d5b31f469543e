/*
 * Moves a grid-walking character from touch or keyboard input, drives its animator's direction
 * flags, and handles scripted tweened moves, facing-based interaction, hiding and death. Each
 * frame Update runs CharacterMove while isControl is set. Input sets one of the isMove flags, and
 * the matching Move method starts motion. StopReady picks a half-unit stop coordinate ahead of the
 * character, and CharacterMove snaps to it once passed and calls StopMove. Scripted moves set
 * moveState themselves and end through MoveComplete. Carried-over position, facing, run mode and
 * chase state live on the FadeManager singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MyCharacterController : MonoBehaviour
{
	/// <summary>
	/// Supplies the equipped item, the hide and control panels, and the death screen used below.
	/// </summary>
	public Menu menu;
	/// <summary>
	/// Looked up by object name in Start; used for item messages, chase state and death.
	/// </summary>
	CutScene cutScene;
	public bool isPlayer;
	public bool isEnemy;
	/// <summary>
	/// Update only reads input and moves while this is true; Dead clears it.
	/// </summary>
	public bool isControl;
	public Animator animator;
	SpriteRenderer spriteRenderer;
	/// <summary>
	/// Idle sprites by index: 0 to 3 face left, right, top and bottom on land, and 4 to 7 are the
	/// same directions in water, so at least eight entries are required.
	/// </summary>
	public Sprite[] sprits;

	/// <summary>
	/// Scratch vector reused for each position write.
	/// </summary>
	Vector3 currentPosition;

	/// <summary>
	/// Walk and run values assigned to animator.speed.
	/// </summary>
	public const float animatorWalkSpeed = 1.25f;
	public const float animatorRunSpeed = 2f;

	public bool isWater;
	public bool isRun;

	/// <summary>
	/// Velocity in units per second, added to the position at the end of CharacterMove; StopMove
	/// zeroes both axes.
	/// </summary>
	Vector2 speed = new Vector2 (0f, 0f);
	public float walkSpeed = 2f;
	public float runSpeed = 6f;

	/// <summary>
	/// Travel direction; Stop means idle. It chooses the animator flag, the stop target and the
	/// idle sprite.
	/// </summary>
	public enum MoveState{ Left, Right, Top, Bottom , Stop };
	public MoveState moveState = MoveState.Stop;

	/// <summary>
	/// Facing direction, kept after stopping; Check uses it to pick which side's events to fire.
	/// </summary>
	public enum DirState{ Left, Right, Top, Bottom };
	public DirState dirState = DirState.Top;

	//移動ミス移動防止用
	bool isStop;
	/// <summary>
	/// Target coordinate on the axis of the current moveState; the character is snapped to it when
	/// it is reached.
	/// </summary>
	float stopPosition;
	/// <summary>
	/// Seconds per half unit when a scripted move asks for automatic timing: 0.25 walking, 0.083
	/// running.
	/// </summary>
	public static float moveCellWalk = 0.25f;
	public static float moveCellRun = 0.083f;
	/// <summary>
	/// Half-unit grid step used to round stop positions.
	/// </summary>
	const float adJust = 0.5f;
	/// <summary>
	/// True from StopReady until StopMove; while set, CharacterMove watches for stopPosition to be
	/// passed.
	/// </summary>
	bool isReadyStopMove;

	//キー用
	bool isMoveLeft;
	/// <summary>
	/// Requests from input; each Move method clears its own flag once motion actually starts.
	/// </summary>
	bool isMoveRight;
	bool isMoveTop;
	bool isMoveBottom;

	public GameObject leftKey;
	public GameObject rightKey;
	public GameObject topKey;
	public GameObject bottomKey;

	public GameObject runButton;
	public GameObject walkButton;

	/// <summary>
	/// Probes on each side: isCollision blocks travel that way, and onEvents lists what Check can
	/// trigger.
	/// </summary>
	public WallCollider leftCollider;
	public WallCollider rightCollider;
	public WallCollider topCollider;
	public WallCollider bottomCollider;

	bool isTouchCrossKey;//十字キーに入っているフラグ

	/// <summary>
	/// Reused for every touch raycast; only its position is changed between uses.
	/// </summary>
	PointerEventData pointer = new PointerEventData(EventSystem.current);
	/// <summary>
	/// Filled by TouchController and read again by CharacterMove for the same touch.
	/// </summary>
	List<RaycastResult> raycastResults = new List<RaycastResult>();
	/// <summary>
	/// Finger ids whose touch hit a direction key; releasing one of them stops the character.
	/// </summary>
	List<int> touchFingerList = new List<int>();

	/// <summary>
	/// While non-empty, Update raises the animator flag named here instead of the one for
	/// moveState; MoveComplete clears it.
	/// </summary>
	string tempFixedMove = string.Empty;
	/// <summary>
	/// Facing applied by MoveComplete when a scripted move ends; empty means no turn.
	/// </summary>
	string tempDir;

	public bool isHide;
	/// <summary>
	/// Random whole seconds from 5 to 14 that a hide lasts during a chase; counted up by
	/// hideElapsedTime in Update.
	/// </summary>
	float hideTime;
	float hideElapsedTime;
	System.Random rand = new System.Random ();

	/// <summary>
	/// Set by Dead; blocks the FirstEncount cut scene.
	/// </summary>
	bool isDead;

	//TEST
	float testTime;

	public void Awake ()
	{
		// Fetched in Awake rather than Start so other scripts can call the Set methods from their
		// own Start.
		animator = GetComponent<Animator> ();
		spriteRenderer = GetComponent<SpriteRenderer> ();
	}

	void Start ()
	{
		// The cut scene object must exist in the scene under this exact name.
		cutScene = GameObject.Find ("CutScene").GetComponent<CutScene> ();
		//フェードマネージャで一時データを保持した場合
		if (isPlayer && SingletonMonoBehaviour<FadeManager>.Instance.isTakeOver) {
			//データの引継ぎ
			SingletonMonoBehaviour<FadeManager>.Instance.isTakeOver = false;
			// Restores the player's position and facing saved across a scene change.
			transform.localPosition = SingletonMonoBehaviour<FadeManager>.Instance.position;
			SetEventDir (SingletonMonoBehaviour<FadeManager>.Instance.dir);
			// SwitchRun inverts its argument, so passing the negated saved value restores the
			// saved run mode.
			SwitchRun (!SingletonMonoBehaviour<FadeManager>.Instance.isRun);
			SingletonMonoBehaviour<FadeManager>.Instance.enemyPosition = transform.localPosition;
		}
		//TEST
		if (SingletonMonoBehaviour<FadeManager>.Instance.isSuccessEscape) {
			// Delayed half a second, presumably so the other objects finish starting first.
			Invoke ("SuccessEscepe", 0.5f);
		}
	}


	void Update ()
	{
		
		if (isControl) {
			CharacterMove ();
		}

		// Counts a hide during a chase; after hideTime seconds the chase ends with a sound, and
		// vibration stops.
		if (isHide && SingletonMonoBehaviour<FadeManager>.Instance.isChase) {
			hideElapsedTime += Time.deltaTime;
			if (hideElapsedTime >= hideTime) {
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("gatyabatan");
				SingletonMonoBehaviour<FadeManager>.Instance.isChase = false;
				Vibration.Cancel ();
			}
		}

		//FixedMove
		if (tempFixedMove != string.Empty) {
			// One flag is set true every frame and is never cleared here; AnimatorReset clears
			// them. An unrecognised name sets nothing.
			switch (tempFixedMove) {
			case "Left":
				if (isWater) {
					animator.SetBool ("LeftW", true);
				} else {
					animator.SetBool ("Left", true);
				}
				break;
			case "Right":
				if (isWater) {
					animator.SetBool ("RightW", true);
				} else {
					animator.SetBool ("Right", true);
				}
				break;
			case "Top":
				if (isWater) {
					animator.SetBool ("TopW", true);
				} else {
					animator.SetBool ("Top", true);
				}
				break;
			case "Bottom":
				if (isWater) {
					animator.SetBool ("BottomW", true);
				} else {
					animator.SetBool ("Bottom", true);
				}
				break;
			}	
		} else {
			// Without a fixed move, the animation follows the travel direction, with the water
			// variant when isWater is set.
			switch (moveState) {
			case MoveState.Left:
				if (isWater) {
					animator.SetBool ("LeftW", true);
				} else {
					animator.SetBool ("Left", true);
				}
				break;
			case MoveState.Right:
				if (isWater) {
					animator.SetBool ("RightW", true);
				} else {
					animator.SetBool ("Right", true);
				}
				break;
			case MoveState.Top:
				if (isWater) {
					animator.SetBool ("TopW", true);
				} else {
					animator.SetBool ("Top", true);
				}
				break;
			case MoveState.Bottom:
				if (isWater) {
					animator.SetBool ("BottomW", true);
				} else {
					animator.SetBool ("Bottom", true);
				}
				break;
			}
		}
	}


	/// <summary>
	/// Raycasts the UI at a screen point and only the topmost hit counts. A hit on any direction
	/// key first stops an earlier move request, then sets the flag for the key.
	/// </summary>
	void TouchController (Vector2 position)
	{
		raycastResults.Clear ();
		pointer.position = position;
		EventSystem.current.RaycastAll (pointer, raycastResults);
		if (raycastResults.Count == 0) {
			return;
		}
		//前回キーに触れている場合、キー処理
		if (raycastResults [0].gameObject.name == leftKey.name || raycastResults [0].gameObject.name == rightKey.name
		    || raycastResults [0].gameObject.name == topKey.name || raycastResults [0].gameObject.name == bottomKey.name) {
			if (isMoveLeft || isMoveRight || isMoveTop || isMoveBottom) {
				StopReady ();
			}
		}

		// Matches literal object names, so a flag is set only if the hit object is named exactly
		// Left, Right, Top or Bottom.
		switch (raycastResults [0].gameObject.name) {
		case "Left":
			isMoveLeft = true;
			break;
		case "Right":
			isMoveRight = true;
			break;
		case "Top":
			isMoveTop = true;
			break;
		case "Bottom":
			isMoveBottom = true;
			break;
		}

	}

	/// <summary>
	/// Reads input into the isMove flags, stops on walls, finishes any pending stop, dispatches the
	/// flags to the Move methods and finally integrates speed.
	/// </summary>
	void CharacterMove ()
	{
		//Character Controller----------------------------
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			
			// Touches are ignored while a stop is in progress, so a turn cannot begin until the
			// character has snapped to the grid.
			if (!isStop) {
				//十字キーから完全に離れた場合ストップモーションへ
				if (Input.touchCount <= 0 && moveState != MoveState.Stop) {
					touchFingerList.Clear ();
					StopReady ();
				}

				for (int i = 0; i < Input.touchCount; i++) {
					Touch touch = Input.GetTouch (i);
					if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
						TouchController (touch.position);
					
						// A finger is tracked if any hit, not only the topmost, is a direction
						// key, so a later release on it stops motion.
						for (int j = 0; j < raycastResults.Count; j++) {
							if (raycastResults [j].gameObject.name == leftKey.name	|| raycastResults [j].gameObject.name == rightKey.name
							   || raycastResults [j].gameObject.name == topKey.name  || raycastResults [j].gameObject.name == bottomKey.name) {
								if (!touchFingerList.Contains (touch.fingerId)) {
									touchFingerList.Add (touch.fingerId);
								}
							}
						}
					} else if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended) {	//イベントから外れた場合
						if (touchFingerList.Contains (touch.fingerId)) {
							touchFingerList.Remove (touch.fingerId);
							StopReady ();
						}
					}
				}
			}
		} else {
			//キーAが押された
			if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.S)) {
				//キーに触れている場合、やめる処理
				if (isMoveLeft || isMoveRight || isMoveTop || isMoveBottom) {
					StopReady ();
				}
				if (Input.GetKey (KeyCode.A)) {
					isMoveLeft = true;	
				} else if (Input.GetKey (KeyCode.D)) {
					isMoveRight = true;
				} else if (Input.GetKey (KeyCode.W)) {
					isMoveTop = true;
				} else if (Input.GetKey (KeyCode.S)) {
					isMoveBottom = true;
				}
			}
			//キーAが離された
			if (Input.GetKeyUp (KeyCode.A) || Input.GetKeyUp (KeyCode.D) || Input.GetKeyUp (KeyCode.W) || Input.GetKeyUp (KeyCode.S)) {
				StopReady ();
			}
			//スペースキー
			if (Input.GetKeyDown (KeyCode.Space)) {
				Check (string.Empty);
			}
			//歩く
			if (Input.GetKeyDown (KeyCode.R)) {
				// Passing the current value makes SwitchRun toggle between walking and running.
				SwitchRun (isRun);
			}
		}


		//自身の終端より、衝突している場合・・・処理
		if (speed.x < 0f) {
			if (leftCollider.isCollision) {		
				StopReady ();
			}
		} else if (speed.x > 0f) {
			if (rightCollider.isCollision) {
				StopReady ();
			}
		} else if (speed.y > 0f) {
			if (topCollider.isCollision) {
				StopReady ();
			}
		} else if (speed.y < 0f) {
			if (bottomCollider.isCollision) {
				StopReady ();
			}
		}


		//移動処理
		if (isReadyStopMove) {
			switch (moveState) {
			case MoveState.Left:
				if (this.transform.localPosition.x <= stopPosition) {

					StopMove ();
					currentPosition = this.transform.localPosition;
					currentPosition.x = stopPosition;
					this.transform.localPosition = currentPosition;
					//最終的なスプライト停止方向左
					if (isWater) {
						spriteRenderer.sprite = sprits [4];
					} else {
						spriteRenderer.sprite = sprits [0];
					}
				}
				break;
			case MoveState.Right:
				if (this.transform.localPosition.x >= stopPosition) {
					StopMove ();
					currentPosition = this.transform.localPosition;
					currentPosition.x = stopPosition;
					this.transform.localPosition = currentPosition;
					if (isWater) {
						spriteRenderer.sprite = sprits [5];
					} else {
						spriteRenderer.sprite = sprits [1];
					}
				}
				break;
			case MoveState.Top:
				if (this.transform.localPosition.y >= stopPosition) {
					StopMove ();
					currentPosition = this.transform.localPosition;
					currentPosition.y = stopPosition;
					this.transform.localPosition = currentPosition;
					if (isWater) {
						spriteRenderer.sprite = sprits [6];
					} else {
						spriteRenderer.sprite = sprits [2];
					}
				}
				break;
			case MoveState.Bottom:
				if (this.transform.localPosition.y <= stopPosition) {
					StopMove ();
					currentPosition = this.transform.localPosition;
					currentPosition.y = stopPosition;
					this.transform.localPosition = currentPosition;
					if (isWater) {
						spriteRenderer.sprite = sprits [7];
					} else {
						spriteRenderer.sprite = sprits [3];
					}
				}
				break;
			// A stop requested while already idle has no target, so the flags are simply cleared.
			case MoveState.Stop:
				isReadyStopMove = false;
				isStop = false;
				break;
			}
		}
			

		//キーボード議事的な方向管理
		if (isMoveLeft) {
			MoveLeft ();
		}
		if (isMoveRight) {
			MoveRight ();
		}
		if (isMoveTop) {
			MoveTop ();
		}
		if (isMoveBottom) {
			MoveBottom ();
		}

		// For example, walking at 2 units per second in a 0.016 s frame moves 0.032 units.
		currentPosition = transform.localPosition;
		currentPosition.x += speed.x * Time.deltaTime;
		currentPosition.y += speed.y * Time.deltaTime;
		this.transform.position = currentPosition;
	}


	/// <summary>
	/// Uses the item equipped in the menu on whatever the character faces.
	/// </summary>
	public void ItemCheck ()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("ok");
		menu.Close_ItemUse ();
		Check (menu.equipItem);
	}

	/// <summary>
	/// Fires events from the collider on the facing side whose flag for that side is set and that
	/// are not enter or exit triggers, stopping at the first Action that returns true. With an item
	/// and no such event, a message naming the item is shown, and the equipped item is always
	/// cleared.
	/// </summary>
	public void Check (string equipItem)
	{
		bool limitEvent = false;

		switch (dirState) {
		case DirState.Left:
			//左のイベント発生
			if (leftCollider.onEvents != null) {
				for (int i = 0; i < leftCollider.onEvents.Count; i++) {
					if (leftCollider.onEvents [i].left) {
						if (!leftCollider.onEvents [i].isOnTriggerEnter && !leftCollider.onEvents [i].isOnTriggerExit) {
							limitEvent = leftCollider.onEvents [i].Action (equipItem);
							if (limitEvent) {
								break;
							}
						}
					}
				}
			}
			break;
		case DirState.Right:
			if (rightCollider.onEvents != null) {
				for (int i = 0; i < rightCollider.onEvents.Count; i++) {
					if (rightCollider.onEvents [i].right) {
						if (!rightCollider.onEvents [i].isOnTriggerEnter && !rightCollider.onEvents [i].isOnTriggerExit) {
							limitEvent = rightCollider.onEvents [i].Action (equipItem);
							if (limitEvent) {
								break;
							}
						}
					}
				}
			}
			break;
		case DirState.Top:
			if (topCollider.onEvents!=null) {
				for (int i = 0; i < topCollider.onEvents.Count; i++) {
					if (topCollider.onEvents [i].top) {
						if (!topCollider.onEvents [i].isOnTriggerEnter && !topCollider.onEvents [i].isOnTriggerExit) {
							limitEvent = topCollider.onEvents [i].Action (equipItem);
							if (limitEvent) {
								break;
							}
						}
					}
				}
			}
			break;
		case DirState.Bottom:
			if (bottomCollider.onEvents != null) {
				for (int i = 0; i < bottomCollider.onEvents.Count; i++) {
					if (bottomCollider.onEvents [i].bottom) {
						if (!bottomCollider.onEvents [i].isOnTriggerEnter && !bottomCollider.onEvents [i].isOnTriggerExit) {
							limitEvent = bottomCollider.onEvents [i].Action (equipItem);
							if (limitEvent) {
								break;
							}
						}
					}
				}
			}
			break;
		}
			
		//何も起きない場合
		if (equipItem != string.Empty && !limitEvent) {
			// The equipped key must exist in ItemManager's item table.
			string message = "ナレ,ナレ," + "使用了" + SingletonMonoBehaviour<ItemManager>.Instance.items [equipItem].name + "。\\" + "但是并没有发生什么。";
			cutScene.Message (message);
		}
			
		limitEvent = false;
		menu.equipItem = string.Empty;
	}

	//ダイレクトに歩くか走るかを切り替えている
	public void SwitchRun (bool isRun)
	{
		this.isRun = !isRun;
		if (this.isRun) {
			if (walkButton != null) {
				walkButton.SetActive (false);
				runButton.SetActive (true);
			}
			animator.speed = animatorRunSpeed;
		} else {
			if (walkButton != null) {
				walkButton.SetActive (true);
				runButton.SetActive (false);
			}
			animator.speed = animatorWalkSpeed;		//1.25
		}
	}
		
	/// <summary>
	/// Restarts the animator, which StopMove and SetDir disable so that a fixed sprite shows.
	/// </summary>
	void Move ()
	{
		animator.enabled = true;
		if (isRun) {
			animator.speed = animatorRunSpeed;
		} else {
			animator.speed = animatorWalkSpeed;
		}
	}

	/// <summary>
	/// A wall on the left turns an idle character to face left, or stops a moving one. Travel in
	/// another direction is stopped first, so a turn needs two calls. Nothing happens while a stop
	/// is pending; otherwise leftward travel starts and its request flag is consumed.
	/// </summary>
	public void MoveLeft ()
	{
		//左に通路が無い
		if (leftCollider.isCollision) {
			if (moveState == MoveState.Stop) {
				SetEventDir ("Left");
			} else {
				StopReady ();
			}
			return;
		}

		if (moveState == MoveState.Right || moveState == MoveState.Top || moveState == MoveState.Bottom) {
			StopReady ();
			return;
		}
		if (isStop) {
			return;
		}
		moveState = MoveState.Left;
		dirState = DirState.Left;
		isMoveLeft = false;
		Move ();
		if (isRun) {
			speed.x = -runSpeed;
		} else {
			speed.x = -walkSpeed;
		}
	}

	/// <summary>
	/// Mirrors MoveLeft for the right side with positive x speed.
	/// </summary>
	public void MoveRight ()
	{
		if (rightCollider.isCollision) {
			if (moveState == MoveState.Stop) {
				SetEventDir ("Right");
			} else {
				StopReady ();
			}
			return;
		}

		if (moveState == MoveState.Left || moveState == MoveState.Top || moveState == MoveState.Bottom) {
			StopReady ();
			return;
		}
		if (isStop) {
			return;
		}
		moveState = MoveState.Right;
		dirState = DirState.Right;
		isMoveRight = false;
		Move ();
		if (isRun) {
			speed.x = runSpeed;
		} else {
			speed.x = walkSpeed;
		}

	}

	/// <summary>
	/// Mirrors MoveLeft for upward travel with positive y speed.
	/// </summary>
	public void MoveTop ()
	{
		if (topCollider.isCollision) {
			if (moveState == MoveState.Stop) {
				SetEventDir ("Top");
			} else {
				StopReady ();
			}
			return;
		}

		if (moveState == MoveState.Left || moveState == MoveState.Right || moveState == MoveState.Bottom) {
			StopReady ();
			return;
		}
		if (isStop) {
			return;
		}
		moveState = MoveState.Top;
		dirState = DirState.Top;
		isMoveTop = false;
		Move ();
		if (isRun) {
			speed.y = runSpeed;
		} else {
			speed.y = walkSpeed;
		}
	}

	/// <summary>
	/// Mirrors MoveLeft for downward travel with negative y speed.
	/// </summary>
	public void MoveBottom ()
	{
		if (bottomCollider.isCollision) {
			if (moveState == MoveState.Stop) {
				SetEventDir ("Bottom");
			} else {
				StopReady ();
			}
			return;
		}

		if (moveState == MoveState.Left || moveState == MoveState.Right || moveState == MoveState.Top) {
			StopReady ();
			return;
		}
		if (isStop) {
			return;
		}
		moveState = MoveState.Bottom;
		dirState = DirState.Bottom;
		isMoveBottom = false;
		Move ();
		if (isRun) {
			speed.y = -runSpeed;
		} else {
			speed.y = -walkSpeed;
		}
	}

	/// <summary>
	/// Same as the overload below but with a caller-chosen target; ignored if a stop is already
	/// pending.
	/// </summary>
	public void StopReady (float stopPosition)
	{
		if (isStop || isReadyStopMove) {
			return;
		}
		this.stopPosition = stopPosition;
		isReadyStopMove = true;
		isStop = true;
		isMoveLeft = false;
		isMoveRight = false;
		isMoveTop = false;
		isMoveBottom = false;
	}

	/// <summary>
	/// Starts a stop at the next half-unit point ahead. The int cast truncates toward zero, so
	/// negative coordinates get their own rounding. Moving left from 3.7 targets 3.5 and from 3.2
	/// targets 3; moving right from 3.2 targets 3.5 and from 3.7 targets 4. Moving left from -1.2
	/// targets -1.5, and moving right from -1.7 targets -1.5. While idle, stopPosition is left
	/// unchanged.
	/// </summary>
	public void StopReady ()
	{
		if (isStop || isReadyStopMove) {
			return;
		}
		isReadyStopMove = true;
		isStop = true;
		isMoveLeft = false;
		isMoveRight = false;
		isMoveTop = false;
		isMoveBottom = false;

		float posY = this.transform.localPosition.y;	
		int inty_posY = (int)posY;
		float decy_posY = posY - inty_posY;

		float posX = this.transform.localPosition.x;	
		int intx_posX = (int)posX;
		float decx_posX = posX - intx_posX;

		switch (moveState) {
		case MoveState.Left:
			//目指すポイントを計算
			if (posX <= 0f) {//マイナスだった場合
				if (decx_posX > -adJust) {
					stopPosition = intx_posX - adJust;
				} else {
					stopPosition = intx_posX - 1;
				}
			} else {
				if (decx_posX > adJust) {
					stopPosition = intx_posX + adJust;
				} else {
					stopPosition = intx_posX;
				}
			}
			break;
		case MoveState.Right:
			//目指すポイントを計算
			if (posX <= 0f) {//マイナスだった場合
				if (decx_posX <= -adJust) {
					stopPosition = intx_posX - adJust;
				} else {
					stopPosition = intx_posX;
				}
			} else {
				if (decx_posX >= adJust) {
					stopPosition = intx_posX + 1;
				} else {
					stopPosition = intx_posX + adJust;
				}
			}
			break;
		// Vertical rounding matches the horizontal rules: up from -1.2 targets -1, and down from
		// 2.7 targets 2.5.
		case MoveState.Top:
			//目指すポイントを計算
			if (posY <= 0f) {//マイナスだった場合
				if (decy_posY >= -adJust) {
					stopPosition = inty_posY;
				} else {
					stopPosition = inty_posY - adJust;
				}
			} else {
				if (decy_posY >= adJust) {
					stopPosition = inty_posY + 1;
				} else {
					stopPosition = inty_posY + adJust;
				}
			}

			break;
		case MoveState.Bottom:
			//目指すポイントを計算
			if (posY <= 0f) {//マイナスだった場合
				if (decy_posY > -adJust) {
					stopPosition = inty_posY - adJust;
				} else {
					stopPosition = inty_posY - 1;
				}
			} else {
				if (decy_posY > adJust) {
					stopPosition = inty_posY + adJust;
				} else {
					stopPosition = inty_posY;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Disabling the animator keeps the idle sprite that is set next; every stop flag and request
	/// is cleared.
	/// </summary>
	public void StopMove ()
	{
		animator.enabled = false;
		speed.x = 0f;
		speed.y = 0f;
		AnimatorReset ();
		moveState = MoveState.Stop;
		//停止処理に関するフラグ
		isReadyStopMove = false;
		isStop = false;
		isMoveLeft = false;
		isMoveRight = false;
		isMoveTop = false;
		isMoveBottom = false;
	}

	/// <summary>
	/// Clears all eight direction flags so that only one animation can be raised afterwards.
	/// </summary>
	public void AnimatorReset ()
	{
		if (animator) {
			this.animator.SetBool ("Left", false);
			this.animator.SetBool ("Right", false);
			this.animator.SetBool ("Top", false);
			this.animator.SetBool ("Bottom", false);
			this.animator.SetBool ("LeftW", false);
			this.animator.SetBool ("RightW", false);
			this.animator.SetBool ("TopW", false);
			this.animator.SetBool ("BottomW", false);
		}
	}

	/// <summary>
	/// Turns to face a direction without moving. moveState is set only so that MoveComplete can
	/// pick the idle sprite, and it ends as Stop. tempDir is emptied first so that MoveComplete
	/// does not come back here.
	/// </summary>
	public void SetEventDir (string dir)
	{
		AnimatorReset ();
		switch (dir) {
		case "Left":
			moveState = MoveState.Left;
			dirState = DirState.Left;
			break;
		case "Right":
			moveState = MoveState.Right;
			dirState = DirState.Right;
			break;
		case "Top":
			moveState = MoveState.Top;
			dirState = DirState.Top;
			break;
		case "Bottom":
			moveState = MoveState.Bottom;
			dirState = DirState.Bottom;
			break;
		}
		tempDir = string.Empty;
		MoveComplete ();
	}

	/// <summary>
	/// Changes facing and sprite only; moveState is untouched.
	/// </summary>
	public void SetDir (string dir)
	{
		animator.enabled = false;
		switch (dir) {
		case "Left":
			dirState = DirState.Left;
			if (isWater) {
				spriteRenderer.sprite = sprits [4];
			} else {
				spriteRenderer.sprite = sprits [0];
			}
			break;
		case "Right":
			dirState = DirState.Right;
			if (isWater) {
				spriteRenderer.sprite = sprits [5];
			} else {
				spriteRenderer.sprite = sprits [1];
			}
			break;
		case "Top":
			dirState = DirState.Top;
			if (isWater) {
				spriteRenderer.sprite = sprits [6];
			} else {
				spriteRenderer.sprite = sprits [2];
			}
			break;
		case "Bottom":
			dirState = DirState.Bottom;
			if (isWater) {
				spriteRenderer.sprite = sprits [7];
			} else {
				spriteRenderer.sprite = sprits [3];
			}
			break;
		}
	}

	/// <summary>
	/// Tweens linearly to an absolute local point. The larger axis distance sets moveState, and
	/// ties go to vertical. A moveTime of -2 or less uses run timing, up to -1 uses walk timing,
	/// and any other value is taken as seconds. For example, from (0,0) to (3,1) with -1, the move
	/// takes (3/0.5) × 0.25 = 1.5 s and goes Right. The isRun parameter only sets animator.speed.
	/// </summary>
	public void SetEventMove (float moveX, float moveY, float moveTime, bool isRun, string dir, string fixedMove)
	{
		AnimatorReset ();
		tempDir = dir;
		tempFixedMove = fixedMove;
		animator.enabled = true;
		if (isRun) {
			animator.speed = animatorRunSpeed;
		} else {
			animator.speed = animatorWalkSpeed;
		}
			
		float x1 = this.transform.localPosition.x;
		float y1 = this.transform.localPosition.y;
		float subX1 = x1 - moveX;
		if (subX1 < 0) {
			subX1 *= -1;
		}
		float subY1 = y1 - moveY;
		if (subY1 < 0) {
			subY1 *= -1;
		}
		if (subX1 > subY1) {
			if (moveTime <= -2f) {
				moveTime = (subX1 / 0.5f) * moveCellRun;
			} else if (moveTime <= -1f) {
				moveTime = (subX1 / 0.5f) * moveCellWalk;
			}
			if (moveX > x1) {
				moveState = MoveState.Right;
			} else {
				moveState = MoveState.Left;
			}
		} else {
			if (moveTime <= -2f) {
				moveTime = (subY1 / 0.5f) * moveCellRun;
			} else if (moveTime <= -1f) {
				moveTime = (subY1 / 0.5f) * moveCellWalk;
			}
			if (moveY > y1) {
				moveState = MoveState.Top;
			} else {
				moveState = MoveState.Bottom;
			}
		}

		iTween.MoveTo (this.gameObject, iTween.Hash (
			"position", new Vector2 (moveX, moveY),
			"time", moveTime,
			"islocal", true,
			"easeType", "linear",
			"oncomplete", "MoveComplete",
			"oncompletetarget", this.gameObject));
	}

	/// <summary>
	/// Same as SetEventMove but moves by an offset. For example, (-2, 0.5) with -2 takes (2/0.5) ×
	/// 0.083 = 0.332 s and goes Left.
	/// </summary>
	public void SetEventMoveAdd (float moveX, float moveY, float moveTime, bool isRun, string dir, string fixedMove)
	{
		AnimatorReset ();
		tempDir = dir;
		tempFixedMove = fixedMove;
		animator.enabled = true;
		if (isRun) {
			animator.speed = animatorRunSpeed;
		} else {
			animator.speed = animatorWalkSpeed;
		}

		float x1 = moveX;
		float y1 = moveY;
		if (x1 < 0) {
			x1 *= -1;
		}
		if (y1 < 0) {
			y1 *= -1;
		}
		if (x1 > y1) {
			if (moveTime <= -2f) {
				moveTime = (x1 / 0.5f) * moveCellRun;
			} else if (moveTime <= -1f) {
				moveTime = (x1 / 0.5f) * moveCellWalk;
			}
			if (moveX > 0) {
				moveState = MoveState.Right;
			} else {
				moveState = MoveState.Left;
			}
		} else {
			if (moveTime <= -2f) {
				moveTime = (y1 / 0.5f) * moveCellRun;
			} else if (moveTime <= -1f) {
				moveTime = (y1 / 0.5f) * moveCellWalk;
			}
			if (moveY > 0) {
				moveState = MoveState.Top;
			} else {
				moveState = MoveState.Bottom;
			}
		}

		iTween.MoveAdd (this.gameObject, iTween.Hash (
			"amount", new Vector3 (moveX, moveY, 0f),
			"time", moveTime,
			"islocal", true,
			"easeType", "linear",
			"oncomplete", "MoveComplete",
			"oncompletetarget", this.gameObject));
	}

	/// <summary>
	/// Called by iTween when a scripted move ends, and by SetEventDir. With a pending facing it
	/// hands over to SetEventDir, which calls back here once with tempDir empty. Otherwise the
	/// animator stops, the idle sprite for moveState is shown and the state becomes Stop.
	/// </summary>
	public void MoveComplete ()
	{
		tempFixedMove = string.Empty;
		if (tempDir != string.Empty) {
			SetEventDir (tempDir);
			return;
		} else {
			AnimatorReset ();
			animator.enabled = false;
		}
		StopDir ();
		moveState = MoveState.Stop;
	}

	/// <summary>
	/// Shows the idle sprite for moveState; does nothing when Stop.
	/// </summary>
	public void StopDir ()
	{
		switch (moveState) {
		case MoveState.Left:
			if (isWater) {
				spriteRenderer.sprite = sprits [4];
			} else {
				spriteRenderer.sprite = sprits [0];
			}
			break;
		case MoveState.Right:
			if (isWater) {
				spriteRenderer.sprite = sprits [5];
			} else {
				spriteRenderer.sprite = sprits [1];
			}
			break;
		case MoveState.Top:
			if (isWater) {
				spriteRenderer.sprite = sprits [6];
			} else {
				spriteRenderer.sprite = sprits [2];
			}
			break;
		case MoveState.Bottom:
			if (isWater) {
				spriteRenderer.sprite = sprits [7];
			} else {
				spriteRenderer.sprite = sprits [3];
			}
			break;
		}
	}

	/// <summary>
	/// Raises the current direction's flag again in the new variant, so the animation swaps
	/// mid-move.
	/// </summary>
	public void SetWater (bool isWater)
	{
		this.isWater = isWater;
		AnimatorReset ();
		switch (moveState) {
		case MoveState.Left:
			if (isWater) {
				animator.SetBool ("LeftW", true);
			} else {
				animator.SetBool ("Left", true);
			}
			break;
		case MoveState.Right:
			if (isWater) {
				animator.SetBool ("RightW", true);
			} else {
				animator.SetBool ("Right", true);
			}
			break;
		case MoveState.Top:
			if (isWater) {
				animator.SetBool ("TopW", true);
			} else {
				animator.SetBool ("Top", true);
			}
			break;
		case MoveState.Bottom:
			if (isWater) {
				animator.SetBool ("BottomW", true);
			} else {
				animator.SetBool ("Bottom", true);
			}
			break;
		}
	}

	/// <summary>
	/// Hiding counts only when the enemy is not inside. During a chase, the music stops, a
	/// vibration pattern starts and a random hide time is drawn for Update to count down.
	/// </summary>
	public void Hide (bool isEnemyInside)
	{
		if (!isEnemyInside) {
			isHide = true;
		} else {
			isHide = false;
		}

		//追いかけられてる場合
		if (SingletonMonoBehaviour<FadeManager>.Instance.isChase) {
			SingletonMonoBehaviour<SoundManager>.Instance.StopAllBGM ();
			long[] pattern = {
				1500,
				75,
				200,
				75
			};
			Vibration.Vibrate (pattern, 0);
			hideTime = rand.Next (5, 15);
			hideElapsedTime = 0;
		}
		menu.controlPanel.SetActive (false);
		menu.hidePanel.SetActive (true);
		menu.hidePanel.GetComponent<FadeImageManagerAttach> ().FadeOut (0.0f, 1.0f, 0.5f);
	}

	/// <summary>
	/// The panels are restored one second later in _HideExit, after the fade.
	/// </summary>
	public void HideExit ()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("cancel");
		menu.hidePanel.GetComponent<FadeImageManagerAttach> ().FadeIn (1f, 0f, 0.5f);
		Vibration.Cancel ();
		Invoke ("_HideExit", 1f);
	}

	public void _HideExit ()
	{
		menu.hidePanel.SetActive (false);
		menu.controlPanel.SetActive (true);
		isHide = false;
		// Deactivating and reactivating the object makes Unity run its components' OnDisable and
		// OnEnable.
		gameObject.SetActive (false);
		gameObject.SetActive (true);
		Invoke ("FirstEncount", 1f);
	}

	//TEST
	public void SuccessEscepe ()
	{
		// Ends the chase on both FadeManager and the cut scene, then runs the first-encounter
		// check.
		SingletonMonoBehaviour<FadeManager>.Instance.isSuccessEscape = false;
		SingletonMonoBehaviour<FadeManager>.Instance.isChase = false;
		cutScene.isChase = false;
		SingletonMonoBehaviour<FadeManager>.Instance.player_Enemy_distance = 0f;
		SingletonMonoBehaviour<SoundManager>.Instance.Stop ("nightmare", true, 2f);
		FirstEncount ();
	}

	/// <summary>
	/// Clears the chasing flag. The first-encounter cut scene starts only if the character is alive
	/// and that flag is still 0.
	/// </summary>
	public void FirstEncount ()
	{
		//追われてるフラグOFF
		SingletonMonoBehaviour<FlagManager>.Instance.SetFlag ("OwlHeadChasing", 0);

		if (!isDead && SingletonMonoBehaviour<FlagManager>.Instance.flags ["FirstEncount"] == 0) {
			GameObject obj = GameObject.Find ("CutScene");
			//データ切り替え
			obj.GetComponent<CutScene> ().SetCutSceneMessage ("GENERAL");
			//foで回して途中に追記出来るようデフォルトでおいておく
			obj.GetComponent<CutScene> ().SetStart ("GENERAL/FirstEncount");	//名前つける
		}
	}

	/// <summary>
	/// Ignored while hiding. Otherwise control is removed, the dead flag blocks FirstEncount,
	/// vibration fires only for an enemy attack with vibration enabled, and the menu shows the
	/// death screen.
	/// </summary>
	public void Dead (bool isEnemyAttack)
	{
		//隠れていて，接触を受けない場合，無視する．
		if (isHide) {return;}
		//追われてるフラグOFF
		SingletonMonoBehaviour<FlagManager>.Instance.SetFlag ("OwlHeadChasing", 0);
		// Hides the cut scene's first child object.
		cutScene.transform.GetChild (0).gameObject.SetActive (false);
		isDead = true;
		menu.hidePanel.SetActive (false);
		isControl = false;
		if (isEnemyAttack) {
			Vibration.Cancel ();
			if (SingletonMonoBehaviour<SoundManager>.Instance.isVibrate) {
				Vibration.Vibrate (1500);
			}
		}
		menu.Dead (isEnemyAttack);
	}
}


/// <summary>
/// Serializable so that Unity can store and show its fields: a flag name and value, isSelf, and a
/// display name and description; no code here reads them.
/// </summary>
[System.Serializable]

public class MyItem
{
	public string flagName;
	public int flagValue;
	public bool isSelf;
	public string name;
	public string description;

	public MyItem ()
	{
	}
}
