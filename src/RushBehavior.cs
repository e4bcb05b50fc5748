/*
 * Runs a summoned attacker that slashes repeatedly, then warps away, frees its panel and destroys
 * itself. For each slash it warps beside a panel taken from possibleTargets, marks that panel
 * yellow and damages it for 30. Spawn starts the chain of start, the repeated attack, and leave.
 * move and the warp helpers hide the model while it changes panel, and changeLocation keeps panel
 * occupancy in step with its position.
 */
using UnityEngine;
using System.Collections;

public class RushBehavior : MonoBehaviour {
	
	GameObject warpEffect;
	int panelLocation;
	int lastPanel;
	int target;
	GameObject parent;
	int count;

	bool[] invisList = new bool[1];
	float speed = 0.2f;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void Spawn (int location, GameObject parent)
	{
		// parent is set after StartCoroutine, which runs start only up to its first yield, so
		// parent is in place before attack reads it.
		changeLocation (location);
		StartCoroutine(start ());
		this.parent = parent;
	}

	IEnumerator start(){
		gameObject.animation.Play ("Start");
		yield return new WaitForSeconds(animation.clip.length);
		gameObject.animation.Play("Idle");
		yield return new WaitForSeconds(animation.clip.length);
		StartCoroutine(attack());
	}

	int findNewTarget(){
		foreach (int panel in ControllerBehavior.possibleTargets(gameObject)) {
			// Takes the first candidate that differs from lastPanel, so a slash avoids repeating
			// the previous pick when another candidate exists.
			if(panel!=lastPanel){
				print(lastPanel);
				print(panel);
				if(ControllerBehavior.isEnemyOnPanel(panel).layer==9 && ControllerBehavior.isEnemyOnPanel(panel) != parent ){
				}
				// Mirrored only in a two-player battle; a virus's panel is already the real one.
				lastPanel = ControllerBehavior.multi ? BattlesquareBehavior.calculateMirroredPanel(panel) : panel;
				return lastPanel;
			}
		}
		// When every candidate equals lastPanel, falls back to the first one; this requires at
		// least one candidate.
		return ControllerBehavior.possibleTargets(gameObject)[0];
	}

	IEnumerator attack(){

		target = findNewTarget();
		// Warps to target-1, then strikes the target, also when the warp is blocked.
		StartCoroutine (move (.13f, target - 1));
		gameObject.animation.Play("Slash");
		yield return new WaitForSeconds(animation.clip.length/3);
		hitFX ();
		// The panel is marked yellow for the slash and set back to empty three quarters of a clip
		// later.
		ControllerBehavior.panels[target].GetComponentInChildren<BattlesquareBehavior>().setYellow();
		ControllerBehavior.panels [target].GetComponentInChildren<BattlesquareBehavior>().ApplyDamageBlue (30, true, ControllerBehavior.Element.Null, gameObject);
		yield return new WaitForSeconds(animation.clip.length*3/4);
		ControllerBehavior.panels[target].GetComponentInChildren<BattlesquareBehavior>().setEmpty();
		gameObject.animation.Play("Idle");
		yield return new WaitForSeconds(speed);
		// count rises only after the next attack has started. With count starting at 0, the checks
		// see 0, 1, 2 and then 3, giving four slashes before leave.
		if(count<3)
			StartCoroutine(attack());
		else
			StartCoroutine(leave());
		count ++;
	}

	void hitFX(){
		// The hit effect is spawned only when something occupies the target panel.
		if(ControllerBehavior.panels[target].GetComponentInChildren<BattlesquareBehavior>().isOccupied){
			GameObject g = InstantiateExtension.InstantiateLayered(this,Resources.Load<GameObject>("Prefabs/Effects/HitEffect"));
			g.GetComponentInChildren<HitEffectBehavior>().Setup(ControllerBehavior.panels[target],target);
		}
	}
	
	IEnumerator leave(){
		yield return new WaitForEndOfFrame ();
		StartCoroutine(move(.13f,lastPanel));
		ControllerBehavior.panels [panelLocation].GetComponentInChildren<BattlesquareBehavior>().Occupy(false,gameObject);
		Destroy(gameObject);
	}
	
	IEnumerator move (float waitTime, int moveTo)
	{
		warpInvis ();
		warpEffect = InstantiateExtension.InstantiateLayered(this,Resources.Load<GameObject>("Prefabs/Effects/warping"));
		// The warp effect is spawned at the old panel before changeLocation moves this object.
		warpEffect.GetComponent<WarpBehavior>().spawn(waitTime, panelLocation, panelLocation, null);		changeLocation (moveTo);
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
			g.enabled = invisList [i];
			i++;
		}
		invisList = new bool[1];
	}
	
	public void changeLocation (int panelToMoveTo)
	{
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
