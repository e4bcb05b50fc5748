/*
 * Summons Rush. Use reads the player's current panel and spawns the Rush prefab one panel ahead,
 * handing it the player as parent; the summoned object does the rest.
 */
using UnityEngine;

public class ChipRush : MonoBehaviour, Chip {
	
	private ChipBehavior mainChipBehavior;
	// Use this for initialization
	void Awake () {
		mainChipBehavior = GetComponent<ChipBehavior>();
		Setup ();
	}
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Setup() {
		mainChipBehavior.Setup(this,30,'*',ControllerBehavior.Element.Null, Type.Mega,"High speed wrench action. Woof!","Rush");
	}
	
	public void Use(GameObject player) {
		Summon (player.GetComponentInChildren<PlayerBehavior>().currentPanelIndex, player);
	}
	
	void Summon(int location, GameObject parent) {
		GameObject rush = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Other/Rush"));
		// From panel 3, Rush appears on panel 4.
		rush.GetComponentInChildren<RushBehavior>().Spawn(location + 1, parent);
	}
}
