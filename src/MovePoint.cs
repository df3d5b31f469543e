/*
 * Holds one camera point's settings as public fields with no methods of its own; moveTime defaults
 * to 1, fieldOfView to 60, and the names to empty strings rather than null.
 */
using UnityEngine;

public class MovePoint : MonoBehaviour {
    public GameObject mainCamera;
    public Vector3 position;
    public Vector3 rotation;
    public float xUpperLimit;
    public float xLowerLimit;
    public float yUpperLimit;
    public float yLowerLimit;
    public bool isFixed;
    public bool isLookAt;
    public Vector3 lookAtPosition;
    public float animDelay;
    public float moveTime = 1f;
    public float fieldOfView = 60f;
    public string animName = string.Empty;
    public string afterCutSceneName = string.Empty;
    public string areaName = string.Empty;
}
