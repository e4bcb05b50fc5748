/*
 * Builds and runs the stage-select map. A fixed grid of stages becomes pillars spaced six units
 * apart. Saved results mark stages beaten, and a stage is reachable when it or an orthogonal
 * neighbour is beaten. Awake fills levels, merges save data, spawns pillars, draws connecting
 * lines and then re-initializes every pillar so accessibility reaches them; Start restores a
 * position saved before leaving for the edit scene. Each frame Update moves the camera and cursor
 * to the pillar at (currentX, currentY), reads input through ButtonPress and refreshes the
 * description text, and OnGUI draws that text with a bitmap font. Choosing OK fades the screen to
 * white and loads the battle scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LevelSelectController : MonoBehaviour {

    /// <summary>
    /// Parallel to levels: pillars[i] is the pillar built for levels[i], and findPillar relies on
    /// that shared index.
    /// </summary>
    private List<GameObject> pillars = new List<GameObject>();
    /// <summary>
    /// With startPoint at zero, Awake places a stage at grid (3,1) at world (18, 0, 6).
    /// </summary>
    private Vector3 startPoint = new Vector3(0, 0, 0);
    private GameObject stagePillar, stagePillarStart;
    private GameObject pillarLine;
    public static Font General;
    /// <summary>
    /// Static, so it outlives scene loads; Awake refills it when StateManager.selectedLevel is 0.
    /// </summary>
    public static List<Stage> levels = new List<Stage>();
    /// <summary>
    /// Grid coordinates of the selected stage, not world units; findPillar turns them into a
    /// pillar, and move changes them only when the target pillar exists and is accessible.
    /// </summary>
    private int currentX, currentY;
    private Camera mainCamera;
    private GameObject currentPillar;
    /// <summary>
    /// Area whose name is shown in the top bar; Update compares it with the current pillar's area
    /// and starts areaSwap when they differ.
    /// </summary>
    private String currentArea = "ACDC Area";
    /// <summary>
    /// Two stacked background planes: the one held in currentTopBackground sits at y -0.04 and
    /// fades out during areaSwap to reveal the other at -0.041, after which their roles swap.
    /// </summary>
    private GameObject background, secondBackground, currentTopBackground;
    private Texture lineAccess;
    private Texture2D areaBar, textbox;
    private string title = "stage name", line1 = "stage description line 1", line2 = "stage description line 2", line3 = "line3", time = string.Empty;
    /// <summary>
    /// ButtonPress and OnGUI both branch on this value, and Start sets it to 1 when returning from
    /// the edit scene.
    /// </summary>
    private int mode; //mode 0: select, mode 1, focus
    /// <summary>
    /// Focus-menu highlight: 0 draws the folder overlay, 1 the navi overlay and 2 the OK overlay in
    /// OnGUI; ButtonPress clamps it to 0..2.
    /// </summary>
    private int menu;
    private Texture2D buttonsbox, okselected, naviselected, folderselected, screenshot;
    /// <summary>
    /// Blinks the menu highlight: Update flips it once visibilityTimer passes 50, so every 51
    /// frames (about 0.85 s at the 60 fps target); any menu input resets both so the highlight
    /// shows at once.
    /// </summary>
    private bool selectVisible;
    private int visibilityTimer;
    /// <summary>
    /// Once this is set, Update adds 1.5 to fadeTimer per frame, and OnGUI uses fadeTimer/100 as
    /// the alpha of a white overlay.
    /// </summary>
    private bool battleStarts = false;
    private float fadeTimer;
    private Texture2D white;
    public static CursorBehavior cursor;
    /// <summary>
    /// ButtonPress uses index 0 for cursor moves, 1 for confirm, 2 for backing out of the menu and
    /// 4 for starting a battle, so the object needs at least five AudioSource components in that
    /// order.
    /// </summary>
    private AudioSource[] audioSources;
    private static Dictionary<string, int> ep;

    /// <summary>
    /// Bitmap font with one texture per glyph, kept in load order; getGlyph maps digits to 0-9,
    /// letters to 10-35 and eight punctuation marks to 36-43, which is the 44 glyphs loadAllFonts
    /// asks for.
    /// </summary>
    public class Font
    {
        private String name;
        private List<Texture> characters = new List<Texture>();

        public Font(String n)
        {
            name = n;
        }

        /// <summary>
        /// Uses the first glyph's width as the size of both axes for every glyph, so glyphs are
        /// drawn square and at least one glyph must be loaded.
        /// </summary>
        public int getGlyphSize()
        {
            return characters[0].width;
        }

        public void addGlyph(Texture tex)
        {
            characters.Add(tex);
        }

        public int count()
        {
            return characters.Count;
        }

        private Texture getCharacter(int i)
        {
            return characters[i];
        }

        public Texture getGlyph(char c)
        {
            // Lowercasing lets 'A' and 'a' share glyph 10; characters outside the table, space
            // included, fall through and return null.
            c = char.ToLower(c);
            switch (c)
            {
                case '0':
                    return getCharacter(0);
                case '1':
                    return getCharacter(1);
                case '2':
                    return getCharacter(2);
                case '3':
                    return getCharacter(3);
                case '4':
                    return getCharacter(4);
                case '5':
                    return getCharacter(5);
                case '6':
                    return getCharacter(6);
                case '7':
                    return getCharacter(7);
                case '8':
                    return getCharacter(8);
                case '9':
                    return getCharacter(9);
                case 'a':
                    return getCharacter(10);
                case 'b':
                    return getCharacter(11);
                case 'c':
                    return getCharacter(12);
                case 'd':
                    return getCharacter(13);
                case 'e':
                    return getCharacter(14);
                case 'f':
                    return getCharacter(15);
                case 'g':
                    return getCharacter(16);
                case 'h':
                    return getCharacter(17);
                case 'i':
                    return getCharacter(18);
                case 'j':
                    return getCharacter(19);
                case 'k':
                    return getCharacter(20);
                case 'l':
                    return getCharacter(21);
                case 'm':
                    return getCharacter(22);
                case 'n':
                    return getCharacter(23);
                case 'o':
                    return getCharacter(24);
                case 'p':
                    return getCharacter(25);
                case 'q':
                    return getCharacter(26);
                case 'r':
                    return getCharacter(27);
                case 's':
                    return getCharacter(28);
                case 't':
                    return getCharacter(29);
                case 'u':
                    return getCharacter(30);
                case 'v':
                    return getCharacter(31);
                case 'w':
                    return getCharacter(32);
                case 'x':
                    return getCharacter(33);
                case 'y':
                    return getCharacter(34);
                case 'z':
                    return getCharacter(35);
                case '!':
                    return getCharacter(36);
                case '?':
                    return getCharacter(37);
                case '+':
                    return getCharacter(38);
                case '*':
                    return getCharacter(39);
                case ':':
                    return getCharacter(40);
                case '/':
                    return getCharacter(41);
                case '.':
                    return getCharacter(42);
                case ',':
                    return getCharacter(43);
            }
            return null;
        }
    }

    /// <summary>
    /// Runs after Awake has built the pillars, so findPillar can resolve coordinates restored from
    /// StateManager.
    /// </summary>
    void Start()
    {
        background = GameObject.Find("Background");
        secondBackground = GameObject.Find("SecondBackground");
        currentTopBackground = background;
        audioSources = gameObject.GetComponents<AudioSource>();
        secondBackground.GetComponent<BackgroundBehavior>().Initialize("test", 4, 20, 0.005f);
        background.GetComponent<BackgroundBehavior>().Initialize("test", 4, 20, 0.005f);
        // Tiles each background texture 64 times per unit of this object's world scale on both
        // axes; areaSwap reapplies the same scale after reinitializing a plane.
        background.renderer.material.mainTextureScale = new Vector2(transform.lossyScale.x * 64, transform.lossyScale.x * 64);
        secondBackground.renderer.material.mainTextureScale = new Vector2(transform.lossyScale.x * 64, transform.lossyScale.x * 64);
        // The second plane sits just below the first (-0.041 against -0.04), making background the
        // starting top plane to match currentTopBackground.
        background.transform.localPosition = new Vector3(background.transform.localPosition.x, -0.04f, background.transform.localPosition.z);
        secondBackground.transform.localPosition = new Vector3(background.transform.localPosition.x, -0.041f, background.transform.localPosition.z);
        textbox = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/textbox");
        areaBar = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/area");
        buttonsbox = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/buttonsbox");
        okselected = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/okselected");
        naviselected = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/naviselected");
        folderselected = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/folderselected");
        white = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/whiteOut");


        // Set when the player left for the edit scene from the focus menu; restoring the
        // coordinates and mode 1 reopens that menu on the same stage.
        if (StateManager.levelSelect)
        {
            currentX = StateManager.currentX;
            currentY = StateManager.currentY;
            mode = 1;
            currentPillar = findPillar(currentX, currentY);
            selectVisible = true;
            // Screenshots are looked up by stage name, with the default image used when none
            // loads.
            screenshot = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/Screenshots/" + currentPillar.GetComponent<PillarBehavior>().getName());
            if (screenshot == null)
            {
                screenshot = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/Screenshots/default");
            }
        }
    }
    /// <summary>
    /// Runs before Start and Update, so the pillars already exist by the time either calls
    /// findPillar.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;
        mainCamera = Camera.main;
        // levels is rebuilt only when no level is selected; otherwise the static list keeps the
        // entries from the previous visit.
        if (StateManager.selectedLevel == 0)
        {
            levels.Clear();
            // The start stage is listed first, and its coordinates become the initial selection
            // below.
            levels.Add(new Stage("s", 0, 0, true, Stage.START, "ACDC Area"));
            levels.Add(new Stage("1a", 1, 0, false, Stage.NORMAL, "ACDC Area"));
            levels.Add(new Stage("1b", 2, 0, false, Stage.NORMAL, "ACDC Area"));
            levels.Add(new Stage("1c", 3, 0, false, Stage.NORMAL, "ACDC Area"));
            levels.Add(new Stage("1d", 1, 1, false, Stage.CUSTOM, "ACDC Area"));
            levels.Add(new Stage("debug", 2, 1, false, Stage.KEY, "ACDC Area"));
            levels.Add(new Stage("1f", 3, 1, false, Stage.NORMAL, "ACDC Area"));
            levels.Add(new Stage("f", 4, 0, false, Stage.FINAL, "Oven"));
            levels.Add(new Stage("2a", 5, 0, false, Stage.NORMAL, "Oven"));
            levels.Add(new Stage("2b", 6, 0, false, Stage.NORMAL, "Oven"));
            levels.Add(new Stage("2c", 6, 1, false, Stage.NORMAL, "Oven"));
            levels.Add(new Stage("p", 7, 0, false, Stage.FINAL, "Oven"));		// Note that the names of the stages and the names of the files MUST MATCH
            currentX = levels[0].getX();
            currentY = levels[0].getY();
        }
        loadAllFonts();
        pillarLine = (GameObject)Resources.Load("Prefabs/Menu/pillarLine");
        stagePillar = (GameObject)Resources.Load("Prefabs/Menu/Pillar");
        stagePillarStart = (GameObject)Resources.Load("Prefabs/Menu/StartPillar");
        // Save data must be merged before the pillars are created, because initialize copies the
        // beaten flag, rank and time from each Stage.
        stageDataLoad();
        foreach (Stage s in levels)
        {

            GameObject clone;
            // Only the START type gets the start prefab; every other type uses the regular pillar.
            if (s.getType() != Stage.START)
            {
                clone = Instantiate(stagePillar) as GameObject;
            }
            else {
                clone = Instantiate(stagePillarStart) as GameObject;
            }

            // Grid cells are six units apart on the x/z plane; for "1d" at (1,1) this gives (6, 0,
            // 6).
            clone.transform.position = new Vector3(startPoint.x + s.getX() * 6, 0, startPoint.x + s.getY() * 6);
            clone.GetComponent<PillarBehavior>().initialize(s);
            pillars.Add(clone);
        }
        lineAccess = (Texture)Resources.Load("Textures/Menu/LevelSelect/lineTextureAccess");
        // applyLines reads each neighbour's PillarBehavior beaten flag, so every pillar must
        // already be placed and initialized, and i must follow levels' order to index pillars.
        int i = 0;
        foreach (Stage s in levels)
        {
            applyLines(s, i);
            i++;
        }
        // A second initialize pass copies the accessible flags that applyLines just computed into
        // each pillar and recolours it.
        int j = 0;
        foreach (Stage s in levels)
        {
            pillars[j].GetComponent<PillarBehavior>().initialize(s);
            j++;
        }
    }
    void Update()
    {
        // Looked up again every frame because move may have changed the coordinates during the
        // previous ButtonPress.
        currentPillar = findPillar(currentX, currentY);
        if (currentPillar.GetComponent<PillarBehavior>().currentArea != currentArea)
        {
            // areaSwap sets currentArea before its first yield, so only one swap starts per area
            // change.
            StartCoroutine(areaSwap(currentPillar.GetComponent<PillarBehavior>().currentArea));
        }
        // The camera keeps its height and moves over the pillar on x and z.
        mainCamera.transform.position = new Vector3(currentPillar.transform.position.x, mainCamera.transform.position.y, currentPillar.transform.position.z);
        cursor.move(new Vector3(currentPillar.transform.position.x, 0, currentPillar.transform.position.z));
        ButtonPress();
        // Clearing the fields each frame makes a pillar without a title or description show blanks
        // instead of the previous stage's text.
        title = string.Empty;
        line1 = string.Empty;
        line2 = string.Empty;
        line3 = string.Empty;
        if (currentPillar != null)
        {
            if (currentPillar.GetComponent<PillarBehavior>().title != null)
            {
                title = currentPillar.GetComponent<PillarBehavior>().title;
            }
            if (currentPillar.GetComponent<PillarBehavior>().text != null)
            {
                // Only the first three wrapped lines fit in the text box.
                var lines = splitDescription(currentPillar.GetComponent<PillarBehavior>().text);
                line1 = lines[0];
                line2 = lines[1];
                line3 = lines[2];
            }
            // A pillar time of "1:23" gives "Record time: 1:23", and a null time gives "Record
            // time: N/A".
            time = "Record time: ";
            if (currentPillar.GetComponent<PillarBehavior>().time != null)
            {
                time += currentPillar.GetComponent<PillarBehavior>().time;
            }
            else
            {
                time += "N/A";
            }
        }
        visibilityTimer++;
        if (visibilityTimer > 50)
        {
            selectVisible = !selectVisible;
            visibilityTimer = 0;
        }
        if (battleStarts)
        {
            fadeTimer += 1.5f;
        }
    }

    /// <summary>
    /// Uses GUI coordinates with the origin at the top-left. The area bar always shows, the
    /// description box only for non-start stages, and the focus menu only when mode is 1.
    /// </summary>
    void OnGUI()
    {
        Draw(0, 0, areaBar, 1);
        drawText(General, 2, currentArea, new Vector2(10, 7));
        if (currentPillar != null && currentPillar.GetComponent<PillarBehavior>().getType() != Stage.START)
        {
            Draw(0, Screen.height - textbox.height, textbox, 1);
            // The title sits 46 px above the first description line, which starts 56 px below the
            // top of the box; description lines are 18 px apart.
            drawText(General, 3, title, new Vector2(10, Screen.height - textbox.height + 56 - 46));
            drawText(General, 2, line1, new Vector2(10, Screen.height - textbox.height + 56));
            drawText(General, 2, line2, new Vector2(10, Screen.height - textbox.height + 74));
            drawText(General, 2, line3, new Vector2(10, Screen.height - textbox.height + 92));
            //Time display
            drawText(General, 1, time, new Vector2(10, Screen.height - 14));
        }
        if (mode == 1)
        {
            // With a 300 px wide box on an 800 px screen, the box starts at x 125 and, drawn at
            // scale 2, spans 600 px; the screenshot and title are placed relative to the same
            // corner.
            Draw(Screen.width / 4 - buttonsbox.width / 4, Screen.height / 4 - buttonsbox.height / 4, buttonsbox, 2);
            Draw(Screen.width / 4 - buttonsbox.width / 4 + 164, Screen.height / 4 - buttonsbox.height / 4 + 90, screenshot, 1);
            drawText(General, 4, title, new Vector2(Screen.width / 4 - buttonsbox.width / 4 + 20, Screen.height / 4 - buttonsbox.height / 4 + 20));
            if (selectVisible)
            {
                if (menu == 0)
                {
                    // Each highlight overlay is drawn at the same position and scale as the box.
                    Draw(Screen.width / 4 - buttonsbox.width / 4, Screen.height / 4 - buttonsbox.height / 4, folderselected, 2);
                }
                else if (menu == 1)
                {
                    Draw(Screen.width / 4 - buttonsbox.width / 4, Screen.height / 4 - buttonsbox.height / 4, naviselected, 2);
                }
                else if (menu == 2)
                {
                    Draw(Screen.width / 4 - buttonsbox.width / 4, Screen.height / 4 - buttonsbox.height / 4, okselected, 2);
                }
            }
        }

        if (fadeTimer != 0)
        {
            // Alpha is set before the clamp, and GUI.color is reset to opaque white afterwards so
            // later GUI calls are not tinted.
            GUI.color = new Color(1, 1, 1, fadeTimer / 100);
            if (fadeTimer > 100)
            {
                fadeTimer = 100;
            }
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), white);
            GUI.color = new Color(1,1,1,1);
        }
    }

    string[] splitDescription(string text)
    {
        string[] lines = new string[8];
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = string.Empty;
        }
        int characterCount = 0;
        int lineCount = 0;
        bool splitNow = false;
        foreach (char ch in text)
        {
            lines[lineCount] += ch;
            characterCount++;
            if (characterCount > 25)
            {
                splitNow = true;
            }
            if (splitNow && ch == ' ')
            {
                lineCount++;
                characterCount = 0;
                splitNow = false;
            }
        }

        return lines;
    }

    /// <summary>
    /// Each character advances by glyphSize*size pixels whether drawn or not, so spaces leave a
    /// gap. With 8 px glyphs at size 2, the third character starts 32 px to the right of position.
    /// </summary>
    public static void drawText(Font font, int size, String text, Vector2 position)
    {
        Vector2 change = position;
        int cCount = 0;
        int glyphSize = font.getGlyphSize();
        foreach (char c in text)
        {
            if (c != ' ')
            {
                GUI.DrawTexture(new Rect(change.x + glyphSize * cCount * size, change.y, glyphSize * size, glyphSize * size), font.getGlyph(c));
            }
            cCount++;
        }
    }

    private void loadAllFonts()
    {
        // 44 matches the number of glyph cases in Font.getGlyph.
        General = fontLoadFromResources("General", "General", 44);
    }
    private Font fontLoadFromResources(string toLoad, String name, int count)
    {
        Font f = new Font(name);
        for (int i = 0; i < count; i++)
        {
            // Glyph textures are loaded from Textures/Fonts/<folder>/0 up to count-1 and added in
            // that order, so each list index equals its getGlyph index.
            f.addGlyph(Resources.Load<Texture>("Textures/Fonts/" + toLoad + "/" + i));
        }
        return f;
    }

    /// <summary>
    /// Draws at the texture's own pixel size times scale, with x and y as the top-left corner.
    /// </summary>
    void Draw(int x, int y, Texture tex, int scale)
    {
        GUI.DrawTexture(new Rect(x, y, tex.width * scale, tex.height * scale), tex);
    }
    /// <summary>
    /// Marks each saved stage as beaten and copies its rank and time into the matching Stage; saved
    /// names that have no stage in levels are skipped.
    /// </summary>
    private void stageDataLoad()
    {
        Data data = DataAccess.getData();

        foreach (stageState temp in data.stageData)
        {
            Stage s;
            if ((s = findStage(temp.name)) != null)
            {
                findStage(temp.name).setRank(temp.rank);
                findStage(temp.name).setTime(temp.time);
                findStage(temp.name).setBeaten();
            }
        }
    }
    /// <summary>
    /// Linear search by name: the first match wins, and null means no stage has that name.
    /// </summary>
    private Stage findStage(string name)
    {
        foreach (Stage temp in levels)
        {
            if (temp.getName() == name)
            {
                return temp;
            }
        }

        return null;
    }
    /// <summary>
    /// Steps one grid cell only when a pillar exists there and is accessible; otherwise the
    /// selection stays put. Up is +y, which becomes +z in world space because Awake maps grid y to
    /// z.
    /// </summary>
    private void move(string direction)
    {
        GameObject temp = null;
        if (direction == "left")
        {
            temp = findPillar(currentX - 1, currentY);
            if (temp != null && temp.GetComponent<PillarBehavior>().accessible)
            {
                currentX--;
            }
        }
        else if (direction == "right")
        {
            temp = findPillar(currentX + 1, currentY);
            if (temp != null && temp.GetComponent<PillarBehavior>().accessible)
            {
                currentX++;
            }
        }
        else if (direction == "down")
        {
            temp = findPillar(currentX, currentY - 1);
            if (temp != null && temp.GetComponent<PillarBehavior>().accessible)
            {
                currentY--;
            }
        }
        else if (direction == "up")
        {
            temp = findPillar(currentX, currentY + 1);
            if (temp != null && temp.GetComponent<PillarBehavior>().accessible)
            {
                currentY++;
            }
        }
    }
    /// <summary>
    /// Cross-fades the backgrounds. The hidden plane is reinitialized with the new area's images,
    /// the top plane's alpha drops from 1 to 0, then the planes swap depth and both become opaque
    /// again. An unrecognised area keeps the "test" images with an amount of 4.
    /// </summary>
    private IEnumerator areaSwap(String newArea)
    {
        currentArea = newArea;
        string firstImage = "test";
        int amount = 4;
        switch (newArea)
        {
            case "ACDC Area":
                firstImage = "test";
                amount = 4;
                break;
            case "Oven":
                firstImage = "navilogo";
                amount = 9;
                break;
        }
        if (currentTopBackground == background)
        {
            secondBackground.GetComponent<BackgroundBehavior>().Initialize(firstImage, amount, 20, 0.005f);
        }
        else
        {
            background.GetComponent<BackgroundBehavior>().Initialize(firstImage, amount, 20, 0.005f);
        }
        background.renderer.material.mainTextureScale = new Vector2(transform.lossyScale.x * 64, transform.lossyScale.x * 64);
        secondBackground.renderer.material.mainTextureScale = new Vector2(transform.lossyScale.x * 64, transform.lossyScale.x * 64);
        // f falls by half of each frame's delta time, so the fade takes about two seconds at any
        // frame rate.
        for (float f = 1; f > 0; f -= Time.deltaTime / 2)
        {
            currentTopBackground.renderer.material.color = new Color(1, 1, 1, f);
            yield return null;
        }
        // Lowering the faded plane to -0.041 and raising the other to -0.04 puts the newly shown
        // background on top for the next swap.
        if (currentTopBackground == background)
        {
            currentTopBackground = secondBackground;
            background.transform.localPosition = new Vector3(background.transform.localPosition.x, -0.041f, background.transform.localPosition.z);
        }
        else
        {
            currentTopBackground = background;
            secondBackground.transform.localPosition = new Vector3(secondBackground.transform.localPosition.x, -0.041f, secondBackground.transform.localPosition.z);
        }
        currentTopBackground.transform.localPosition = new Vector3(currentTopBackground.transform.localPosition.x, -0.04f, currentTopBackground.transform.localPosition.z);
        // Alpha is restored only after the depth swap, so the faded plane comes back underneath
        // instead of covering the new background.
        background.renderer.material.color = new Color(1, 1, 1, 1);
        secondBackground.renderer.material.color = new Color(1, 1, 1, 1);
        yield return null;
    }
    /// <summary>
    /// Relies on pillars sharing levels' order: the index of the first stage at (x, y) selects its
    /// pillar. Returns null when no stage has those coordinates, which move uses to block steps off
    /// the grid.
    /// </summary>
    private GameObject findPillar(int x, int y)
    {
        int i = 0;
        foreach (Stage temp in levels)
        {
            if (x == temp.getX() && y == temp.getY())
            {
                return pillars[i];
            }
            i++;
        }
        return null;
    }
    /// <summary>
    /// Checks buttons in a fixed priority order and acts on at most one per frame. In mode 0 they
    /// move the selection, open the focus menu or return to the menu scene; in mode 1 they move the
    /// highlight, run the chosen entry or close the menu.
    /// </summary>
    private void ButtonPress()
    {
        if (mode == 0)
        {
            if (InputHandler.isKeyPressed(InputHandler.Buttons.Accept, ControllerBehavior.playerControllerMode[0]))
            {
                audioSources[1].Play();
                // The screenshot is loaded once when entering mode 1, and OnGUI then draws it
                // inside the button box.
                screenshot = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/Screenshots/" + currentPillar.GetComponent<PillarBehavior>().getName());
                if (screenshot == null)
                {
                    screenshot = (Texture2D)Resources.Load("Textures/Menu/LevelSelect/Screenshots/default");
                }
                mode = 1;
            }
            else if (InputHandler.isKeyPressed(InputHandler.Buttons.Decline, ControllerBehavior.playerControllerMode[0]))
            {
                Application.LoadLevel("MenuScene");
            }
            else if (InputHandler.isKeyPressed(InputHandler.Buttons.Down, ControllerBehavior.playerControllerMode[0]))
            {
                audioSources[0].Play();
                move("down");
            }
            else if (InputHandler.isKeyPressed(InputHandler.Buttons.Up, ControllerBehavior.playerControllerMode[0]))
            {
                audioSources[0].Play();
                move("up");
            }
            else if (InputHandler.isKeyPressed(InputHandler.Buttons.Left, ControllerBehavior.playerControllerMode[0]))
            {
                audioSources[0].Play();
                move("left");
            }
            else if (InputHandler.isKeyPressed(InputHandler.Buttons.Right, ControllerBehavior.playerControllerMode[0]))
            {
                audioSources[0].Play();
                move("right");
            }
        }
        else if (mode == 1)
        {
            if (InputHandler.isKeyPressed(InputHandler.Buttons.Accept, ControllerBehavior.playerControllerMode[0]))
            {
                selectVisible = true;
                visibilityTimer = 0;
                if (menu == 0)
                {
                    audioSources[1].Play();
                    // These values let Start reopen this menu on the same stage when the scene
                    // loads again.
                    StateManager.levelSelect = true;
                    StateManager.currentX = currentX;
                    StateManager.currentY = currentY;
                    Application.LoadLevel("EditScene");
                }
                if (menu == 1)
                {
                    audioSources[1].Play();
                }
                else if (menu == 2)
                {
                    audioSources[4].Play();
                    // The start stage has no battle, so on it OK only plays the sound.
                    if (currentPillar.GetComponent<PillarBehavior>().getType() != Stage.START)
                    {
                        StartCoroutine(battleStart());
                    }
                }
            }
            else if (InputHandler.isKeyPressed(InputHandler.Buttons.Decline, ControllerBehavior.playerControllerMode[0]))
            {
                mode = 0;
                audioSources[2].Play();
                selectVisible = true;
                visibilityTimer = 0;
            }
            else if (InputHandler.isKeyPressed(InputHandler.Buttons.Down, ControllerBehavior.playerControllerMode[0]))
            {
                // Down and Up step by one entry, Left and Right by two, and the result is clamped
                // below: from menu 1, Right gives 3, which is stored as 2.
                menu++;
                audioSources[0].Play();
                selectVisible = true;
                visibilityTimer = 0;
            }
            else if (InputHandler.isKeyPressed(InputHandler.Buttons.Up, ControllerBehavior.playerControllerMode[0]))
            {
                menu--;
                audioSources[0].Play();
                selectVisible = true;
                visibilityTimer = 0;
            }
            else if (InputHandler.isKeyPressed(InputHandler.Buttons.Left, ControllerBehavior.playerControllerMode[0]))
            {
                menu -= 2;
                audioSources[0].Play();
                selectVisible = true;
                visibilityTimer = 0;
            }
            else if (InputHandler.isKeyPressed(InputHandler.Buttons.Right, ControllerBehavior.playerControllerMode[0]))
            {
                menu += 2;
                audioSources[0].Play();
                selectVisible = true;
                visibilityTimer = 0;
            }
            if (menu > 2)
            {
                menu = 2;
            }
            if (menu < 0)
            {
                menu = 0;
            }
        }
    }
    /// <summary>
    /// Setting battleStarts first lets Update run the white fade during the one-second wait. At 1.5
    /// per frame and the 60 fps target, fadeTimer reaches about 90 by then. The stage name is then
    /// handed to the LevelData object, which keeps itself across scene loads, before the battle
    /// scene loads.
    /// </summary>
    private IEnumerator battleStart()
    {     
        battleStarts = true;
        yield return new WaitForSeconds(1f);
        GameObject.Find("LevelData").GetComponent<PersistentLevelData>().setStage(currentPillar.GetComponent<PillarBehavior>().getName());
        ControllerBehavior.demo = false;
        Application.LoadLevel("BattleScene");
    }
    /// <summary>
    /// A stage is accessible when it is beaten or when any of its four grid neighbours is beaten. A
    /// line object is placed at the midpoint to each existing neighbour, and lines to beaten
    /// neighbours get the access texture. index must be the stage's position in levels so that
    /// pillars[index] is its own pillar.
    /// </summary>
    private void applyLines(Stage stage, int index)
    {
        stage.accessible = stage.isBeaten();
        GameObject neighbour;
        if ((neighbour = findPillar(stage.getX() - 1, stage.getY())) != null)
        {
            GameObject line = Instantiate(pillarLine) as GameObject;
            line.transform.position = getCenterOf2Vectors(neighbour.transform.position, pillars[index].transform.position);
            line.transform.Translate(new Vector3(0, 0, 0));
            // Lines to horizontal neighbours are turned 90 degrees about the forward axis; lines
            // to vertical neighbours keep the prefab's orientation.
            line.transform.Rotate(Vector3.forward, 90);
            if (neighbour.GetComponent<PillarBehavior>().isBeaten())
            {
                line.renderer.material.mainTexture = lineAccess;
                stage.accessible = true;
            }
        }
        if ((neighbour = findPillar(stage.getX() + 1, stage.getY())) != null)
        {
            GameObject line = Instantiate(pillarLine) as GameObject;
            line.transform.position = getCenterOf2Vectors(neighbour.transform.position, pillars[index].transform.position);
            line.transform.Translate(new Vector3(0, 0, 0));
            line.transform.Rotate(Vector3.forward, 90);
            if (neighbour.GetComponent<PillarBehavior>().isBeaten())
            {
                line.renderer.material.mainTexture = lineAccess;
                stage.accessible = true;
            }
        }
        if ((neighbour = findPillar(stage.getX(), stage.getY() - 1)) != null)
        {
            GameObject line = Instantiate(pillarLine) as GameObject;
            line.transform.position = getCenterOf2Vectors(neighbour.transform.position, pillars[index].transform.position);
            line.transform.Translate(new Vector3(0, 0, 0));
            if (neighbour.GetComponent<PillarBehavior>().isBeaten())
            {
                line.renderer.material.mainTexture = lineAccess;
                stage.accessible = true;
            }
        }
        if ((neighbour = findPillar(stage.getX(), stage.getY() + 1)) != null)
        {
            GameObject line = Instantiate(pillarLine) as GameObject;
            line.transform.position = getCenterOf2Vectors(neighbour.transform.position, pillars[index].transform.position);
            line.transform.Translate(new Vector3(0, 0, 0));
            if (neighbour.GetComponent<PillarBehavior>().isBeaten())
            {
                line.renderer.material.mainTexture = lineAccess;
                stage.accessible = true;
            }
        }
    }
    /// <summary>
    /// Component-wise midpoint, e.g. (6,0,0) and (12,0,0) give (9,0,0).
    /// </summary>
    private Vector3 getCenterOf2Vectors(Vector3 v1, Vector3 v2)
    {
        return new Vector3((v1.x + v2.x) / 2, (v1.y + v2.y) / 2, (v1.z + v2.z) / 2);
    }
}
