/*
 * Swings a pickaxe that sends a shockwave down the row. Use starts the player's pick animation and
 * a coroutine that spawns the pick at once. At 0.6 of the Pick clip the coroutine launches the
 * shockwave one panel ahead with 60 passed through calculateDamage. It removes the pick at the
 * clip's end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipShockwaveBehavior : MonoBehaviour, Chip {
	
	private ChipBehavior mainChipBehavior;
	
	/// <summary>
	/// Holds the most recent shockwave spawned by Pick.
	/// </summary>
	GameObject shockwave;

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

	public void Setup(){
		mainChipBehavior.Setup(this,60,'A',ControllerBehavior.Element.Null, Type.Standard,"Swing pick to send shockwave down row","Shockwave");
	}

	public void Use(GameObject player){
		player.GetComponent<PlayerBehavior>().picking();
		StartCoroutine(Pick(player.animation["Pick"].length, player));
	}

	IEnumerator Pick(float waitTime, GameObject player){
		GameObject pick = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/pickAxe"));
		pick.GetComponent<pickBehavior>().spawn(player);
		yield return new WaitForSeconds(waitTime * 0.6f);
		shockwave = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/shockwave"));
		shockwave.GetComponent<ShockwaveBehaviour>().spawn(player.GetComponentInChildren<PlayerBehavior>().currentPanelIndex + 1, mainChipBehavior.calculateDamage(60), 1, 35);
		// Together with 0.6 above, this ends on the clip length; a 1 s clip removes the pick at 1
		// s.
		yield return new WaitForSeconds(waitTime * 0.4f);
		pick.GetComponent<pickBehavior>().destroy();
	}
}
