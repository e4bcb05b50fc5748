/*
 * Defines the AirHoc chip. Awake registers its 40-damage stats with ChipBehavior, and Use starts
 * the player's swipe and launches the attack at currentPanelIndex + 1, with damage from
 * calculateDamage.
 */
using UnityEngine;

public class ChipAirHocBehavior : MonoBehaviour, Chip{

	ChipBehavior mainChipBehavior;

	void Awake () {
		mainChipBehavior = this.GetComponent<ChipBehavior>();
		Setup();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Setup() {
		mainChipBehavior.Setup(this, 40, '*', ControllerBehavior.Element.Null, Type.Standard, "Ricochet attack to right", "AirHoc");
	}

	public void Use(GameObject player) {
		player.GetComponent<PlayerBehavior>().swiping();
		GameObject airHoc = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/AirHoc"));
		airHoc.GetComponent<airhocBehavior>().spawn(player, mainChipBehavior.calculateDamage(40), player.GetComponentInChildren<PlayerBehavior>().currentPanelIndex + 1);
	}

}
