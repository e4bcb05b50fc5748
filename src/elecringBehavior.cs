/*
 * Sends a ring along one row of the grid, one panel per slide, hitting and stunning each panel it
 * enters until it leaves the valid panels 1–6, 11–16 and 21–26. spawn marks the starting panel and
 * must run before Start, which reads direction and currentPanel to begin the first slide. Each
 * slide moves the hit, stun and highlight to its target partway through, then starts the next
 * slide. changeLocationSlide ends the chain when the next target is out of bounds.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class elecringBehavior : MonoBehaviour 
{
	
	public int damage;
	int step;
	int currentPanel = 27;
	float movespeed = 7.0f;
	
	float actionTime;
	int direction;
	int textureIndex;

	Texture[] textures = new Texture[2];
	
	void Start () 
	{
		if(direction == 0)
		{
			changeLocationSlide(currentPanel - 1, movespeed);
		}
		if(direction == 1)
		{
			changeLocationSlide(currentPanel + 1, movespeed);
		}
		textures[0] = GetComponentInChildren<Renderer>().material.mainTexture;
		textures[1] = Resources.Load<Texture>("Textures/Enemies/elecring2");
	}
	void Update () 
	{
		// textureIndex starts at 0, so the first frame shows the texture loaded from Resources and
		// the next frame shows the renderer's original one, alternating from then on.
		if(checkIfValidMovement(currentPanel) == false)
			Destroy(this.gameObject);
		if(textureIndex == 1) textureIndex = 0;
		else if(textureIndex == 0) textureIndex = 1;
		GetComponentInChildren<Renderer>().material.mainTexture = textures[textureIndex];
			
	}
	
	/// <summary>
	/// Any target other than ±1 or −10 is treated as +10. The coroutine is started before the
	/// bounds check. For an out-of-bounds target, the current panel loses this side's stun flag,
	/// its damage is reset and its highlight removed, and then the object is destroyed. Example:
	/// moving left from 13, panels 12 and 11 are entered, and the step to 10 ends the ring.
	/// </summary>
	public void changeLocationSlide(int panelToMoveTo, float speed)
	{
		if(panelToMoveTo == currentPanel-1)
		{
			StartCoroutine(slideMovement( new Vector3(-2.0f, 0, 0), speed,panelToMoveTo));
		}
		else if(panelToMoveTo == currentPanel + 1)
		{
			StartCoroutine(slideMovement( new Vector3(2.0f, 0, 0), speed,panelToMoveTo));
		}
		else if(panelToMoveTo == currentPanel - 10)
		{
			StartCoroutine(slideMovement( new Vector3(0, 0, 2.0f), speed,panelToMoveTo));
		}
		else
		{
			StartCoroutine(slideMovement( new Vector3(0, 0, -2.0f), speed,panelToMoveTo));
		}
		if(checkIfValidMovement(panelToMoveTo) == false)
		{
			if(direction == 0)
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isRedStun = false;
			else if(direction == 1)
				ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isBlueStun = false;
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().resetDamage();
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// The first panel gets a Null-element hit with stun, while later panels get Elec hits. The
	/// final Translate shifts the ring one unit along its local z.
	/// </summary>
	public void spawn(int loc, int dmg, int direct, float speed)
	{
		damage = dmg;
		currentPanel = loc;
		transform.position = ControllerBehavior.panels[currentPanel].transform.position;
		changeDirection(direct);
		firstPlace(loc);
		actionTime = speed;
		transform.Translate(new Vector3(0,0,1));
	}
	
	void changeDirection(int d)
	{
		direction = d;
		if(direction != 0)
		{
		}
	}
	
	IEnumerator slideMovement(Vector3 loc, float speed, int movingTo)
	{
		// Once t passes 0.3 the hit and the stun move to the target panel; applyDmgEffect sets
		// currentPanel to it, so it runs once per slide.
		float t = 0;
		while(t < 1.0f)
		{
			if(t > 0.3f && currentPanel != movingTo)
			{
				applyDmgEffect(movingTo);
			}
			// Clamping to 1 − t makes the steps sum to exactly 1, so each slide covers exactly the
			// given vector.
			float step = Mathf.Clamp(Time.deltaTime * speed, 0, 1.0f - t);
			t+= step;
			transform.Translate(loc * step, ControllerBehavior.panels[currentPanel].transform); // wait for seconds 0
			yield return new WaitForSeconds(0.0f);
		}
		// Each finished slide starts the next one in the same direction, so the ring keeps moving
		// until changeLocationSlide destroys it.
		if(direction == 0)
		{
			changeLocationSlide(currentPanel - 1,movespeed);
		}
		if(direction == 1)
		{
			changeLocationSlide(currentPanel + 1,movespeed);
		}
	}

	private bool checkIfValidMovement(int panel)
	{
		//checks if in bounds
		if(((panel >= 1 && panel <= 6) || (panel >= 11 && panel <= 16) || (panel >= 21 && panel <= 26)))
			return true;
		return false;
	}
	
	private void firstPlace(int location)
	{
		if(direction == 0)
		{
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().ApplyDamageRed(damage, false, ControllerBehavior.Element.Null, this.gameObject);
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().isRedStun = true;
		}
		else if(direction == 1)
		{
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Null, this.gameObject);
			ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().isBlueStun = true;
		}
		ControllerBehavior.panels[location].GetComponent<BattlesquareBehavior>().ChangeYellow(true, this.gameObject);
	}
	
	/// <summary>
	/// Moves the hit from currentPanel to movingTo. The target gets damage and stun for this side,
	/// the old panel loses its stun and has its side's damage zeroed, and the highlight moves
	/// across.
	/// </summary>
	private void applyDmgEffect(int movingTo)
	{
		if(checkIfValidMovement(currentPanel) == false)
			Destroy(this.gameObject);
		if(direction == 0)
		{
			ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().ApplyDamageRed(damage, false, ControllerBehavior.Element.Elec, this.gameObject);
			ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().isRedStun = true;
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isRedStun = false;
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().damageValueRed = 0;
		}
		else if(direction == 1)
		{
			ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Elec, this.gameObject);
			ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().isBlueStun = true;
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().isBlueStun = false;
			ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().damageValueBlue = 0;
		}
		ControllerBehavior.panels[movingTo].GetComponent<BattlesquareBehavior>().ChangeYellow(true, this.gameObject);
		ControllerBehavior.panels[currentPanel].GetComponent<BattlesquareBehavior>().ChangeYellow(false, this.gameObject);
		currentPanel = movingTo;
		
	}
}
