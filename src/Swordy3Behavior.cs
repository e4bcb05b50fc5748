/*
 * Runs an Aqua-element sword enemy whose Update counts unstunned frames and calls AI once every
 * 101 of them. Each AI turn takes one action in priority order: a wide slash when the player is
 * one step ahead, an advance, a long slash at range, or a row change toward the player. Long
 * slashes and row-change turns are counted in areaStealer. After ten are counted, the next turn
 * dims the field and runs searchPanels, where PanelChecker picks a column and panelAction sweeps
 * its three panels. SwordWait schedules each slash's counter window and hit object as fractions of
 * the Attack clip.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Swordy3Behavior : MonoBehaviour
{
	/*
	 *   This class handles Swordy AI
	 */
	private int timer, areaStealer;
	
	private GameObject wideSword;
	private GameObject longSword;
	
	private EnemyBehavior mainBehavior;
	
	void Start(){
		mainBehavior = gameObject.GetComponent<EnemyBehavior>();
		mainBehavior.HP = 190;
		mainBehavior.element = ControllerBehavior.Element.Aqua;
		mainBehavior.virusName = "Swordy3";
		
	}
	
	void Update(){
		if (!mainBehavior.stunned) {
			
			// Values run 100 (AI), then 101, then reset to 0 and incremented to 1, so AI fires
			// every 101 unstunned frames; stunned frames freeze the count.
			if (timer == 100) {
				AI ();
			}
			if (timer > 100) {
				timer = 0;
			}
			timer ++;
		}
	}
	
	void AI(){
		
		// Later tests run only when every earlier one failed. Advancing also needs panelLocation-1
		// to be unoccupied and not red. The wide slash and the advance don't raise areaStealer.
		if(areaStealer == 10){
			areaStealer = 0;
			ControllerBehavior.startDim(1);
			searchPanels();
			return;
		}
		
		//  If player is directly or diagonally one panel ahead, initiate attack
		if (ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex == mainBehavior.panelLocation-1 ||
			ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex == mainBehavior.panelLocation-11 ||
			ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex == mainBehavior.panelLocation+9) {
				// Offsets -1, -11 and +9 reach one step ahead in this row and in the rows of ten
				// on either side; for example, from 15 the player on 14, 4 or 24 triggers it.
				animation.Play ("Attack");
				StartCoroutine (SwordWait (animation ["Attack"].length, "wide"));
		} else if (!ControllerBehavior.isOccupied (mainBehavior.panelLocation - 1, gameObject) && !ControllerBehavior.panels [mainBehavior.panelLocation - 1].GetComponent<BattlesquareBehavior> ().getRed (gameObject)) {

			//  If the panel ahead is free, advance one panel
			Movement (mainBehavior.panelLocation - 1);

		} else if (checkIfMega ()) {
			
			//  If player is one to four spaces ahead, initiate attack
			animation.Play ("Attack");
			StartCoroutine (SwordWait (animation ["Attack"].length, "long"));
			areaStealer ++;
			
		} else {
			
			//  Default action, move toward the player's row
				
				
			if (ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex / 10 < mainBehavior.panelLocation / 10) {
				// A row is panelLocation / 10. For example, at 25 (row 2) with the player on 13
				// (row 1) it tries 15. If that panel is occupied it stays put, but the turn is
				// still counted.
				if(ControllerBehavior.isOccupied (mainBehavior.panelLocation - 10, gameObject) == false){
					Movement (mainBehavior.panelLocation - 10);
				}
			} else if (ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex / 10 > mainBehavior.panelLocation / 10) {
				if(ControllerBehavior.isOccupied (mainBehavior.panelLocation + 10, gameObject) ==false){
					Movement (mainBehavior.panelLocation + 10);
				}
			}
			areaStealer ++;
		}
	}
	
	void Movement(int loc){
		mainBehavior.changeLocationSlide (loc, 7);
	}
	
	bool checkIfMega(){
		
		// Steps from panelLocation-1 down to panelLocation-4, testing the player first; a null
		// panels entry stops the scan with false.
		int tempLocation = mainBehavior.panelLocation;
		
		for(int i = 0; i < 4; i++){
			if(tempLocation - 1 == ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex){
				return true;
			}else if(ControllerBehavior.panels[tempLocation - 1] == null){
				return false;
			}
			tempLocation --;
		}
		
		return false;
	}
	
	IEnumerator SwordWait(float waitTime, string swordType){
		// The counter window spans 65% of the clip plus any stun, and the hit object then lasts
		// 30%. Another 60% passes before ArmatureAction plays, so a slash takes 1.55 clip lengths
		// plus stun time.
		mainBehavior.counterable = true;
		yield return new WaitForSeconds(waitTime*0.65f);
		// Delays the swing while stunned, so the counter window stays open too.
		while(mainBehavior.stunned){
			yield return null;
		}
		if(swordType.Equals("wide")){
			wideSword = Instantiate(Resources.Load<GameObject>("Prefabs/Attacks/aquaSword")) as GameObject;
			wideSword.GetComponent<aquaSwordBehavior>().spawn(mainBehavior.panelLocation - 1, 90, 0);
			wideSword.GetComponent<aquaSwordBehavior>().setParent(gameObject);
			mainBehavior.counterable = false;
			yield return new WaitForSeconds(waitTime*0.3f);
			wideSword.GetComponent<aquaSwordBehavior>().destroy();
		}else if(swordType.Equals("long")){
			
			longSword = Instantiate(Resources.Load<GameObject>("Prefabs/Attacks/aquaBlade")) as GameObject;
			longSword.GetComponent<aquaBladeBehavior>().spawn(mainBehavior.panelLocation - 1, 90, 0);
			longSword.GetComponent<aquaBladeBehavior>().setParent(gameObject);
			mainBehavior.counterable = false;
			yield return new WaitForSeconds(waitTime*0.3f);
			longSword.GetComponent<aquaBladeBehavior>().destroy();
		}

		yield return new WaitForSeconds(waitTime*0.6f);

		animation.Play("ArmatureAction");
	}
	
	void searchPanels(){
		// The array covers locations 0 to 26. Every location named in searchOrderArray must hold a
		// panel, because the entries are used unchecked.
		BattlesquareBehavior[] stealablePanels =new BattlesquareBehavior[27];
		
		// Entry c-1 lists column c as panels c, c+10 and c+20.
		int[][] searchOrderArray = { new int[] {1,11,21},new int[] {2,12,22},new int[] {3,13,23},new int[] {4,14,24},new int[] {5,15,25},new int[] {6,16,26}};
		
		//Creates an array of Battlesquares indexed by panel location
		
		foreach(GameObject k in ControllerBehavior.panels){
			if(k !=null){
				stealablePanels[k.GetComponent<BattlesquareBehavior>().panelLocation] = k.GetComponent<BattlesquareBehavior>();
			}
		}
		int stealRow = PanelChecker(stealablePanels, searchOrderArray, false);

		StartCoroutine(panelAction(stealablePanels, searchOrderArray, stealRow));
	}
	
	IEnumerator panelAction(BattlesquareBehavior[] stealable, int[][] panelArray, int currentRow){
		// Sweeps the chosen column's three panels about 0.35 s apart; an occupied panel takes 10
		// Null-element damage rather than being stolen.
		foreach(int k in panelArray[currentRow]){
			
			GameObject blast = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/blastCylinder")) as GameObject;
			blast.GetComponent<BlastBehavior>().spawn(k);
			
			
			if(stealable[k].isOccupied){
				stealable[k].ApplyDamageRed(10, false, ControllerBehavior.Element.Null, gameObject);
			}else{
				stealable[k].steal();
			}
			
			yield return new WaitForSeconds(0.3f);
			blast.GetComponent<BlastBehavior>().destroyThis();
			yield return new WaitForSeconds(0.05f);
			
		}

		
	}
	
	/// <summary>
	/// Scans columns 6 down to 1 for a panel where getRed is true and returns that column; returns
	/// 5 when none is found.
	/// </summary>
	int PanelChecker(BattlesquareBehavior[] panelArray, int[][] searchOrder, bool redDecider){
		// count tracks i exactly, so the result is an index into searchOrder. For example, a red
		// panel at 15 and none in column 6 returns 4, and panelAction sweeps 5, 15 and 25. With
		// nothing red, 5 selects 6, 16 and 26.
		int count = 5;
		//searches through every panel and saves which row is the correct one to "steal"
		for(int i = 5; i >= 0; i--){
			
			foreach(int j in searchOrder[i]){
				if(panelArray[j].getRed(gameObject) == !redDecider){return count;}
			}
			count--;
		}
		
		return 5;
	}
}
