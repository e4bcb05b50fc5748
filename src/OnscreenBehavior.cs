using UnityEngine;

/// <summary>
/// Reparents this object under the shared on-screen root once, at Start.
/// </summary>
public class OnscreenBehavior : MonoBehaviour {
	// Use this for initialization
	void Start () {
		gameObject.transform.parent = ControllerBehavior.onScreen.transform;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
