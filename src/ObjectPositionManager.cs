/*
 * Holds two name-keyed maps of saved transforms, one for event objects and one for pausable
 * objects, in one instance kept across scenes. Awake creates the maps only in the surviving
 * instance. Setting the same name again replaces its entry, and Initialize empties both maps.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPositionManager: SingletonMonoBehaviour<ObjectPositionManager> {
	public Dictionary<string,Position_Angle> eventObjects;
	public Dictionary<string,Position_Angle> pausableObjects;

	void Awake(){
		if (Instance == this) {
			Initialize ();
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	public void Initialize(){
		eventObjects = new Dictionary<string, Position_Angle> ();
		pausableObjects = new Dictionary<string, Position_Angle> ();
	}

	public void SetEventObject(string eventObjectName, Position_Angle eventObject){
		eventObjects [eventObjectName] = eventObject;
	}

	public void SetPausableObject(string pausableObjectName, Position_Angle pausableObject){
		pausableObjects [pausableObjectName] = pausableObject;
	}
}
