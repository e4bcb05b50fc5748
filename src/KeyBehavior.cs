using UnityEngine;

public class KeyBehavior : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Rotates 0.7 degrees per frame, so spin speed depends on frame rate.
		transform.Rotate (Vector3.up, 0.7f);
	}
}
