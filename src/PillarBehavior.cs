/*
 * Holds the display state of one stage pillar. initialize copies the name, beaten flag, type,
 * area, accessibility, rank and time from a Stage, reads the level's title and text through
 * LevelLoader, and recolours the pillar. The level-select controller reads these fields for
 * movement, text and area changes, while OnGUI draws the rank above the pillar.
 */
using UnityEngine;

public class PillarBehavior : MonoBehaviour {

    public bool beaten;
    public bool accessible;
    private int type;
	public string currentArea;
    private Texture redMiddle;
    private string stageName, currentarea, rank;
    public string time, title, text;
    private Camera mainCamera;
    private LevelSelectController.Font font;
	
	void Awake () {
	}
	
	void Start () {
        // The controller loads General in its Awake before instantiating pillars, so the font
        // exists when this runs.
        font = LevelSelectController.General;
        mainCamera = Camera.main;
	}
    public void initialize(Stage s) 
    {
        stageName = s.getName();
        beaten = s.isBeaten();
        type = s.getType();
        currentArea = s.getArea();
        accessible = s.accessible;
        rank = s.getRank();
        time = s.getTime();
        // If loading the level throws, title and text become null, and the controller then shows
        // empty text for this stage.
        try
        {
            Level l = LevelLoader.LoadLevel(getName());
            title = l.name;
            text = l.text;
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
            title = null;
            text = null;
        }
        applyColor();
    }
    /// <summary>
    /// Uses gray for inaccessible stages and a colour by type for accessible ones; any beaten
    /// non-start stage turns green whatever its accessibility. The texture goes into material slot
    /// 1 of the first child renderer.
    /// </summary>
    private void applyColor()
    {
        Texture texture = (Texture)Resources.Load("Textures/Menu/LevelSelect/middle gray");
        if (accessible)
        {
            texture = (Texture)Resources.Load("Textures/Menu/LevelSelect/middle blue");
            switch (type)
            {
                case Stage.START: 
                    texture = (Texture)Resources.Load("Textures/Menu/LevelSelect/middle yellow"); 
                    break;
                case Stage.NORMAL:
                    texture = (Texture)Resources.Load("Textures/Menu/LevelSelect/middle blue");
                    break;
                case Stage.CUSTOM:
                    texture = (Texture)Resources.Load("Textures/Menu/LevelSelect/middle darkgray");
                    break;
                case Stage.STORY:
                    texture = (Texture)Resources.Load("Textures/Menu/LevelSelect/middle blue");
                    break;
                case Stage.KEY: 
                    texture = (Texture)Resources.Load("Textures/Menu/LevelSelect/middle greenblue");
                    break;
                case Stage.FINAL:
                    texture = (Texture)Resources.Load("Textures/Menu/LevelSelect/middle red");
                    break;
            }
        }
        if (type == Stage.KEY)
        {
            GameObject levelKey = Instantiate(Resources.Load<GameObject>("Prefabs/Menu/LevelKey")) as GameObject;
            levelKey.transform.position = transform.position;
            // The key model is offset by (1.5, 2, 2) in the pillar's local space.
            levelKey.transform.Translate(1.5f, 2, 2, transform);
        }
        if (beaten && type != Stage.START)
        {
            texture = (Texture)Resources.Load("Textures/Menu/LevelSelect/middle green");
        }
        gameObject.GetComponentInChildren<Renderer>().materials[1].mainTexture = texture;
    }
	
	void Update () {
	
	}
    public string getName()
    {
        return stageName;
    }
    public int getType()
    {
        return type;
    }
    public bool isBeaten()
    {
        return beaten;
    }
    void OnGUI()
    {
        if (rank != null)
        {
            // Centres the rank on the pillar. x moves left by half the text width, and y is
            // flipped because screen points count up from the bottom while GUI counts down from
            // the top. With 8 px glyphs and a one-letter rank, the text starts 24 px left of the
            // pillar.
            LevelSelectController.drawText(font, 6, rank, new Vector2(mainCamera.WorldToScreenPoint(gameObject.transform.position).x - font.getGlyphSize() * 6 / 2 * rank.Length, Screen.height - (mainCamera.WorldToScreenPoint(gameObject.transform.position).y + font.getGlyphSize() * 6 / 2)));
        }
    }
}
