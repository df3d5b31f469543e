/*
 * Restores and records the transforms of a scene's event objects through ObjectPositionManager's
 * eventObjects table, keyed by object name. Start walks every descendant and puts each stored
 * position, angle, scale and active state back on an object whose name is in the table.
 * SaveObjectPosition writes those four values for descendants whose OnEvent has isPositionSave, so
 * the next Start puts them back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parent of a scene's event objects; keeps the place of those marked isPositionSave across scenes.
/// </summary>
public class EventObjects : MonoBehaviour {

	void Start () {
		Dictionary<string, Position_Angle> saved = SingletonMonoBehaviour<ObjectPositionManager>.Instance.eventObjects;
		List<Transform> children = new List<Transform> ();
		GetChildren (transform, children);
		for (int i = 0; i < children.Count; i++) {
			// Lookup is by name alone, so descendants that share a name all take the same stored
			// values.
			if (saved.ContainsKey (children [i].name)) {
				Position_Angle positionAngle = saved [children [i].name];
				children [i].localPosition = positionAngle.GetPosition ();
				children [i].localEulerAngles = positionAngle.GetAngle ();
				children [i].localScale = positionAngle.GetScale ();
				children [i].gameObject.SetActive (positionAngle.isActive);
			}
		}
	}

	/// <summary>
	/// Stores every object below whose OnEvent has isPositionSave, under its name.
	/// </summary>
	public void SaveObjectPosition () {
		List<Transform> children = new List<Transform> ();
		GetChildren (transform, children);
		for (int i = 0; i < children.Count; i++) {
			OnEvent onEvent = children [i].GetComponent<OnEvent> ();
			if (onEvent && onEvent.isPositionSave) {
				SingletonMonoBehaviour<ObjectPositionManager>.Instance.SetEventObject (children [i].name,
					new Position_Angle (children [i].localPosition, children [i].localEulerAngles, children [i].localScale, children [i].gameObject.activeSelf));
			}
		}
	}

	/// <summary>
	/// Depth-first: each child is listed before its own children, at every depth.
	/// </summary>
	void GetChildren (Transform parent, List<Transform> children) {
		for (int i = 0; i < parent.childCount; i++) {
			children.Add (parent.GetChild (i));
			GetChildren (parent.GetChild (i), children);
		}
	}
}
