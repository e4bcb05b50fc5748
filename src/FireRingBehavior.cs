/*
 * Keeps one panel under fire for four seconds. setup chooses the panel and damage, Update
 * reapplies red Fire damage and the highlight every frame, and the coroutine started in Start
 * clears both and destroys the object. Until setup runs, loc is 0.
 */
using UnityEngine;
using System.Collections;

public class FireRingBehavior : MonoBehaviour {


	int loc = 0;
	int hurt = 0;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(timedDestroy(4));
	}
	
	public void setup(int panel, int dmg)
	{
		loc = panel;
		hurt = dmg;
		transform.position = ControllerBehavior.panels[loc].transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ApplyDamageRed(hurt, true, ControllerBehavior.Element.Fire, gameObject);
		ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ChangeYellow(true, gameObject);
	}
	
	IEnumerator timedDestroy(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ChangeYellow(false, gameObject);
		ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().damageValueRed = 0;
		Destroy(gameObject);
	}
}
