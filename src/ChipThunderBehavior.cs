/*
 * Launches a rolling Elec thunder ball without a coroutine. Use has the player wait out the
 * ChipShoot clip length, then spawns the ball with 40 passed through calculateDamage.
 */
using UnityEngine;

public class ChipThunderBehavior : MonoBehaviour, Chip {
	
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
		mainChipBehavior.Setup(this,40,'A',ControllerBehavior.Element.Elec, Type.Standard,"A rolling lightning attack!","Thunder");
	}
	
	public void Use(GameObject player) {
		player.GetComponent<PlayerBehavior>().WaitForShootingAnimation(player.animation["ChipShoot"].length);
		GameObject thunder = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/thunderBall"));
		// The ball starts one panel ahead.
		thunder.GetComponent<thunderBehavior>().spawn(player.GetComponent<PlayerBehavior>().currentPanelIndex + 1, mainChipBehavior.calculateDamage(40), 1, 1f, player);
	}
}
