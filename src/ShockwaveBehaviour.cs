/*
 * Moves a shockwave along a row one panel per action period. It damages each panel it enters and
 * marks it yellow, and it clears the damage and mark on the panel it leaves. Direction 0 steps
 * toward lower indices and writes red damage. Direction 1 steps toward higher indices, writes blue
 * damage and mirrors the model. When the next panel is null, it sets destroyed and destroys
 * itself.
 */
using UnityEngine;

public class ShockwaveBehaviour : MonoBehaviour {
	public int damage;
	private int currentPanel = 27;
	private int timer;
	private int actionTime = 35;
	private int direction;
	private int directionalMovement=1;
	public bool destroyed;
	// Use this for initialization
	void Start () {
		transform.parent = GameObject.Find("OnScreen").transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (timer == actionTime)    
		{
			// At a null next panel, the current panel's mark and damage are cleared here, because
			// no later Movement will do it.
			if(ControllerBehavior.panels[currentPanel-directionalMovement] == null)
			{
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ChangeYellow(false,gameObject);
				if(direction==0)
					ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().damageValueRed = 0;
				else if(direction==1)
					ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().damageValueBlue = 0;
				destroyed = true;
				Destroy (gameObject);
			}
			else{
				Movement(currentPanel-directionalMovement,true);
			}
			
		}
		else if(timer>actionTime)
		{
			timer = 0;
		}
		timer += 1;
	}
	
	void Movement(int location,bool prev)
	{
		//played at the start and end of tile movement
		GetComponentInChildren<AudioSource>().Play();
		transform.position = ControllerBehavior.panels[location].transform.position;
		if(direction==0)
		{
			ControllerBehavior.panels [location].GetComponent<BattlesquareBehavior>().ApplyDamageRed (damage, true, ControllerBehavior.Element.Null, gameObject);

		}
		else if(direction==1)
		{
			ControllerBehavior.panels [location].GetComponent<BattlesquareBehavior>().ApplyDamageBlue (damage, true, ControllerBehavior.Element.Null, gameObject);

		}
		ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().ChangeYellow(true,gameObject);
		
		// prev is false only for the spawn call, when there is no earlier panel to clear.
		// currentPanel still names the old panel until the last line of this method.
		if(prev){

			if(direction==0)
			{
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().damageValueRed = 0;
			}
			else if(direction==1)
			{
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().damageValueBlue = 0;
			}
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ChangeYellow(false,gameObject);

		}
		animation["Default Take"].speed = 2;
		animation.Play("Default Take");
		currentPanel = location;
	}
	
	public void spawn (int loc, int dmg, int direct, int speed)
	{
		damage = dmg;
		currentPanel = loc;
		changeDirection(direct);
		// The spawn panel is damaged immediately rather than after the first period.
		Movement (loc,false);
		actionTime = speed;
	}
	
	void changeDirection(int d)
	{
		direction = d;
		if(direction!=0)
		{
			transform.localScale = new Vector3(.75f,.75f,-.75f);
			directionalMovement=-1;

		}
	}
}
