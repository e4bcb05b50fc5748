/*
 * Marks a sword strike on a row of panels and clears the marks when it ends. spawn damages the
 * panel the sword stands on and the panels ahead of it, recording in fullExtent and twoAhead which
 * ones it marked. destroy reads those flags to clear the same panels before removing the object.
 * With a parent set, the strike lasts 0.4 seconds, and Update also ends it once the parent is
 * null.
 */
using UnityEngine;
using System.Collections;

public class FighterSwordBehavior : MonoBehaviour {

	public int damage;
	bool fullExtent = false;
	bool twoAhead = false;
	
	GameObject parent;
	
	int direction = 0;
	
	int currentPanel = 27; //Initiated to an invalid place, just in case it is set incorrectly.
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Without a parent, as after the three-argument spawn with no setParent call, the next
		// frame clears and destroys the sword.
		if(parent == null)
		{
			destroy();
		}
	}
	IEnumerator timedDestroy()
	{
		yield return new WaitForSeconds(0.4f);
		destroy();

	}
	
	public void spawn(int loc, int dmg, int direct)
	{
		changeDirection(direct);
		damage = dmg;
		currentPanel = loc;
		transform.position = ControllerBehavior.panels[loc].transform.position;
		// The sword's own panel is always marked; the panel ahead is marked only when its panels
		// entry is non-null.
		applyDmg(loc, true);
		
		if(direction == 0)
		{
			if(ControllerBehavior.panels[loc - 1] != null)
			{
				applyDmg(loc - 1, true);
				fullExtent = true;
			}
		}
		else
		{
			if(ControllerBehavior.panels[loc + 1] != null)
			{
				applyDmg(loc + 1, true);
				fullExtent = true;
			}
		}
	}
	public void spawn(int loc, int dmg, int direct, GameObject p)
	{
		changeDirection(direct);
		damage = dmg;
		parent = p;
		currentPanel = loc;
		transform.position = ControllerBehavior.panels[loc].transform.position;
		applyDmg(loc, true);
		
		if(direction == 0)
		{
			if(ControllerBehavior.panels[loc - 1] != null)
			{
				applyDmg(loc - 1, true);
				// The panel two ahead is marked whenever the one ahead exists, and applyDmg skips
				// it if its own entry is null. Example: direction 1 at 14 marks 14, 15 and 16.
				applyDmg(loc - 2, true);
				fullExtent = true;
			}
		}
		else
		{
			if(ControllerBehavior.panels[loc + 1] != null)
			{
				applyDmg(loc + 1, true);
				applyDmg(loc + 2, true);
				fullExtent = true;
			}
		}
		// twoAhead is set only here, so a sword from the three-argument spawn never clears the
		// panel two ahead.
		twoAhead = fullExtent;
		StartCoroutine(timedDestroy());
	}
	
	public void applyDmg(int panel, bool apply)
	{
		// Null panel are skipped in both applying and clearing.
		if(ControllerBehavior.panels[panel] == null)
		{
			return;
		}
		if(apply)
		{
			// Direction 0 writes red damage and any other direction writes blue damage. Clearing
			// zeroes the matching damage value and removes the highlight.
			if(direction == 0)
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ApplyDamageRed(damage, false, ControllerBehavior.Element.Null, gameObject);
			}
			else
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Null, gameObject);
			}
			ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ChangeYellow(true, gameObject);
		}
		else
		{
			if(direction == 0)
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().damageValueRed = 0;
			}
			else
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().damageValueBlue = 0;
			}
			ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ChangeYellow(false, gameObject);
		}
	}
	
	void changeDirection(int d)
	{
		direction = d;
		// Any non-zero direction switches to the default sword texture, and the negative y scale
		// mirrors the model.
		if(direction != 0)
		{
			GetComponentInChildren<Renderer>().materials[0].mainTexture = Resources.Load<Texture2D>("Textures/defaultSword");
			transform.localScale = new Vector3(0.4f, -2.7f,1);
		}
	}
	
	public void destroy()
	{
		// Clearing follows the same panels that spawn marked, using fullExtent and twoAhead to know
		// whether the panels ahead were set.
		applyDmg(currentPanel, false);
		if(direction == 0)
		{
			if(fullExtent)
			{
				applyDmg(currentPanel - 1, false);
				if(twoAhead)
				{
					applyDmg(currentPanel - 2, false);
				}
			}
		}
		else
		{
			if(fullExtent)
			{
				applyDmg(currentPanel + 1, false);
				if(twoAhead)
				{
					applyDmg(currentPanel + 2, false);
				}
			}
		}
		Destroy(gameObject);
	}
	
	public void setParent(GameObject g)
	{
		parent = g;
	}
	
}
