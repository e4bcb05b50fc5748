using UnityEngine;
using System.Collections;

public class SwordySPBehavior : MonoBehaviour {
	
	// Frame counter. Acts every 75 frames
	private int timer;
	// Counts actions until the next panel steal
	private int areaStealer;
	//Attack holders
	private GameObject wideSword;
	private GameObject longSword;
	//Script holder.
	private EnemyBehavior mainBehavior;
	// Use this for initialization
	void Start () {
		//instantiate script holder
		mainBehavior = gameObject.GetComponent<EnemyBehavior>();
		//Set stats
		mainBehavior.HP = 320;
		mainBehavior.element = ControllerBehavior.Element.Sword;
		mainBehavior.virusName = "SwordySP";
	}
	
	// Update is called once per frame
	void Update () {
		// While stunned the timer is frozen, so the enemy resumes its cycle where it stopped
		// rather than starting again.
		if(!(mainBehavior.stunned))
		{
			// The AI runs on the frame the counter reads 75. The reset happens on the next frame
			// (76 goes to 0, then 1), so the first action comes after 75 frames and later ones
			// every 76.
			if(timer == 75)
			{
				AI ();
			}
			
			if(timer > 75)
			{
				timer = 0;
			}
			
			timer++;
		}
	}
	
	void AI() //very basic AI that moves toward the player and attacks with swords, it will steal panels once in a while!
	{
		// The panel steal takes priority over every other action once ten counted actions have
		// built up. Only long-sword attacks and column moves add to the count.
		if(areaStealer == 10)
		{
			areaStealer = 0;
			// The screen dims for the steal before searchPanels starts blasting.
			ControllerBehavior.startDim(1f);
			searchPanels ();
		}
		else if(ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex == mainBehavior.panelLocation - 1 ||
		   ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex == mainBehavior.panelLocation - 11 ||
		   ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex == mainBehavior.panelLocation + 9)
		{
			animation.Play ("Attack");
			StartCoroutine (SwordWait (animation ["Attack"].length, "wide"));
		}
		else if(!ControllerBehavior.isOccupied(mainBehavior.panelLocation - 1, gameObject) &&
		        !ControllerBehavior.panels[mainBehavior.panelLocation - 1].GetComponent<BattlesquareBehavior>().getRed(gameObject))//if the panel in front is free, step forward
		{
			Movement(mainBehavior.panelLocation - 1);
		}
		else if(checkIfMega())//if the player can be reached with the long sword
		{
			animation.Play ("Attack");
			StartCoroutine(SwordWait(animation["Attack"].length, "long"));
			areaStealer++;
		}
		else //If you need to just move toward the players column
		{
			// A lower row (index / 10) is above, so moving -10 goes up one row and +10 goes down
			// one. If the target panel is occupied the enemy stays put this turn but still counts
			// the action.
			if(ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex / 10 < mainBehavior.panelLocation / 10)//If the player is above
			{
				if(!ControllerBehavior.isOccupied(mainBehavior.panelLocation - 10, gameObject))
				{
					Movement(mainBehavior.panelLocation - 10);
				}
			}
			else if(ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex / 10 > mainBehavior.panelLocation / 10)
			{
				if(!ControllerBehavior.isOccupied(mainBehavior.panelLocation + 10, gameObject))
				{
					Movement(mainBehavior.panelLocation + 10);
				}
			}
			areaStealer++;
		}
	}
	
	private void Movement(int loc)
	{
		mainBehavior.changeLocationSlide(loc, 7.0f);
	}
	
	private bool checkIfMega()//basic method that will check the cells ahead of Swordy to see if he can attack the player, if he can, he will attack
	{
		// The scan walks left one panel at a time from the enemy's position. It stops early with
		// false when the grid has no panel there.
		int locationCheck = mainBehavior.panelLocation;
		
		for(int i = 0; i < 4; i++)//only check up to four panels ahead
		{
			if(locationCheck - 1 ==
			   ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex)
			{
				return true;
			}
			if(ControllerBehavior.panels[locationCheck - 1] == null)
			{
				return false;
			}
			locationCheck--;
		}
		return false;
	}
	
	private IEnumerator SwordWait(float waitTime, string swordType)
	{
		//Wait 2/3 of the wait time so he seems like he is about to release the lifesword, and then destroy it
		mainBehavior.counterable = true;
		yield return new WaitForSeconds (waitTime * 0.65f);
		// If a stun lands mid-windup, the sword is held back until the stun ends.
		while(mainBehavior.stunned){yield return null;}
		if (swordType == "wide")
		{
			wideSword = Instantiate(Resources.Load("Prefabs/Attacks/lifeSword")) as GameObject;
			wideSword.GetComponent<LifeSwordBehavior>().spawn (mainBehavior.panelLocation - 1, 200, 0);
			wideSword.GetComponent<LifeSwordBehavior>().setParent(gameObject);
			mainBehavior.counterable = false;
			yield return new WaitForSeconds (waitTime * 0.30f);
			wideSword.GetComponent<LifeSwordBehavior>().destroy();
		}
		else if (swordType == "long")
		{
			longSword = Instantiate(Resources.Load("Prefabs/Attacks/lifeSword")) as GameObject;
			longSword.GetComponent<LifeSwordBehavior>().spawn (mainBehavior.panelLocation - 1, 200, 0);
			longSword.GetComponent<LifeSwordBehavior>().setParent(gameObject);
			mainBehavior.counterable = false;
			yield return new WaitForSeconds (waitTime * 0.30f);
			longSword.GetComponent<LifeSwordBehavior>().destroy();
		}
		// With fractions of 0.65 + 0.30 + 0.6, the whole sequence lasts about 1.55 times the clip
		// length before the idle animation plays.
		yield return new WaitForSeconds (waitTime * 0.6f);
		animation.Play ("ArmatureAction");
	}
	
	
	//Searches through panels going from columns closest to their base, to further away, seeing if they can hit any useful panels
	private void searchPanels()
	{
		// This array is indexed by panelLocation, so it only holds locations 0 to 26. Grid slots
		// that are null leave their entry null.
		BattlesquareBehavior[] stealable = new BattlesquareBehavior[27];
		// Each entry holds the three panels of one column, top to bottom; entry 0 is column 1.
		int[][] panelArray = new int[6][];
		panelArray[0] = new int[]{1, 11, 21};
		panelArray[1] = new int[]{2, 12, 22};
		panelArray[2] = new int[]{3, 13, 23};
		panelArray[3] = new int[]{4, 14, 24};
		panelArray[4] = new int[]{5, 15, 25};
		panelArray[5] = new int[]{6, 16, 26};
		foreach(GameObject g in ControllerBehavior.panels)
		{
			if(g != null)
			{
				stealable[g.GetComponent<BattlesquareBehavior> ().panelLocation] = g.GetComponent<BattlesquareBehavior> ();
			}
		}
		
		int currentRow = PanelChecker(stealable, panelArray, false);
		StartCoroutine(panelAction(stealable, panelArray, currentRow));
	}
	
	private IEnumerator panelAction(BattlesquareBehavior[] stealable, int[][] panelArray, int currentRow)
	{			
		// Each of the three panels in the column is blasted in turn, about 0.35 s apart. An
		// occupied panel takes 10 damage instead of being stolen.
		foreach(int i in panelArray[currentRow])
		{						
			GameObject blast = Instantiate (Resources.Load ("Prefabs/Effects/blastCylinder")) as GameObject;
			blast.GetComponent<BlastBehavior>().spawn (i);
			if(stealable[i].isOccupied)
			{
				stealable[i].ApplyDamageRed(10, false, ControllerBehavior.Element.Null, gameObject);
			}
			else
			{
				stealable[i].steal();
			}
			yield return new WaitForSeconds(0.3f);
			blast.GetComponent<BlastBehavior>().destroyThis();
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	
	//Looks through panels see where the closest opponent panel lies
	private int PanelChecker(BattlesquareBehavior[] panelArray, int[][] searchOrder, bool redDecider)
	{
		int count = 5;
		// Columns are scanned from 5 down to 0. The result is the first column with a panel whose
		// getRed matches !redDecider; if none is found, the result is 5.
		for(int i = 5; i >= 0; i--)
		{
			foreach(int j in searchOrder[i])
			{
				if(panelArray[j].getRed(gameObject) == !redDecider)
				{
					return count;
				}
			}
			count--;
		}
		return 5;
	}
}
