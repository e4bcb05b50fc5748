/*
 * Places a Fire-element blade that hits its panel and one neighbour in its facing until its owner
 * is gone. Update destroys the blade when parent is null, so setParent has to be called before the
 * first Update. destroy zeroes the matching side's damage value and removes the highlight on every
 * panel the blade hit.
 */
using UnityEngine;

public class fireBladeBehavior : MonoBehaviour {
	public int damage;
	bool fullExtend;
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
		// Direction must be set before applyDmg runs, since it decides whether the red or the blue
		// damage call is made.
		changeDirection(direct);
		damage = dmg;
		currentPanel = loc;
		transform.position = ControllerBehavior.panels[loc].transform.position;
		applyDmg(loc, true);
		// Direction 0 extends to loc − 1 and any other value extends to loc + 1, but only when
		// that panel entry is not null. fullExtend records the extension so destroy clears the
		// same panel.
		if(direction == 0)
		{
			if(ControllerBehavior.panels[loc-1] != null)
			{
				applyDmg(loc-1, true);
				fullExtend = true;
			}
		}
		else
		{
			if(ControllerBehavior.panels[loc+1] != null)
			{
				applyDmg(loc+1, true);
				fullExtend = true;
			}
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
			this.transform.localScale = new Vector3(0.4f, -1.6f, 1);
		}
	}
	
	public void destroy()
	{
		applyDmg(currentPanel, false);
		if(direction == 0)
		{
			if(fullExtend)
			{
				applyDmg(currentPanel-1, false);
			}
		}
		else
		{
			if(fullExtend)
			{
				applyDmg(currentPanel+1,false);
			}
		}
		Destroy(this.gameObject);
	}
	
	public void setParent(GameObject g)
	{
		parent = g;
	}
}
