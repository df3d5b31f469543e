using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger beside the player on one side (MyCharacterController's leftCollider and the others).
/// isCollision is true while it overlaps a solid collider other than the player's own; onEvents
/// holds the OnEvents of the objects it overlaps.
/// </summary>
public class WallCollider : MonoBehaviour
{
	public bool isCollision {
		get { return walls.Count > 0; }
	}
	public List<OnEvent> onEvents = new List<OnEvent> ();
	private List<Collider2D> walls = new List<Collider2D> ();

	void OnTriggerEnter2D (Collider2D other)
	{
		OnEvent onEvent = other.gameObject.GetComponent<OnEvent> ();
		if (onEvent != null) {
			onEvents.Add (onEvent);
		}
		if (!other.isTrigger && other.gameObject != transform.parent.gameObject) {
			walls.Add (other);
		}
	}

	void OnTriggerExit2D (Collider2D other)
	{
		OnEvent onEvent = other.gameObject.GetComponent<OnEvent> ();
		if (onEvent != null) {
			onEvents.Remove (onEvent);
		}
		walls.Remove (other);
	}
}
