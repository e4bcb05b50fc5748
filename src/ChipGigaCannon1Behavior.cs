/*
 * Fires the larger cannon variant with the same cannon prefab and timing as the basic cannon, and
 * 300 passed both to Setup and to calculateDamage. Use plays ChipShoot and starts a coroutine that
 * spawns the cannon, fires it, disables its shot, then restores the player and removes the cannon.
 * Waits are fractions of the clip length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipGigaCannon1Behavior: MonoBehaviour, Chip {

	private ChipBehavior mainChipBehavior;

	// Use this for initialization
	void Awake () {
		// Must be assigned before Setup, which calls into it.
		mainChipBehavior = GetComponent<ChipBehavior>();
		Setup ();
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Setup() {
		mainChipBehavior.Setup(this,300,'A',ControllerBehavior.Element.Null, Type.ProgramAdvance,"Cannon attack to 3x3 square","GigaCannon1");
	}
	
	public void Use(GameObject player) {
		player.animation.Play("ChipShoot");
		StartCoroutine(Using(player,player.animation["ChipShoot"].length));
	}

	IEnumerator Using(GameObject player, float waittime) { 
		player.GetComponent<PlayerBehavior>().setBuster(3);
		GameObject cannon = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/cannon"));
		cannon.GetComponent<CannonBehavior> ().spawn (mainChipBehavior.calculateDamage(300), player);
		// With a 1 s clip: attack at 0.3 s, shot disabled at 0.7 s, cleanup at 1.5 s.
		yield return new WaitForSeconds(waittime * 0.3f);
		cannon.GetComponent<CannonBehavior>().attack ();
		yield return new WaitForSeconds(waittime * 0.4f);
		cannon.GetComponent<CannonBehavior>().shotEnable (false);
		yield return new WaitForSeconds(waittime * 0.8f);
		// Moves the player 0.5 units along local x, against 0.2 in the basic cannon.
		player.transform.localPosition += new Vector3 (0.5f,0,0);
		player.GetComponent<PlayerBehavior>().setBuster(0);
		player.animation.Play("Idle");
		cannon.GetComponent<CannonBehavior> ().destroy ();
	}
}
