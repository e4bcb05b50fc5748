using UnityEngine;
using System.Collections;

/// <summary>
/// Cannon enemy: when the player is in its row it sends a reticle down the row, and fires once the
/// reticle locks on the player's panel.
/// </summary>
public class Canodumb2Behavior : MonoBehaviour
{
	public bool attacking;
	public bool locked;

	private GameObject reticle;
	private EnemyBehavior mainBehavior;

	void Start(){
		mainBehavior = gameObject.GetComponent<EnemyBehavior>();
		mainBehavior.HP = 110;
		mainBehavior.element = ControllerBehavior.Element.Null;
		mainBehavior.virusName = "Canodumb2";
	}

	void Update(){
		if (!mainBehavior.stunned) {
			if (locked) {
				locked = false;
				StartCoroutine (fire ());
			} else if (!attacking && ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex / 10 == mainBehavior.panelLocation / 10) {
				attacking = true;
				reticle = Instantiate(Resources.Load<GameObject>("Prefabs/Attacks/reticle")) as GameObject;
				reticle.GetComponent<ReticleBehaviour>().spawn(mainBehavior.panelLocation - 1, 40, 10);
				reticle.GetComponent<ReticleBehaviour>().setCannon(gameObject, 2);
			}
		}
	}

	IEnumerator fire(){
		animation.Play ("Attack");
		// The shot lands halfway through the clip; a stun holds it back until it ends.
		yield return new WaitForSeconds(animation ["Attack"].length * 0.5f);
		while(mainBehavior.stunned){
			yield return null;
		}
		reticle.GetComponent<ReticleBehaviour>().applyDmg(true);
		yield return new WaitForSeconds(0.1f);
		reticle.GetComponent<ReticleBehaviour>().destroy();
		yield return new WaitForSeconds(animation ["Attack"].length * 0.5f);
		attacking = false;
	}
}
