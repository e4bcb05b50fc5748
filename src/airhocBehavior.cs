/*
 * Moves an object diagonally across the panel grid, whose valid panels are 1–6, 11–16 and 21–26,
 * so each ±9 or ±11 step changes both row and column. spawn snaps it onto a panel and starts a 1.8
 * s timer that unhighlights its panels and destroys it. While no slide is running, Update either
 * slides along the current diagonal (mode) or, when that diagonal is blocked, asks
 * checkPossibleNextDirection for another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class airhocBehavior : MonoBehaviour {

	private GameObject player;
	private int damage;
	private int mode;
	public int panelLocation;
	private int oldloc;
	private float t;
	private float speed = 9.0f;
	private bool busy;


	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(!busy)
		{
			// Modes are 0: +11, 1: −9, 2: −11, 3: +9, checked in that order within one frame. A
			// turn from 0 to 1 can therefore slide at once, while a turn from 3 to 0 waits a
			// frame. Example: at 14 in mode 0 it slides to 25; from 25, 36 is out of bounds and 16
			// is valid, so mode becomes 1.
			if (checkIfValidMovement(panelLocation + 11) && mode == 0) 
			{
				changeLocationSlide(panelLocation + 11, speed);
			}
			else if(mode == 0)
			{
				mode = checkPossibleNextDirection();
			}
			
			if (checkIfValidMovement(panelLocation - 9) && mode == 1) 
			{
				changeLocationSlide(panelLocation - 9,speed);
			}
			else if(mode == 1)
			{
				mode = checkPossibleNextDirection();
			}
			
			if (checkIfValidMovement(panelLocation - 11) && mode == 2) 
			{
				changeLocationSlide(panelLocation - 11,speed);
			}
			else if(mode == 2)
			{
				mode = checkPossibleNextDirection();
			}
			
			if (checkIfValidMovement(panelLocation + 9) && mode == 3) 
			{
				changeLocationSlide(panelLocation + 9,speed);
			}
			else if(mode == 3)
			{
				mode = checkPossibleNextDirection();
			}
		}
	}

	/// <summary>
	/// Tries the next mode in the cycle 0,1,2,3 and, if that step is invalid, returns the one after
	/// it without checking it. A mode outside 0–3 gives −1, which no block in Update acts on.
	/// </summary>
	private int checkPossibleNextDirection()
	{
		if(mode == 0)
		{
			if(checkIfValidMovement(panelLocation - 9))
				return 1;
			else
				return 2;
		}
		if(mode == 1)
		{
			if(checkIfValidMovement(panelLocation - 11))
				return 2;
			else 
				return 3;
		}
		if(mode == 2)
		{
			if(checkIfValidMovement(panelLocation + 9))
				return 3;
			else
				return 0;
		}
		if(mode == 3)
		{
			if(checkIfValidMovement(panelLocation + 11))
				return 0;
			else
				return 1;
		}
		return -1;
	}
	
	public void spawn(GameObject parent, int dmg, int loc)
	{
		player = parent;
		damage = dmg;
		panelLocation = loc;
		changeLocation(loc);
		StartCoroutine(timedDestroy());
	}
	
	/// <summary>
	/// Out-of-bounds targets are refused. If the current panel's getRed is false for this object,
	/// the target's must be false too; if it is true, any in-bounds target passes.
	/// </summary>
	private bool checkIfValidMovement(int panel)
	{
		//checks if in bounds
		if(((panel >= 1 && panel <= 6) || (panel >= 11 && panel <= 16) || (panel >= 21 && panel <= 26)))
		{
			if(ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().getRed(this.gameObject) == false)
			{			
				if(ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().getRed(this.gameObject) == false)
					return true;
				else
					return false;
			}
			else return true;
		}
		return false;
	}

	public void changeLocationSlide(int panelToMoveTo, float speed)
	{
		if(panelToMoveTo == panelLocation-1)
		{
			StartCoroutine(slideMovement( new Vector3(-2.0f, 0, 0), speed));
		}
		else if(panelToMoveTo == panelLocation - 10)
		{
			StartCoroutine(slideMovement( new Vector3(0, 0, 2.0f), speed));
		}
		else if(panelToMoveTo == panelLocation + 10)
		{
			StartCoroutine(slideMovement( new Vector3(0, 0, -2.0f), speed));
		}
		else if(panelToMoveTo == panelLocation + 1)
		{
			StartCoroutine(slideMovement( new Vector3(2.0f, 0, 0), speed));
		}
		else if(panelToMoveTo == panelLocation + 11)
		{
			StartCoroutine(slideMovement( new Vector3(2.0f, 0, -2.0f), speed));
		}
		else if(panelToMoveTo == panelLocation - 11)
		{
			StartCoroutine(slideMovement( new Vector3(-2.0f, 0, 2.0f), speed));
		}
		else if(panelToMoveTo == panelLocation - 9)
		{
			StartCoroutine(slideMovement( new Vector3(2.0f, 0, 2.0f), speed));
		}
		else if(panelToMoveTo == panelLocation + 9)
		{
			StartCoroutine(slideMovement( new Vector3(-2.0f, 0, -2.0f), speed));
		}
		// panelLocation changes only after the coroutine starts, but the coroutine applies damage
		// after its first yield, so the hit lands on the new panel.
		oldloc = panelLocation;
		panelLocation = panelToMoveTo;
	}
	
	IEnumerator slideMovement(Vector3 loc, float speed)
	{
		t = 0;
		busy = true;
		// t is a field; at speed 9 it reaches 1 in about 1/9 s. From t 0.5 on, the highlight is
		// moved from oldloc to the new panel every frame.
		while(t < 1.0f)
		{
			transform.Translate(loc * Time.deltaTime * speed, ControllerBehavior.onScreen.transform); // wait for seconds 0
			yield return new WaitForSeconds(0.0f);
			if(t > 0.5f)
			{
				ControllerBehavior.panels[oldloc].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
				ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().ChangeYellow(true, this.gameObject);
			}
			if(t == 0)
			{
				ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Null, this.gameObject, 2);
			}
			t+= Time.deltaTime * speed;
		}
		busy = false;
	}

	IEnumerator timedDestroy()
	{
		yield return new WaitForSeconds(1.8f);
		ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
		ControllerBehavior.panels[oldloc].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
		Destroy(this.gameObject);
	}
	
	public void changeLocation(int panelToMoveTo)
	{
		this.transform.position = new Vector3(ControllerBehavior.panels[panelToMoveTo].transform.position.x, this.transform.position.y, ControllerBehavior.panels[panelToMoveTo].transform.position.z);
		panelLocation = panelToMoveTo;
		
		ControllerBehavior.panels[panelLocation].GetComponent<BattlesquareBehavior>().ChangeYellow(true, this.gameObject);
	}
}
