/*
 * Summons Roll. Use reads the player's current panel and spawns the Roll prefab one panel ahead,
 * handing it the player as parent; the summoned object does the rest.
 */
using UnityEngine;

public class ChipRoll : MonoBehaviour, Chip {
	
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
		mainChipBehavior.Setup(this,60,'*',ControllerBehavior.Element.Null, Type.Mega,"Hit enemy and heal some HP","Roll");
	}
	
	public void Use (GameObject player) {
		Summon (player.GetComponentInChildren<PlayerBehavior>().currentPanelIndex, player);
	}
	
	void Summon(int location, GameObject parent) {
		GameObject roll = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Other/Roll"));
		// From panel 3, Roll appears on panel 4.
		roll.GetComponentInChildren<RollChipBehavior>().Spawn(location + 1, parent);
	}
}
