/*
 * Fires a cannon shot for the player. Awake binds the ChipBehavior on the same object and
 * registers this chip with it. Use plays ChipShoot and starts a coroutine that spawns the cannon
 * prefab, fires it, disables its shot, then returns the player to Idle and removes the cannon.
 * Every wait is a fraction of the ChipShoot clip length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipCannonBehavior: MonoBehaviour, Chip {
	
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
		mainChipBehavior.Setup(this,40,'A',ControllerBehavior.Element.Null, Type.Standard,"Cannon attack to 1 enemy","Cannon");
	}
	
	public void Use(GameObject player) {
		player.animation.Play("ChipShoot");
		StartCoroutine(Using(player,player.animation["ChipShoot"].length));
	}

	IEnumerator Using(GameObject player, float waittime) { 
		player.GetComponent<PlayerBehavior>().setBuster(3);
		GameObject cannon = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/cannon"));
		cannon.GetComponent<CannonBehavior> ().spawn (mainChipBehavior.calculateDamage(40), player);
		// The waits add up to 1.5 clip lengths. With a 1 s clip, the attack fires at 0.3 s, the
		// shot is disabled at 0.7 s and cleanup runs at 1.5 s.
		yield return new WaitForSeconds(waittime * 0.3f);
		cannon.GetComponent<CannonBehavior>().attack ();
		yield return new WaitForSeconds(waittime * 0.4f);
		cannon.GetComponent<CannonBehavior>().shotEnable (false);
		yield return new WaitForSeconds(waittime * 0.8f);
		player.transform.localPosition += new Vector3 (0.2f,0,0);
		player.GetComponent<PlayerBehavior>().setBuster(0);
		player.animation.Play("Idle");
		cannon.GetComponent<CannonBehavior> ().destroy ();
	}
}
