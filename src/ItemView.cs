/*
 * Lets the player spin an object by dragging across the screen. Start finds the cut scene and,
 * unless isController, picks the transform to rotate, either this object or its parent. SetTouch
 * arms a drag, and in controller mode first takes the target from itemDetail's children. Update
 * drops the drag while a cut scene plays, then reads the mouse on every platform but iPhone, and
 * the first touch on iPhone.
 */
using UnityEngine;

public class ItemView : MonoBehaviour
{
    public CutScene cutScene;
    public GameObject itemDetail;
    public bool isController;
    Transform item;
    bool isTouch = false;
    Vector2 delta = new Vector2(0, 0);
    float prevX, prevY;
	public bool isParent;

    void Start()
    {
        if (cutScene == null)
        {
            cutScene = GameObject.Find("CutScene").GetComponent<CutScene>();
        }

        if (!isController)
        {
			if (!isParent) {
				item = this.gameObject.transform;
			} else {
				item = this.gameObject.transform.parent.gameObject.transform;
			}
        }
    }

    public void SetTouch()
    {
        if (isController)
        {
            for (int i = 0; i < itemDetail.transform.childCount; i++)
            {
                // The loop leaves item as the last child; with no children item keeps its earlier
                // value.
                item = itemDetail.transform.GetChild(i);
            }
        }
        isTouch = true;
    }

    void Update ()
    {
        if (cutScene.isStart)
        {
            isTouch = false;
            return;
        }

        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            if (Input.GetMouseButtonDown(0))
            {
                delta.x = 0;
                delta.y = 0;
                // Resetting the previous position on press makes the first drag frame rotate by
                // zero instead of jumping from a stale position.
                prevX = Input.mousePosition.x;
                prevY = Input.mousePosition.y;
            }

            if (isTouch)
            {
                delta.x = prevX - Input.mousePosition.x;
                delta.y = prevY - Input.mousePosition.y;
                prevX = Input.mousePosition.x;
                prevY = Input.mousePosition.y;
                // delta is previous minus current: moving the pointer 10 pixels right gives
                // delta.x = -10, a -10 degree turn about world Y, and moving it up 5 pixels gives
                // delta.y = -5, a +5 degree turn about world X.
                item.Rotate(-delta.y, delta.x, 0f, Space.World);
            }

            if (Input.GetMouseButtonUp(0))
            {
                isTouch = false;
            }
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (isTouch)
            {
                var touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    delta.x = 0;
                    delta.y = 0;
                    prevX = touch.position.x;
                    prevY = touch.position.y;
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    delta.x = prevX - touch.position.x;
                    delta.y = prevY - touch.position.y;
                    prevX = touch.position.x;
                    prevY = touch.position.y;
                    item.Rotate(-delta.y, delta.x, 0f, Space.World);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    isTouch = false;
                }
            }
        }
    }
}
