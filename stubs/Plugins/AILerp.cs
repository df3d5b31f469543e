// Stand-in for AILerp, the path follower of the A* Pathfinding Project (not rebuilt: it searches and follows no path).
using UnityEngine;

/// <summary>
/// Keeps whether the follower may move. It starts still (in the scenes the enemy waits for a script's
/// MoveStart); MoveStart() starts the pursuit.
/// </summary>
public class AILerp : MonoBehaviour
{
	public bool canMove = false;

	public void MoveStart ()
	{
		canMove = true;
		Debug.Log ("AILerp: " + gameObject.name + " starts moving");
	}
}
