/*
 * Plays a two-part warp effect. spawn places the object on one panel, and warpIn toggles its two
 * renderers in timed steps. It then starts warpOut, which moves the object to the target panel and
 * plays the steps in reverse.
 */
using UnityEngine;
using System.Collections;

public class WarpBehavior : MonoBehaviour {

	private int nextPanel;
	Renderer[] warpStage = new Renderer[2];

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void spawn (float time, int currentLoc, int nextLoc, string User)
	{
		if(User != null)
		{
			foreach(Renderer r in GetComponentsInChildren<Renderer>())
			{
				r.material.mainTexture = Resources.Load ("Textures/" + User + "Warp") as Texture2D;
			}
		}
		// warpStage has two slots, so the object and its children must carry exactly two renderers
		// for this loop and the lines below.
		int i = 0;
		foreach(Renderer r in GetComponentsInChildren<Renderer>())
		{
			warpStage[i] = r;
			i++;
		}
		warpStage [0].enabled = false;
		warpStage [1].enabled = false;
		transform.position = ControllerBehavior.panels [currentLoc].transform.position;
		nextPanel = nextLoc;
		StartCoroutine (warpIn (time));
	}
	
	IEnumerator warpIn (float waitTime)
	{
		warpStage [0].enabled = true;
		// Each step waits a third of waitTime, so a time of 0.6 gives 0.6 seconds in and 0.6
		// seconds out.
		yield return new WaitForSeconds (waitTime / 3.0f);
		warpStage [1].enabled = true;
		yield return new WaitForSeconds (waitTime / 3.0f);
		warpStage [0].enabled = false;
		yield return new WaitForSeconds (waitTime / 3.0f);
		warpStage[1].enabled = false;
		StartCoroutine (warpOut (waitTime));
	}

	IEnumerator warpOut (float waitTime)
	{
		transform.position = ControllerBehavior.panels [nextPanel].transform.position;
		warpStage [1].enabled = true;
		yield return new WaitForSeconds (waitTime / 3.0f);
		warpStage [0].enabled = true;
		yield return new WaitForSeconds (waitTime / 3.0f);
		warpStage [1].enabled = false;
		yield return new WaitForSeconds (waitTime / 3.0f);
		warpStage [0].enabled = false;
	}
}
