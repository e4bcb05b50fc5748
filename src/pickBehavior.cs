/*
 * Keeps this object parented to, and positioned on, the scene object named Bone_014 every frame,
 * and destroys it once the player passed to spawn is gone.
 */
using UnityEngine;

public class pickBehavior : MonoBehaviour {

	GameObject hand, parent;

	void Awake () {
		hand = GameObject.Find ("Bone_014");
	}
	
	void Start () {
	}

	void Update () {

		gameObject.transform.parent = hand.transform;
		gameObject.transform.position = hand.transform.position;

		if (parent == null)
			destroy ();
	}

	public void spawn (GameObject player) {
		parent = player;
	}

	public void destroy() {
		Destroy (gameObject);
	}
}
