/*
 * Holds a chip's shared data. A concrete chip component calls Setup from its Awake, so the name is
 * stored before Start loads icon textures by it. Use applies the player's damage modifier, hands
 * off to the chip, and removes this component.
 */
using UnityEngine;

public class ChipBehavior : MonoBehaviour {

	private int displayDamage;
	private int damageAdditive;
	private char chipCharacter;
	private ControllerBehavior.Element element;
	private Type chipType;
	private string chipText;
	private string chipName;
	private Texture miniTex;
	private Texture largeTex;
	public Chip chipToUse;
	private int damageModifier = 1;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
		// Program Advance chips share one icon and get no large image.
		if(chipType == Type.ProgramAdvance) {
			miniTex = Resources.Load<Texture>("Textures/ChipIcons/ProgramAdvance");
		} else {
			miniTex = Resources.Load<Texture>("Textures/ChipIcons/" + chipName);
			largeTex = Resources.Load<Texture>("Textures/ChipImages/" + chipName);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Use(GameObject player) {
		// The modifier is set before chipToUse.Use, so the chip's calculateDamage call already
		// sees the doubling.
		if(player.GetComponent<PlayerBehavior>().getEmotion() == 2) {
			damageModifier = 2;
		}
		if(chipToUse != null) {
			chipToUse.Use(player);
		}
		Destroy(this);
	}

	public void Setup(Chip chip, int dmg, char c, ControllerBehavior.Element e, Type type, string text, string name) {
		chipToUse = chip;
		displayDamage = dmg;
		chipCharacter = c;
		element = e;
		chipType = type;
		chipText = text;
		chipName = name;
	}

	public int getModifier() {
		return damageModifier;
	}

	public int getDmg() {
		return displayDamage;
	}

	public int getAdditive() {
		return damageAdditive;
	}

	public ControllerBehavior.Element getElement() {
		return element;
	}

	public string getName() {
		return chipName;
	}

	public string getText() {
		return chipText;
	}

	public Texture getMiniTex() {
		return miniTex;
	}

	public Texture getLargeTex() {
		return largeTex;
	}

	public char getCode() {
		return chipCharacter;
	}

	public Type getType() {
		return chipType;
	}

	public void setCode(char c) {
		chipCharacter = c;
	}

	public int calculateDamage(int dmg) {
		// E.g. AirHoc's 40 with additive 0 and modifier 2 gives 80.
		return (dmg + damageAdditive) * damageModifier;
	}
}
