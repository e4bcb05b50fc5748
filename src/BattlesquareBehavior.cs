/*
 * Drives one square of the battle grid. On Awake it reads its local position to claim a slot in
 * ControllerBehavior.panels and panelsInRows and to take red or blue ownership. Each frame it
 * times out pending damage, runs the steal-and-revert cycle, and rebuilds its renderer's materials
 * from panel type and highlight state. Most public methods take the acting GameObject, and a user
 * on layer 9 is redirected to the horizontally mirrored square. Timers run in Update and visuals
 * in LateUpdate, so flags changed during Update are drawn in that frame's LateUpdate.
 */
using UnityEngine;

public class BattlesquareBehavior : MonoBehaviour {

	/// <summary>
	/// Frames since the last red hit. It starts at 1 and ApplyDamageRed resets it to 0; checkDamage
	/// clears damageValueRed once it reaches 45.
	/// </summary>
	private int damageDoneRed = 1;
	/// <summary>
	/// The same 45-frame window, for damageValueBlue.
	/// </summary>
	private int damageDoneBlue = 1;
	public int panelLocation;
	public bool isRed;
	public bool isOccupied;
	public bool isRedStun;
	public bool isBlueStun;
	public bool isYellow;
	public bool isChipDmg;
	public int damageMode;
	public int damageValueRed;
	public int damageValueBlue;
	public bool stolen;
	/// <summary>
	/// Set once a stolen square is cleared to revert. Its colour is already flipped back, and it
	/// flickers until stolenTimer passes 600.
	/// </summary>
	private bool changeBack;
	/// <summary>
	/// Counts Update frames while stolen and is reset to 0 otherwise.
	/// </summary>
	private int stolenTimer;
	private Material empty;
	private Material dim;
	private Material overlay;
	private Texture2D yellow;
	private Texture2D typeOverlay;
	private Texture2D nullPanel;
	private Texture2D crackedPanel;
	private Texture2D brokenPanel;
	private Texture2D grassPanel;
	private Texture2D lavaPanel;
	private Texture2D poisonPanel;
	private Texture2D icePanel;
	private int yellowTimer;
	public ControllerBehavior.Element damageElement;
	public int panelType;
	public int row;

	void Awake () {
		// Registration runs in Awake, so ControllerBehavior.panels is filled before any Start or
		// Update on other scene objects reads it.
		checkLocation();
		dim = Resources.Load<Material>("Materials/dim");
		empty = Resources.Load<Material>("Materials/empty");
		// overlay is copied with new Material so each square can show its own type texture. dim
		// and empty stay the shared loaded assets.
		overlay = new Material(Resources.Load<Material>("Materials/overlay"));
		yellow = Resources.Load<Texture2D>("Textures/battlesquare yellow");
		nullPanel = Resources.Load<Texture2D>("Textures/PanelOverlays/battlesquare empty");
		crackedPanel = Resources.Load<Texture2D>("Textures/PanelOverlays/panel overlay cracked");
		brokenPanel = Resources.Load<Texture2D>("Textures/PanelOverlays/panel overlay broken");
		grassPanel = Resources.Load<Texture2D>("Textures/PanelOverlays/panel overlay grass");
		lavaPanel = Resources.Load<Texture2D>("Textures/PanelOverlays/panel overlay lava");
		poisonPanel = Resources.Load<Texture2D>("Textures/PanelOverlays/panel overlay poison");
		icePanel = Resources.Load<Texture2D>("Textures/PanelOverlays/panel overlay ice");
	}

	// Use this for initialization
	void Start () {
		// This writes to the shared empty material, so every square's yellow highlight uses the
		// same texture.
		empty.mainTexture = yellow;
	}

	// Update is called once per frame
	void Update () {
		checkDamage();
		stolenChecker();
	}

	void LateUpdate () {
		// handlePanelType rebuilds the material array with the overlay, and checkYellow then swaps
		// in a cached array. This order decides which array ends up drawn.
		handlePanelType();
		checkYellow();
	}

	private void addToControllerArray(int index) {
		ControllerBehavior.panels[index] = this.gameObject;
		panelLocation = index;
	}

	private void addToRowArray(int rowIndex, int index) {
		if(ControllerBehavior.rowSetup) {
			// Only the first square to register allocates the three-slot sub-arrays. Clearing
			// rowSetup stops later squares from wiping entries already stored. The outer array
			// must already exist with at least seven slots.
			for(int c = 0; c < ControllerBehavior.panelsInRows.Length; c++) {
				ControllerBehavior.panelsInRows[c] = new GameObject[3];
			}
			ControllerBehavior.rowSetup = false;
		}
		ControllerBehavior.panelsInRows[rowIndex][index] = this.gameObject;
		// row holds the first index, which groups the three squares sharing an x position, e.g. 2,
		// 12 and 22.
		row = rowIndex;
	}

	private void checkDamage() {
		// After ApplyDamageRed sets the counter to 0, 45 Updates raise it to 45 and the 46th
		// clears the value, so a hit stays readable for 45 frames.
		if(damageDoneRed < 45) {
			damageDoneRed++;
		} else {
			damageValueRed = 0;
		}
		if(damageDoneBlue < 45) {
			damageDoneBlue++;
		} else {
			damageValueBlue = 0;
		}
		// handlePanelType in LateUpdate assigns damageElement again from panelType each frame.
		if(damageValueRed == 0 || damageValueBlue == 0) {
			damageElement = ControllerBehavior.Element.Null;
		}
	}

	private void checkYellow() {
		if(isYellow) {
			setYellow();
		} else {
			setEmpty();
		}
	}

	private void stolenChecker() {
		if(stolen) {
			stolenTimer++;
			// After 480 frames the square tries to revert. While checkRelatedPanels blocks it, the
			// decrement holds the timer at 480 to 481.
			if(stolenTimer > 480) {
				if(!checkRelatedPanels() && !changeBack) {
					stolenTimer--;
				} else if(checkRelatedPanels() && !changeBack) {
					changeBack = true;
					isRed = !isRed;
				}
				if(changeBack) {
					stealFlicker();
					// The flicker lasts about 120 frames, from 481 to 601, before the square
					// settles on its restored colour.
					if(stolenTimer > 600) {
						changeBack = false;
						stolen = false;
						setRed(isRed, this.gameObject);
					}
				}
			}
		} else if (!stolen) {
			stolenTimer = 0;
		}
	}

	private void stealFlicker() {
		bool red = true;
		// stolenTimer/3 is integer division, so the sine input changes every third frame. The
		// square switches between red and blue textures as the sign changes.
		if(Mathf.Sin(stolenTimer/3) > 0) {
			red = !red;
		}
		setTextureRed(red);
	}

	private bool checkRelatedPanels() {
		// The group includes this square, so a stolen square never reverts while it, or another
		// stolen square in its group, is occupied.
		foreach(GameObject c in ControllerBehavior.panelsInRows[row]) {
			if(c != null && c.GetComponent<BattlesquareBehavior>().stolen && c.GetComponent<BattlesquareBehavior>().isOccupied) {
				return false;
			}
		}
		// The leftmost column (1, 11, 21) has no panel at panelLocation - 1 and the rightmost
		// (6, 16, 26) none at panelLocation + 1, so nothing there blocks reclaim.
		if(!isRed && ControllerBehavior.panels[panelLocation - 1] != null) {
			foreach(GameObject c in ControllerBehavior.panelsInRows[ControllerBehavior.panels[panelLocation - 1].GetComponent<BattlesquareBehavior>().row]) {
				if(c != null && c.GetComponent<BattlesquareBehavior>().stolen) {
					return false;
				}
			}
		} else if(isRed && ControllerBehavior.panels[panelLocation + 1] != null) {
			foreach(GameObject c in ControllerBehavior.panelsInRows[ControllerBehavior.panels[panelLocation + 1].GetComponent<BattlesquareBehavior>().row]) {
				if(c != null && c.GetComponent<BattlesquareBehavior>().stolen) {
					return false;
				}
			}
		}
		return true;
	}

	public void ApplyDamageBlue(int dmg, bool isChip, ControllerBehavior.Element element) {
		// Chip damage is sticky: once isChipDmg is set, later hits keep it until a hit arrives
		// with dmg 0, which clears it.
		if(!isChipDmg) {
			isChipDmg = isChip;
		} else {
			isChipDmg = true;
		}
		if(isChipDmg && dmg == 0) {
			isChipDmg = false;
		}
		// Storing the value and zeroing the counter restarts the 45-frame window in checkDamage.
		damageValueBlue = dmg;
		damageDoneBlue = 0;
	}

	public void ApplyDamageRed(int dmg, bool isChip, ControllerBehavior.Element element) {
		// Same sticky chip flag as in the blue overload.
		if(!isChipDmg) {
			isChipDmg = isChip;
		}
		if(isChipDmg && dmg == 0) {
			isChipDmg = false;
		}
		damageValueRed = dmg;
		damageDoneRed = 0;
	}

	public void ApplyDamageBlue(int dmg, bool isChip, ControllerBehavior.Element element, GameObject user) {
		// A layer 9 user is redirected to the mirrored square, where blue damage lands as red.
		// damageMode is set to 0 in either case.
		if(user.layer != 9) {
			this.damageMode = 0;
			this.ApplyDamageBlue(dmg, isChip, element);
		} else {
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).damageMode = 0;
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).ApplyDamageRed(dmg, isChip, element);
		}
	}

	public void ApplyDamageRed(int dmg, bool isChip, ControllerBehavior.Element element, GameObject user) {
		// An EnemyBehavior under the user marks this square, not the mirrored one, as chip damage
		// before any redirect.
		if(user.GetComponentInChildren<EnemyBehavior>() != null) {
			this.isChipDmg = true;
		} 
		if(user.layer != 9) {
			this.damageMode = 0;
			this.ApplyDamageRed(dmg, isChip, element);
		} else {
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).damageMode = 0;
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).ApplyDamageBlue(dmg, isChip, element);
		}
	}

	public void ApplyDamageBlue(int dmg, bool isChip, ControllerBehavior.Element element, GameObject user, int dmgMode) {
		// Same routing as the four-argument overload, except that damageMode comes from dmgMode.
		if(user.layer != 9) {
			this.damageMode = dmgMode;
			this.ApplyDamageBlue(dmg, isChip, element);
		} else {
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).damageMode = dmgMode;
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).ApplyDamageRed(dmg, isChip, element);
		}
	}

	public void ApplyDamageRed(int dmg, bool isChip, ControllerBehavior.Element element, GameObject user, int dmgMode) {
		if(user.GetComponentInChildren<EnemyBehavior>() != null) {
			this.isChipDmg = true;
		} 
		if(user.layer != 9) {
			this.damageMode = dmgMode;
			this.ApplyDamageRed(dmg, isChip, element);
		} else {
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).damageMode = dmgMode;
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).ApplyDamageBlue(dmg, isChip, element);
		}
	}
	
	public void steal(GameObject user) {
		if(user.layer != 9) {
			this.steal();
		} else {
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).steal();
		}
	}

	public void steal() {
		// The stolen guard makes repeat steals do nothing, so a second call can't flip the colour
		// back.
		if(!stolen) {
			this.setRed(!isRed, this.gameObject);
			stolen = true;
		}
	}

	public void Occupy(bool state, GameObject user) {
		if(user.layer != 9) {
			isOccupied = state;
		} else {
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).isOccupied = state;
		}
	}

	public int getDmgMode(GameObject user) {
		if(user.layer != 9) { 
			return this.damageMode;
		}
		return this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).damageMode;
	}

	public bool getOccupied(GameObject user) {
		if(user.layer != 9) { 
			return this.isOccupied;
		}
		return this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).isOccupied;
	}

	public bool getRed(GameObject user) {
		if (user.layer != 9) {
			return isRed;
		}
		// The mirrored square's colour is negated so a layer 9 user sees ownership from its own
		// side. E.g. asking about square 2 reads square 5, and a blue square 5 reports true.
		return !this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).isRed;
	}

	public void ChangeYellow(bool state, GameObject user) {
		if(user.layer != 9) {
			isYellow = state;
		} else {
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).isYellow = state;
		}
	}

	public void setRed(bool red, GameObject user) {
		if(user.layer != 9) {
			isRed = red;
			setTextureRed(isRed);
		} else {
			// This square's own object is passed as the user, so the mirrored square applies the
			// colour directly unless this square is itself on layer 9.
			this.getPanelBehavior(calculateMirroredPanel(this.panelLocation)).setRed(red, this.gameObject);
		}
	}

	public static int calculateMirroredPanel(int original) {
		// Keeps the tens digit and reflects the column across 1 to 6: 12 gives 7 - 2 + 10 = 15, 1
		// gives 6, and 26 gives 21.
		return 7 - original % 10 + Mathf.FloorToInt(original/10) * 10;
	}

	public BattlesquareBehavior getPanelBehavior(int panel) {
		return ControllerBehavior.panels[panel].GetComponentInChildren<BattlesquareBehavior>();
	}

	private void setTextureRed(bool red) {
		if(red) {
			// Loads the red or blue texture on every call and puts it on the first material slot.
			GetComponentInChildren<Renderer>().materials[0].mainTexture = Resources.Load<Texture2D>("Textures/battlesquare red");
		} else {
			GetComponentInChildren<Renderer>().materials[0].mainTexture = Resources.Load<Texture2D>("Textures/battlesquare blue");
		}
	}

	private void checkLocation() {
		// x picks the column: -4 to 6 in steps of 2 give 1 to 6, and x of 0 or less is red. z
		// picks the offset: 2, 0 and -2 give 0, 10 and 20. E.g. x 2, z 0 registers blue square 14
		// at panelsInRows[4][1]. Positions must match exactly; any other position leaves the
		// square unregistered with panelLocation 0.
		if(this.transform.localPosition.x == -4.0f) {
			this.setRed(true, this.gameObject);
			if(this.transform.localPosition.z == 2.0f) {
				addToControllerArray(1);
				addToRowArray(1,0);
			} else if(this.transform.localPosition.z == 0.0f) {
				addToControllerArray(11);
				addToRowArray(1,1);
			} else if(this.transform.localPosition.z == -2.0f) {
				addToControllerArray(21);
				addToRowArray(1,2);
			}
		} else if(this.transform.localPosition.x == -2.0f) {
			this.setRed(true, this.gameObject);
			if(this.transform.localPosition.z == 2.0f) {
				addToControllerArray(2);
				addToRowArray(2,0);
			} else if(this.transform.localPosition.z == 0.0f) {
				addToControllerArray(12);
				addToRowArray(2,1);
			} else if(this.transform.localPosition.z == -2.0f) {
				addToControllerArray(22);
				addToRowArray(2,2);
			}
		} else if(this.transform.localPosition.x == 0.0f) {
			this.setRed(true, this.gameObject);
			if(this.transform.localPosition.z == 2.0f) {
				addToControllerArray(3);
				addToRowArray(3,0);
			} else if(this.transform.localPosition.z == 0.0f) {
				addToControllerArray(13);
				addToRowArray(3,1);
			} else if(this.transform.localPosition.z == -2.0f) {
				addToControllerArray(23);
				addToRowArray(3,2);
			}
		} else if(this.transform.localPosition.x == 2.0f) {
			this.setRed(false, this.gameObject);
			if(this.transform.localPosition.z == 2.0f) {
				addToControllerArray(4);
				addToRowArray(4,0);
			} else if(this.transform.localPosition.z == 0.0f) {
				addToControllerArray(14);
				addToRowArray(4,1);
			} else if(this.transform.localPosition.z == -2.0f) {
				addToControllerArray(24);
				addToRowArray(4,2);
			}
		} else if(this.transform.localPosition.x == 4.0f) {
			this.setRed(false, this.gameObject);
			if(this.transform.localPosition.z == 2.0f) {
				addToControllerArray(5);
				addToRowArray(5,0);
			} else if(this.transform.localPosition.z == 0.0f) {
				addToControllerArray(15);
				addToRowArray(5,1);
			} else if(this.transform.localPosition.z == -2.0f) {
				addToControllerArray(25);
				addToRowArray(5,2);
			}
		} else if(this.transform.localPosition.x == 6.0f) {
			this.setRed(false, this.gameObject);
			if(this.transform.localPosition.z == 2.0f) {
				addToControllerArray(6);
				addToRowArray(6,0);
			} else if(this.transform.localPosition.z == 0.0f) {
				addToControllerArray(16);
				addToRowArray(6,1);
			} else if(this.transform.localPosition.z == -2.0f) {
				addToControllerArray(26);
				addToRowArray(6,2);
			}
		}
		
	}

	/// <summary>
	/// These arrays are built on first use and then reused every LateUpdate, so later changes to
	/// the renderer's material count don't reach them.
	/// </summary>
	private Material[] yellowArray;
	private Material[] emptyArray;

	public void setEmpty() {
		if(emptyArray == null) {
			emptyArray = new Material[2];
			emptyArray[0] = GetComponentInChildren<Renderer>().materials[0];
			emptyArray[1] = overlay;
		}
		GetComponentInChildren<Renderer>().materials = emptyArray;
	}

	public void refreshBasicMaterials() {
		// Adds one slot and writes overlay into index 1. One existing material gives [base,
		// overlay]; with more, the old second material is replaced and the last slot stays empty.
		Material[] newMaterials = new Material[GetComponentInChildren<Renderer>().materials.Length + 1];
		GetComponentInChildren<Renderer>().materials.CopyTo(newMaterials, 0);
		newMaterials[1] = overlay;
		GetComponentInChildren<Renderer>().materials = newMaterials;
	}

	public void setYellow() {
		if(yellowArray == null) {
			// Needs at least two materials on the renderer the first time. When called from
			// LateUpdate, refreshBasicMaterials has just provided them.
			yellowArray = new Material[3];
			yellowArray[0] = GetComponentInChildren<Renderer>().materials[0];
			yellowArray[1] = GetComponentInChildren<Renderer>().materials[1];
			yellowArray[2] = empty;
		}
		GetComponentInChildren<Renderer>().materials = yellowArray;
	}

	public void setDim() {
		// CopyTo throws if the renderer has more than three materials. The next LateUpdate's
		// checkYellow assigns a cached array, which drops the dim layer.
		Material[] newMaterials = new Material[3];
		GetComponentInChildren<Renderer>().materials.CopyTo(newMaterials, 0);
		newMaterials[2] = dim;
		GetComponentInChildren<Renderer>().materials = newMaterials;
	}

	public void resetDamage() {
		damageValueBlue = 0;
		damageValueRed = 0;
	}

	public void changePanelType(int newtype) {
		// Refreshes at once instead of waiting for LateUpdate.
		panelType = newtype;
		handlePanelType();
	}

	private void checkElementAdvantages() {
		// E.g. a Fire hit of 10 on type 4 becomes 20 for both sides, and the square reverts to
		// type 0. Type 5 with Elec also doubles but keeps its type.
		if(panelType == 4 && damageElement == ControllerBehavior.Element.Fire) {
			damageValueBlue = damageValueBlue * 2;
			damageValueRed = damageValueRed * 2;
			panelType = 0; // grass turns to dirt
		} else if(panelType == 7 && damageElement == ControllerBehavior.Element.Aqua) {
			panelType = 0;// lava turns to rock
		} else if(panelType == 5 && damageElement == ControllerBehavior.Element.Elec){
			damageValueBlue = damageValueBlue * 2;
			damageValueRed = damageValueRed * 2;
		}
	}

	private void handlePanelType() {
		// Types 3 and 8 to 12, and any unknown value, show the empty overlay; types 11 and 12
		// still carry Aqua and Fire.
		switch (panelType) {
		case(0):
			damageElement = ControllerBehavior.Element.Null;
			overlay.mainTexture = nullPanel;
			break;
		case(1):
			damageElement = ControllerBehavior.Element.Null;
			overlay.mainTexture = crackedPanel;
			break;
		case(2):
			damageElement = ControllerBehavior.Element.Null;
			overlay.mainTexture = brokenPanel;
			break;
		case(3):
			damageElement = ControllerBehavior.Element.Null;
			overlay.mainTexture = nullPanel;
			break;
		case(4): 
			damageElement = ControllerBehavior.Element.Wood;
			overlay.mainTexture = grassPanel;
			break;
		case(5): 
			damageElement = ControllerBehavior.Element.Aqua;
			overlay.mainTexture = icePanel;
			break;
		case(6):
			damageElement = ControllerBehavior.Element.Null;
			overlay.mainTexture = poisonPanel;
			break;
		case(7):	
			damageElement = ControllerBehavior.Element.Fire;
			overlay.mainTexture = lavaPanel;
			break;
		case(8):
			damageElement = ControllerBehavior.Element.Null;
			overlay.mainTexture = nullPanel;
			break;
		case(9):
			damageElement = ControllerBehavior.Element.Null;
			overlay.mainTexture = nullPanel;
			break;
		case(10):
			damageElement = ControllerBehavior.Element.Null;
			overlay.mainTexture = nullPanel;
			break;
		case(11): 
			damageElement = ControllerBehavior.Element.Aqua;
			overlay.mainTexture = nullPanel;
			break;
		case(12): 
			damageElement = ControllerBehavior.Element.Fire;
			overlay.mainTexture = nullPanel;
			break;
		default:
			damageElement = ControllerBehavior.Element.Null;
			overlay.mainTexture = nullPanel;
			break;
		}
		refreshBasicMaterials();
	}

	public bool isStun(GameObject user) {
		// For a layer 9 user the colour test is inverted on this same square, without a mirrored
		// lookup.
		if (user.layer != 9) {
			if(isRed) {
				return isRedStun;
			} else {
				return isBlueStun;
			}
		} else {
			if(!isRed) {
				return isRedStun;
			} else {
				return isBlueStun;
			}
		}

	}
}
