/*
 * Places a Fire sword that hits its panel and the panels one row either side (±10), and removes
 * all of it once its owner, set through setParent, is gone. applyDmg with true adds damage and a
 * highlight for the side chosen by direction; with false it zeroes that side's value and
 * unhighlights.
 */
using UnityEngine;

public class fireSwordBehavior : MonoBehaviour {

	public int damage;
	bool up = false;
	bool down = false;
	GameObject parent;
	int direction;
	int currentPanel = 27;
	
	private void Start () {	
	}
	
	void Update () {
		if(parent == null)
		{
			destroy();
		}
	}
	
	public void spawn(int loc, int dmg, int direct)
	{
		GetComponentInChildren<Renderer>().materials[0].mainTexture = Resources.Load<Texture2D>("Textures/firesword");
		changeDirection(direct);
		damage = dmg;
		currentPanel = loc;
		transform.position = ControllerBehavior.panels[loc].transform.position;
		applyDmg(loc,true);
		// Example: at 15 it hits 5, 15 and 25; at 5, −5 is skipped; at 25, 35 is skipped. up and
		// down let destroy clear exactly the neighbours that were hit.
		if(loc - 10 > 0)
		{
			applyDmg(loc-10, true);
			up = true;
		}
		if(loc + 10 < 27)
		{
			applyDmg(loc+10, true);
			down = true;
		}
	}
	
	public void applyDmg(int panel, bool apply)
	{
		if(apply)
		{
			if(direction == 0)
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ApplyDamageRed(damage, false, ControllerBehavior.Element.Fire, this.gameObject);
			}
			else
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Fire, this.gameObject);
			}
			ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ChangeYellow(true, this.gameObject);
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
			ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
		}
	}
	
	void changeDirection(int d)
	{
		direction = d;
		if(direction != 0)
		{
			this.transform.localScale = new Vector3(1, -1, 1);
		}
	}
	
	public void destroy()
	{
		applyDmg(currentPanel, false);
		if(up)
		{
			applyDmg(currentPanel-10, false);
		}
		if(down)
		{
			applyDmg(currentPanel+10, false);
		}
		Destroy(this.gameObject);
	}
	
	public void setParent(GameObject g)
	{
		parent = g;
	}
}
