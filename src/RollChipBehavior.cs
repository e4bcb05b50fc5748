/*
 * Runs a one-shot summoned attacker that strikes the first enemy found for 30 damage and then
 * warps away and destroys itself. The screen stays dimmed until it leaves. Spawn starts the
 * coroutine chain start, main and leave, and each step waits on animation lengths. move, warpInvis
 * and warpAppear hide the model during each warp and restore it afterwards. Update cycles a
 * four-frame attack texture and swaps between the attack plane and the hair model.
 */
using UnityEngine;
using System.Collections;

public class RollChipBehavior : MonoBehaviour {

	GameObject warpEffect;
	int panelLocation;
	int lastPanel;
	int target;
	GameObject parent;
	GameObject hair;
	GameObject hairduo;
	int timer;

	bool[] invisList = new bool[1];
	float speed = 0.2f;

	Texture[] hairframes = new Texture[4];
	bool attacking;
	// Use this for initialization
	void Start () {
		hairframes[0] = Resources.Load("Textures/Attacks/attack1",typeof(Texture)) as Texture;
		hairframes[1] = Resources.Load("Textures/Attacks/attack2",typeof(Texture)) as Texture;
		hairframes[2] = Resources.Load("Textures/Attacks/attack3",typeof(Texture)) as Texture;
		hairframes[3] = Resources.Load("Textures/Attacks/attack4",typeof(Texture)) as Texture;
		// Both named children must exist, because print and Update dereference them without
		// checks.
		hair = findObjectInRoll("RollAttackPlane");
		hairduo = findObjectInRoll("RollHair");
		print(hairduo.name);
	}

	GameObject findObjectInRoll(string name)
	{
		// Returns the GameObject of the first component whose object has the given name, searching
		// this object and its children, or null if there is none.
		foreach (Component g in gameObject.GetComponentsInChildren<Component>()) {
			if(g.gameObject.name == name){return g.gameObject;}
		}
		return null;
	}

	// Update is called once per frame
	void Update () {
		ControllerBehavior.startDim(.1f);
		hair.renderer.material.mainTexture = hairframes[timer];

		// When not attacking and a warp effect exists, neither branch runs, so the renderers
		// hidden by warpInvis stay hidden.
		if(attacking){
			hair.GetComponentInChildren<MeshRenderer>().enabled = true;
			hairduo.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
		}
		else if(warpEffect == null){
			hair.GetComponentInChildren<MeshRenderer>().enabled = false;
			hairduo.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
		}

		// Advances one texture frame per rendered frame, cycling through 0 to 3.
		timer += 1;
		if(timer>3){timer=0;}
	}

	public void Spawn (int location, GameObject parent)
	{
		this.parent = parent;
		changeLocation (location);
		StartCoroutine(start ());
	}

	IEnumerator start(){
		gameObject.animation.Play ("chipstart");
		yield return new WaitForSeconds(animation.clip.length);
		transform.Translate(0f,.5f,0f);
		StartCoroutine (main ());
	}

	IEnumerator main(){

		target = getLocationFromEnemy(findNearestEnemy());
		// Warps to the panel just below the target index, for example 13 for an enemy on 14. If
		// that panel is occupied, changeLocation leaves the chip where it is, but the strike still
		// lands on target.
		StartCoroutine (move (.13f, target-1));
		yield return new WaitForSeconds (.2f);
		gameObject.animation.Play("chipattack");
		ControllerBehavior.panels [target].GetComponentInChildren<BattlesquareBehavior>().ApplyDamageBlue (30, false, ControllerBehavior.Element.Null, gameObject);
		attacking = true;
		yield return new WaitForSeconds (animation["chipattack"].length);
		attacking = false;
		hair.renderer.enabled=false;
		gameObject.animation.Play("chipend");
		yield return new WaitForSeconds (animation["chipend"].length);
		StartCoroutine(leave());

	}

	IEnumerator leave(){
		yield return new WaitForEndOfFrame ();
		StartCoroutine(move(.13f,panelLocation));
		ControllerBehavior.panels [panelLocation].GetComponentInChildren<BattlesquareBehavior>().Occupy (false,gameObject);
		ControllerBehavior.endDim();
		Destroy(gameObject);
	}

	GameObject findNearestEnemy(){
		// Returns the first entry of enemies. Other players are considered only in multiplayer and
		// only when enemies is empty.
		foreach(GameObject g in ControllerBehavior.enemies){
			return g;
		}
		if(ControllerBehavior.multi){
			foreach(GameObject g in ControllerBehavior.player){
				if(g !=parent){
					return g;
				}
			}
		}
		return null;
	}

	public int getLocationFromEnemy(GameObject enemy){
		if(enemy.GetComponentInChildren<EnemyBehavior>()!=null){
			return enemy.GetComponentInChildren<EnemyBehavior>().panelLocation;
		}
		else if(enemy.layer == 9){
			return BattlesquareBehavior.calculateMirroredPanel(enemy.GetComponentInChildren<PlayerBehavior>().currentPanelIndex);
		}
		return enemy.GetComponentInChildren<PlayerBehavior>().currentPanelIndex;
	}

	IEnumerator move (float waitTime, int moveTo)
	{
		warpInvis ();
		warpEffect = InstantiateExtension.InstantiateLayered(this,Resources.Load<GameObject>("Prefabs/Effects/warping"));
		warpEffect.GetComponent<WarpBehavior>().spawn(waitTime, panelLocation, panelLocation, null);
		changeLocation (moveTo);
		// The warp lasts twice waitTime, which is 0.26 s for the 0.13 used here.
		yield return new WaitForSeconds (waitTime * 2);
		Destroy (warpEffect);
		warpAppear ();
	}

	void warpInvis ()
	{
		int i = 0;
		invisList = new bool[GetComponentsInChildren<Renderer> ().Length];
		foreach (Renderer g in GetComponentsInChildren<Renderer> ()) {
			invisList [i] = g.enabled;
			g.enabled = false;
			i++;
		}
	}

	void warpAppear ()
	{
		int i = 0;
		foreach (Renderer g in GetComponentsInChildren<Renderer> ()) {
			// Relies on the same renderers in the same order that warpInvis saw; a change in
			// between misaligns or overruns invisList.
			g.enabled = invisList [i];
			i++;
		}
		invisList = new bool[1];
	}

	public void changeLocation (int panelToMoveTo)
	{
		// Does nothing when the target panel is occupied, so panelLocation and occupancy stay
		// unchanged.
		if (!ControllerBehavior.isOccupied (panelToMoveTo, gameObject)) {
			
			if (ControllerBehavior.panels [panelLocation] != null) {
				ControllerBehavior.panels [panelLocation].GetComponent<BattlesquareBehavior> ().Occupy (false, gameObject);
			}
			
			transform.position = ControllerBehavior.panels [panelToMoveTo].transform.position;
			ControllerBehavior.panels [panelToMoveTo].GetComponent<BattlesquareBehavior> ().Occupy (true, gameObject);
			panelLocation = panelToMoveTo;
		}
	}
}
