/*
 * Runs a Sword-element enemy whose Update counts unstunned frames and calls AI once every 151 of
 * them. An AI turn chooses, in priority order, a wide slash when the player is one step ahead, an
 * advance, a long slash at range, or a row change toward the player. Long slashes and row-change
 * turns add to areaStealer. With ten counted, the following turn dims the field and runs
 * searchPanels, where PanelChecker picks a column and panelAction sweeps its three panels.
 * SwordWait times each slash's counter window and hit object from the Attack clip length.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SwordyBehavior : MonoBehaviour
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
		mainBehavior.HP = 90;
		mainBehavior.element = ControllerBehavior.Element.Sword;
		mainBehavior.virusName = "Swordy";
		
	}
	
	void Update(){
		if (!mainBehavior.stunned) {
			
			// Values run 150 (AI), then 151, then reset to 0 and incremented to 1, so AI fires
			// every 151 unstunned frames; stunned frames freeze the count.
			if (timer == 150) {
				AI ();
			}
			if (timer > 150) {
				timer = 0;
			}
			timer ++;
		}
	}
	
	void AI(){
		
		// Each later test runs only if all earlier ones failed. The advance also needs
		// panelLocation-1 to be unoccupied and not red. Neither the wide slash nor the advance
		// counts toward areaStealer.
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
				// Offsets -1, -11 and +9 are the panels one step ahead in this row and in the
				// neighbouring rows of ten; for example, from 16 the player on 15, 5 or 25
				// triggers it.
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
				// Rows come from panelLocation / 10. For example, 6 is row 0 and 22 is row 2, so
				// from 6 it tries 16. Even when the target is occupied and nothing moves, the turn
				// still counts.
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
		
		// Walks panelLocation-1 to panelLocation-4, matching the player before testing for a null
		// panels entry, which ends the walk with false.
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
		// counterable lasts for 65% of the clip plus any stun, and the sword object exists for 30%
		// of it. A further 60% passes before ArmatureAction, so each slash takes 1.55 clip lengths
		// plus stun time.
		mainBehavior.counterable = true;
		yield return new WaitForSeconds(waitTime*0.65f);
		// Waits out any stun before swinging, which also extends the counter window.
		while(mainBehavior.stunned){
			yield return null;
		}
		if(swordType.Equals("wide")){
			wideSword = Instantiate(Resources.Load<GameObject>("Prefabs/Attacks/wideSword")) as GameObject;
			wideSword.GetComponent<WideswordBehaviour>().spawn(mainBehavior.panelLocation - 1, 40, 0);
			wideSword.GetComponent<WideswordBehaviour>().setParent(gameObject);
			mainBehavior.counterable = false;
			yield return new WaitForSeconds(waitTime*0.3f);
			wideSword.GetComponent<WideswordBehaviour>().destroy();
		}else if(swordType.Equals("long")){
			
			longSword = Instantiate(Resources.Load<GameObject>("Prefabs/Attacks/longSword")) as GameObject;
			longSword.GetComponent<LongswordBehaviour>().spawn(mainBehavior.panelLocation - 1, 40, 0);
			longSword.GetComponent<LongswordBehaviour>().setParent(gameObject);
			mainBehavior.counterable = false;
			yield return new WaitForSeconds(waitTime*0.3f);
			longSword.GetComponent<LongswordBehaviour>().destroy();
		}

		yield return new WaitForSeconds(waitTime*0.6f);

		animation.Play("ArmatureAction");
	}
	
	void searchPanels(){
		// The array has slots for locations 0 to 26. Each location in searchOrderArray needs a
		// panel, since its entry is used without a null check.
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
		// Hits the column's panels one by one, about 0.35 s apart; an occupied panel takes 10
		// Null-element damage and is not stolen.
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
	/// Scans columns 6 down to 1 and returns the first with a panel whose getRed is true, else 5.
	/// </summary>
	int PanelChecker(BattlesquareBehavior[] panelArray, int[][] searchOrder, bool redDecider){
		// count equals i on every pass, so the value returned indexes searchOrder. For example,
		// red panels only at 2 and 23 give 2 at column 3, and panelAction sweeps 3, 13 and 23.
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
