/*
 * Places a sword on a single panel, where it deals a Null-element hit for the side set by
 * direction and highlights that panel. It clears that panel and destroys itself when destroy is
 * called or when its owner, set through setParent, is gone.
 */
using UnityEngine;

public class swordBehavior : MonoBehaviour {
	public int damage;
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
		// Direction is set before applyDmg, which reads it to pick the red or blue call; the
		// clearing path later zeroes that same side's damage value.
		changeDirection(direct);
		damage = dmg;
		currentPanel = loc;
		transform.position = ControllerBehavior.panels[loc].transform.position;
		applyDmg(loc,true);
	}
	
	public void applyDmg(int panel, bool apply)
	{
		if(apply)
		{
			if(direction == 0)
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ApplyDamageRed(damage, false, ControllerBehavior.Element.Null, this.gameObject);
			}
			else
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Null, this.gameObject);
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
		// Any non-zero direction swaps in the defaultSword texture and flips the y scale.
		if(direction != 0)
		{
			GetComponentInChildren<Renderer>().materials[0].mainTexture = Resources.Load<Texture2D>("Textures/defaultSword");
			this.transform.localScale = new Vector3(0.4f, -0.8f, 1);
		}
	}
	
	public void destroy()
	{
		applyDmg(currentPanel, false);
		Destroy(this.gameObject);
	}
	
	public void setParent(GameObject g)
	{
		parent = g;
	}
}
