/*
 * Plays a short heal animation over a battle panel and then removes itself. Setup places the
 * object on the panel its user stands on. Start shifts the object relative to the OnScreen object
 * and starts a coroutine. That coroutine swaps the renderer's texture through eight frames and
 * then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class HealEffectBehavior : MonoBehaviour {

	GameObject user;
	public Camera m_Camera;
	// Use this for initialization
	void Start () {
		// With 0.1 the coroutine waits 0.1/3 seconds, about 0.033, nine times, so the effect lives
		// for about 0.3 seconds.
		StartCoroutine (destroy (0.1f));
		// Translate with a Transform as the second argument reads the offset in that transform's
		// local axes, not in world space.
		transform.Translate (new Vector3 (0, -0.5f, 0.5f), GameObject.Find ("OnScreen").transform);
	}

	void Awake() 
	{
		m_Camera = Camera.main;
	}
	
	public void Setup(GameObject parent)
	{
		user = parent;
		// The user or one of its children must carry a PlayerBehavior, and its currentPanelIndex
		// indexes ControllerBehavior.panels.
		transform.position = ControllerBehavior.panels[user.GetComponentInChildren<PlayerBehavior>().currentPanelIndex].transform.position;

		// The angle takes the x offset over the y offset from the camera: offsets of 2 and 2 give
		// atan(1), which is 45 degrees. A y offset of zero makes the float quotient infinite, and
		// that gives 90.
		float rise = user.transform.position.x - m_Camera.transform.position.x;
		float run = user.transform.position.y - m_Camera.transform.position.y;

		// The Arctangent (or inverse tangent)
		float rads = Mathf.Atan(rise/run);

		// The angle in degrees
		float ret = (180.0f/Mathf.PI)*rads;


	}
	// Update is called once per frame
	void Update () {

	}

	IEnumerator destroy(float time)
	{
		yield return new WaitForSeconds (time/3);
		GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D> ("Textures/Effects/healEffect0");
		yield return new WaitForSeconds (time/3);
		GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D> ("Textures/Effects/healEffect1");
		yield return new WaitForSeconds (time/3);
		GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D> ("Textures/Effects/healEffect2");
		yield return new WaitForSeconds (time/3);
		GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D> ("Textures/Effects/healEffect3");
		yield return new WaitForSeconds (time/3);
		GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D> ("Textures/Effects/healEffect4");
		yield return new WaitForSeconds (time/3);
		GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D> ("Textures/Effects/healEffect5");
		yield return new WaitForSeconds (time/3);
		GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D> ("Textures/Effects/healEffect6");
		yield return new WaitForSeconds (time/3);
		GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D> ("Textures/Effects/healEffect7");
		yield return new WaitForSeconds (time/3);
		Destroy (gameObject);
	}
}
