using UnityEngine;

/// <summary>
/// An empty component. It has no behaviour.
/// </summary>
public class OcclusionCulling2D : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
