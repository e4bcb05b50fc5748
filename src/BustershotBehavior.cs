/*
 * Plays a short hit spark on a grid square. spawn places it above the target square with a random
 * jitter, plays its sound, and starts a coroutine that steps through hit or shield frames and then
 * destroys the object. The static random source is shared, so every spark's offsets come from one
 * sequence.
 */
using UnityEngine;
using System.Collections;

public class BustershotBehavior : MonoBehaviour {

	static System.Random locRandomizer = new System.Random();
	Texture[] images = new Texture[3];

	// Use this for initialization
	void Start () {
		transform.parent = GameObject.Find("OnScreen").transform;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void spawn(int loc) {
		audio.Play();
		transform.position = ControllerBehavior.panels[loc].transform.position;
		// The offsets are in the square's local space: first up and to one side, then back by a
		// random 0 to 1 on x and y.
		transform.Translate(new Vector3(0.5f,1f,0),ControllerBehavior.panels[loc].transform);
		transform.Translate(new Vector3(-(float)locRandomizer.NextDouble() * 1f, -(float)locRandomizer.NextDouble() * 1f, 0),ControllerBehavior.panels[loc].transform);
		images[0] = Resources.Load<Texture2D>("Textures/Effects/hit");
		images[1] = Resources.Load<Texture2D>("Textures/Effects/hit0");
		images[2] = Resources.Load<Texture2D>("Textures/Effects/hit1");
		StartCoroutine(destroy());
	}

	public void spawn(int loc, bool shielded) {
		audio.Play();
		GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Textures/hit0");
		transform.position = ControllerBehavior.panels[loc].transform.position;
		transform.Translate(new Vector3(0.5f,1f,0),ControllerBehavior.panels[loc].transform);
		transform.Translate(new Vector3(-(float)locRandomizer.NextDouble() * 1f, -(float)locRandomizer.NextDouble() * 1f, 0),ControllerBehavior.panels[loc].transform);
		images[0] = Resources.Load<Texture2D>("Textures/Effects/hit");
		images[1] = Resources.Load<Texture2D>("Textures/Effects/hit0");
		images[2] = Resources.Load<Texture2D>("Textures/Effects/hit1");
		if(shielded == true) {
			// A new five-slot array replaces the three hit frames, so destroy paces itself by the
			// new length.
			images = new Texture[5];
			images[0] = Resources.Load<Texture2D>("Textures/Effects/shielded0");
			images[1] = Resources.Load<Texture2D>("Textures/Effects/shielded1");
			images[2] = Resources.Load<Texture2D>("Textures/Effects/shielded2");
			images[3] = Resources.Load<Texture2D>("Textures/Effects/shielded3");
			images[4] = Resources.Load<Texture2D>("Textures/Effects/shielded4");
		}
		StartCoroutine(destroy());
	}
	
	private IEnumerator destroy() {
		int index = 0;
		foreach(Texture t in images) {
			GetComponent<Renderer>().material.mainTexture = images[index];
			index++;
			// The total stays 0.3 seconds: 0.1 per frame for three images, 0.06 for five.
			yield return new WaitForSeconds(0.3f/images.Length);
		}
		Destroy(this.gameObject);
	}
}
