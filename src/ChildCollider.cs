using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger on one side of a statue (OnEvent's leftCollision and the others). isCollision is true
/// while it overlaps a solid collider other than its own statue's.
/// </summary>
public class ChildCollider : MonoBehaviour
{
	public bool isCollision {
		get { return walls.Count > 0; }
	}
	private List<Collider2D> walls = new List<Collider2D> ();

	void OnTriggerEnter2D (Collider2D other)
	{
		if (!other.isTrigger && other.gameObject != transform.parent.gameObject) {
			walls.Add (other);
		}
	}

	void OnTriggerExit2D (Collider2D other)
	{
		walls.Remove (other);
	}
}
