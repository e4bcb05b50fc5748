using UnityEngine;
using System.Collections;

/// <summary>
/// Deletion of a virus whose HP reached 0: stops its scripts, flickers it under this effect, then
/// removes it and frees its panel.
/// </summary>
public class VirusDeathBehavior : MonoBehaviour {

	private EnemyBehavior virus;

	public void setup(EnemyBehavior enemy, bool boss){
		virus = enemy;
		transform.position = virus.transform.position;
		foreach(MonoBehaviour m in virus.GetComponentsInChildren<MonoBehaviour>())
			m.enabled = false;
		StartCoroutine(delete(boss ? 1.5f : 0.5f));
	}

	IEnumerator delete(float time){
		// A second hit after a pause re-enables the virus and can start another deletion, so the
		// virus may already be gone.
		for(int i = 0; i * 0.05f < time && virus != null; i++){
			foreach(Renderer r in virus.GetComponentsInChildren<Renderer>())
				r.enabled = i % 2 == 1;
			yield return new WaitForSeconds(0.05f);
		}
		if(virus != null){
			ControllerBehavior.panels[virus.panelLocation].GetComponent<BattlesquareBehavior>().Occupy(false, virus.gameObject);
			Destroy(virus.gameObject);
		}
		Destroy(gameObject);
	}
}
