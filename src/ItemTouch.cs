/*
 * Hides this object when SetInactive is called; if isItemTouched is false it also starts the
 * NothingItemEvent cut scene on cutScene.
 */
using UnityEngine;

public class ItemTouch : MonoBehaviour
{
    public string item;
    public bool isItemTouched = false;
    public GameObject cutScene;
    string nothingItemEvent = "NothingItemEvent";

    public void SetInactive()
    {
        if (isItemTouched)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(false);
            cutScene.GetComponent<CutScene>().SetStart(nothingItemEvent);
        }
    }
}
