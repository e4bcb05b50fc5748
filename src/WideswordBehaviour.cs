/*
 * Places a sword hit on a column of up to three panels: loc and the panels ten below and above it.
 * It applies damage and a yellow mark to each, and destroy clears them again. The four-argument
 * spawn also records the owner and destroys the sword after 0.3 s.
 */
using UnityEngine;
using System.Collections;

public class WideswordBehaviour : MonoBehaviour {
	private bool up;
	private bool down;
	public int damage;
	private GameObject parent;
	private int direction;
	private int currentPanel = 27;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// With the three-argument spawn and no setParent call, parent stays null and the sword is
		// removed on its first Update.
		if(parent == null)
		{
			destroy();
		}
	}

	IEnumerator timedDestroy(){
		yield return new WaitForSeconds(.3f);
		destroy();
	}

	public void spawn (int loc, int dmg, int direct)
	{
		changeDirection(direct);
		damage = dmg;
		currentPanel=loc;

		transform.position = ControllerBehavior.panels [loc].transform.position;
		applyDmg(loc, true);
		// For example, loc 13 also hits 3 and 23, while loc 23 hits only 13, since 33 is not below
		// 27.
		if (loc - 10 > 0) {
			applyDmg(loc - 10, true);
			up = true;
		}
		if (loc + 10 < 27) {
			applyDmg(loc + 10, true);
			down = true;
		}
	}
	
	public void spawn (int loc, int dmg, int direct, GameObject p)
	{
		changeDirection(direct);
		damage = dmg;
		parent = p;
		currentPanel=loc;
		
		transform.position = ControllerBehavior.panels [loc].transform.position;
		applyDmg(loc, true);
		if (loc - 10 > 0) {
			applyDmg(loc - 10, true);
			// up and down record which extra panels were hit, so destroy clears exactly those.
			up = true;
		}
		if (loc + 10 < 27) {
			applyDmg(loc + 10, true);
			down = true;
		}
		StartCoroutine(timedDestroy());
	}

	public void applyDmg(int panel, bool apply){
		if(apply){
			if(direction==0)
			{
				// Direction 0 writes red damage with false as the second argument; any other
				// direction writes blue damage with true.
				ControllerBehavior.panels [panel].GetComponent<BattlesquareBehavior>().ApplyDamageRed
					(damage, false, ControllerBehavior.Element.Null, gameObject);

			}
			else{
				ControllerBehavior.panels [panel].GetComponent<BattlesquareBehavior>().ApplyDamageBlue
					(damage, true, ControllerBehavior.Element.Null, gameObject);
			}
			ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ChangeYellow(true,gameObject);
		}
		else{
			if(direction==0)
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().damageValueRed = 0;
			}
			else{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().damageValueBlue = 0;
			}
			ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ChangeYellow(false,gameObject);
		}
	}

	void changeDirection(int d)
	{
		direction = d;
		if(direction!=0)
		{
			GetComponentInChildren<Renderer>().materials[0].mainTexture = Resources.Load("Textures/defaultSword",typeof(Texture2D)) as Texture2D;
			transform.localScale = new Vector3(1f,-1f,1f);
		}
	}

	public void destroy ()
	{
		applyDmg (currentPanel,false);
		if(up)
		{
			applyDmg(currentPanel-10,false);
		}
		if(down)
		{
			applyDmg(currentPanel+10,false);
		}
		Destroy (gameObject);
	}

	public void setParent(GameObject g){
		parent = g;
	}
}
