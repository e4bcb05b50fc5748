/*
 * Fires a vulcan burst. Use plays ChipShoot and starts a coroutine that raises the buster and
 * spawns the vulcan prefab with 10 passed through calculateDamage. After a fixed 0.9 s the
 * coroutine lowers the buster, returns to Idle and removes the vulcan.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipVulcan1 : MonoBehaviour, Chip {
	
	private ChipBehavior mainChipBehavior;
	
	// Use this for initialization
	void Awake () {
		mainChipBehavior = GetComponent<ChipBehavior>();
		Setup();
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Setup() {
		mainChipBehavior.Setup(this,10,'S',ControllerBehavior.Element.Null, Type.Standard,"3-shot to pierce 1 panel!","Vulcan1");
	}
	
	public void Use(GameObject player) {
		player.animation.Play("ChipShoot");
		StartCoroutine(Using(player));
	}
	
	IEnumerator Using(GameObject player) { 
		player.GetComponent<PlayerBehavior>().setBuster(3);
		GameObject vulcan = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/vulcan"));
		vulcan.GetComponent<VulcanBehavior>().spawn(mainChipBehavior.calculateDamage(10),player);
		// Unlike the cannon chips, this wait is fixed and not scaled by the clip length.
		yield return new WaitForSeconds(0.9f);
		player.GetComponent<PlayerBehavior>().setBuster(0);
		player.animation.Play("Idle");
		// Unity's null check is true for a destroyed vulcan, which skips the destroy call.
		if(vulcan != null) {
			vulcan.GetComponent<VulcanBehavior>().destroy();
		}
	}
}
