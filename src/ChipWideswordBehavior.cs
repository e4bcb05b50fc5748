/*
 * Performs the Widesword slash. Use starts a coroutine timed by the player's Slash clip. The
 * coroutine starts the slash pose and this chip's sound, and waits 0.3 of the clip. It then spawns
 * the widesword one panel ahead with 80 passed through calculateDamage, and destroys it 0.4 of the
 * clip later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipWideswordBehavior : MonoBehaviour, Chip {
	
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
		mainChipBehavior.Setup(this,80,'A',ControllerBehavior.Element.Null, Type.Standard,"Cuts enemy in front! range: 3","Widesword");
	}
	
	public void Use (GameObject player) {
		StartCoroutine(slash(player.animation["Slash"].length, player));
	}
	
	IEnumerator slash(float waitTime, GameObject player) {
		player.GetComponent<PlayerBehavior>().slashing();
		GetComponentInChildren<AudioSource>().Play();
		yield return new WaitForSeconds(waitTime * 0.3f);
		GameObject widesword = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/wideSword"));
		widesword.GetComponent<WideswordBehaviour>().setParent(this.gameObject);
		// From panel 1 the widesword spawns on panel 2.
		widesword.GetComponent<WideswordBehaviour>().spawn(player.GetComponentInChildren<PlayerBehavior>().currentPanelIndex + 1, mainChipBehavior.calculateDamage(80), 1);
		yield return new WaitForSeconds(waitTime * 0.4f);
		widesword.GetComponent<WideswordBehaviour>().destroy();
	}
}
