/*
 * Hits a column of panels every frame: the panel at loc and, when they exist, the panels 10 above
 * and 10 below it. spawn fixes loc as location + 2 and places the effect relative to its parent.
 * destroy unhighlights and empties those same panels.
 */
using UnityEngine;

public class sunlightBehavior : MonoBehaviour {

	GameObject parent;
	int loc, damage, counter, texcounter;
	Texture[] textures = new Texture[3];

	void Start () {
		textures[0] = Resources.Load<Texture>("Textures/Attacks/sunlight1");
		textures[1] = Resources.Load<Texture>("Textures/Attacks/sunlight2");
		textures[2] = Resources.Load<Texture>("Textures/Attacks/sunlight3");
	}

	// Update is called once per frame
	void Update () {
		if (parent.gameObject == null) {
		}
		if (texcounter == 3)
						texcounter = 0;
		renderer.material.mainTexture = textures [texcounter];
		// Damage per frame is damage/180 rounded up, except that every third frame sends 0 and
		// advances the texture. Example: damage 200 gives 2, 2, 0, repeating, with a new texture
		// every three frames.
		int dmg = (int)System.Math.Ceiling ((double)damage / 180);
		if (counter == 2) {
			dmg = 0;
			counter = 0;
			texcounter++;
		} else {
			counter++;
		}

		ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ChangeYellow(true, this.gameObject);
		ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(dmg, false, ControllerBehavior.Element.Null, this.gameObject, 1);
		
		// The loc < 21 and loc > 6 tests decide which neighbours are hit, and destroy uses the
		// same tests so it clears exactly these panels.
		if(loc < 21)
		{
			ControllerBehavior.panels[loc+10].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(dmg, false, ControllerBehavior.Element.Null, this.gameObject, 1);
			ControllerBehavior.panels[loc+10].GetComponent<BattlesquareBehavior>().ChangeYellow(true, this.gameObject);
		}
		if(loc > 6)
		{
			ControllerBehavior.panels[loc-10].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(dmg, false, ControllerBehavior.Element.Null, this.gameObject, 1);
			ControllerBehavior.panels[loc-10].GetComponent<BattlesquareBehavior>().ChangeYellow(true, this.gameObject);
		}
	}

	public void spawn (GameObject parent, int dmg, int location) {
		damage = dmg;
		this.parent = parent;
		transform.position = parent.gameObject.transform.position;
		transform.Translate (0, 0, -4.5f);
		// Example: location 12 gives loc 14, so Update hits panels 4, 14 and 24.
		loc = location + 2;
	}

	public void destroy () {
		ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
		ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().setEmpty();
		if(loc < 21)
		{
			ControllerBehavior.panels[loc+10].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
			ControllerBehavior.panels[loc+10].GetComponent<BattlesquareBehavior>().setEmpty();
		}
		if(loc > 6)
		{
			ControllerBehavior.panels[loc-10].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
			ControllerBehavior.panels[loc-10].GetComponent<BattlesquareBehavior>().setEmpty();
		}

		Destroy (gameObject);
	}
}
