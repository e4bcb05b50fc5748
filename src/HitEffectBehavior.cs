/*
 * Shows a six-frame green hit animation on a chosen panel and then destroys itself. Start loads
 * the frames into hitgreen, and Setup moves the object to the given panel index and starts the
 * playback coroutine.
 */
using UnityEngine;
using System.Collections;

public class HitEffectBehavior : MonoBehaviour {
	
	GameObject user;
	public Camera m_Camera;
	Texture[] hitgreen = new Texture[6];
	// Use this for initialization
	void Start () {
		transform.Translate (new Vector3 (0, -0.5f, 0.5f), GameObject.Find ("OnScreen").transform);
		hitgreen[0] = Resources.Load<Texture2D> ("Textures/Effects/hitgreen0");
		hitgreen[1] = Resources.Load<Texture2D> ("Textures/Effects/hitgreen1");
		hitgreen[2] = Resources.Load<Texture2D> ("Textures/Effects/hitgreen2");
		hitgreen[3] = Resources.Load<Texture2D> ("Textures/Effects/hitgreen3");
		hitgreen[4] = Resources.Load<Texture2D> ("Textures/Effects/hitgreen4");
		hitgreen[5] = Resources.Load<Texture2D> ("Textures/Effects/hitgreen5");
	}
	
	void Awake() 
	{
		m_Camera = Camera.main;
	}
	
	public void Setup(GameObject parent, int location)
	{
		// location indexes ControllerBehavior.panels directly, so the caller picks the panel
		// rather than the user.
		transform.position = ControllerBehavior.panels[location].transform.position;
		user = parent;

		float rise = user.transform.position.x - m_Camera.transform.position.x;
		float run = user.transform.position.y - m_Camera.transform.position.y;
		
		// The Arctangent (or inverse tangent)
		float rads = Mathf.Atan(rise/run);
		
		// The angle in degrees
		float ret = (180.0f/Mathf.PI)*rads;
		StartCoroutine (destroy (0.1f, hitgreen));
	}
	// Update is called once per frame
	void Update () {
		
	}
	
	IEnumerator destroy(float time, Texture[] textures)
	{
		// One wait of time/3 comes before each frame, so with six frames 0.1 gives about 0.2
		// seconds before Destroy. The loop count follows the passed array, while each texture is
		// read from hitgreen at the same index.
		int i = 0;
		foreach (Texture t in textures) {
			yield return new WaitForSeconds(time/3);
			GetComponent<Renderer>().material.mainTexture = hitgreen[i];
			i++;
		}
		Destroy (gameObject);
	}
}
