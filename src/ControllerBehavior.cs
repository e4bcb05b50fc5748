/*
 * Runs one battle scene and holds the state that other scripts read through static fields. Awake
 * loads the bitmap fonts and the saved chip folder, then creates the player, and a second player
 * when multi is set. Start applies the chosen level's panels, viruses and background, then hands
 * off to coroutines that fade the viruses in and open the chip menu. Update keeps the battle clock
 * and checks for the end of the battle, which scores and saves single-player wins. Static helpers
 * answer panel and target queries, draw text from glyph textures and freeze or restore the scene
 * during a dim. Layer 9 marks the second player's side, which uses mirrored panel indices.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class Enemy
{
	/// <summary>
	/// The spawned virus instance and the panel index it must be moved to once the level is built.
	/// </summary>
	private GameObject obj;
	private int position;

	/// <summary>
	/// Sets every material alpha to 0 so the virus starts invisible; fadeIn later raises the alpha
	/// back to 1.
	/// </summary>
	public Enemy(GameObject o,int p)
	{
		obj=o;
		position=p;
		
		foreach(Renderer renderer in o.GetComponentsInChildren<Renderer>()) 
		{
            foreach (Material m in renderer.materials) 
			{
                m.color = new Color(1f, 1f, 1f, 0f);
            }
        }
	}
	
	public GameObject getObject()
	{
		return obj;
	}
	
	public int getPosition()
	{
		return position;
	}
}

public class ControllerBehavior : MonoBehaviour 
{
	public enum Element
	{
		Null,Fire,Aqua,Wood,Elec,Recovery,Plus,Sword,Invislbe,GroundCracking,Cursor,Obstacle,Wind,Break,Invisible
	}

	
	
	/// <summary>
	/// A bitmap font made of one square texture per glyph, stored in the fixed order that getGlyph
	/// expects.
	/// </summary>
	public class Font
	{
		private string name;
		private List<Texture> characters = new List<Texture>();
		
		public Font(string n)
		{
			this.name = n;
		}
		
		/// <summary>
		/// Uses the width of glyph 0 as the size of every glyph, so the font needs at least one
		/// glyph before this is called.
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
		
		/// <summary>
		/// Lower-cases the character first, so 'K' and 'k' both map to index 20. Digits take
		/// indices 0-9, letters 10-35 and the listed punctuation 36-44; any other character returns
		/// null.
		/// </summary>
		public Texture getGlyph(char c)
		{
			char ch = char.ToLower(c);
			
			switch(ch)
			{
				case '0': return getCharacter(0);
				case '1': return getCharacter(1);
				case '2': return getCharacter(2);
				case '3': return getCharacter(3);
				case '4': return getCharacter(4);
				case '5': return getCharacter(5);
				case '6': return getCharacter(6);
				case '7': return getCharacter(7);
				case '8': return getCharacter(8);
				case '9': return getCharacter(9);
				case 'a': return getCharacter(10);
				case 'b': return getCharacter(11);
				case 'c': return getCharacter(12);
				case 'd': return getCharacter(13);
				case 'e': return getCharacter(14);
				case 'f': return getCharacter(15);
				case 'g': return getCharacter(16); 
				case 'h': return getCharacter(17);
				case 'i': return getCharacter(18);
				case 'j': return getCharacter(19);
				case 'k': return getCharacter(20);
				case 'l': return getCharacter(21);
				case 'm': return getCharacter(22);
				case 'n': return getCharacter(23);
				case 'o': return getCharacter(24);
				case 'p': return getCharacter(25);
				case 'q': return getCharacter(26);
				case 'r': return getCharacter(27);
				case 's': return getCharacter(28);
				case 't': return getCharacter(29);
				case 'u': return getCharacter(30);
				case 'v': return getCharacter(31);
				case 'w': return getCharacter(32);
				case 'x': return getCharacter(33); 
				case 'y': return getCharacter(34);
				case 'z': return getCharacter(35);
				case '!': return getCharacter(36);
				case '?': return getCharacter(37);
				case '+': return getCharacter(38);
				case '*': return getCharacter(39);
				case ':': return getCharacter(40);
				case '/': return getCharacter(41);
				case '.': return getCharacter(42);
				case ',': return getCharacter(43);
				case '-': return getCharacter(44);
				default: return null;
			}
		}
	}
	
	/// <summary>
	/// Battle panels indexed by board position; loadLevel, isOccupied and the dim code all index
	/// into this array.
	/// </summary>
	public static GameObject[] panels = new GameObject[28];
	public static GameObject[][] panelsInRows = new GameObject[7][];
	/// <summary>
	/// Live virus objects; LateUpdate prunes destroyed entries, and an empty list ends a
	/// single-player battle.
	/// </summary>
	public static List<GameObject> enemies = new List<GameObject>();
	public static GameObject background;
	public static bool rowSetup = true;
	public static bool isSpawning;
	
	/// <summary>
	/// Chip objects for each player; slot 1 is filled only in multiplayer, with copies placed on
	/// layer 9.
	/// </summary>
	public static List<GameObject>[] Folder = new List<GameObject>[2];
	public static bool isMenu = false;
	public static bool demo = true;
	public static int[] playerControllerMode = new int[2];
	
	public static Font General,PlayerHPDefault,RedNumbers,ChipCodes;
	
	public static bool dim = false;
	/// <summary>
	/// Length of a dim in seconds; dimScreen compares it, times 60, against a per-frame counter.
	/// </summary>
	public static float waitTimer = 0;
	public static bool endDimmer = false;
	public static bool battleDone;
	
	/// <summary>
	/// Starts with one slot and is replaced by a two-slot array in Awake when multi is set.
	/// </summary>
	public static GameObject[] player = new GameObject[1];
	
	public static GameObject levelData;
	
	public static bool multi = false;
	
	private int points = 1;
	/// <summary>
	/// Filled by isOver: [0] clear time, [1] rank, [2] the reward label.
	/// </summary>
	private string[] result = new string[3];
	private int dimTimer;
	public static bool playerDeleted;
	private float timer;
	public Enemy[] enemy = new Enemy[3];
	public static GameObject onScreen;
	public static string currentStage;
	
	public bool multiover;
	private string overtext, wintext;

	void Awake()
	{	
		//This probably is the most important code in the game for a decent framerate
		Application.targetFrameRate=60;
		
		// Fresh lists are created on every Awake, so loadFolder's index i always lines up with the
		// chip just added.
		Folder[0] = new List<GameObject>();
		Folder[1] = new List<GameObject>();
		
		loadAllFonts();
		loadFolder();
		
		player[0] = Instantiate(Resources.Load<GameObject>("Prefabs/Navis/megamanSP")) as GameObject;
		player[0].GetComponent<PlayerBehavior>().playerNo=0;
		
		if(multi)
		{
			player = new GameObject[] {player[0], null};
			player[1] = Instantiate(Resources.Load<GameObject>("Prefabs/Navis/ProtoMan")) as GameObject;
			player[1].GetComponent<PlayerBehavior>().playerNo=1;
			// Only the root and its direct children change layer, because foreach over a Transform
			// visits just one level.
			player[1].transform.gameObject.layer=9;
			foreach(Transform t in player[1].transform)
			{
				t.gameObject.layer=LayerMask.NameToLayer("Multiplayer");
			}
		}
		
		playerControllerMode[0]=0;
		playerControllerMode[1]=1;
		battleDone=false;
	}
	
	void Start()
	{
		
		Level level = null;
		
		try
		{
			// Any failure here, such as a missing levelData, is caught and logged, and level stays
			// null so the fallback below runs.
			currentStage = levelData.GetComponentInChildren<PersistentLevelData>().getStage();
			print("fu ck "+currentStage);
			level = LevelLoader.LoadLevel(currentStage);
			Destroy(GameObject.Find("LevelData"));
		}
		catch(System.Exception e)
		{
			Debug.Log(e.Message);
		}

		isSpawning=true;
		
		onScreen = GameObject.Find("OnScreen");
		
		// The "1b" level is the fallback used whenever the stage could not be read or loaded.
		if(level==null)
		{
			level = LevelLoader.LoadLevel("1b");
			Debug.Log("Could not load level. Filename wrong?");
		}
		
		loadLevel(level);
		
		//should be called last
		foreach(Enemy e in enemy)
		{
			if(e.getObject()!=null)
			{
				// Moves each virus to its stored panel only after loadLevel has set the panel
				// types.
				e.getObject().GetComponent<EnemyBehavior>().changeLocation(e.getPosition());
			}
		}
		
		// On-screen behaviours stay off during the spawn intro; menuTimer turns them back on.
		foreach(MonoBehaviour m in onScreen.GetComponentsInChildren<MonoBehaviour>())
		{
			m.enabled=false;
		}
		
		StartCoroutine(enemySpawner());
		
		//set font height in virus for names
		if(enemy[0].getObject()!=null)
		{
			enemy[0].getObject().GetComponent<EnemyBehavior>().nameYPos=10;
		}
		if(enemy[1].getObject()!=null)
		{
			enemy[1].getObject().GetComponent<EnemyBehavior>().nameYPos=45;
		}
		if(enemy[2].getObject()!=null)
		{
			enemy[2].getObject().GetComponent<EnemyBehavior>().nameYPos=80;
		}
		
		onScreen = GameObject.Find("OnScreen");
	}
	
	private void loadLevel(Level level)
	{
		int j = 0;
		int i = 0;
		// Panel types are read in array order, so the nth entry applies to panels[n]; a type of 0
		// leaves that panel unchanged.
		foreach(int panelType in level.panels)
		{
			if(panelType != 0)
			{
				panels[i].GetComponent<BattlesquareBehavior>().changePanelType(panelType);
			}
			
			i++;
		}
		
		// Viruses fill the enemy slots in the order the level lists them.
		foreach(EnemyData e in level.enemies)
		{
			enemy[j] = new Enemy(Instantiate(Resources.Load<GameObject>("Prefabs/Viruses/"+e.getName())) as GameObject, e.getPosition());
			j++;
		}
		
		background.GetComponent<BackgroundBehavior>().Initialize(level.background.getFirstImage(),level.background.getAmountOfFrames(),level.background.getAnimationSpeed(),level.background.getScrollSpeed());
	}
	
	//fades in virus
	IEnumerator fadeIn(Renderer r)
	{
		float t = 0f;
        // Adding deltaTime / 0.7 each frame makes the fade last about 0.7 seconds, with the alpha
        // rising linearly from 0 to 1.
        while (t < 1f) 
		{
            foreach (Material m in r.materials) 
			{
                m.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, t));
            }
            yield return null;
            t += Time.deltaTime / 0.7f;
        }
        // After the fade, renderers that cast shadows switch to the "Unlit With Shadows" shader.
        if (r.castShadows) 
		{
            

            foreach (Material m in r.materials) 
			{
                m.shader = Shader.Find("Unlit With Shadows");
            }
        }
		
	}
	
	//helper coroutine that opens the menu once the enemies have spawned
	IEnumerator menuTimer(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		battleDone=false;
		playerDeleted=false;
		isMenu=true;
		isSpawning=false;
		foreach(GameObject p in player)
		{
			print(p.name);
			p.GetComponentInChildren<PlayerBehavior>().chips.Clear();
		}
		foreach(MonoBehaviour m in onScreen.GetComponentsInChildren<MonoBehaviour>())
		{
			m.enabled=true;
		}
	}
	
	//animation timer for enemies at level start
	IEnumerator enemySpawner()
	{
		foreach(Enemy e in enemy)
		{
			yield return new WaitForSeconds(0.25f);
			if(e.getObject()!=null)
			{
				foreach(Renderer r in e.getObject().GetComponentsInChildren<Renderer>())
				{
					StartCoroutine(fadeIn(r));
				}
			}
			
		}
		
		StartCoroutine(menuTimer(0.5f));
	}
	
	public void LoadEnemies()
	{
		
	}
	
	void Update()
	{
		if(player[0]!=null)
		{
			// Movement stays locked for the whole spawn intro.
			player[0].GetComponent<PlayerBehavior>().movable=!isSpawning;
		}
		
		if(multi && player[1]!=null)
		{
			player[1].GetComponent<PlayerBehavior>().movable=!isSpawning;
		}
		
		// The clock runs only between the end of spawning and the end of the battle. This keeps
		// time() stable once battleDone is set.
		if(!isSpawning && !battleDone)
		{
			timer+=Time.deltaTime;
		}
		
		if(GUIBehavior.canMenu)
		{
			// Either trigger on any of input sources 0-2 opens the menu, but only while
			// GUIBehavior allows it.
			if(InputHandler.isKeyPressed(InputHandler.Buttons.LeftTrigger,0) || InputHandler.isKeyPressed(InputHandler.Buttons.RightTrigger,0) 
			|| InputHandler.isKeyPressed(InputHandler.Buttons.LeftTrigger,1) || InputHandler.isKeyPressed(InputHandler.Buttons.RightTrigger,1)
			|| InputHandler.isKeyPressed(InputHandler.Buttons.LeftTrigger,2) || InputHandler.isKeyPressed(InputHandler.Buttons.RightTrigger,2))
			{
				isMenu=true;
			}
		}
		
		
		dimScreen();
		isOver();
	}
	
	void OnGUI()
	{
		
		int playerIndex = 0;
		// If player 1 (index 0) is at 0 HP, player 2 wins, and the other way round.
		foreach(GameObject g in player)
		{
			if(g.GetComponentInChildren<PlayerBehavior>().HP<=0 && multi && !multiover)
			{
				if(playerIndex==0)
				{
					wintext="Player 2 wins!";
				}
				else
				{
					wintext="Player 1 wins!";
				}
				
				StartCoroutine(nextBattle());				
			}
			
			playerIndex++;
		}
		
		if(multiover)
		{
			// Centres the win text by subtracting half its drawn width (characters × glyph size ×
			// scale 6). "Player 2 wins!" has the same length as "Player 1 wins!", so it serves as
			// the width for both.
			drawText(General,6,wintext,new Vector2(Screen.width/2-"Player 2 wins!".Length*General.getGlyphSize()*6/2,Screen.height/2));
			
			GUI.color = Color.cyan;
			// The countdown line sits 10 glyph heights below the win text, at scale 5.
			drawText(General,5,overtext,new Vector2(Screen.width/2-overtext.Length*General.getGlyphSize()*5/2,Screen.height/2+General.getGlyphSize()*10));
			GUI.color = Color.white;
		}
		
	}
	
	/// <summary>
	/// Shows a 3-2-1 countdown at one-second intervals, then reloads the battle scene.
	/// </summary>
	IEnumerator nextBattle()
	{
		multiover=true;
		overtext="Next battle in... 3!";
		yield return new WaitForSeconds(1.0f);
		overtext="Next battle in... 2!";
		yield return new WaitForSeconds(1.0f);
		overtext="Next battle in... 1!";
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel("BattleScene");
	}
	
	void LateUpdate()
	{
		// Destroyed objects compare equal to null under Unity's overloaded ==. They are gathered
		// first and removed afterwards because removing from a list during foreach throws.
		List<GameObject> toRemove = new List<GameObject>();
		foreach(GameObject e in enemies)
		{
			if(e==null)
			{
				toRemove.Add(e);
			}
		}
		
		foreach(GameObject g in toRemove)
		{
			enemies.Remove(g);
		}
	}
	
	/// <summary>
	/// Viruses on panel i are checked first. In multiplayer, a player also counts if it stands on i
	/// and is neither the user nor on the user's layer. A layer-9 player counts too if its mirrored
	/// panel index equals i.
	/// </summary>
	public static GameObject isEnemyOnPanel(int i,GameObject user)
	{
		foreach(GameObject e in enemies)
		{
			if(e.gameObject.GetComponent<EnemyBehavior>().panelLocation == i)
			{
				return e;
			}
		}
		
		if(multi)
		{
			foreach(GameObject p in player)
			{
				if(p.GetComponentInChildren<PlayerBehavior>().currentPanelIndex == i && p != user && p.layer!=user.layer)
				{
					return p;
				}
				
				if(BattlesquareBehavior.calculateMirroredPanel(p.GetComponentInChildren<PlayerBehavior>().currentPanelIndex)==i && p.gameObject.layer==9)
				{
					return p;
				}
				
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first virus on panel i, or in multiplayer any player on i, with no layer or user
	/// filtering.
	/// </summary>
	public static GameObject isEnemyOnPanel(int i)
	{
		foreach(GameObject e in enemies)
		{
			if(e.gameObject.GetComponent<EnemyBehavior>().panelLocation == i)
			{
				return e;
			}
		}
		
		if(multi)
		{
			foreach(GameObject p in player)
			{
				if(p.GetComponentInChildren<PlayerBehavior>().currentPanelIndex == i)
				{
					return p;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Collects the panel indices of every virus and player on a layer other than the user's.
	/// Duplicates are possible when two of them share a panel.
	/// </summary>
	public static List<int> possibleTargets(GameObject user)
	{
		List<int> targets = new List<int>();
		foreach(GameObject e in enemies)
		{
			if(e.gameObject.layer!=user.layer)
			{
				targets.Add(e.GetComponentInChildren<EnemyBehavior>().panelLocation);
			}
		}
		
		foreach(GameObject p in player)
		{
			if(p.gameObject.layer!=user.layer)
			{
				targets.Add(p.GetComponentInChildren<PlayerBehavior>().currentPanelIndex);
			}
		}
		
		return targets;
	}
	
	private void isOver()
	{
		if(!battleDone)
		{
			// Single-player only: when the viruses are all deleted, the result is recorded once
			// and then saved; a destroyed player ends the battle unsaved.
			if(enemies.Count == 0 || player[0]==null)
			{
				// A single-player battle ends when the enemy list empties or the player object is
				// gone. Setting battleDone first makes this run only once.
				if(!multi)
				{
					battleDone=true;
					// A lost battle marks playerDeleted and returns before scoring or saving
					// anything.
					if(player[0]==null)
					{
						playerDeleted=true;
						return;
					}
					Folder[0].Clear();
					Folder[1].Clear();
					result[1]=calculatePoints();
					result[0]=time();
					result[2]="Zenny";
					
					saveBattle();
				}
			}
		}
	}
	
	private void saveBattle()
	{	
		print("saved!");
		stageState s = null;
		// If several saved entries match the current stage, the last one wins.
		foreach(stageState state in DataAccess.getData().stageData)
		{
			if(state.name == currentStage)
			{
				s = state;
			}
		}
		
		if(s == null)
		{
			DataAccess.getData().stageData.Add(new stageState(currentStage,true,result[1],result[0]));
		}
		
		else
		{
			s.beaten=true;
			// Both times pass through parseTime, and the rank and time are replaced only on a
			// faster clear. time() returns the same string as result[0] because the clock stopped
			// when battleDone was set.
			if(parseTime(time()) < parseTime(s.time))
			{
				s.rank=result[1];
				s.time=time();
			}
		}
		
		DataAccess.Save();
	}
	
	/// <summary>
	/// Converts "mm:ss:fff" to milliseconds; for example "01:02:345" gives 60000 + 2000 + 345 =
	/// 62345.
	/// </summary>
	private int parseTime(string time)
	{
		string[] sub = time.Split(new Char[] {':'});
		int rtval = 0;
		rtval += Convert.ToInt32(sub[0])*60*1000;
		rtval += Convert.ToInt32(sub[1])*1000;
		rtval += Convert.ToInt32(sub[2]);
		return rtval;
	}
	
	public string[] results()
	{
		return result;
	}
	
	/// <summary>
	/// Example: a timer of 75.5 s gives 1 minute, 15 seconds and 500 ms, formatted as "01:15:500".
	/// </summary>
	private string time()
	{
		float minutes = Mathf.Floor(timer/60);
        float seconds = Mathf.Floor(timer-(minutes*60));
        float milliseconds = timer*1000;
        milliseconds %= 1000;

        return string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds,milliseconds);
	}
	
	/// <summary>
	/// Adds to the points field, which starts at 1. Example: a 10 s clear adds 8 for 9. Two hits
	/// add -2+1 for 8, one movement adds 1 for 9, and two counters add 2 for 11, which returns "S".
	/// </summary>
	private string calculatePoints()
	{
		if(timer <= 5)
		{
			points+=9;
		}
		
		else if(timer <= 12)
		{
			points+=8;
		}
		
		else if(timer <= 36)
		{
			points+=5;
		}
		
		else
		{
			points+=4;
		}
		
		// More than 4 hits costs a flat 3 points. Otherwise the change is 1 minus the hits, so 0
		// hits adds 1.
		if(player[0].GetComponent<PlayerBehavior>().hits() > 4)
		{
			points-=3;
		}
		
		else
		{
			points+=(player[0].GetComponent<PlayerBehavior>().hits()*-1+1);
		}
		
		if(player[0].GetComponent<PlayerBehavior>().movements() < 3)
		{
			points+=1;
		}
		
		if(player[0].GetComponent<PlayerBehavior>().getCounters() > 3)
		{
			points+=3;
		}
		else
		{
			points+=player[0].GetComponent<PlayerBehavior>().getCounters();
		}
		
		// Totals of 11 or more become rank "S", and totals below 1 are raised to "1".
		if(points>=11)
		{
			return "S";
		}
		
		if(points < 1)
		{
			return "1";
		}
		
		return points.ToString();
	}
	
	public static bool isOccupied(int panel,GameObject user)
	{
		// A layer-9 user sees the board mirrored, so its panel index is converted before the
		// lookup.
		if(user.layer==9)
		{
			panel=BattlesquareBehavior.calculateMirroredPanel(panel);
		}
		
		return panels[panel].GetComponent<BattlesquareBehavior>().isOccupied;
	}
	
	public static void drawText(Font font,int size,string text,Vector2 position)
	{
		Vector2 relative = position;
		int count = 0;
		// Each character advances by glyph size × scale. With 8-pixel glyphs at size 6, the third
		// character starts 96 pixels right of the position. Spaces draw nothing but still advance.
		int pixels = font.getGlyphSize();
		foreach(char c in text)
		{
			if(c != ' ')
			{
				if(font.getGlyph(c) == null)
				{
					print(c);
				}
				GUI.DrawTexture(new Rect(relative.x+pixels*count*size,relative.y,pixels*size,pixels*size),font.getGlyph(c));
			}
			
			count++;
		}
	}
	
	public static void drawText(Font font,int size,string text,Vector2 position,Color color)
	{
		Vector2 relative = position;
		int count = 0;
		int pixels = font.getGlyphSize();
		foreach(char c in text)
		{
			if(c != ' ')
			{
				
				if(font.getGlyph(c) == null)
				{
					print(c);
				}
				// The tint is set just around each glyph and reset to white afterwards, so later
				// GUI drawing is not tinted.
				GUI.color = color;
				GUI.DrawTexture(new Rect(relative.x+pixels*count*size,relative.y,pixels*size,pixels*size),font.getGlyph(c));
				GUI.color = Color.white;
			}
			
			count++;
		}
	}
	
	private void loadFolder()
	{
		Folders f = DataAccess.getData().folder[0];
		
		// chipNames and chipCodes are parallel arrays, and chip i receives code i.
		for(int i = 0;i<f.chipNames.Length;i++)
		{
			Folder[0].Add(Instantiate(Resources.Load<GameObject>("Prefabs/Chips/"+f.chipNames[i])) as GameObject);
			Folder[0][i].GetComponent<ChipBehavior>().setCode(f.chipCodes[i]);
		}
		
		if(multi)
		{
			for(int i = 0;i<f.chipNames.Length;i++)
			{
				Folder[1].Add(InstantiateExtension.InstantiateLayered(this,Resources.Load<GameObject>("Prefabs/Chips/"+f.chipNames[i]),9));
				Folder[1][i].GetComponent<ChipBehavior>().setCode(f.chipCodes[i]);
			}
		}
	}
	
	public static void drawText(Font font,int size,string text,Vector3 position)
	{
		Vector3 relative = position;
		int count = 0;
		int pixels = font.getGlyphSize();
		foreach(char c in text)
		{
			if(c != ' ')
			{
				GUI.DrawTexture(new Rect(relative.x+pixels*count*size,relative.y,pixels*size,pixels*size),font.getGlyph(c));
			}
			
			count++;
		}
	}
	
	/// <summary>
	/// Returns 2 when the attacking element counters the receiver (Aqua on Fire, Elec on Aqua, Wood
	/// on Elec, Fire on Wood) and 1 for every other pair.
	/// </summary>
	public static int calculateWeakness(ControllerBehavior.Element receiver,ControllerBehavior.Element pitcher)
	{
		int multiplier=1;
		
		if(receiver==ControllerBehavior.Element.Fire)
		{
			if(pitcher==ControllerBehavior.Element.Aqua)
			{
				multiplier=2;
			}
		}
		else if(receiver==ControllerBehavior.Element.Aqua)
		{
			if(pitcher==ControllerBehavior.Element.Elec)
			{
				multiplier=2;
			}
		}
		else if(receiver==ControllerBehavior.Element.Elec)
		{
			if(pitcher==ControllerBehavior.Element.Wood)
			{
				multiplier=2;
			}
		}
		else if(receiver==ControllerBehavior.Element.Wood)
		{
			if(pitcher==ControllerBehavior.Element.Fire)
			{
				multiplier=2;
			}
		}
		return multiplier;
	}
	
	public void dimScreen()
	{
		// dimTimer counts frames while dim is set and resets to 0 otherwise.
		if(dim)
		{
			dimTimer++;
		}
		
		if(!dim)
		{
			dimTimer=0;
		}
		
		// Only on the first dimmed frame, non-battle behaviours are disabled, player input stops,
		// animations freeze and the panels and background dim.
		if(dim && dimTimer==1)
		{
			foreach(MonoBehaviour m in onScreen.GetComponentsInChildren<MonoBehaviour>() )
			{
				if(!(m is EnemyBehavior) && !(m is BattlesquareBehavior) && !(m is PlayerBehavior))
				{
					m.enabled=false;
				}
				
				if(m is PlayerBehavior)
				{
					(m as PlayerBehavior).takingInput=false;
				}
				
				pauseAllAnimations(m.gameObject);
			}
			
			foreach(GameObject g in panels)
			{
				if(g!=null)
				{
					g.GetComponent<BattlesquareBehavior>().setDim();
				}
			}
			background.GetComponent<BackgroundBehavior>().setDim();
		}
		else if((dimTimer == waitTimer*60 && dim) || endDimmer)
		{
			foreach(MonoBehaviour m in onScreen.GetComponentsInChildren<MonoBehaviour>() )
			{
				m.enabled=true;
				if(m is PlayerBehavior)
				{
					(m as PlayerBehavior).takingInput=true;
				}
				
				resumeAllAnimations(m.gameObject);
			}
			foreach(GameObject g in panels)
			{
				if(g!=null)
				{
					g.GetComponent<BattlesquareBehavior>().setEmpty();
				}
			}
			background.GetComponent<BackgroundBehavior>().setEmpty();
			dim=false;
		}
		
		// endDimmer is a one-frame request, so it is cleared after it has been handled.
		if(endDimmer)
		{
			endDimmer=false;
		}
	}
	
	public static void pauseAllAnimations(GameObject g)
	{
		if(g.animation==null)
		{
			return;
		}
		// Setting each legacy animation state's speed to 0 freezes it in place;
		// resumeAllAnimations sets it back to 1.
		foreach(AnimationState ani in g.animation)
		{
			ani.speed=0;
		}
	}
	
	public static void resumeAllAnimations(GameObject g)
	{
		if(g.animation==null)
		{
			return;
		}
		foreach(AnimationState ani in g.animation)
		{
			ani.speed=1;
		}
	}
	
	/// <summary>
	/// Only sets flags; the next dimScreen call does the actual dimming.
	/// </summary>
	public static void startDim(float waitTime)
	{
		dim=true;
		waitTimer=waitTime;
	}
	
	public static void endDim()
	{
		endDimmer=true;
	}
	
	/// <summary>
	/// The count passed for each font is the number of glyph textures loaded for it.
	/// </summary>
	public static void loadAllFonts()
	{
		General = fontLoadFromResources("General","General",45);
		PlayerHPDefault = fontLoadFromResources("Numbers/Default","DefaultHP",41);
		RedNumbers = fontLoadFromResources("Numbers/Red","DefaultHP",39);
		ChipCodes = fontLoadFromResources("ChipCodes","ChipCodes",40);
	}
	
	/// <summary>
	/// Glyph i is loaded from the texture named i in the font's folder, so file order fixes the
	/// character mapping.
	/// </summary>
	public static ControllerBehavior.Font fontLoadFromResources(string toLoad,string name,int count)
	{
		ControllerBehavior.Font font = new ControllerBehavior.Font(name);
		for(int i = 0; i<count; i++)
		{
			font.addGlyph(Resources.Load<Texture>("Textures/Fonts/"+toLoad+"/"+i));
		}
		
		return font;
	}
}
