using UnityEngine;

public class GhostController : MonoBehaviour {

	/// <summary>
	/// Turns the head half a turn about its z axis over a second (ACTION RollNeck).
	/// </summary>
	public void RollNeck () {
		iTween.RotateAdd (gameObject, iTween.Hash ("z", 180f, "time", 1f, "easeType", "linear"));
	}
}
