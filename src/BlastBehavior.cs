using UnityEngine;

public class BlastBehavior : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Places the effect at the centre of the given panel index.
	/// </summary>
	public void spawn(int currentLoc) {
		transform.position = ControllerBehavior.panels[currentLoc].transform.position;
	}

	public void destroyThis() {
		Destroy(this.gameObject);
	}
}
