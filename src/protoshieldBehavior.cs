/*
 * Shows a shield 0.7 units along x from a panel and, through Vanish, plays an opening animation,
 * sets the enemy's invul flag, holds it, then plays the images back and clears the flag before
 * removing itself.
 */
using UnityEngine;
using System.Collections;

public class protoshieldBehavior : MonoBehaviour {

	private EnemyBehavior parent;
	private int extension;
	private int extensions, maxExtensions = 3;
	private Texture[] images = new Texture[6];

	void Start () {
		images[0] = Resources.Load<Texture>("Textures/Attacks/protoshieldpurpleempty");
		images[1] = Resources.Load<Texture>("Textures/Attacks/protoshieldpurple0");
		images[2] = Resources.Load<Texture>("Textures/Attacks/protoshieldpurple1");
		images[3] = Resources.Load<Texture>("Textures/Attacks/protoshieldpurple2");
		images[4] = Resources.Load<Texture>("Textures/Attacks/protoshieldpurple3");
		images[5] = Resources.Load<Texture>("Textures/Attacks/protoshieldpurple4");
	}

	public void Setup(int loc, EnemyBehavior protoman)
	{
		transform.localPosition = ControllerBehavior.panels[loc].transform.position;
		transform.Translate (new Vector3 (0.7f, 0, 0));
		parent = protoman;
		StartCoroutine (Vanish ());
	}

	void Update () {
		if (parent == null)
						Destroy (gameObject);
	}

	/// <summary>
	/// extensions counts every accepted call and is never lowered, so at most three calls are
	/// honoured over the shield's life; extension holds those Vanish has not yet used. Example:
	/// five calls during the first hold give a 3.2 s hold.
	/// </summary>
	public void extend() {
		if (extensions < maxExtensions) {
			++extensions;
			++extension;
		}
	}
	
	/// <summary>
	/// Each animation pass shows all six images at 0.35/6 s apiece, about 0.35 s in total.
	/// </summary>
	IEnumerator Vanish() {

		int index = 5;

		foreach (Texture t in images)
		{
			GetComponent<Renderer>().materials[1].mainTexture = images[index];
			--index;
			yield return new WaitForSeconds(0.35f/images.Length);
		}
		parent.invul = true;
		yield return new WaitForSeconds(0.8f);
		// Each pending extend call is used up by one more wait, so calls made during a wait add
		// their waits too.
		while (extension > 0) {

			--extension;
			yield return new WaitForSeconds(0.8f);
		}
		index = 0;
		foreach (Texture t in images)
		{
			yield return new WaitForSeconds(0.35f/images.Length);
			GetComponent<Renderer>().materials[1].mainTexture = images[index];
			++index;
		}
		parent.invul = false;
		Destroy (gameObject);
	}
}
