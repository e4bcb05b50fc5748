/*
 * Performs the LifeSword slash. Use starts a coroutine timed by the player's Slash clip. The
 * coroutine starts the slash pose and sound, and waits 0.3 of the clip. It then spawns the sword
 * one panel ahead with 400 passed through calculateDamage, and destroys it 0.4 of the clip later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipLifeswordBehavior : MonoBehaviour, Chip {
	
	private ChipBehavior mainChipBehavior;
	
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
		mainChipBehavior.Setup(this,400,'A',ControllerBehavior.Element.Null, Type.ProgramAdvance,"Cuts enemy in front! range: 2+3","LifeSword");
	}
	
	public void Use (GameObject player) {
		StartCoroutine(slash(player.animation["Slash"].length, player));
	}
	
	IEnumerator slash(float waitTime, GameObject player) {
		player.GetComponent<PlayerBehavior>().slashing();
		// The sound comes from an AudioSource under this chip, not under the player.
		GetComponentInChildren<AudioSource>().Play();
		yield return new WaitForSeconds(waitTime * 0.3f);
		GameObject lifesword = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/lifeSword"));
		lifesword.GetComponent<LifeSwordBehavior>().setParent(this.gameObject);
		// The target panel is currentPanelIndex + 1, so a player on panel 4 spawns the sword on
		// panel 5.
		lifesword.GetComponent<LifeSwordBehavior>().spawn(player.GetComponentInChildren<PlayerBehavior>().currentPanelIndex + 1, mainChipBehavior.calculateDamage(400), 1);
		yield return new WaitForSeconds(waitTime * 0.4f);
		lifesword.GetComponent<LifeSwordBehavior>().destroy();
	}
}
