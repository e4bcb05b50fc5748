/*
 * Drives a floating enemy that dodges between rows for a while and then vanishes to strike the
 * player's panel. Update counts frames in DiffRowTimer. Below 299 it sidesteps up or down whenever
 * the player stands within five panels ahead (lower panel numbers), using moveDelay so only one
 * sidestep is pending. At exactly 300 it starts attack, which ends by returning to the saved panel
 * and zeroing DiffRowTimer to restart the cycle. Renderer visibility and invul are re-synced from
 * isInvisible on every frame that doesn't dodge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;


public class Spooky1Behavior : MonoBehaviour
{
    private EnemyBehavior mainBehavior;
    private Random randomizer = new Random();

    public int movement;
    private int verticalMovement;
    /// <summary>
    /// Both counters advance once per Update frame rather than per second, so the 300-frame cycle
    /// takes longer at low frame rates.
    /// </summary>
    public int DiffRowTimer, oldLocation;
    
	/// <summary>
	/// True while movementDelay waits out its 0.25 s, which keeps a second sidestep from being
	/// queued.
	/// </summary>
	private bool moveDelay;
	private int floatY;

    private void Start()
    {
        mainBehavior = gameObject.GetComponent<EnemyBehavior>();
        mainBehavior.HP = 50;
        mainBehavior.element = ControllerBehavior.Element.Null;
        mainBehavior.virusName = "spooky";
    }

    void Update()
    {
        DiffRowTimer = DiffRowTimer + 1;
		floatY = floatY + 1;
		if (DiffRowTimer <= 300) {
				// floatY/24 is integer division, so the sine argument stays fixed for 24 frames
				// and then rises by 1; frames 0 to 23 give sin(0), so there is no drift.
				transform.Translate(0,(Mathf.Sin(floatY/24)/120),0);
		}
        if (checkIfMegaSameRow() && DiffRowTimer <=300 && moveDelay == false)
        {
            // Rerolls until checkIfValidMovement accepts the target. For example, at 14 roll 3
            // gives 14 - 20 = -6 and is rejected, while roll 2 gives 4 and is kept. Every accepted
            // panel has at least two valid offsets, so the loop ends.
            do
            {
                movement = randomizer.Next(4);

                switch (movement)
                {
                    case 0: //up 1
                        verticalMovement = -10;
                        break;
                    case 1: //up 2
                        verticalMovement = -20;
                        break;
                    case 2: //down 1
                        verticalMovement = 10;
                        break;
                    case 3: //down 2
                        verticalMovement = 20;
                        break;
                }

            } while (checkIfValidMovement(mainBehavior.panelLocation - verticalMovement)==false);
            // StartCoroutine runs movementDelay up to its first yield at once, so moveDelay is
            // already set. The return skips the attack check and the visibility sync for this
            // frame.
            StartCoroutine(movementDelay(mainBehavior.panelLocation - verticalMovement));
            return;
        }
        if (DiffRowTimer == 300)
        {
            StartCoroutine(attack());
        }
        if (mainBehavior.isInvisible)
        {
            mainBehavior.invul = true;
            foreach (Renderer child in gameObject.GetComponentsInChildren<Renderer>())
            {
                child.enabled = false;
            }
        }
        else
        {
            foreach (Renderer child in gameObject.GetComponentsInChildren<Renderer>())
            {
                child.enabled = true;
            }
			mainBehavior.invul = false;
        }
    }

    bool checkIfMegaSameRow()
    {
        // The dodge is off from frame 299 on. For example, at 15 with the player on 12, the scan
        // tests 14, 13 and then 12 and returns true; a null panels entry ends the scan with false.
        if (DiffRowTimer < 299)
        {
            int tempPanel = mainBehavior.panelLocation;

            for (int i = 0; i < 5; i++)
            {
                if (tempPanel - 1 == ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex)
                {
                    return true;
                }
                if (ControllerBehavior.panels[tempPanel - 1] == null)
                {
                    return false;
                }
                tempPanel--;
            }

        }

        return false;
    }

    bool checkIfValidMovement(int panel)
    {
        if ((panel >= 1 && panel <= 6) || (panel >= 11 && panel <= 16) || (panel >= 21 && panel <= 26))
        {
            return true;
        }
        else {
            return false;
        }
    }

    IEnumerator attack()
    {
        oldLocation = mainBehavior.panelLocation;

        mainBehavior.isInvisible = true;
        mainBehavior.isHPdrawn = false;
        // Update hides the renderers and sets invul during this wait. The player's panel is read
        // only afterwards, so the strike follows where the player stands at that moment.
        yield return new WaitForSeconds(2.0f);
        mainBehavior.isInvisible = false;
        mainBehavior.counterable = true;
        // Panels are indexed by location, so player+1 is the panel just behind the player; the
        // strike lands on panelLocation - 1, the player's panel.
        transform.position = ControllerBehavior.panels[ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex + 1].transform.position;
        mainBehavior.panelLocation = ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().currentPanelIndex + 1;
        animation.Play("Attack");
        ControllerBehavior.panels[mainBehavior.panelLocation - 1].GetComponent<BattlesquareBehavior>().ChangeYellow(true, gameObject);
		yield return new WaitForSeconds(animation["Attack"].length * 0.6f);
        mainBehavior.counterable = false;
        ControllerBehavior.panels[mainBehavior.panelLocation - 1].GetComponent<BattlesquareBehavior>().ApplyDamageRed(15, false, ControllerBehavior.Element.Null, gameObject);
        yield return new WaitForSeconds(animation["Attack"].length * 0.4f);
        ControllerBehavior.panels[mainBehavior.panelLocation - 1].GetComponent<BattlesquareBehavior>().ChangeYellow(false, gameObject);
        mainBehavior.isHPdrawn = true;
        animation.Play("Idle");
        ControllerBehavior.panels[mainBehavior.panelLocation - 1].GetComponent<BattlesquareBehavior>().resetDamage();
        ControllerBehavior.panels[oldLocation].GetComponent<BattlesquareBehavior>().Occupy(false, gameObject);
        mainBehavior.changeLocationWithEffect(oldLocation);
        DiffRowTimer = 0;
        print(oldLocation);
    }

	IEnumerator movementDelay(int targetPanel){
		moveDelay = true;
		yield return new WaitForSeconds(0.25f);
		mainBehavior.changeLocationWithEffect(targetPanel);
		moveDelay = false;

	}
}
