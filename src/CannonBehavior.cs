/*
 * Drives a cannon attached to a player's arm. spawn links it to the player and the arm bone,
 * Update keeps it on the arm and destroys it once the player object is gone, and attack fires at
 * the enemy that the player finds. A hit deals blue damage and spawns an explosion on the struck
 * panel. At 300 damage or more, the panels around the target that checkAround collects are hit as
 * well.
 */
using UnityEngine;
using System.Collections.Generic;

public class CannonBehavior : MonoBehaviour {

	GameObject Arm;
	GameObject parent;


	int damage = 0;
	
	int direction = 0;

	List<int> availablePanels = new List<int>();

	MeshFilter[] cannonParts = new MeshFilter[2];
	
	void Awake()
	{
		int i = 0;
		// Child mesh filters fill cannonParts in the order they are returned. The first one is
		// treated as the shot and stays hidden until attack shows it.
		MeshFilter[] meshFilters = gameObject.GetComponentsInChildren<MeshFilter>();
		foreach(MeshFilter theFilter in meshFilters)
		{
			cannonParts[i] = theFilter;
			i++;
		}
		cannonParts[0].renderer.enabled = false;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Arm != null)
			gameObject.transform.position = Arm.transform.position;
		if(parent == null)
		{
			destroy();
		}
	}
	
	public void spawn(int dmg, GameObject player)
	{
		parent = player;
		Arm = player.GetComponentInChildren<PlayerBehavior>().armBone;
		gameObject.transform.position = Arm.transform.position;
		damage = dmg;
	}
	
	public void attack()
	{
		// Each attack nudges the player 0.2 units back along its local x axis.
		parent.transform.localPosition=parent.transform.localPosition + new Vector3(-0.2f, 0, 0);
		shotEnable(true);
		if (parent.GetComponent<PlayerBehavior>().checkIfEnemy() != null)
			{
			applyDamage(parent.GetComponentInChildren<PlayerBehavior>().getLocationFromEnemy(parent.GetComponent<PlayerBehavior>().checkIfEnemy()));
			if(damage >= 300)
			{
				checkAround(parent.GetComponentInChildren<PlayerBehavior>().getLocationFromEnemy(parent.GetComponent<PlayerBehavior>().checkIfEnemy()));
				for(int i = 0; i < availablePanels.Count; i++)
				{
					applyDamage(availablePanels[i]);
				}
			}

		}
	}
	
	void applyDamage(int enemyLoc)
	{
		// For a parent on layer 9, the target index is mirrored with calculateMirroredPanel before
		// damage is applied.
		if(parent.layer == 9)
		{
			enemyLoc = BattlesquareBehavior.calculateMirroredPanel(enemyLoc);
		}
		ControllerBehavior.panels[enemyLoc].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Null, gameObject);
		GameObject explosionObject = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Effects/explosion"));
		explosionObject.GetComponent<ExplosionBehavior>().Setup(enemyLoc, true);
	}

	void checkAround(int centerLoc)
	{
		// Collects up to eight neighbours of the centre. The panels 10 above and 10 below count
		// when their index stays within 1 to 26, and the panels one step left and right on each of
		// those rows count when their panels entry is non-null. Example: centre 12 gives 2, 22,
		// 13, 11, 23, 21, 3 and 1 if all those entries are non-null.
		int upTile = centerLoc-10;
		int downTile = centerLoc+10;
		bool up = false;
		bool down = false;
		if(upTile > 0){availablePanels.Add(upTile);up = true;}
		if(downTile < 27){availablePanels.Add(downTile);down = true;}
		if(ControllerBehavior.panels[centerLoc + 1] != null)
		{
			availablePanels.Add(centerLoc + 1);
		}
		if(ControllerBehavior.panels[centerLoc- 1] != null)
		{
			availablePanels.Add(centerLoc - 1);
		}
		if(down)
		{
			if(ControllerBehavior.panels[downTile + 1] != null)
			{
				availablePanels.Add(downTile + 1);
			}
			if(ControllerBehavior.panels[downTile - 1] != null)
			{
				availablePanels.Add(downTile - 1);
			}
		}
		if(up)
		{
			if(ControllerBehavior.panels[upTile + 1] != null)
			{
				availablePanels.Add(upTile + 1);
			}
			if(ControllerBehavior.panels[upTile - 1] != null)
			{
				availablePanels.Add(upTile - 1);
			}
		}
	}
	
	public void shotEnable(bool enabler)
	{
		cannonParts[0].renderer.enabled = enabler;
	}
	
	public void destroy()
	{
		Destroy(gameObject);
	}
	
	GameObject findObjectInPlayer(string name)
	{
		// Returns the first child object of the parent with the given name, or null if none
		// matches.
		foreach(Component theComponent in parent.gameObject.GetComponentsInChildren<Component>())
		{
			if(theComponent.gameObject.name == name){	return theComponent.gameObject;	}
		}
		return null;
	}
}
