/*
 * Drives a targeting reticle tied to one of three cannon types. Each frame it first checks whether
 * it sits on the first player's panel, and if so it locks itself and its cannon. Otherwise it
 * steps one panel toward lower indices every action period. When the next panel is null, it stops
 * the cannon's attack and destroys itself. spawn places it and sets damage and speed, and
 * setCannon binds the cannon it reports to.
 */
using UnityEngine;

public class ReticleBehaviour : MonoBehaviour 
{
	private int damage;
	public int currentPanel = 27;
	private int timer;
	private int actionTime = 15;
	private int cannonType;
	private GameObject parent;
	private CanodumbBehavior cannon;
	private Canodumb2Behavior cannon2;
	private Canodumb3Behavior cannon3;
	private bool lockedOn;

	void Start () 
	{
		transform.parent = GameObject.Find("OnScreen").transform;
	}
	
	void Update () 
	{
		if(lockedOn==false){
			checkForMega(currentPanel);
			// The timer resets to 0 on the frame after acting, so a step happens every
			// actionTime+1 frames, which is 16 for the default of 15.
			if (timer == actionTime)    
			{
				if(ControllerBehavior.panels[currentPanel-1] == null)
				{
					if(cannonType == 1)
					{
						cannon.attacking=false;
					}
					else if(cannonType == 2)
					{
						cannon2.attacking=false;
					}
					else if(cannonType == 3)
					{
						cannon3.attacking=false;
					}			
					Destroy(gameObject);
				}
				else{
					Movement(currentPanel-1);
				}
				
			}
			else if(timer>actionTime)
			{
				timer = 0;
			}
			timer += 1;
		}

		// setCannon must run before the first Update; otherwise all three references are null and
		// the reticle destroys itself at once.
		if(cannon==null && cannon2==null && cannon3==null){
			Destroy(gameObject);
		}
	}
	
	void Movement(int location)
	{
		transform.position = ControllerBehavior.panels[location].transform.position;
		currentPanel = location;
	}

	void checkForMega(int thisPanel){		
			// Only the first entry of player is compared.
			if(thisPanel == ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex){
				lockedOn = true;
				if(cannonType == 1)
					cannon.locked = true;
				else if(cannonType == 2)
					cannon2.locked = true;
				else if(cannonType == 3)
					cannon3.locked = true;
				GetComponentInChildren<Renderer>().materials[0].mainTexture = Resources.Load("Textures/white",typeof(Texture2D)) as Texture2D;
				return;
			}
	}
	
	public void applyDmg(bool apply){
		ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ApplyDamageRed(damage, false, ControllerBehavior.Element.Null, gameObject);
		// With apply false, a second call with zero damage on the same panel follows the first
		// call.
		if(!apply){
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ApplyDamageRed(0, false, ControllerBehavior.Element.Null, gameObject);
		}
	}
	
	public void spawn (int loc, int dmg, int speed)
	{
		actionTime = speed;
		damage = dmg;
		currentPanel = loc;
		Movement (loc);
	}

	public void setCannon(GameObject g,int type){
		parent = g;
		cannonType = type;
		if(type == 1)
		{
			cannon = parent.GetComponent<CanodumbBehavior>();

		}
		else if(type == 2)
		{
			cannon2 = parent.GetComponent<Canodumb2Behavior>();
			
		}
		else if(type == 3)
		{
			cannon3 = parent.GetComponent<Canodumb3Behavior>();
			
		}
	}

	public void destroy ()
	{
		applyDmg(false);
		Destroy (gameObject);
	}
	
}
