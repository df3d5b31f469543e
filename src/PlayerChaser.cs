/*
 * While the player has control, keeps this object within 2.75 units of the player horizontally and
 * 5 vertically. It moves only when the player reaches the edge of that box, and z never changes
 * after Start.
 */
using UnityEngine;

public class PlayerChaser : MonoBehaviour {
	public MyCharacterController player;

	private const float widthLimit = 2.75f;
	private const float heightLimit = 5f;
	private Vector3 position;


	// Use this for initialization
	void Start () {
		position.z = transform.localPosition.z;
	}
	
	// Update is called once per frame
	void Update () {
			if (player.isControl) {
				position.x = transform.localPosition.x;
				position.y = transform.localPosition.y;
				// The object is placed exactly the limit away on that side. For example, with the
				// object at x 10 and the player at 7.2 (at most 7.25), the object moves to 9.95.
				if (player.transform.localPosition.x <= transform.localPosition.x - widthLimit) {
					position.x = player.transform.localPosition.x + widthLimit;
					transform.localPosition = position;
				} else if (player.transform.localPosition.x >= transform.localPosition.x + widthLimit) {
					position.x = player.transform.localPosition.x - widthLimit;
					transform.localPosition = position;
				}

				if (player.transform.localPosition.y >= transform.localPosition.y + heightLimit) {
					position.y = player.transform.localPosition.y - heightLimit;
					transform.localPosition = position;
				} else if (player.transform.localPosition.y <= transform.localPosition.y - heightLimit) {
					position.y = player.transform.localPosition.y + heightLimit;
					transform.localPosition = position;
				}
			}
	}
}
