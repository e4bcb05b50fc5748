/*
 * Shows a flashing charge orb that follows either the player's current square or a parent set by
 * setup. It swaps its texture between the original and a white one every frame and turns about the
 * y axis toward the main camera. Non-player orbs need setup to switch what they follow and to
 * relayer their children.
 */
using UnityEngine;

public class ChargeOrbBehavior : MonoBehaviour {

	private GameObject chargeOrb;
	private Camera m_Camera;
	public bool playerOrb = true;
	private int timer = 0;
	private GameObject parent;
	private Texture[] textures = new Texture[2];

	// Use this for initialization
	void Start () {
		m_Camera = Camera.main;
		if(playerOrb) {
			parent = ControllerBehavior.player[0];
		}
		chargeOrb = findObjectInOrb("ChargeOrb");
		textures[0] = chargeOrb.GetComponentInChildren<Renderer>().material.mainTexture;
		textures[1] = Resources.Load<Texture>("Textures/Effects/whiteChargedEffectTexture");
	}
	
	// Update is called once per frame
	void Update () {
		Animate();
		adjustAngle();
		if(playerOrb) {
			transform.position = ControllerBehavior.panels[parent.GetComponentInChildren<PlayerBehavior>().currentPanelIndex].gameObject.GetComponentInChildren<Renderer>().bounds.center;
			// The offset is taken from the centre of the current square's renderer bounds.
			transform.Translate(1,1.5f,0);
		} else if (parent != null){
			transform.position = parent.transform.position;
		}
		transform.localScale.Scale(new Vector3(1.5f,1.5f,1.5f));
		timer++;
		// timer alternates between 0 and 1, so Animate swaps the texture every frame.
		if(timer > 1) {
			timer = 0;
		}
	}

	public void setup(GameObject p) {
		playerOrb = false;
		parent = p;
		int layer;
		if(this.gameObject.layer == 9) {
			layer = 10;
		} else {
			layer = 8;
		}
		foreach(Transform t in this.gameObject.transform) {
			(t).gameObject.layer = layer;
		}
	}

	private void Animate() {
		chargeOrb.GetComponent<Renderer>().material.mainTexture = textures[timer];
	}

	private void adjustAngle() {
		float xDiff = transform.position.x - m_Camera.transform.position.x;
		float yDiff = transform.position.y - m_Camera.transform.position.y;
		// 57.29578 converts radians to degrees. When yDiff is 0 the quotient is infinite, and the
		// angle becomes plus or minus 90.
		float angle = Mathf.Atan(xDiff/yDiff);
		angle = 57.29578f * angle;
		transform.rotation = Quaternion.AngleAxis(-angle, Vector3.up);
	}

	private GameObject findObjectInOrb(string name) {
		foreach(Component c in this.gameObject.GetComponentsInChildren<Component>()) {
			if(c.gameObject.name == name) {
				return c.gameObject;
			}
		}
		return null;
	}

}
