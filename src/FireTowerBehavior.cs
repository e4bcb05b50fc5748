/*
 * Creates a chain of fire towers that advances one column at a time across the grid. Each tower
 * damages its panel every frame until it has shrunk. Unless it sits in an edge column, it spawns
 * the next tower half a second after setup, one column onward and one row toward its target. Enemy
 * towers move toward lower indices and aim at player 0; player towers move toward higher indices
 * and aim at the first enemy.
 */
using UnityEngine;
using System.Collections;

public class FireTowerBehavior : MonoBehaviour {


	int loc = 0;
	int hurt = 0;
	
	bool enemy = false;
	
	bool scaleDown = false;
	
	bool done = false;
	
	int shrinkFrames = 0;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(timedDestroy(3));
	}
	
	public void setup(int panel, int dmg, bool enemy)
	{
		this.enemy = enemy;
		loc = panel;
		hurt = dmg;
		transform.position = ControllerBehavior.panels[loc].transform.position;
		// Columns 1 and 6 end the chain, which keeps the next column on the grid.
		if(loc != 1 && loc != 11 && loc != 21 && loc != 6 && loc != 16 && loc != 26 )
		{
			StartCoroutine(createNext());
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The shrink step is 1/28 of the current x scale. Once scaleDown is set, it is subtracted
		// from all three axes every frame.
		float scaleFactor = gameObject.transform.localScale.x/28;
		if(scaleDown)
		{
			shrinkFrames++;
			gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x - scaleFactor,gameObject.transform.localScale.y - scaleFactor,gameObject.transform.localScale.z - scaleFactor);
		}
		// Damage is applied until 25 shrink frames have passed. After that, the panel's highlight
		// and damage are cleared every frame until the tower is destroyed.
		if(shrinkFrames < 25)
		{
			if(enemy)
			{
				ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ApplyDamageRed(hurt, true, ControllerBehavior.Element.Fire, gameObject);
				ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ChangeYellow(true, gameObject);
			}
			else
			{
				ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(hurt, true, ControllerBehavior.Element.Fire, gameObject);
			}
		}
		else
		{
			ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ChangeYellow(false, gameObject);
			ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().resetDamage();
		}
	}
	
	IEnumerator timedDestroy(float seconds)
	{
		// With seconds = 3, shrinking starts after 2.5 s and destruction follows 2.9 s later,
		// about 5.4 s after Start.
		yield return new WaitForSeconds(seconds -.5f);
		scaleDown = true;
		
		yield return new WaitForSeconds(seconds - .1f);
		ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().ChangeYellow(false, gameObject);
		ControllerBehavior.panels[loc].GetComponent<BattlesquareBehavior>().resetDamage();
		Destroy(gameObject);
	}
	
	IEnumerator createNext()
	{
		yield return new WaitForSeconds(0.5f);
		// loc % 1 is 0 for any int, so the row is loc / 10. Example: a player tower at 24 with the
		// enemy at 13 has rows 2 and 1, which gives 1 - 10 = -9 and a next tower at 15.
		int ownRow = loc/10 - loc % 1;
		
		int movementChange = 0;
		if(enemy)
		{
			movementChange--;
			int targetRow = ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex/10 - ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex% 1;
			if(targetRow > ownRow)
			{
				movementChange += 10;
			}
			else if (targetRow < ownRow)
			{
				movementChange -= 10;
			}
		}
		else
		{
			movementChange++;
			// With no enemies this returns -1, and -1 / 10 is 0 in C#, so the target becomes row
			// 0.
			int enemyloc = getNearestEnemy();
			int targetRow = enemyloc/10 - enemyloc % 1;
			if(targetRow > ownRow)
			{
				movementChange += 10;
			}
			else if (targetRow < ownRow)
			{
				movementChange -= 10;
			}
		}
		// Spawning the next tower waits while ControllerBehavior.dim is set.
		while(ControllerBehavior.dim)
		{
			yield return new WaitForEndOfFrame();
		}
		GameObject tower = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/FireTower"));
		tower.GetComponent<FireTowerBehavior>().setup((loc) + movementChange, hurt, enemy);
	}
	
	int getNearestEnemy()
	{
		foreach(GameObject theEnemy in ControllerBehavior.enemies)
		{
			return theEnemy.GetComponentInChildren<EnemyBehavior>().panelLocation;
		}
		return -1;
	}
}
