/*
 * Marks a two-panel sword strike on one row, covering the sword's panel and the one ahead, and
 * clears both when it ends. spawn records in fullExtent whether the panel ahead had a non-null
 * panels entry and was marked, and destroy uses that flag to clear the same panels. The
 * four-argument spawn also sets the parent and starts a 0.4 second timer, and Update ends the
 * strike once the parent is null.
 */
using UnityEngine;
using System.Collections;

public class LongswordBehaviour : MonoBehaviour {

	public int damage;
	bool fullExtent = false;
	
	GameObject parent;
	
	int direction = 0;
	
	int currentPanel = 27; //Initiated to an invalid place, just in case it is set incorrectly.
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// After the three-argument spawn, which sets no parent, the next frame destroys the sword
		// unless setParent is called first.
		if(parent == null)
		{
			destroy();
		}
	}
	IEnumerator timedDestroy()
	{
		yield return new WaitForSeconds(0.4f);
		destroy();

	}
	
	public void spawn(int loc, int dmg, int direct)
	{
		changeDirection(direct);
		damage = dmg;
		currentPanel = loc;
		transform.position = ControllerBehavior.panels[loc].transform.position;
		applyDmg(loc, true);
		
		if(direction == 0)
		{
			if(ControllerBehavior.panels[loc - 1] != null)
			{
				applyDmg(loc - 1, true);
				fullExtent = true;
			}
		}
		else
		{
			if(ControllerBehavior.panels[loc + 1] != null)
			{
				applyDmg(loc + 1, true);
				fullExtent = true;
			}
		}
	}
	public void spawn(int loc, int dmg, int direct, GameObject p)
	{
		changeDirection(direct);
		damage = dmg;
		parent = p;
		currentPanel = loc;
		transform.position = ControllerBehavior.panels[loc].transform.position;
		applyDmg(loc, true);
		
		if(direction == 0)
		{
			if(ControllerBehavior.panels[loc - 1] != null)
			{
				applyDmg(loc - 1, true);
				fullExtent = true;
			}
		}
		else
		{
			if(ControllerBehavior.panels[loc + 1] != null)
			{
				applyDmg(loc + 1, true);
				fullExtent = true;
			}
		}
		StartCoroutine(timedDestroy());
	}
	
	/// <summary>
	/// There is no null check here, so the panel ahead is tested before this call: spawn checks its
	/// panels entry, and destroy relies on fullExtent.
	/// </summary>
	public void applyDmg(int panel, bool apply)
	{
		if(apply)
		{
			if(direction == 0)
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ApplyDamageRed(damage, false, ControllerBehavior.Element.Null, gameObject);
			}
			else
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ApplyDamageBlue(damage, true, ControllerBehavior.Element.Null, gameObject);
			}
			ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ChangeYellow(true, gameObject);
		}
		else
		{
			if(direction == 0)
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().damageValueRed = 0;
			}
			else
			{
				ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().damageValueBlue = 0;
			}
			ControllerBehavior.panels[panel].GetComponent<BattlesquareBehavior>().ChangeYellow(false, gameObject);
		}
	}
	
	void changeDirection(int d)
	{
		direction = d;
		// Any non-zero direction loads the default sword texture and sets a negative y scale that
		// mirrors the model.
		if(direction != 0)
		{
			GetComponentInChildren<Renderer>().materials[0].mainTexture = Resources.Load<Texture2D>("Textures/defaultSword");
			transform.localScale = new Vector3(0.4f, -1.6f,1);
		}
	}
	
	public void destroy()
	{
		// Only the sword's own panel and, if fullExtent is set, the panel ahead are cleared,
		// matching what spawn marked.
		applyDmg(currentPanel, false);
		if(direction == 0)
		{
			if(fullExtent)
			{
				applyDmg(currentPanel - 1, false);
			}
		}
		else
		{
			if(fullExtent)
			{
				applyDmg(currentPanel + 1, false);
			}
		}
		Destroy(gameObject);
	}
	
	public void setParent(GameObject g)
	{
		parent = g;
	}
	
}
