/*
 * Runs one player-controlled navi on the battle grid, where panel indices count ten per row, so
 * index / 10 is the row, as the Canodumb scripts also compare. Update first marks the current
 * panel as occupied and then reads input. LateUpdate runs after every Update of the frame: it
 * takes any damage left on the navi's own panel, then checks for a stun. Shots and actions set
 * busy, and WaitForShootingAnimation clears it once the clip has played, so no second action can
 * start mid-animation. hitCount, moveCount and counterCount are only read back through hits,
 * movements and getCounters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's navi: moves on its own side's panels, shoots and charges the buster, uses the chips
/// sent from the custom screen and takes the damage left on its panel. A layer 9 navi keeps its
/// panel index in its own mirrored view.
/// </summary>
public class PlayerBehavior : MonoBehaviour
{
	/// <summary>
	/// Starts at 12, which is row 1, column 2. A layer 9 navi holds this index in its mirrored
	/// view, and ownPanel converts it to the real panel.
	/// </summary>
	public int currentPanelIndex = 12;
	public int HP;
	public int fullHP;
	public int damage;
	public int chargeDamage;
	/// <summary>
	/// Counts the frames Decline is held while canCharge is set. Releasing at fullCharge (100) or
	/// more fires naviBehavior.chargeShot.
	/// </summary>
	public int charge;
	/// <summary>
	/// 2 is full synchro: setSync(true) sets it, and using the next chip resets it to 0.
	/// </summary>
	public int emotion;
	public int playerNo;
	public string naviName;
	public ControllerBehavior.Element element;
	public NaviBehavior naviBehavior;
	public Vector3 positionAdjustment;
	public Vector3 busterLocation;
	public GameObject armBone;
	public bool canCharge;
	public bool busy;
	public bool isShooting;
	public bool isHit;
	public bool movable;
	public bool takingInput = true;
	/// <summary>
	/// The top of the stack is the chip the next Accept press uses.
	/// </summary>
	public Stack<GameObject> chips = new Stack<GameObject>();
	
	private const int fullCharge = 100;
	private int hitCount, moveCount, counterCount;
	/// <summary>
	/// invulnerable makes isDamaged ignore damage during a flinch. stunned blocks input and keeps a
	/// second stun from starting.
	/// </summary>
	private bool invulnerable, stunned;
	
	void Start()
	{
		GameObject onScreen = GameObject.Find("OnScreen");
		if(onScreen != null)
		{
			transform.parent = onScreen.transform;
		}
		place();
	}
	
	void Update()
	{
		// Claimed again every frame, so the panel stays marked as occupied for as long as the navi
		// stands on it.
		panel(currentPanelIndex).Occupy(true, gameObject);
		if(movable && takingInput && !stunned && !isHit && HP > 0)
		{
			readInput();
		}
	}
	
	void LateUpdate()
	{
		isDamaged();
		// Only checked while not already stunned, so a stun panel under the navi starts one stun
		// at a time rather than stacking coroutines.
		if(!stunned && ownPanel().isStun(gameObject))
		{
			StartCoroutine(stun());
		}
	}
	
	private void readInput()
	{
		int mode = ControllerBehavior.playerControllerMode[playerNo];
		if(InputHandler.isKeyPressed(InputHandler.Buttons.Left, mode))
		{
			move(currentPanelIndex - 1);
		}
		if(InputHandler.isKeyPressed(InputHandler.Buttons.Right, mode))
		{
			move(currentPanelIndex + 1);
		}
		if(InputHandler.isKeyPressed(InputHandler.Buttons.Up, mode))
		{
			move(currentPanelIndex - 10);
		}
		if(InputHandler.isKeyPressed(InputHandler.Buttons.Down, mode))
		{
			move(currentPanelIndex + 10);
		}
		
		// The press fires a plain shot at once; isShooting then follows the hold for the charge
		// below.
		if(InputHandler.isKeyPressed(InputHandler.Buttons.Decline, mode) && !busy)
		{
			shoot();
			isShooting = true;
		}
		if(isShooting)
		{
			if(InputHandler.isKeyDown(InputHandler.Buttons.Decline, mode))
			{
				if(canCharge)
				{
					charge++;
				}
			}
			else
			{
				// On release, holding for 120 frames with canCharge gives charge 120 ≥ 100 and a
				// charge shot. Holding for 60 frames leaves only the plain shot already fired.
				if(charge >= fullCharge)
				{
					naviBehavior.chargeShot();
				}
				charge = 0;
				isShooting = false;
			}
		}
		
		if(InputHandler.isKeyPressed(InputHandler.Buttons.Accept, mode) && !busy && chips.Count > 0)
		{
			chips.Pop().GetComponent<ChipBehavior>().Use(gameObject);
			// Using any chip ends full synchro.
			if(emotion == 2)
			{
				setSync(false);
			}
		}
	}
	
	private BattlesquareBehavior panel(int i)
	{
		return ControllerBehavior.panels[i].GetComponent<BattlesquareBehavior>();
	}
	
	/// <summary>
	/// The panel the navi really stands on; damage and stun flags are read there.
	/// </summary>
	private BattlesquareBehavior ownPanel()
	{
		if(gameObject.layer == 9)
		{
			return panel(BattlesquareBehavior.calculateMirroredPanel(currentPanelIndex));
		}
		return panel(currentPanelIndex);
	}
	
	private void place()
	{
		transform.position = ControllerBehavior.panels[currentPanelIndex].transform.position + positionAdjustment;
	}
	
	private void move(int target)
	{
		// Targets off the array, such as 2 - 10 = -8 when moving up from row 0, and null entries
		// are ignored.
		if(target < 0 || target >= ControllerBehavior.panels.Length || ControllerBehavior.panels[target] == null)
		{
			return;
		}
		// Only own-colour panels that nobody occupies can be entered. The old panel is freed
		// before the new one is claimed.
		if(!panel(target).getRed(gameObject) || panel(target).getOccupied(gameObject))
		{
			return;
		}
		panel(currentPanelIndex).Occupy(false, gameObject);
		panel(target).Occupy(true, gameObject);
		currentPanelIndex = target;
		moveCount++;
		place();
	}
	
	private void shoot()
	{
		busy = true;
		setBuster(1);
		animation.Play("Shoot");
		GameObject enemy = checkIfEnemy();
		if(enemy != null)
		{
			int target = getLocationFromEnemy(enemy);
			// A layer 9 user's hit is mirrored again by ApplyDamageBlue, so it lands on target.
			int hitPanel = gameObject.layer == 9 ? BattlesquareBehavior.calculateMirroredPanel(target) : target;
			panel(hitPanel).ApplyDamageBlue(damage, false, ControllerBehavior.Element.Null, gameObject, 1);
			// An invisible enemy still takes the damage but shows no hit effect. For an
			// invulnerable one, spawn is called with true.
			if(!getInvisibleFromEnemy(enemy))
			{
				GameObject hit = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/dmg"));
				hit.layer = 8;
				if(getInvulnerableFromEnemy(enemy))
				{
					hit.GetComponent<BustershotBehavior>().spawn(target, true);
				}
				else
				{
					hit.GetComponent<BustershotBehavior>().spawn(target);
				}
			}
		}
		StartCoroutine(WaitForShootingAnimation(animation["Shoot"].length));
	}
	
	private void isDamaged()
	{
		BattlesquareBehavior p = ownPanel();
		// A layer 9 navi reads the blue damage value and every other navi reads the red one.
		int value = gameObject.layer == 9 ? p.damageValueBlue : p.damageValueRed;
		if(value > 0 && !invulnerable && HP > 0)
		{
			// Scaled by the element multiplier: 10 damage where calculateWeakness gives 2 costs 20
			// HP.
			HP -= value * ControllerBehavior.calculateWeakness(element, p.damageElement);
			hitCount++;
			panel(currentPanelIndex).ApplyDamageRed(0, false, ControllerBehavior.Element.Null, gameObject);
			// HP is clamped at 0. Only single player ends the battle here; in multiplayer the navi
			// just stops taking input, since Update needs HP > 0.
			if(HP <= 0)
			{
				HP = 0;
				if(!ControllerBehavior.multi)
				{
					ControllerBehavior.playerDeleted = true;
					ControllerBehavior.battleDone = true;
				}
			}
			else
			{
				StartCoroutine(flinch());
			}
		}
	}
	
	/// <summary>
	/// Input stops for 0.3 s through isHit, and damage is ignored for 1 s in all.
	/// </summary>
	IEnumerator flinch()
	{
		isHit = true;
		invulnerable = true;
		yield return new WaitForSeconds(0.3f);
		isHit = false;
		yield return new WaitForSeconds(0.7f);
		invulnerable = false;
	}
	
	IEnumerator stun()
	{
		stunned = true;
		yield return new WaitForSeconds(1f);
		stunned = false;
	}
	
	/// <summary>
	/// The first chip picked ends on top of the stack.
	/// </summary>
	public void receiveChips(List<GameObject> received)
	{
		// Pushed in reverse: [A, B, C] pushes C, then B, then A, so A is popped first.
		for(int i = received.Count - 1; i >= 0; i--)
		{
			chips.Push(received[i]);
		}
	}
	
	public int getEmotion()
	{
		return emotion;
	}
	
	/// <summary>
	/// A counter hit gives full synchro (emotion 2) until the next chip is used.
	/// </summary>
	public void setSync(bool sync)
	{
		if(sync)
		{
			counterCount++;
			emotion = 2;
		}
		else
		{
			emotion = 0;
		}
	}
	
	public int hits()
	{
		return hitCount;
	}
	
	public int movements()
	{
		return moveCount;
	}
	
	public int getCounters()
	{
		return counterCount;
	}
	
	/// <summary>
	/// 0 plain arm, 1 buster, 2 sword, 3 arm hidden for a chip weapon.
	/// </summary>
	public void setBuster(int n)
	{
		naviBehavior.busterVisibility(n == 1);
		naviBehavior.armVisibility(n == 0);
		naviBehavior.swordVisibility(n == 2);
	}
	
	public void slashing()
	{
		setBuster(2);
		playAction("Slash");
	}
	
	public void swiping()
	{
		setBuster(0);
		playAction("Slash");
	}
	
	public void picking()
	{
		setBuster(0);
		playAction("Pick");
	}
	
	public void throwing()
	{
		naviBehavior.throwState();
		playAction("Throwing");
	}
	
	/// <summary>
	/// Keeps busy set for the clip's length. WaitForShootingAnimation then shows the plain arm,
	/// plays Idle and clears busy.
	/// </summary>
	private void playAction(string clip)
	{
		busy = true;
		animation.Play(clip);
		StartCoroutine(WaitForShootingAnimation(animation[clip].length));
	}
	
	public IEnumerator WaitForShootingAnimation(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		setBuster(0);
		animation.Play("Idle");
		busy = false;
	}
	
	public GameObject checkIfEnemy()
	{
		// The nearest enemy ahead, or null when the row ahead is empty.
		List<GameObject> found = checkIfEnemyMultiples();
		if(found.Count > 0)
		{
			return found[0];
		}
		return null;
	}
	
	/// <summary>
	/// Every enemy ahead in the row, nearest first; the panels are scanned in real (unmirrored)
	/// indices, as isEnemyOnPanel expects.
	/// </summary>
	public List<GameObject> checkIfEnemyMultiples()
	{
		List<GameObject> found = new List<GameObject>();
		// Scans from the next column up to column 6 of the same row, so from 12 it checks 13 to
		// 16. An enemy found on two panels is listed once.
		for(int i = currentPanelIndex + 1; i <= currentPanelIndex / 10 * 10 + 6; i++)
		{
			int real = gameObject.layer == 9 ? BattlesquareBehavior.calculateMirroredPanel(i) : i;
			GameObject enemy = ControllerBehavior.isEnemyOnPanel(real, gameObject);
			if(enemy != null && !found.Contains(enemy))
			{
				found.Add(enemy);
			}
		}
		return found;
	}
	
	public int getLocationFromEnemy(GameObject enemy)
	{
		if(enemy.GetComponentInChildren<EnemyBehavior>() != null)
		{
			return enemy.GetComponentInChildren<EnemyBehavior>().panelLocation;
		}
		// A layer 9 player keeps its index mirrored, so it is turned back into a real index.
		// Viruses and other players already hold real ones.
		if(enemy.layer == 9)
		{
			return BattlesquareBehavior.calculateMirroredPanel(enemy.GetComponentInChildren<PlayerBehavior>().currentPanelIndex);
		}
		return enemy.GetComponentInChildren<PlayerBehavior>().currentPanelIndex;
	}
	
	public bool getInvisibleFromEnemy(GameObject enemy)
	{
		// Players have no EnemyBehavior, so they count as neither invisible nor invulnerable.
		EnemyBehavior e = enemy.GetComponentInChildren<EnemyBehavior>();
		return e != null && e.isInvisible;
	}
	
	public bool getInvulnerableFromEnemy(GameObject enemy)
	{
		EnemyBehavior e = enemy.GetComponentInChildren<EnemyBehavior>();
		return e != null && e.invul;
	}
}
