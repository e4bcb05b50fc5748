/*
 * Runs a Fire-element sword enemy whose Update counts unstunned frames and calls AI once every 126
 * of them. Each AI turn takes one action in priority order: a wide slash when the player is one
 * step ahead, an advance, a long slash at range, or a row change toward the player. Long slashes
 * and row-change turns are counted in areaStealer. Once ten are counted, the next turn dims the
 * field and runs searchPanels, where PanelChecker picks a column and panelAction sweeps its three
 * panels. SwordWait times each slash's counter window and hit object against the Attack clip
 * length.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Swordy2Behavior : MonoBehaviour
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
		mainBehavior.HP = 140;
		mainBehavior.element = ControllerBehavior.Element.Fire;
		mainBehavior.virusName = "Swordy2";
		
	}
	
	void Update(){
		if (!mainBehavior.stunned) {
			
			// Values run 125 (AI), then 126, then reset to 0 and incremented to 1, so AI fires
			// every 126 unstunned frames; stunned frames freeze the count.
			if (timer == 125) {
				AI ();
			}
			if (timer > 125) {
				timer = 0;
			}
			timer ++;
		}
	}
	
	void AI(){
		
		// Each test below runs only if every earlier one failed. The advance also needs
		// panelLocation-1 to be unoccupied and not red. The wide slash and the advance add nothing
		// to areaStealer.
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
				// Offsets -1, -11 and +9 are the panels one step ahead in the same row and in the
				// rows of ten above and below; for example, from 14 the slash fires with the
				// player on 13, 3 or 23.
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
				// Rows are panelLocation / 10. For example, 14 is row 1 and 2 is row 0, so from 14
				// with the player on 2 it tries 4. An occupied target means no move, but the turn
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
		
		// Tests panelLocation-1 through panelLocation-4 in turn, checking the player before the
		// null entry, so a null panels entry ends the scan with false.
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
		// counterable covers the first 65% of the clip plus any stun, and the hit object lives for
		// 30% of it. A further 60% passes before ArmatureAction plays, so a slash takes 1.55 clip
		// lengths plus stun time.
		mainBehavior.counterable = true;
		yield return new WaitForSeconds(waitTime*0.65f);
		// Holds the swing while stunned, which also keeps the counter window open.
		while(mainBehavior.stunned){
			yield return null;
		}
		if(swordType.Equals("wide")){
			wideSword = Instantiate(Resources.Load<GameObject>("Prefabs/Attacks/fireSword")) as GameObject;
			wideSword.GetComponent<fireSwordBehavior>().spawn(mainBehavior.panelLocation - 1, 60, 0);
			wideSword.GetComponent<fireSwordBehavior>().setParent(gameObject);
			mainBehavior.counterable = false;
			yield return new WaitForSeconds(waitTime*0.3f);
			wideSword.GetComponent<fireSwordBehavior>().destroy();
		}else if(swordType.Equals("long")){
			
			longSword = Instantiate(Resources.Load<GameObject>("Prefabs/Attacks/fireBlade")) as GameObject;
			longSword.GetComponent<fireBladeBehavior>().spawn(mainBehavior.panelLocation - 1, 60, 0);
			longSword.GetComponent<fireBladeBehavior>().setParent(gameObject);
			mainBehavior.counterable = false;
			yield return new WaitForSeconds(waitTime*0.3f);
			longSword.GetComponent<fireBladeBehavior>().destroy();
		}

		yield return new WaitForSeconds(waitTime*0.6f);

		animation.Play("ArmatureAction");
	}
	
	void searchPanels(){
		// The 27 slots cover locations 0 to 26. Each location in searchOrderArray needs a panel,
		// since PanelChecker and panelAction index these entries without null checks.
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
		// Visits the column's panels one at a time, about 0.35 s each; an occupied panel takes 10
		// Fire damage instead of being stolen.
		foreach(int k in panelArray[currentRow]){
			
			GameObject blast = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/blastCylinder")) as GameObject;
			blast.GetComponent<BlastBehavior>().spawn(k);
			
			
			if(stealable[k].getOccupied(gameObject)){
				stealable[k].ApplyDamageRed(10, false, ControllerBehavior.Element.Fire, gameObject);
			}else{
				stealable[k].steal();
			}
			
			yield return new WaitForSeconds(0.3f);
			blast.GetComponent<BlastBehavior>().destroyThis();
			yield return new WaitForSeconds(0.05f);
			
		}

		
	}
	
	/// <summary>
	/// Scans columns 6 down to 1 and returns the first holding a panel whose getRed is true; if
	/// none, 5 is returned.
	/// </summary>
	int PanelChecker(BattlesquareBehavior[] panelArray, int[][] searchOrder, bool redDecider){
		// count always equals i, so the result is an index into searchOrder. With red panels at 4
		// and 13, columns 6 and 5 have none and column 4 has panel 4, so 3 is returned and
		// panelAction sweeps 4, 14 and 24. A true redDecider would match non-red panels instead.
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
