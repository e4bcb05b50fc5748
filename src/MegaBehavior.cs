/*
 * Defines the Mega navi. On Start it copies its stats and buster position into the PlayerBehavior
 * found on itself or its children, and it looks up its buster, sword and arm models by name. It
 * then offers toggles for those models' renderers and a charged shot. The charged shot damages the
 * panel of the enemy that checkIfEnemy reports and spawns a hit marker there.
 */
using UnityEngine;

public class MegaBehavior : MonoBehaviour, NaviBehavior
{

	PlayerBehavior playerBehavior;
	private int hp = 100;
	private int dmg = 1;
	private int chargeDmg = 10;
	
	private string naviName = "Mega";
	
	
	private ControllerBehavior.Element elm;
	
	
	private Vector3 positionAdjustment = new Vector3(0, -0.1f, 0); 
	
	GameObject buster, arm, sword;
	
	void Start ()
	{
		playerBehavior = gameObject.GetComponentInChildren<PlayerBehavior>();
	
		playerBehavior.HP = hp;
		playerBehavior.fullHP = hp;
		playerBehavior.damage = dmg;
		playerBehavior.chargeDamage = chargeDmg;
		playerBehavior.naviName = naviName;
		playerBehavior.element = elm;
		playerBehavior.naviBehavior = this;
		playerBehavior.positionAdjustment = positionAdjustment;
		playerBehavior.busterLocation = new Vector3(1.4f, 1.8f, -0.8f);
		playerBehavior.canCharge = true;
		
		playerBehavior.armBone = NaviHelperMethods.findObjectInNavi(gameObject, "forearm_r");
		
		buster = NaviHelperMethods.findObjectInNavi(gameObject, "Buster");
		sword = NaviHelperMethods.findObjectInNavi(gameObject, "Sword");
		arm = NaviHelperMethods.findObjectInNavi(gameObject, "Arm");
	}
	
	public void busterVisibility(bool state)
	{
		if(state)
		{
			buster.renderer.enabled = true;
		}
		else
		{
			buster.renderer.enabled = false;
		}
	}
	
	public void armVisibility(bool state)
	{
		if(state)
		{
			arm.renderer.enabled = true;
		}
		else
		{
			arm.renderer.enabled = false;
		}
	}
	
	public void swordVisibility(bool state)
	{
		if(state)
		{
			sword.renderer.enabled = true;
		}
		else
		{
			sword.renderer.enabled = false;
		}
	}
	
	public void throwState() 
	{
		buster.renderer.enabled = false;

		sword.renderer.enabled = false;
		arm.renderer.enabled = true;
	}
	
	
	public void chargeShot() 
	{
		PlayerBehavior p = gameObject.GetComponentInChildren<PlayerBehavior>();
		// A busy player ignores the charged shot entirely, so none of the flags at the end are
		// reset in that case.
		if(!p.busy){
			p.setBuster(1);
			p.animation.CrossFade("Shoot", .05f);
			
			if(p.checkIfEnemy() != null)
			{
				int panel = -1;
				// On layer 9 the enemy's location is mirrored before the panels are indexed; on
				// any other layer it is used as is.
				if(gameObject.layer != 9)
				{
					int defenderPanel = p.getLocationFromEnemy(p.checkIfEnemy());
					
					ControllerBehavior.panels[defenderPanel].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(chargeDmg, false, ControllerBehavior.Element.Null, gameObject, 1);
					
					panel = defenderPanel;
				}
				else
				{
					int defenderPanel = BattlesquareBehavior.calculateMirroredPanel(p.getLocationFromEnemy(p.checkIfEnemy()));
					
					ControllerBehavior.panels[defenderPanel].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(chargeDmg, false, ControllerBehavior.Element.Null, gameObject, 1);
					panel = defenderPanel;
				}
				// The hit marker is spawned only when the enemy is not invisible. An invulnerable
				// enemy still gets a marker, but with the extra true argument to spawn.
				if(!p.getInvisibleFromEnemy(p.checkIfEnemy()))
				{
					if(!p.getInvulnerableFromEnemy(p.checkIfEnemy()))
					{
						GameObject hit = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/dmg"));
						if(gameObject.layer==9)
						{
							// On layer 9 the panel index, which was already mirrored above, passes
							// through calculateMirroredPanel a second time before spawning.
							panel = BattlesquareBehavior.calculateMirroredPanel(panel);
						}
						// The marker goes onto layer 8, replacing the navi layer that
						// InstantiateLayered gave it.
						hit.layer = 8;
						hit.GetComponent<BustershotBehavior>().spawn(panel);
					}
					else
					{
						GameObject hit = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/dmg"));
						if(gameObject.layer==9)
						{
							panel = BattlesquareBehavior.calculateMirroredPanel(panel);
						}
						hit.layer = 8;
						hit.GetComponent<BustershotBehavior>().spawn(panel, true);
					}
				}
			}
			
			StartCoroutine (p.WaitForShootingAnimation(p.animation["Shoot"].length));
			// This check runs before charge is cleared: a charge of 200 or more sets damage back
			// to 1.
			if(p.charge >= 200){
				playerBehavior.damage = 1;
			}
			p.charge = 0;
			p.isShooting = false;
			p.busy = false;
		}
	}
	
	void Update() {
	}
}
