/*
 * Marks the landing panel of the tossed bomb yellow when the bomb appears. Once the toss reports
 * landing, it spawns an explosion set up on that panel and clears the yellow mark.
 */
using UnityEngine;

public class MiniBomb : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
		ControllerBehavior.panels[
			gameObject.GetComponent<tossedObjectBehavior>().landingPanel
			].GetComponentInChildren<BattlesquareBehavior>().ChangeYellow(true,gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if(gameObject.GetComponent<tossedObjectBehavior>().landed == true){			
			GameObject exp = InstantiateExtension.InstantiateLayered(this,Resources.Load<GameObject>("Prefabs/Effects/explosion"));
			exp.GetComponent<ExplosionBehavior>().Setup(gameObject.GetComponent<tossedObjectBehavior>().landingPanel,false);
			// Only y changes; the explosion keeps the x and z it got from instantiation or Setup.
			exp.transform.position = new Vector3(
				exp.transform.position.x
				,-10f
				,exp.transform.position.z
				);
			ControllerBehavior.panels[
				gameObject.GetComponent<tossedObjectBehavior>().landingPanel
				].GetComponentInChildren<BattlesquareBehavior>().ChangeYellow(false,gameObject);
		}
	}
	
	void LateUpdate(){

	}
}
