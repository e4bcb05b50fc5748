/*
 * Marks a block of panels for a sword strike and clears it afterwards. The block covers two
 * columns and up to three rows. spawn marks the sword's column on the current row, plus the rows
 * above and below when their indices stay within 1 to 26. It then marks the column ahead on each
 * of those rows where the panels entry is non-null. The flags up, down, fullExtend, upExtend and
 * downExtend record what was marked, so destroy clears exactly those panels. With a parent set,
 * the strike ends after 0.4 seconds, and Update also ends it once the parent is null.
 */
using UnityEngine;
using System.Collections;

public class LifeSwordBehavior : MonoBehaviour {

	public int damage;
	bool fullExtend = false;
	bool up = false;
	bool down = false;
	bool upExtend = false;
	bool downExtend = false;
	
	GameObject parent;
	
	int direction = 0;
	
	int currentPanel = 27; //Initiated to an invalid place, just in case it is set incorrectly.
	/// <summary>
	/// panelUp and panelDown are the same column one row above (-10) and one row below (+10).
	/// </summary>
	int panelUp = 27;
	int panelDown = 27;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A sword from the three-argument spawn has no parent, so unless setParent is called it is
		// cleared and destroyed on the next frame.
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
		GetComponentInChildren<Renderer>().materials[0].mainTexture = Resources.Load<Texture2D>("Textures/lifesword");
		changeDirection(direct);
		damage = dmg;
		currentPanel = loc;
		panelUp = loc - 10;
		panelDown = loc + 10;
		transform.position = ControllerBehavior.panels[loc].transform.position;
		applyDmg(loc, true);

		// Example: loc 2 gives panelUp -8, which is skipped, and panelDown 12, which is marked.
		if(panelUp > 0)
		{
			applyDmg(panelUp, true);
			up = true;
		}
		if(panelDown < 27)
		{
			applyDmg(panelDown, true);
			down = true;
		}
		// Example with direction 1 at 12: marks 12, 2 and 22, then 13, 23 and 3 if their entries
		// are non-null.
		if(direction == 0)
		{
			if(ControllerBehavior.panels[loc - 1] != null)
			{
				applyDmg(loc - 1, true);
				fullExtend = true;
			}
			if(down && ControllerBehavior.panels[panelDown - 1] != null)
			{
				applyDmg(panelDown - 1, true);
				downExtend = true;
			}
			if(up && ControllerBehavior.panels[panelUp - 1] != null)
			{
				applyDmg(panelUp - 1, true);
				upExtend = true;
			}
		}
		else
		{
			if(ControllerBehavior.panels[loc + 1] != null)
			{
				applyDmg(loc + 1, true);
				fullExtend = true;
			}
			if(down && ControllerBehavior.panels[panelDown + 1] != null)
			{
				applyDmg(panelDown + 1, true);
				downExtend = true;
			}
			if(up && ControllerBehavior.panels[panelUp + 1] != null)
			{
				applyDmg(panelUp + 1, true);
				upExtend = true;
			}
		}
	}
	public void spawn(int loc, int dmg, int direct, GameObject p)
	{
		GetComponentInChildren<Renderer>().materials[0].mainTexture = Resources.Load<Texture2D>("Textures/lifesword");
		changeDirection(direct);
		damage = dmg;
		parent = p;
		currentPanel = loc;

		panelUp = loc - 10;
		panelDown = loc + 10;
		transform.position = ControllerBehavior.panels[loc].transform.position;
		// The timer starts before marking, but its 0.4 s wait means destroy runs only after the
		// marks below are placed.
		StartCoroutine(timedDestroy());
		applyDmg(loc, true);

		if(panelUp > 0)
		{
			applyDmg(panelUp, true);
			up = true;
		}
		if(panelDown < 27)
		{
			applyDmg(panelDown, true);
			down = true;
		}
		if(direction == 0)
		{
			if(ControllerBehavior.panels[loc - 1] != null)
			{
				applyDmg(loc - 1, true);
				fullExtend = true;
			}
			if(down && ControllerBehavior.panels[panelDown - 1] != null)
			{
				applyDmg(panelDown - 1, true);
				downExtend = true;
			}
			if(up && ControllerBehavior.panels[panelUp - 1] != null)
			{
				applyDmg(panelUp - 1, true);
				upExtend = true;
			}
		}
		else
		{
			if(ControllerBehavior.panels[loc + 1] != null)
			{
				applyDmg(loc + 1, true);
				fullExtend = true;
			}
			if(down  && ControllerBehavior.panels[panelDown + 1] != null)
			{
				applyDmg(panelDown + 1, true);
				downExtend = true;
			}
			if(up && ControllerBehavior.panels[panelUp + 1] != null)
			{
				applyDmg(panelUp + 1, true);
				upExtend = true;
			}
		}
	}
	
	public void applyDmg(int panel, bool apply)
	{
		// Null entries are skipped here. This guards the up and down panels, whose existence spawn
		// checks only by index range.
		if(ControllerBehavior.panels[panel] == null)
		{
			return;
		}
		if(apply)
		{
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
			// Clearing zeroes only this side's damage value, matching the side written when
			// marking.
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
		// Any non-zero direction mirrors the sword with a negative y scale.
		if(direction != 0)
		{
			transform.localScale = new Vector3(1, -2,1);
		}
	}
	
	public void destroy()
	{
		// Clearing follows the same checks as spawn and uses the recorded flags, so panels that
		// were never marked are left alone.
		applyDmg(currentPanel, false);
		if(up)
		{
			applyDmg(panelUp, false);
		}
		if(down)
		{
			applyDmg(panelDown, false);
		}
		if(direction == 0)
		{
			if(fullExtend)
			{
				applyDmg(currentPanel - 1, false);
			}
			if(upExtend)
			{
				applyDmg(panelUp - 1, false);
			}
			if(downExtend)
			{
				applyDmg(panelDown - 1, false);
			}
		}
		else
		{
			if(fullExtend)
			{
				applyDmg(currentPanel + 1, false);
			}
			if(upExtend)
			{
				applyDmg(panelUp + 1, false);
			}
			if(downExtend)
			{
				applyDmg(panelDown + 1, false);
			}
		}
		Destroy(gameObject);
	}
	
	public void setParent(GameObject g)
	{
		parent = g;
	}
	
}
