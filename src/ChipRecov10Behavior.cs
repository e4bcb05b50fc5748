/*
 * Heals the player by a fixed amount. Use spawns the heal effect on the player, adds heal to HP
 * and clamps the result at fullHP.
 */
using UnityEngine;

public class ChipRecov10Behavior : MonoBehaviour, Chip {
	
	private ChipBehavior mainChipBehavior;
	
	/// <summary>
	/// The amount added per use, separate from the 0 passed to Setup.
	/// </summary>
	private int heal = 10;
	// Use this for initialization
	void Awake () {
		mainChipBehavior = GetComponent<ChipBehavior>();
		Setup ();
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	public void Setup() {
		mainChipBehavior.Setup(this,0,'*',ControllerBehavior.Element.Recovery, Type.Standard,"Recover 10HP","Recov10");
	}
	
	public void Use(GameObject player) {
		GameObject heal_VFX = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Effects/HealEffect"));
		heal_VFX.GetComponent<HealEffectBehavior>().Setup(player);
		player.GetComponentInChildren<PlayerBehavior> ().HP += heal;
		// Clamp example: at 95 of 100 HP, 95 + 10 = 105 is cut back to 100.
		if (player.GetComponentInChildren<PlayerBehavior> ().HP > player.GetComponentInChildren<PlayerBehavior> ().fullHP) {
			player.GetComponentInChildren<PlayerBehavior> ().HP = player.GetComponentInChildren<PlayerBehavior> ().fullHP;
		}
	}
}
