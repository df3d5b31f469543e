/*
 * Sets the EventSystem's pixel drag threshold from a physical distance, using this object's own
 * EventSystem when none is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PhysicalDragThreshold : MonoBehaviour
{
    private const float inchToCm = 2.54f;

    [SerializeField]
    EventSystem eventSystem = default;

    /// <summary>ドラッグ閾値の初期値：0.5[cm]</summary>
    [SerializeField]
    float dragThresholdCM = 0.5f;

    void Start()
    {
        if (this.eventSystem == null)
        {
            this.eventSystem = GetComponent<EventSystem>();
        }
        SetDragThreshold();
    }

    void SetDragThreshold()
    {
        if (this.eventSystem != null)
        {
            // Centimetres to pixels: 0.5 cm at 320 dpi is 0.5 × 320 / 2.54 = 62.99, truncated to
            // 62. Screen.dpi is 0 when unknown, which gives a threshold of 0.
            this.eventSystem.pixelDragThreshold
                = (int)(this.dragThresholdCM * Screen.dpi / inchToCm);
        }
    }
}
