using UnityEngine;

public class CursorBehavior : MonoBehaviour {

	private float scaleTimer;
	private float scaling;

	void Awake(){
		LevelSelectController.cursor = this;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Scale pulses between 1 and 1.2 on x and z, repeating about every 131 frames.
		scaling = Mathf.Abs(Mathf.Sin(scaleTimer / 30f) / 5f) + 1f;
		gameObject.transform.localScale = new Vector3 (scaling, 1, scaling);
		scaleTimer += 0.72f;
	}

	public void move(Vector3 location){
		transform.position = location;
	}
}
