/*
 * Summons a sun-gun object that stays out for a fixed three seconds. Use raises the buster, spawns
 * the gundelsol prefab with 120 and plays Shoot. It then starts timedDestroy, which later tears
 * down the gun and its sunlight object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipGunDelSol1 : MonoBehaviour, Chip {
	
	private ChipBehavior mainChipBehavior;
	/// <summary>
	/// Holds the gun spawned by the latest Use so that timedDestroy can reach it.
	/// </summary>
	private GameObject gun;
	
	// Use this for initialization
	void Awake () {
		mainChipBehavior = GetComponent<ChipBehavior>();
		Setup ();
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Setup() {
		mainChipBehavior.Setup(this,120,'*',ControllerBehavior.Element.Null, Type.Standard,"Sunshine appear w/ Button","GunDelSol1");
	}
	
	public void Use(GameObject player) {
		player.GetComponent<PlayerBehavior>().setBuster(3);
		gun = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/gundelsol"));
		gun.GetComponentInChildren<GundelsolBehavior>().spawn(120,player);
		player.animation.Play("Shoot");
		StartCoroutine(timedDestroy());
	}

	IEnumerator timedDestroy() {
		yield return new WaitForSeconds(3f);
		// Unity's null check is also true for a destroyed object, so the teardown is skipped if
		// the gun is already gone.
		if(gun != null) {
			gun.GetComponent<GundelsolBehavior>().destroy();
			gun.GetComponent<GundelsolBehavior>().sunlight.GetComponent<sunlightBehavior>().destroy();
		}
	}
}
