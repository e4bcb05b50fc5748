/*
 * Runs a three-shot gun attached to a player's arm. spawn binds it to the player and the arm bone,
 * hides every mesh part but one, and starts shoot. shoot fires three times 0.2 s apart, swapping
 * the visible muzzle part and playing the sound each time. Each shot damages every enemy that the
 * player's checkIfEnemyMultiples reports. Update keeps the gun on the arm bone and removes it as
 * soon as the player is hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

public class VulcanBehavior : MonoBehaviour {

	private GameObject Arm;
	private GameObject parent;
	private int damage;
	private int direction;
	private List <int> availablePanels = new List<int>();
	private AudioSource Audio;
	private MeshFilter[] parts = new MeshFilter[2];
	
	// Use this for initialization
	void Awake () 
	{

	}

	void Start () {


	}

	void Update () {
		// spawn must run before the first Update, since Arm and parent are set only there.
		gameObject.transform.position = Arm.transform.position;
		if (parent.GetComponent<PlayerBehavior>().isHit)
		{
			destroy();
		}
	}
	
	public void spawn (int dmg, GameObject player)
	{
		Audio = gameObject.GetComponentInChildren<AudioSource>();
		parent = player;
		Arm = player.GetComponentInChildren<PlayerBehavior>().armBone;
		gameObject.transform.position = Arm.transform.position;
		// The child MeshFilters replace the two-element array. Indices 1, 2, 5 and 6 are used, so
		// at least seven are needed.
		parts = gameObject.GetComponentsInChildren<MeshFilter>();
		foreach(MeshFilter g in parts)
			g.renderer.enabled=false;
		parts[6].renderer.enabled = true;
		damage = dmg;

		StartCoroutine(shoot());
	}

	public void attack(){
		// A null or empty result skips the shot. PlayerBehavior is fetched with GetComponent on
		// parent itself here, not from a child.
		List<GameObject> enemies = parent.GetComponent<PlayerBehavior>().checkIfEnemyMultiples();
		if(enemies!=null && enemies.Count>0){
			foreach(GameObject g in enemies){
				applyDamage(parent.GetComponentInChildren<PlayerBehavior>().getLocationFromEnemy(g), g);
			}
		}
	}

	void applyDamage(int enemyLoc, GameObject target){
		// For a layer 9 parent, the enemy index is passed through calculateMirroredPanel before it
		// is used.
		if(parent.layer == 9){
			enemyLoc = BattlesquareBehavior.calculateMirroredPanel(enemyLoc);
		}
		ControllerBehavior.panels[enemyLoc].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Null, gameObject, 2);
		// Both branches spawn the same dmg prefab; an invulnerable target gets the extra true
		// argument.
		if(!parent.GetComponentInChildren<PlayerBehavior>().getInvulnerableFromEnemy(target)){
			GameObject attack = InstantiateExtension.InstantiateLayered(this,Resources.Load<GameObject>("Prefabs/Attacks/dmg"));
			attack.GetComponent<BustershotBehavior>().spawn(enemyLoc);
		}
		else{
			GameObject attack = InstantiateExtension.InstantiateLayered(this,Resources.Load<GameObject>("Prefabs/Attacks/dmg"));
			attack.GetComponent<BustershotBehavior>().spawn(enemyLoc,true);
		}
	}
	
	void checkAround (int centerLoc)
	{
		int upTile = centerLoc - 10;
		int downTile = centerLoc + 10;
		bool up = false;
		bool down = false;

		if(upTile>0)
		{availablePanels.Add(upTile);up=true;}
		if(downTile<27)
		{availablePanels.Add(downTile);down=true;}

		if (ControllerBehavior.panels [centerLoc+1] != null)
		{availablePanels.Add(centerLoc+1);}
		if (ControllerBehavior.panels [centerLoc-1] != null)
		{availablePanels.Add(centerLoc-1);}
		
		if(down){
			if (ControllerBehavior.panels [downTile+1] != null)
			{availablePanels.Add(downTile+1);}
			if (ControllerBehavior.panels [downTile-1] != null)
			{availablePanels.Add(downTile-1);}
		}
		
		if(up){
			if (ControllerBehavior.panels [upTile+1] != null)
			{availablePanels.Add(upTile+1);}
			if (ControllerBehavior.panels [upTile-1] != null)
			{availablePanels.Add(upTile-1);}
		}
	}

	IEnumerator shoot()
	{
		// Part 5 shows for the first shot, part 1 for the second and part 2 for the third, and
		// each is hidden after its 0.2 s wait.
		parts[5].renderer.enabled = true;
		attack ();
		Audio.Play();
		yield return new WaitForSeconds(.2f);
		parts[5].renderer.enabled = false;
		parts[1].renderer.enabled = true;
		attack ();
		Audio.Play();
		yield return new WaitForSeconds(.2f);
		parts[1].renderer.enabled = false;
		parts[2].renderer.enabled = true;
		attack ();
		Audio.Play();
		yield return new WaitForSeconds(.2f);
		parts[2].renderer.enabled = false;
	}

	public void shotEnable(bool enabler)
	{
	
	}

	public void destroy ()
	{
		Destroy (gameObject);
	}

	GameObject findObjectInPlayer(string name)
	{
		foreach (Component g in parent.gameObject.GetComponentsInChildren<Component>()) {
			if(g.gameObject.name == name){return g.gameObject;}
		}
		return null;
	}
}
