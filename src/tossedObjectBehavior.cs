/*
 * Moves a thrown object along an arc from one panel to another and damages the landing panel. A
 * setup overload stores the endpoints, side, damage, element and rotation, plus an optional
 * destroy delay and starting time offset. Each Update moves the object along the line between the
 * panels and lifts it to the arc height, and when time reaches 1 it applies damage and schedules
 * its own destruction.
 */
using UnityEngine;
using System.Collections;

public class tossedObjectBehavior : MonoBehaviour {
	
	int arcMaxHeight;
	float speed = .01f;
	float speedMod = 2f;
	
	public int landingPanel;
	int throwPanel;
	int damage;
	public bool isRed;
	ControllerBehavior.Element element;
	float time;
	float height;
	bool rotate;

	float delay;
	bool obsolete;
	public bool landed;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// With zero delay, the object is also destroyed here on the Update after landing.
		if (obsolete && delay == 0) {
			Destroy (this.gameObject);
		}
		if(!landed)
			move ();
		// Parabola over time: 0 at time 0 and 1, with a peak of 4 at time 0.5, since
		// -(0.5*4-2)^2+4 = 4.
		height = -Mathf.Pow((time*4)-2,2)+4;
		// time rises by 0.02 each Update, so a flight lasts about 50 frames whatever the frame
		// rate.
		time+= speed*speedMod;
		if (rotate) {
			gameObject.transform.Rotate (Vector3.forward, time*90);
		}
	}
	
	public void setup(int from, int land, bool red, int dmg, ControllerBehavior.Element elem, bool rot) {
		throwPanel = from;
		landingPanel = land;
		damage = dmg;
		isRed = red;
		rotate = rot;
		element = elem;
		Mathf.Clamp (throwPanel,1,26);
		Mathf.Clamp(landingPanel,1,26);
	}
	
	public void setup(int from, int land, bool red, int dmg, ControllerBehavior.Element elem, bool rot, float delay) {
		throwPanel = from;
		landingPanel = land;
		damage = dmg;
		isRed = red;
		rotate = rot;
		element = elem;
		this.delay = delay;
		Mathf.Clamp (throwPanel,1,26);
		Mathf.Clamp(landingPanel,1,26);
	}
	
	public void setup(int from, int land, bool red, int dmg, ControllerBehavior.Element elem, bool rot, float delay, float offset) {
		throwPanel = from;
		landingPanel = land;
		damage = dmg;
		isRed = red;
		rotate = rot;
		element = elem;
		this.delay = delay;
		// A positive offset starts the object partway along its arc.
		time += offset;
		Mathf.Clamp (throwPanel,1,26);
		Mathf.Clamp(landingPanel,1,26);
	}

	IEnumerator delayDestroy(float delay) {
		yield return new WaitForSeconds (delay);
		Destroy (this.gameObject);
	}
	
	public void move() {
		gameObject.transform.position = Vector3.Lerp (ControllerBehavior.panels [throwPanel].transform.position, ControllerBehavior.panels [landingPanel].transform.position, time);
		gameObject.transform.position = new Vector3 (gameObject.transform.position.x, height, gameObject.transform.position.z);
		if(time >= 1) {
			// Red takes the hit only when isRed is set and damage is positive; a red toss with 0
			// damage goes to ApplyDamageBlue.
			if(isRed && damage>0)
				ControllerBehavior.panels[landingPanel].GetComponent<BattlesquareBehavior>().ApplyDamageRed(damage,true,element,this.gameObject,0);
			else
				ControllerBehavior.panels[landingPanel].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage,true,element,this.gameObject,0);
			// Setting landed stops move from running again, so damage is applied once.
			landed = true;
			obsolete = true;
			StartCoroutine(delayDestroy(delay));
		}
	}
}
