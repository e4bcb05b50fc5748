/*
 * A moving electric hazard that hops from panel to panel toward a target, damaging and stunning
 * the panel it is on and marking it yellow. spawn places it, sets its side through changeDirection
 * and hits the start panel. Then, each Update while it is not mid-move, Update picks the next
 * panel and starts slideMovement. Halfway through the slide, slideMovement hands the damage, stun
 * and yellow mark to the new panel through applyDmgEffect. Direction 0 tracks player 0 and hits
 * the red side, and direction 1 chases findNearestEnemy and hits blue. After five completed steps,
 * or when getOccupied on its panel returns true, it clears its marks and shrinks away.
 */
using UnityEngine;
using System.Collections;

public class thunderBehavior : MonoBehaviour {
	
	public int damage;
	public int currentPanel = 27;
	public int step;
	public float actionTime;
	public int direction;
	private GameObject lite;
	/// <summary>
	/// Together with step, this makes applyDmgEffect act once per slide: step rises when a slide
	/// ends, and nextStep rises when the hit lands.
	/// </summary>
	public int nextStep;
	public bool destroyed;
	/// <summary>
	/// This is +1 for direction 0 and -1 for any other direction, as set by changeDirection.
	/// </summary>
	public int directionalMovement = 1; 
	private GameObject parent;
	/// <summary>
	/// Indexed by timer, which alternates 0 and 1, so the light child turns on and off on alternate
	/// frames.
	/// </summary>
	bool[] flickering = new bool[] {true, false};
	public bool moving;
	public int timer;
	
	void Start () {
		lite = this.gameObject.transform.GetChild (0).gameObject;
		this.transform.parent = GameObject.Find ("OnScreen").transform;
		this.transform.Translate(new Vector3(0, 1, 0));
	}
	
	void Update () {
		Animate ();
		// The destroyed check keeps destroyThis from starting twice, because the coroutine sets
		// destroyed before its first yield.
		if (!destroyed && (this.step == 5 || ControllerBehavior.panels [currentPanel].GetComponent<BattlesquareBehavior> ().getOccupied (this.gameObject))) {
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
			if(direction == 0)
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isRedStun = false;
			else if(direction == 1)
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isBlueStun = false;
			StartCoroutine (destroyThis ());
		}
		if (!moving && !destroyed) {
			if(this.direction == 0) {
				// Moving the index by 1 changes the row and moving it by 10 changes the other
				// axis, so the hazard first matches player 0's row, then closes in along that row.
				if(ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().row != ControllerBehavior.panels[ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex].GetComponent<BattlesquareBehavior>().row) {
					if(ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().row < ControllerBehavior.panels[ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex].GetComponent<BattlesquareBehavior>().row)
						this.changeLocationSlide(currentPanel+1, actionTime);
					else
						this.changeLocationSlide(currentPanel-directionalMovement, actionTime);
				} else {
					// Moves 10 up if the player's index is at least 10 above this one, otherwise
					// 10 down; for example, panel 23 with the player on 35 moves to 33.
					if(ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex >= currentPanel+10)
						this.changeLocationSlide(currentPanel+10, actionTime);
					else
						this.changeLocationSlide(currentPanel-10, actionTime);
				}
			} else if(this.direction == 1 && findNearestEnemy() != null) {
				// Direction 1 chases the nearest enemy, moving within the column until some enemy
				// is in the current row; with none left it waits where it is.
				if(!checkIfEnemyRow()) {
					// Because directionalMovement is -1 here, a lower own row moves the index down
					// by one, the reverse of direction 0.
					if(ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().row < getRowFromEnemy(findNearestEnemy()))
						this.changeLocationSlide(currentPanel+directionalMovement, actionTime);
					else
						this.changeLocationSlide(currentPanel-directionalMovement, actionTime);
				} else {
					if(getLocationFromEnemy(findNearestEnemy()) >= currentPanel+10)
						this.changeLocationSlide(currentPanel+10, actionTime);
					else
						this.changeLocationSlide(currentPanel-10, actionTime);
				}
			}
		}
		// Keeps timer at 0 or 1 so it stays a valid index into flickering.
		timer++;
		if (timer > 1)
			timer = 0;
	}
	
	private void Animate() {
		lite.renderer.enabled = flickering[timer];
	}
	
	/// <summary>
	/// Returns true if isEnemyOnPanel finds anything on any panel in the current row.
	/// </summary>
	private bool checkIfEnemyRow() {
		for(int i = 0; i < ControllerBehavior.panelsInRows[ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().row].Length; i++) {
			if(ControllerBehavior.isEnemyOnPanel(ControllerBehavior.panelsInRows[ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().row][i].GetComponentInChildren<BattlesquareBehavior>().panelLocation) != null)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Takes the first entry in the enemies list rather than measuring distance; in multiplayer
	/// with no enemies, it takes the first player that is not parent.
	/// </summary>
	private GameObject findNearestEnemy() {
		if (ControllerBehavior.enemies.Count != 0) {
				return ControllerBehavior.enemies [0];
		} else {
			if(ControllerBehavior.multi) {
				for(int i = 0; i < ControllerBehavior.player.Length; i++) {
					if(ControllerBehavior.player[i] != parent)
						return ControllerBehavior.player[i];
				}
			}
		}
		return null;
	}
	
	public int getLocationFromEnemy(GameObject enemy) {
		if (enemy.GetComponentInChildren<EnemyBehavior> () != null) {
			return enemy.GetComponentInChildren<EnemyBehavior> ().panelLocation;
		} else {
			// Players on layer 9 are given a mirrored panel index, but getRowFromEnemy reads their
			// row from the unmirrored index in both branches.
			if (enemy.layer == 9) {
				return BattlesquareBehavior.calculateMirroredPanel (enemy.GetComponentInChildren<PlayerBehavior> ().currentPanelIndex);
			}
			return enemy.GetComponentInChildren<PlayerBehavior> ().currentPanelIndex;
		}
	}
	
	public int getRowFromEnemy(GameObject enemy) {
		if (enemy.GetComponentInChildren<EnemyBehavior> () != null) {
			return enemy.GetComponentInChildren<EnemyBehavior>().row;
		} else {
			if(enemy.layer == 9) {
				return ControllerBehavior.panels [enemy.GetComponentInChildren<PlayerBehavior> ().currentPanelIndex].GetComponent<BattlesquareBehavior> ().row;
			}
			return ControllerBehavior.panels [enemy.GetComponentInChildren<PlayerBehavior> ().currentPanelIndex].GetComponent<BattlesquareBehavior> ().row;
		}
	}
	
	/// <summary>
	/// The spawn hit uses Element.Null, while later hits in applyDmgEffect use Elec.
	/// </summary>
	private void firstPlace(int location) {
		if (this.direction == 0) {
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().ApplyDamageRed(this.damage,true,ControllerBehavior.Element.Null,this.gameObject);
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().isRedStun = true;
		} else if (this.direction == 1) {
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(this.damage,true,ControllerBehavior.Element.Null,this.gameObject);
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().isBlueStun = true;
		}
		ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior> ().ChangeYellow (true, this.gameObject);
	}
	
	/// <summary>
	/// parent stays null in this overload, so in multiplayer findNearestEnemy can return the first
	/// player, including the one that spawned this.
	/// </summary>
	public void spawn(int loc, int dmg, int direct, float speed) {
		this.damage = dmg;
		currentPanel = loc;
		this.transform.position = ControllerBehavior.panels[currentPanel].transform.position;
		this.changeDirection (direct);
		firstPlace (loc);
		actionTime = speed;
	}
	
	public void spawn(int loc, int dmg, int direct, float speed, GameObject player) {
		this.damage = dmg;
		currentPanel = loc;
		this.transform.position = ControllerBehavior.panels[currentPanel].transform.position;
		this.changeDirection (direct);
		firstPlace (loc);
		this.parent = player;
		actionTime = speed;
	}
	
	/// <summary>
	/// Any nonzero direction mirrors the object by negating z scale; direction 0 keeps the prefab's
	/// scale and +1 movement.
	/// </summary>
	private void changeDirection(int d) {
		this.direction = d;
		if(this.direction != 0) {
			this.transform.localScale = new Vector3(0.4f, 0.4f, -0.4f);
			directionalMovement = -1;
		}
	}
	
	/// <summary>
	/// Turns the target index into a 2-unit step: -1 goes to -x, +1 to +x, -10 to +z, and any other
	/// target to -z.
	/// </summary>
	public void changeLocationSlide(int panelToMoveTo, float speed) {
		if (panelToMoveTo == currentPanel - 1)
			StartCoroutine (slideMovement (new Vector3 (-2, 0, 0), speed, panelToMoveTo));
		else if (panelToMoveTo == currentPanel + 1)
			StartCoroutine (slideMovement (new Vector3 (2, 0, 0), speed, panelToMoveTo));
		else if (panelToMoveTo == currentPanel - 10)
			StartCoroutine (slideMovement (new Vector3 (0, 0, 2), speed, panelToMoveTo));
		else
			StartCoroutine (slideMovement (new Vector3 (0, 0, -2), speed, panelToMoveTo));
	}
	
	/// <summary>
	/// t grows by deltaTime*speed, so a slide lasts about 1/speed seconds (speed 4 gives about 0.25
	/// s), and the same factor makes the total movement close to loc in the current panel's local
	/// space.
	/// </summary>
	IEnumerator slideMovement(Vector3 loc, float speed, int movingTo) {
		moving = true;
		float t = 0f;
		while ( t < 1f ) {
			if(t > .5) {
				// This is called on every frame after the halfway point, but the step/nextStep
				// check lets it act only once.
				applyDmgEffect (movingTo);
			}
			t += Time.deltaTime * speed;
			this.transform.Translate(loc * Time.deltaTime * speed, ControllerBehavior.panels[currentPanel].transform);
			// A zero wait resumes the coroutine on the next frame.
			yield return new WaitForSeconds(.0f); 
		}
		step++;
		moving = false;
	}
	
	IEnumerator destroyThis() {
		destroyed = true;
		Vector3 starting = transform.localScale;
		float t = 0f;
		
		while (t < 1f) {
			transform.localScale = Vector3.Lerp (starting, Vector3.zero, t);
			yield return null;
			// Dividing by 0.1 makes the shrink take about a tenth of a second.
			t += Time.deltaTime / .1f; 
		}
		Destroy (this.gameObject);
	}
	
	void applyDmgEffect(int movingTo) {
		if(this.step == this.nextStep) {
			if(this.direction == 0) {
				ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().ApplyDamageRed(this.damage,true,ControllerBehavior.Element.Elec,this.gameObject);
				ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().isRedStun = true;
				// Clears the stun and stored damage on the panel being left before currentPanel
				// moves on.
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isRedStun = false;
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().damageValueRed = 0;
			} else if (this.direction == 1) {
				ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(this.damage,true,ControllerBehavior.Element.Elec,this.gameObject);
				ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().isBlueStun = true;
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isBlueStun = false;
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().damageValueBlue = 0;
			}
			ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().ChangeYellow(true, this.gameObject);
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
			currentPanel = movingTo;
			nextStep++;
		}
	}
}
