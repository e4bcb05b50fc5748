/*
 * Throws a MiniBomb. Use starts the player's throwing animation and a coroutine that waits partway
 * through the Throwing clip. The coroutine then spawns the bomb prefab and sets up its flight from
 * the player's panel to three panels ahead, with 50 passed through calculateDamage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipMiniBomb : MonoBehaviour, Chip {
	
	private ChipBehavior mainChipBehavior;
	
	// Use this for initialization
	void Awake () {
		// Must be assigned before Setup, which calls into it.
		mainChipBehavior = GetComponent<ChipBehavior>();
		Setup ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Setup() {
		mainChipBehavior.Setup(this,50,'B',ControllerBehavior.Element.Null, Type.Standard,"Throws a bomb 3 squares","MiniBomb");
	}
	
	public void Use(GameObject player) {
		player.GetComponentInChildren<PlayerBehavior> ().throwing ();
		StartCoroutine(bombSpawnDelay(player));
	}

	IEnumerator bombSpawnDelay(GameObject player) {
		//wait half the length of the throwing animation
		yield return new WaitForSeconds(player.animation["Throwing"].length / 2);
		GameObject minibomb = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/minibomb"));
		// Start and end panels both come from currentPanelIndex, so from panel 2 the bomb travels
		// to panel 5.
		minibomb.GetComponent<tossedObjectBehavior> ().setup (player.GetComponentInChildren<PlayerBehavior> ().currentPanelIndex, player.GetComponentInChildren<PlayerBehavior> ().currentPanelIndex + 3, false , mainChipBehavior.calculateDamage(50), ControllerBehavior.Element.Null, true);
	}
}
