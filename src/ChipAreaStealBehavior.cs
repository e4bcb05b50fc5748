/*
 * Runs the area-steal chip. Use dims the screen and finds the first column, counted from the left,
 * that is not red from the chip's point of view. A coroutine then visits that column's three
 * squares in turn, damaging occupied ones and stealing the rest.
 */
using UnityEngine;
using System.Collections;

public class ChipAreaStealBehavior : MonoBehaviour, Chip {

	ChipBehavior mainChipBehavior;
	private GameObject shockwave;
	
	void Awake () {
		mainChipBehavior = this.GetComponent<ChipBehavior>();
		Setup();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Setup() {
		mainChipBehavior.Setup(this, 0, '*', ControllerBehavior.Element.Null, Type.Standard, "Steal left edge from enmy", "AreaGrab");
	}
	
	public void Use(GameObject player) {
		ControllerBehavior.startDim(1.0f);
		searchPanels(true);
	}
	
	public void searchPanels(bool Red) {
		BattlesquareBehavior[] stealable = new BattlesquareBehavior[27];
		
		int[][] panelArray = new int[6][];
		panelArray[0] = new int[3] {1,11,21};
		panelArray[1] = new int[3] {2,12,22};
		panelArray[2] = new int[3] {3,13,23};
		panelArray[3] = new int[3] {4,14,24};
		panelArray[4] = new int[3] {5,15,25};
		panelArray[5] = new int[3] {6,16,26};
		
		foreach(GameObject g in ControllerBehavior.panels) {
			if(g != null) {
				stealable[g.GetComponent<BattlesquareBehavior>().panelLocation] = g.GetComponent<BattlesquareBehavior>();
			}
		}
		// E.g. with columns 0 to 2 red and column 3 blue, the result is 3, so squares 4, 14 and 24
		// are hit; an all-red grid gives 5.
		int check = panelChecker(stealable, panelArray, Red);
		StartCoroutine(panelAction(stealable, panelArray, check));
	}
	
	private IEnumerator panelAction(BattlesquareBehavior[] stealable, int[][] panelArray, int currentRow){		
		foreach(int i in panelArray[currentRow]) {
			GameObject blast = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Effects/blastCylinder"));
			blast.GetComponent<BlastBehavior>().spawn(i);
			// this.gameObject is the user, so the chip object's layer decides whether each call is
			// mirrored.
			if(stealable[i].getOccupied(this.gameObject)) {
				stealable[i].ApplyDamageBlue(10, true, ControllerBehavior.Element.Null, this.gameObject);
			} else {
				stealable[i].steal(this.gameObject);
			}
			yield return new WaitForSeconds(0.3f);
			blast.GetComponent<BlastBehavior>().destroyThis();
			// Each square takes 0.35 seconds, about 1.05 for the whole column.
			yield return new WaitForSeconds(0.05f);
		}
	}

	public int panelChecker(BattlesquareBehavior[] stealable, int[][] panelArray, bool Red) {
			int check = 0;
			foreach(int[] row in panelArray) {
				foreach(int v in row) {
					if(stealable[v].getRed(this.gameObject) != Red) {
						return check;
					}
				}
				check++;
			
		}
		return 5;
	}
}
