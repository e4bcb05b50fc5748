/*
 * Runs a projectile that slides panel by panel along its row of the battle grid, carrying a damage
 * mark with it. spawn places it and marks its first panel; Start then begins a slide to the
 * neighbouring panel, and each finished slide starts the next one through changeLocationSlide.
 * Part way through each slide, applyDmgEffect hands the damage, stun flag and yellow highlight to
 * the target panel and clears them from the panel being left. The arrow destroys itself when its
 * next panel is off the grid or when its panel reports it occupied.
 */
using UnityEngine;
using System.Collections;

public class ArrowBehavior : MonoBehaviour {

	int currentPanel = 27; //Initiated to an invalid place, just in case it is set incorrectly.
	
	public int damage = 0;
	
	int step = 0;
	float actionTime = 0;
	int direction = 0; // 0 is left, 1 is right;
	
	float movespeed = 7;

	/// <summary>
	/// Requires spawn to have set currentPanel and direction first; a direction other than 0 or 1
	/// starts no slide.
	/// </summary>
	void Start () 
	{
		if (direction == 0) {changeLocationSlide(currentPanel-1, movespeed);}
		if (direction == 1) {changeLocationSlide(currentPanel + 1, movespeed);}
	}
	
	void Update () 
	{
		if(!checkIfValidMovement(currentPanel))
		{
			Destroy(gameObject);
		}
		// A hit ends the arrow. If the occupant has a PlayerBehavior with chips left, one chip is
		// popped; then this side's stun flag and the highlight are cleared before the object is
		// destroyed.
		if(ControllerBehavior.panels[currentPanel].GetComponentInChildren<BattlesquareBehavior>().getOccupied(gameObject))
		{
			GameObject enemy = ControllerBehavior.isEnemyOnPanel(currentPanel, gameObject);
			if(enemy != null && enemy.GetComponentInChildren<PlayerBehavior>() != null && enemy.GetComponentInChildren<PlayerBehavior>().chips.Count > 0)
			{
				enemy.GetComponentInChildren<PlayerBehavior>().chips.Pop();
			}
			if (direction == 0) {ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isRedStun = false;}
			if (direction == 1) {ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isBlueStun = false;}
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ChangeYellow(false, gameObject);
			Destroy(gameObject);
		}
	}
	
	void changeDirection(int d)
	{
		direction = d;
		if(direction != 0)
		{
		}
	}
	
	public void changeLocationSlide(int panelToMoveTo, float speed)
	{
		// The target is matched by its offset from the current panel. Offsets -1 and +1 move 2
		// units along x, -10 moves +2 along z, and every other offset, +10 included, moves -2
		// along z.
		if(panelToMoveTo == currentPanel - 1)
		{
			StartCoroutine(slideMovement(new Vector3(-2, 0, 0), speed, panelToMoveTo));
		}
		else if (panelToMoveTo == currentPanel + 1)
		{
			StartCoroutine(slideMovement(new Vector3(2, 0, 0), speed, panelToMoveTo));
		}
		else if (panelToMoveTo == currentPanel - 10)
		{
			StartCoroutine(slideMovement(new Vector3(0, 0, 2), speed, panelToMoveTo));
		}
		else
		{
			StartCoroutine(slideMovement(new Vector3(0, 0, -2), speed, panelToMoveTo));
		}

		// The slide has already started at this point. An off-grid target clears the current
		// panel's stun, damage and highlight and destroys the arrow. Example: moving left from 11
		// asks for panel 10, which fails checkIfValidMovement, so the arrow ends on 11.
		if(!checkIfValidMovement(panelToMoveTo))
		{
			if (direction == 0) {ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isRedStun = false;}
			if (direction == 1) {ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isBlueStun = false;}
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().resetDamage();
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ChangeYellow(false, gameObject);
			Destroy(gameObject);
		}
	}
	
	IEnumerator slideMovement(Vector3 loc, float speed, int movingTo)
	{
		// t is the fraction of the slide done, from 0 to 1.
		float t = 0;
		while (t < 1)
		{
			// Damage moves to the target panel once the slide passes 30% of its length.
			if(t > 0.3f && currentPanel != movingTo)
			{
				// Checking currentPanel != movingTo limits the handover to one call per slide,
				// because applyDmgEffect sets currentPanel to movingTo.
				applyDmgEffect(movingTo);
			}
			// Clamping to 1 - t makes the steps add up to exactly 1, so each slide covers exactly
			// the 2 units in loc. Example: at speed 7 with a 0.1 s frame, the raw step of 0.7 is
			// clipped to 0.3 once t reaches 0.7.
			float step = Mathf.Clamp(Time.deltaTime * speed, 0, 1 - t);
			t += step;
			// Movement is in the current panel's local space, and that panel changes when the mark
			// is handed over mid-slide.
			transform.Translate(loc * step, ControllerBehavior.panels[currentPanel].transform);
			yield return new WaitForSeconds(0); 
		}
		// Starting the next slide here keeps the arrow moving until changeLocationSlide meets an
		// invalid panel.
		if (direction == 0) {changeLocationSlide(currentPanel-1, movespeed);}
		if (direction == 1) {changeLocationSlide(currentPanel + 1, movespeed);}
	}
	
	bool checkIfValidMovement(int panel)
	{
		// Valid panels form three rows of six: the tens digit is the row and a units digit of 1 to
		// 6 is the column. Indices 0, 7 to 10, 17 to 20 and 27 (the initial value) all fail.
		if((panel >= 1 && panel <= 6) || (panel >= 11 && panel <=16) || (panel >= 21 && panel <= 26))
		{
			return true;
		}
		return false;
	}
	
	public void spawn(int loc, int dmg, int direct, float speed)
	{
		damage = dmg;
		currentPanel = loc;
		// The arrow is placed 2 units up and 0.5 back from the panel, then moved 1 unit forward
		// after marking, for a net offset of (0, 2, 0.5) along its own axes.
		transform.position = ControllerBehavior.panels[currentPanel].transform.position;
		transform.Translate(0, 2, -0.5f);
		changeDirection(direct);
		firstPlace(loc);
		actionTime = speed;
		transform.Translate(new Vector3(0,0,1));
	}
	
	void firstPlace(int location)
	{
		// Direction 0 marks red damage with the red stun and direction 1 marks blue damage with
		// the blue stun. The first panel uses the Null element and later panels use Elec.
		if(direction == 0)
		{
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().ApplyDamageRed(damage, false, ControllerBehavior.Element.Null, gameObject);
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().isRedStun = true;
		}
		else if (direction == 1)
		{
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Null, gameObject);
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().isBlueStun = true;
		}
		ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().ChangeYellow(true, gameObject);
	}
	
	void applyDmgEffect(int movingTo)
	{
		if(!checkIfValidMovement(currentPanel))
		{
			Destroy(gameObject);
		}
		if(direction == 0)
		{
			ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().ApplyDamageRed(damage, false, ControllerBehavior.Element.Elec, gameObject);
			ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().isRedStun = true;
			
			// The panel being left loses this side's stun flag and damage value, so the mark does
			// not linger behind the arrow.
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isRedStun = false; 
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().damageValueRed = 0;
		}
		else if (direction == 1)
		{
			ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Elec, gameObject);
			ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().isBlueStun = true;
			
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isBlueStun = false; 
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().damageValueBlue = 0;
		}
		ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().ChangeYellow(true, gameObject);
		ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ChangeYellow(false, gameObject);
		// Updating currentPanel last lets the lines above still address the panel being left.
		currentPanel = movingTo;
	}
}
