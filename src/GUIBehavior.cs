/*
 * Runs the battle screen's HUD and chip-selection menu for one or two players. Update is a
 * per-frame state machine driven by static flags on ControllerBehavior (isMenu, isSpawning,
 * battleDone, multi). It slides the chip window in or out, fills the custom gauge until canMenu is
 * set, pauses scripts while the menu is open and reads menu input through MenuControl. OnGUI only
 * draws that state, placing HP boxes, emotion boxes and the gauge relative to chipWindowX. Chips
 * go from ControllerBehavior.Folder into each player's hand through setChips, then into
 * chipsToSend through the menu, are merged by checkPA and handed to the player in sendChips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIBehavior : MonoBehaviour
{

	private Texture HPbox = null;
	private Texture EmotionboxP1 = null;
	private Texture EmotionboxP2 = null;
	private Texture customGauge = null;
	private Texture loadingBar = null;
	private Texture customGaugeBG = null;
	private Texture naviIcon = null;
	private Texture customRing = null;
	private Texture glowRing = null;
	private Texture chipSelectWindow = null;
	private Texture nameBar = null;
	private Texture chipCursor = null;
	private Texture centerMessage = null;
	private bool skipBattleToggle = false;
	
	/// <summary>
	/// Emotion index each player's box texture was last loaded for. Update compares it with the
	/// player's current emotion, so the texture is reloaded only when the emotion changes.
	/// </summary>
	private int[] currentEmotion = new int[2];
	/// <summary>
	/// Custom gauge fill in pixels, from 0 to 525. It is also the drawn width of the loading bar,
	/// and the value 525 means the gauge is full.
	/// </summary>
	private int loadBarProgress = 0;
	/// <summary>
	/// Navi icon angle in degrees. Each frame it grows by loadBarProgress/10 using integer
	/// division, so it adds 0 for the first nine frames, then 1, then 2, and so on. It resets to 0
	/// when the gauge is full.
	/// </summary>
	private int rotationAngle = 0;
	/// <summary>
	/// Left edge of the chip window: 0 when fully open and minus the window texture's width when
	/// hidden. Most HUD positions add it, so the HUD slides along with the window.
	/// </summary>
	public int chipWindowX = 0;
	/// <summary>
	/// Slots 0 to 4 are the top row of the hand, 5 to 9 the bottom row, 10 the OK button and 11 the
	/// Add button. It indexes cursorX, and for values 0 to 9 it also indexes the hand.
	/// </summary>
	public int cursorPos = 0;
	/// <summary>
	/// Frames counted while the opening message is on screen. At 60 the opening phase ends.
	/// </summary>
	private int counter = 0;
	/// <summary>
	/// Horizontal shift for player one's HUD in multiplayer while the window is fully open, so the
	/// HUD clears player two's emotion box.
	/// </summary>
	private int mpEmotionOffset = 0;
	float animProgress = 0.0f;
	Color prevColor;
	
	/// <summary>
	/// Set on the first menu frame so the menu-entry work (clearing chips, pausing) runs once per
	/// menu. battleStartDelay clears it after the window has closed.
	/// </summary>
	public bool updater = false;
	public bool battleStart = false;
	public bool battleEnd = false;
	public bool custToggle = false;
	/// <summary>
	/// Static, so other scripts can read it. True only while the gauge is full and the menu may be
	/// opened.
	/// </summary>
	public static bool canMenu = false;
	public int chipSelect = 0;
	
	private ControllerBehavior.Font[] hpColor = new ControllerBehavior.Font[2];
	/// <summary>
	/// Cursor X offset for each of the 12 cursorPos values, so the two buttons (10, 11) have
	/// entries too.
	/// </summary>
	private int[] cursorX = new int[] {34, 106, 178, 250, 322, 34, 106, 178, 250, 322, 417, 415}; 
	private int cursorY = 466;
	/// <summary>
	/// Y positions for the column of up to five chosen chips.
	/// </summary>
	private int[] chipY = new int[] { 112, 184, 256, 328, 400 };
	/// <summary>
	/// Y of each hand slot: five top-row and five bottom-row entries.
	/// </summary>
	private int[] chipselectY = new int[] {472, 472, 472, 472, 472, 579, 579, 579, 579, 579};
	/// <summary>
	/// Hand size per player. It starts at 5, and the Add button raises it to at most 10.
	/// </summary>
	private int[] maxChips = new int[2];
	float animSpeed = 0.15f;
	/// <summary>
	/// True while the 0.5-second message after the menu closes is shown. It also stops Update from
	/// starting battleStartDelay again during that wait.
	/// </summary>
	private bool battleStartToggler = false;
	public int currentPlayer = 0;
	
	/// <summary>
	/// chips[player][slot]: ten slots per player, where null means an empty slot.
	/// </summary>
	private GameObject[][] chips = new GameObject[2][];
	/// <summary>
	/// Chips chosen in the menu for the current player, in the order they were picked. Count never
	/// exceeds 5.
	/// </summary>
	private List<GameObject> chipsToSend = new List<GameObject>();
	private PlayerBehavior[] players = new PlayerBehavior[2];
	
	void Start ()
	{
		battleStart = true;
		HPbox = guiLoader("HPBox");
		customGauge = guiLoader("CustomGauge");		
		customGaugeBG = guiLoader("custombarBG");
		glowRing = guiLoader("glowRing");
		chipSelectWindow = guiLoader("ChipSelectWindow");
		customRing = guiLoader("customRing");		
		loadingBar = guiLoader("LoadingBlock");
		nameBar = guiLoader("enemyNameBar");
		chipCursor = guiLoader("CursorChip");
		
		centerMessage = guiLoader("BattleStart");
		naviIcon = guiLoader(ControllerBehavior.player[currentPlayer].GetComponentInChildren<PlayerBehavior>().naviName);
		
		// The window starts hidden off the left edge, so Update's slide logic sees it as closed.
		chipWindowX = - chipSelectWindow.width;
		hpColor[0] = ControllerBehavior.PlayerHPDefault;
		hpColor[1] = ControllerBehavior.PlayerHPDefault;
		maxChips[0] = 5;
		maxChips[1] = 5;
		chips[0] = new GameObject[10];
		chips[1] = new GameObject[10];
		
		// setChips only fills the hand of currentPlayer, so the index is set to 1 and then back to
		// 0. Player one's hand is filled only in multiplayer, and the method leaves currentPlayer
		// at 0.
		currentPlayer = 1;
		setChips();
		currentPlayer = 0;
		setChips();
		battleEnd = false;
		
		players[0] = ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>();
		setEmotion(players[0].emotion, 0);
		if (ControllerBehavior.multi)
		{
			players[1] = ControllerBehavior.player[1].GetComponentInChildren<PlayerBehavior>();
			setEmotion(players[1].emotion, 1);
		}
	}
	
	/// <summary>
	/// Runs once the menu window has slid shut. Normally it shows the center message for 0.5
	/// seconds of real game time before unpausing. When skipBattleToggle is set by the opening
	/// 60-frame count, the whole coroutine finishes in the same frame: time resumes, players
	/// unpause and the flag clears. Either path clears updater, so the next menu repeats the entry
	/// work.
	/// </summary>
	IEnumerator battleStartDelay()
	{
		if(updater && !skipBattleToggle)
		{
			battleStartToggler = true;
			// Time was frozen at 0 by the open menu, so it must resume before WaitForSeconds can
			// elapse.
			Time.timeScale = 1.0f;
			yield return new WaitForSeconds(0.5f);
			battleStartToggler = false;
			unpausePlayers();
		}
		Time.timeScale = 1.0f;
		if(skipBattleToggle)
		{
			skipBattleToggle = false;
			unpausePlayers();
		}
		updater = false;
	}	
	
	void Update ()
	{
		if(currentEmotion[0] != players[0].emotion)
		{
			setEmotion(players[0].emotion, 0);	
		}
		
		
		if(ControllerBehavior.multi && currentEmotion[1] != players[1].emotion)
		{
			setEmotion(players[1].emotion, 1);	
		}
		
		if(!ControllerBehavior.isMenu && !ControllerBehavior.isSpawning)
		{
			// The window moves 36 pixels per frame. The equality tests expect it to land exactly
			// on 0 and on minus its width, which happens when that width is a multiple of 36.
			if(chipWindowX != -chipSelectWindow.width)
				chipWindowX -= 36;
			else if(chipWindowX == -chipSelectWindow.width && battleStart == true)
			{
				counter ++;
				if(counter == 60)
				{
					// The next closed-window phase runs battleStartDelay down its skip path,
					// without a second 0.5-second message.
					skipBattleToggle = true;
					battleStart = false;
				}
			}
			else if(chipWindowX == -chipSelectWindow.width && battleStart == false && !battleEnd)
			{
				// updater is true only if a menu was opened, so this runs once after each menu
				// closes. battleStartToggler keeps a running delay from being restarted.
				if(updater == true && battleStartToggler == false)
					StartCoroutine(battleStartDelay());
				if(loadBarProgress != 525)
				{
					// Resets the full-gauge textures once the gauge starts refilling after a menu.
					if(custToggle)
						custToggler(false);
					if(!ControllerBehavior.dim)
					{
						loadBarProgress ++;
						// Both the fill and the spin stop while ControllerBehavior.dim is set.
						rotationAngle += loadBarProgress/10;
					}
				}
				else if(loadBarProgress == 525)
				{
					if(!custToggle)
						custToggler(true);
					canMenu = true;
					rotationAngle = 0;
				}
				// animSpeed 0.15 means the bar texture scrolls one full width about every 6.7
				// seconds, then wraps.
				animProgress += Time.deltaTime * animSpeed;
				if (animProgress >= 1)
				animProgress -= 1;
			}
		}
		else if(ControllerBehavior.isMenu && !ControllerBehavior.isSpawning)
		{	
			if(updater == false)
			{
				// Clears each player's PlayerBehavior.chips before new ones are sent. The updater
				// check keeps this to the first menu frame.
				foreach(GameObject x in ControllerBehavior.player)
				{
					x.GetComponentInChildren<PlayerBehavior>().chips.Clear();
				}
				pausePlayers();
				updater = true;
			}
			if(chipWindowX != 0)
				chipWindowX += 36;
			else if(chipWindowX == 0)
			{
				// Time freezes only when the window is fully open. MenuControl still runs during
				// the slide, so input is read even then.
				Time.timeScale = 0.0f;
				loadBarProgress = 0;
				canMenu = false;
				chipWindowX = 0;
			}
			MenuControl();
		}
		
		if (battleEnd == true)
		{
			// Runs every frame once the battle ends, keeping all player and on-screen scripts
			// disabled.
			pausePlayers();
			if((InputHandler.isKeyPressed(InputHandler.Buttons.Accept, ControllerBehavior.playerControllerMode[currentPlayer])))
			{
				PlayClip("Confirm");
				if (ControllerBehavior.demo)
				{
					GameObject levelData = Instantiate(Resources.Load<GameObject>("Prefabs/Other/LevelData")) as GameObject;
					DataAccess.battleCounter++;
					print(DataAccess.battleCounter);
					
					// In demo mode a persistent LevelData object carries the next stage into the
					// reloaded BattleScene. The first win picks the first stage, and every later
					// one picks the second.
					if(DataAccess.battleCounter == 1)
					{
						levelData.GetComponentInChildren<PersistentLevelData>().setStage("bunnytest3");
					}
					else if(DataAccess.battleCounter == 2)
					{
						levelData.GetComponentInChildren<PersistentLevelData>().setStage("f");
					}
					else {
						levelData.GetComponentInChildren<PersistentLevelData>().setStage("f");
					}
					
					print(levelData.GetComponentInChildren<PersistentLevelData>().getStage());
					Application.LoadLevel("BattleScene");
				}
				if(!ControllerBehavior.demo)
				Application.LoadLevel("LevelSelect");
			}
		}
		
		// Runs after the end-screen input check, so battleEnd becomes visible to that check one
		// frame later.
		battleIsOver();
		
		checkPlayerHP();
	}
	
	void checkPlayerHP()
	{		
		// Numbers turn red below a quarter of full HP. For example, with fullHP 400, an HP of 99
		// is red and 100 is not.
		if(ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().HP < ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().fullHP * 0.25)
		{
			hpColor[0] = ControllerBehavior.RedNumbers;
		}
		else
			hpColor[0] = ControllerBehavior.PlayerHPDefault;
		if (ControllerBehavior.multi)
		{
			if(ControllerBehavior.player[1].GetComponentInChildren<PlayerBehavior>().HP < ControllerBehavior.player[1].GetComponentInChildren<PlayerBehavior>().fullHP * 0.25)
			{
				hpColor[1] = ControllerBehavior.RedNumbers;
			}
			else
				hpColor[1] = ControllerBehavior.PlayerHPDefault;
		}
	}
	
	/// <summary>
	/// Loads "Emotions/&lt;naviName&gt;/Emotion&lt;emote&gt;" for player 0 or 1 and records the
	/// index. Other player values are ignored.
	/// </summary>
	void setEmotion(int emote, int player) {
		if(player == 0)
		{
			EmotionboxP1 = guiLoader("Emotions/" + ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().naviName + "/Emotion" + emote);
			currentEmotion[0] = emote;
		}
		else if(player == 1)
		{
			EmotionboxP2 = guiLoader("Emotions/" + ControllerBehavior.player[1].GetComponentInChildren<PlayerBehavior>().naviName + "/Emotion" + emote);
			currentEmotion[1] = emote;
		}
	}
	
	void OnGUI()
	{
		// With two players and the window open, player one's HP and emotion boxes move right by an
		// emotion box width plus 40.
		if(ControllerBehavior.multi && chipWindowX == 0)
			mpEmotionOffset = EmotionboxP1.width + 40;
		else
			mpEmotionOffset = 0;
		if(battleStartToggler)
			Draw(Screen.width/2 - centerMessage.width/2, Screen.height/2 - centerMessage.height/2, centerMessage, 1);
		GUI.depth = 100;
		// With the window hidden, chipWindowX plus the window width is 0, so the HP box sits 5
		// pixels from the left edge and follows the window as it opens.
		Draw(mpEmotionOffset + chipWindowX + chipSelectWindow.width + 5, 0, HPbox, 1);
		ControllerBehavior.drawText(hpColor[0], 4, ControllerBehavior.player[0].GetComponentInChildren<PlayerBehavior>().HP.ToString(), new Vector2(mpEmotionOffset + chipWindowX + chipSelectWindow.width + 15, 10));
		Draw(mpEmotionOffset + chipWindowX + chipSelectWindow.width + 5, 50, EmotionboxP1, 1);
		if(ControllerBehavior.multi)
		{
			Draw(Screen.width - (HPbox.width + chipWindowX + chipSelectWindow.width + 5), 0, HPbox, 1);
			// Right-aligns player two's HP. The text width is the digit count times the glyph size
			// times the scale of 4, measured back from the same right-hand anchor as the box.
			ControllerBehavior.drawText(hpColor[1], 4, ControllerBehavior.player[1].GetComponentInChildren<PlayerBehavior>().HP.ToString(), new Vector2(Screen.width - (ControllerBehavior.player[1].GetComponentInChildren<PlayerBehavior>().HP.ToString().Length * ControllerBehavior.PlayerHPDefault.getGlyphSize() * 4 + chipWindowX + chipSelectWindow.width + 15), 10));
			// The mirrored Draw gives a negative width, so the box extends leftward from this x
			// and appears flipped horizontally.
			Draw(Screen.width - (chipWindowX + chipSelectWindow.width + 5), 50, EmotionboxP2, 1, true);
		}
		if(!ControllerBehavior.isSpawning)
		{	
			foreach (GameObject x in ControllerBehavior.enemies)
			{
				if(x != null)
				{
					if(x.GetComponent<EnemyBehavior>().HP != 0)
						x.GetComponent<EnemyBehavior>().drawHP();
				
					if(battleStart == true)
						x.GetComponentInChildren<EnemyBehavior>().drawName(nameBar);
				}
			}
			if(battleStart == true && chipWindowX == -chipSelectWindow.width && !ControllerBehavior.isSpawning && !ControllerBehavior.isMenu)
				Draw(Screen.width/2 - centerMessage.width/2, Screen.height/2 - centerMessage.height/2, centerMessage, 1);
			
			if(battleEnd == true)
			{		
				Draw(Screen.width/2 - centerMessage.width/2, Screen.height/2 - centerMessage.height/2, centerMessage, 1);
				if(ControllerBehavior.enemies.Count == 0)
					resultsInfo();
				ControllerBehavior.drawText(ControllerBehavior.General, 2, "Press CONFIRM to continue", new Vector2(Screen.width/2 - centerMessage.width/2 + 34, 
					Screen.height/2 + centerMessage.height/2 - 57));
			}
			Draw(chipWindowX, 0, chipSelectWindow, 1);
			// Draws all ten hand slots, but only while the menu is open. Each slot shows its mini
			// image and its code letter below it.
			for(int x = 0; x < chips[currentPlayer].Length; x++)
			{
				if(chips[currentPlayer][x] != null && ControllerBehavior.isMenu)
				{
					GUI.DrawTexture(new Rect(chipWindowX + cursorX[x] + 6, chipselectY[x], 63, 63),
						chips[currentPlayer][x].GetComponent<ChipBehavior>().getMiniTex()); 
					ControllerBehavior.drawText(ControllerBehavior.ChipCodes, 2, chips[currentPlayer][x].GetComponent<ChipBehavior>().getCode().ToString(), new Vector2(chipWindowX + cursorX[x] + 29, chipselectY[x] + 77));
				}
			}
			// Chosen chips stack in a column at a fixed offset inside the window, one chipY entry
			// per chip.
			for(int x = 0; x < chipsToSend.Count; x++)
			{
				GUI.DrawTexture(new Rect(chipWindowX + 437, chipY[x], 63, 63),
						chipsToSend[x].GetComponent<ChipBehavior>().getMiniTex());
				}
			// cursorPos 10 and 11 are buttons with no chip, so the detail panel is skipped there
			// and for empty slots.
			if(cursorPos < chips[currentPlayer].Length && chips[currentPlayer][cursorPos] != null)
			{
				ControllerBehavior.drawText(ControllerBehavior.General, 4, chips[currentPlayer][cursorPos].GetComponent<ChipBehavior>().getName(), new Vector2(chipWindowX + 72, 64));
				ControllerBehavior.drawText(ControllerBehavior.ChipCodes, 4, chips[currentPlayer][cursorPos].GetComponent<ChipBehavior>().getCode().ToString(), new Vector2(chipWindowX + 79, 340));
				GUI.DrawTexture(new Rect(chipWindowX + 72, 102, 248, 212), chips[currentPlayer][cursorPos].GetComponent<ChipBehavior>().getLargeTex());
				if(chips[currentPlayer][cursorPos].GetComponent<ChipBehavior>().getDmg() > 0)
					ControllerBehavior.drawText(ControllerBehavior.General, 6, chips[currentPlayer][cursorPos].GetComponent<ChipBehavior>().getDmg().ToString(), new Vector2(chipWindowX + 240, 334));
			}
			
			// cursorY and chipCursor are set by MenuControl to match the row or button.
			Draw(chipWindowX + cursorX[cursorPos], cursorY, chipCursor, 1);
			if(!ControllerBehavior.isMenu && chipWindowX == -chipSelectWindow.width)
			{
				Draw((Screen.width - customGaugeBG.width)/2, 0, customGaugeBG, 1); 
				// The bar's width equals loadBarProgress. The texture coordinates shift by minus
				// animProgress and wrap, so the pattern scrolls.
				GUI.DrawTextureWithTexCoords(new Rect((Screen.width - customGaugeBG.width)/2 + 11, 0, loadBarProgress, 45), loadingBar, new Rect(-animProgress, 0, 1, 1), true);
				Draw((Screen.width - customGaugeBG.width)/2, 0, customGauge, 1);
				// Begin a group for the rotation of the NaviIcon
				GUI.BeginGroup (new Rect ((Screen.width + customGaugeBG.width)/2 - 9.5f, 33, naviIcon.width, naviIcon.height));
				// Sets the rotation inside a group so the pivot (0,0) maps to the group's corner
				// on screen. The rotation stays in GUI.matrix after EndGroup and applies to what
				// is drawn next.
				GUIUtility.RotateAroundPivot (rotationAngle, new Vector2 (0, 0));
				GUI.EndGroup();
				if(canMenu == true)
				{
					prevColor = GUI.color;
					// The alpha cycles between 0 and 1.2 over time, making the glow ring pulse.
					// The previous color is restored afterwards.
					GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Mathf.PingPong(Time.time, 1.2f));
					Draw((Screen.width - customGaugeBG.width)/2, 0, glowRing, 1);
					GUI.color = prevColor;
				}
				// Drawn under the rotation set above. When the gauge is full, rotationAngle is 0,
				// so the glow ring is drawn unrotated.
				Draw((Screen.width + customGaugeBG.width)/2 - 25, 0, naviIcon, 1);
				// Rotates back by the same angle around the same screen point, so the ring and the
				// text are drawn unrotated.
				GUIUtility.RotateAroundPivot (-rotationAngle, new Vector2 ((Screen.width + customGaugeBG.width)/2 - 9.5f, 33));
				Draw((Screen.width - customGaugeBG.width)/2, 0, customRing, 1);
				if(canMenu == true)
					ControllerBehavior.drawText(ControllerBehavior.General, 2, "F U L L", new Vector2(Screen.width/2 - 40, 25));
			}
		}
	}
	
	void resultsInfo() {
		string[] resultsVariables = gameObject.GetComponent<ControllerBehavior>().results();
		ControllerBehavior.drawText(ControllerBehavior.PlayerHPDefault, 4, resultsVariables[0], new Vector2(Screen.width/2 - centerMessage.width/2 + 393, Screen.height/2 - centerMessage.height/2 + 115));
		int rankX; 
		// A two-character rank of "10" is drawn 28 pixels further left than a single character.
		if (resultsVariables[1].Equals("10"))
		{
			rankX = 589;
		}
		else
			rankX = 617;
		ControllerBehavior.drawText(ControllerBehavior.General, 4, resultsVariables[1], new Vector2(Screen.width/2 - centerMessage.width/2 + rankX,
			Screen.height/2 - centerMessage.height/2 + 188));
		ControllerBehavior.drawText(ControllerBehavior.General, 4, resultsVariables[2], new Vector2(Screen.width/2 - centerMessage.width/2 + 41,
			Screen.height/2 - centerMessage.height/2 + 401));
		
		// The third result is a chip name. It is drawn as text and also used to load that chip's
		// image.
		Texture tex = Resources.Load<Texture>("Textures/ChipImages/" + resultsVariables[2]);
		Draw(Screen.width/2 - centerMessage.width/2 + 427, Screen.height/2 - centerMessage.height/2 + 309, tex, 1); 
	}
	
	Texture guiLoader(string filename)
	{
		return Resources.Load<Texture>("Textures/GUI/" + filename);
	}

	void MenuControl()
	{
		//Custom Slot
		if(cursorPos == 10) 
		{
			cursorY = 504;
			chipCursor = guiLoader("CursorOK");
			if(InputHandler.isKeyPressed(InputHandler.Buttons.Left, ControllerBehavior.playerControllerMode[currentPlayer]))
			{
				PlayClip("Selection Movement");
				cursorPos = 4;
			}
			if(InputHandler.isKeyPressed(InputHandler.Buttons.Down, ControllerBehavior.playerControllerMode[currentPlayer]))
			{
				PlayClip("Selection Movement");
				cursorPos = 11;
			}
			if(InputHandler.isKeyPressed(InputHandler.Buttons.Accept, ControllerBehavior.playerControllerMode[currentPlayer]))
			{
				PlayClip("Confirm");
				cursorPos = 0;
				sendChips();
				setChips();
				ControllerBehavior.isMenu = false;
				// In multiplayer, when player zero confirms, the menu is reopened for player one.
				// After player one confirms, or in single-player, control returns to player zero.
				if(ControllerBehavior.multi && currentPlayer != 1)
				{
					if(currentPlayer != 1)
					{
						ControllerBehavior.isMenu = true;
						currentPlayer = 1;
					}
					else {
						currentPlayer = 0;
					}
				}
				else if(!ControllerBehavior.multi || currentPlayer == 1)
				{
					currentPlayer = 0;
				}
			}
		}		
		//Add
		else if(cursorPos == 11) 
		{
			cursorY = 605;
			chipCursor = guiLoader("CursorAdd");
			if(InputHandler.isKeyPressed(InputHandler.Buttons.Left, ControllerBehavior.playerControllerMode[currentPlayer]))
			{
				PlayClip("Selection Movement");
				cursorPos = 4;
			}
			if(InputHandler.isKeyPressed(InputHandler.Buttons.Up, ControllerBehavior.playerControllerMode[currentPlayer]))
			{
				PlayClip("Selection Movement");
				cursorPos = 10;
			}
			// Add works only with at least one chip chosen and room to grow. It discards the
			// chosen chips and raises the hand size by their count, capped at 10. For example, a
			// hand of 5 with 2 chips chosen becomes 7, and setChips then fills slots 0 to 6.
			if(chipsToSend.Count > 0 && maxChips[currentPlayer] < 10 && InputHandler.isKeyPressed(InputHandler.Buttons.Accept, ControllerBehavior.playerControllerMode[currentPlayer]))
			{
				PlayClip("Confirm");
				cursorPos = 0;
				if(maxChips[currentPlayer] + chipsToSend.Count > 10)
				{
					maxChips[currentPlayer] = 10;
				}
				else
				{
					maxChips[currentPlayer] = maxChips[currentPlayer] + chipsToSend.Count;
				}
				chipsToSend.Clear();
				setChips();
				ControllerBehavior.isMenu = false;
				if(ControllerBehavior.multi && currentPlayer != 1)
				{
					if(currentPlayer != 1)
					{
						ControllerBehavior.isMenu = true;
						currentPlayer = 1;
					}
					else {
						currentPlayer = 0;
						setChips();
					}
				}
				else if(!ControllerBehavior.multi || currentPlayer == 1)
				{
					setChips();
					currentPlayer = 0;
				}
			}
		}
		//Chip Selection 
		else 
		{
			chipCursor = guiLoader("CursorChip");
			// Down from the top row adds 5 and Up from the bottom row subtracts 5. Because both
			// checks run in sequence, cursorY ends up matching the row the cursor lands in.
			if(cursorPos < 5) 
			{
				cursorY = 466;
				if(InputHandler.isKeyPressed(InputHandler.Buttons.Down, ControllerBehavior.playerControllerMode[currentPlayer]))
				{
					PlayClip("Selection Movement");
					cursorPos += 5;
				}
			}
			if(cursorPos > 4)
			{
				cursorY = 573;
				if(InputHandler.isKeyPressed(InputHandler.Buttons.Up, ControllerBehavior.playerControllerMode[currentPlayer]))
				{
					PlayClip("Selection Movement");
					cursorPos -= 5;
				}
			}
			// Left from the first column (slot 0 or 5) jumps to the OK button.
			if(cursorPos == 0 || cursorPos == 5) 
			{
				if(InputHandler.isKeyPressed(InputHandler.Buttons.Right, ControllerBehavior.playerControllerMode[currentPlayer]))
				{
					PlayClip("Selection Movement");
					cursorPos ++;
				}
				if(InputHandler.isKeyPressed(InputHandler.Buttons.Left, ControllerBehavior.playerControllerMode[currentPlayer]))
				{
					PlayClip("Selection Movement");
					cursorPos = 10;
				}
			}
			else 
			{
				if(InputHandler.isKeyPressed(InputHandler.Buttons.Right, ControllerBehavior.playerControllerMode[currentPlayer]))
				{
					PlayClip("Selection Movement");
					// Right from slot 4 goes to OK. Right from slot 9 becomes 10, which is also
					// OK.
					if(cursorPos == 4) 
						cursorPos = 10;
					else 
						cursorPos ++; 
				}
				else if(InputHandler.isKeyPressed(InputHandler.Buttons.Left, ControllerBehavior.playerControllerMode[currentPlayer]))
				{
					PlayClip("Selection Movement");
					cursorPos --;
				}
			}
			
			if(InputHandler.isKeyPressed(InputHandler.Buttons.Decline, ControllerBehavior.playerControllerMode[currentPlayer])) 
			{
				PlayClip("Decline");
				// Takes back the most recently chosen chip and puts it in the lowest-index empty
				// hand slot, which may not be the slot it came from. Only one chip returns per
				// press.
				if(chipsToSend.Count > 0)
				{
					for(int x = 0; x < chips[currentPlayer].Length; x++)
					{
						if(chips[currentPlayer][x] == null)
						{
							chips[currentPlayer][x] = chipsToSend[chipsToSend.Count - 1];
							chipsToSend.RemoveAt(chipsToSend.Count - 1);
							return;
						}
					}
				}
			}
			
			if(InputHandler.isKeyPressed(InputHandler.Buttons.Accept, ControllerBehavior.playerControllerMode[currentPlayer]))
			{
				PlayClip("Confirm");
				// A chip moves from the hand into chipsToSend only if the slot holds a chip, fewer
				// than five are chosen and canSend allows it.
				if(cursorPos < chips[currentPlayer].Length && chips[currentPlayer][cursorPos] != null && chipsToSend.Count < 5 && canSend())
				{
					chipsToSend.Add(chips[currentPlayer][cursorPos]);
					chips[currentPlayer][cursorPos] = null;
					
				}
			}
		}
	}
	
	/// <summary>
	/// Decides whether the chip under the cursor may join the current selection. An empty selection
	/// or a cursor chip with code '*' always passes. Otherwise every chosen chip must share its
	/// name, or every chosen chip must share its code or have code '*'.
	/// </summary>
	bool canSend()
	{
		int codeMatches = 0;
		int nameMatches = 0;
		if(chipsToSend.Count > 0)
		{
			if (chips[currentPlayer][cursorPos].GetComponent<ChipBehavior>().getCode() == '*') {
				return true;
			}
			
			if(chipsToSend.Count == 1) 
			{
				if(chips[currentPlayer][cursorPos].GetComponent<ChipBehavior>().getName() == 
					chipsToSend[0].GetComponent<ChipBehavior>().getName()) 
				{
					return true;
				} 
				else if(chips[currentPlayer][cursorPos].GetComponent<ChipBehavior>().getCode() == chipsToSend[0].GetComponent<ChipBehavior>().getCode())
				{
					return true;
				} else if (chipsToSend[0].GetComponent<ChipBehavior>().getCode() == '*') {
					return true;
				}
				else
				return false;
			}
			// Example: with A-Cannon and *-Sword chosen, an A-Sword gets codeMatches 2 of 2 and
			// passes. A B-Cannon gets 1 name match and 1 code match out of 2 and fails.
			foreach(GameObject x in chipsToSend) 
			{
				if(chips[currentPlayer][cursorPos].GetComponent<ChipBehavior>().getCode() == x.GetComponent<ChipBehavior>().getCode())
					codeMatches++;
				else if(x.GetComponent<ChipBehavior>().getCode() == '*')
					{
						codeMatches++;
					}
						
				if(chips[currentPlayer][cursorPos].GetComponent<ChipBehavior>().getName() == x.GetComponent<ChipBehavior>().getName())
					nameMatches++;
			}
			if(nameMatches == chipsToSend.Count) 
			{
				return true;
			}
			if(codeMatches == chipsToSend.Count) 
			{
				return true;
			}
			
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Draws tex at its own size times scale, with the top-left corner at (x, y).
	/// </summary>
	void Draw(int x, int y, Texture tex, int scale) 
	{
		GUI.DrawTexture(new Rect(x, y,
			tex.width * scale, tex.height * scale), tex); 
	}
	
	/// <summary>
	/// Only called with mirrored true. Then the width is negative and the height positive, so the
	/// texture is drawn flipped horizontally and extends left from x.
	/// </summary>
	void Draw(int x, int y, Texture tex, int scale, bool mirrored) 
	{
		if(mirrored) 
		{
			scale *= -1;
		}
			GUI.DrawTexture(new Rect(x, y,
			tex.width * scale, tex.height * scale * -1), tex); 
	}
	
	/// <summary>
	/// Plays every child AudioSource whose clip name equals clipName. Nothing plays if no name
	/// matches.
	/// </summary>
	public void PlayClip(string clipName)
    {
		foreach(AudioSource source in GetComponentsInChildren<AudioSource>())
		{
			if(clipName == source.clip.name)
			{
				source.Play();
			}
		}
    }
	
	/// <summary>
	/// Switches the loading bar and ring between their normal and full textures. It plays the full
	/// sound only on the switch to full.
	/// </summary>
	private void custToggler(bool toggle) 
	{
		if(toggle) 
		{
			PlayClip("CustFull");
			loadingBar = guiLoader("loadingBlockFull");
			customRing = guiLoader("CustomRingFull");
			custToggle = true;
		} 
		else if(!toggle) 
		{
			customRing = guiLoader("customRing");
			loadingBar = guiLoader("LoadingBlock");
			custToggle = false;
		}
	}
	/// <summary>
	/// Fills empty slots 0 to maxChips-1 of the current player's hand with random chips taken out
	/// of that player's Folder. Occupied slots are kept. When the folder runs out, the remaining
	/// slots stay null. Player one is filled only in multiplayer.
	/// </summary>
	public void setChips()
	{
		if(currentPlayer == 0) 
		{
			for(int x = 0; x < maxChips[currentPlayer]; x++) 
			{
				if(ControllerBehavior.Folder[0].Count > 0)
				{
					int index = Random.Range(0, ControllerBehavior.Folder[0].Count);
					if(chips[currentPlayer][x] == null) 
					{
						chips[currentPlayer][x] = ControllerBehavior.Folder[0][index];
						ControllerBehavior.Folder[0].RemoveAt(index);
					}
				}
			}
		}
		if(ControllerBehavior.multi && currentPlayer == 1) 
		{	
			for(int x = 0; x < maxChips[currentPlayer]; x++) 
			{
				if(ControllerBehavior.Folder[1].Count > 0)
				{
					int index = Random.Range(0, ControllerBehavior.Folder[1].Count);
					if(chips[1][x] == null) 
					{
						chips[1][x] = ControllerBehavior.Folder[1][index];
						ControllerBehavior.Folder[1].RemoveAt(index);
					}					
				}
			}
		}
	}
	
	/// <summary>
	/// Once the controller reports the battle done, shows the results window if no enemies remain,
	/// or the deleted message if the player was deleted, and sets battleEnd.
	/// </summary>
	void battleIsOver()
	{
		if(ControllerBehavior.battleDone == true)
		{
			if(ControllerBehavior.enemies.Count == 0)
			{
				//GameOverEnemyDefeated
				centerMessage = guiLoader("resultsWindow");
			} 
			else if (ControllerBehavior.playerDeleted == true) {
				centerMessage = guiLoader("Deleted");
			}
			
			battleEnd = true;
		}
	}
	
	/// <summary>
	/// Merges combinations, passes the list to the player and then empties it, so the next menu
	/// starts with no selection.
	/// </summary>
	void sendChips() 
	{
		if(chipsToSend.Count > 0)
		{
			checkPA();
			players[currentPlayer].receiveChips(chipsToSend);
		}
		chipsToSend.Clear();
	}
	
	/// <summary>
	/// Looks for three consecutive chips forming a combination and replaces them with one new chip.
	/// At most one combination is merged per call.
	/// </summary>
	void checkPA() 
		{
			for(int x = 0; x < chipsToSend.Count; x++)
			{
				// Limits x so that x+1 and x+2 stay inside the list.
				if(x <= chipsToSend.Count - 3)
				{
					if(chipsToSend[x].GetComponent<ChipBehavior>().getName() == "Sword" && chipsToSend[x+1].GetComponent<ChipBehavior>().getName() == "Widesword" &&
						chipsToSend[x+2].GetComponent<ChipBehavior>().getName() == "Longsword") {
						 chipsToSend[x] = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Chips/ChipLifesword"), players[currentPlayer].gameObject.layer);
						 // After the first removal, the third chip shifts into x+1, so removing
						 // x+1 twice drops both followers. For example, [Sword, Widesword,
						 // Longsword, Cannon] becomes [LifeSword, Cannon].
						 chipsToSend.RemoveAt(x + 1);
						 chipsToSend.RemoveAt(x + 1);
						 break;
					} else if (chipsToSend[x].GetComponent<ChipBehavior>().getName() == "Cannon" &&
					chipsToSend[x].GetComponent<ChipBehavior>().getCode() == 'A' && chipsToSend[x+1].GetComponent<ChipBehavior>().getCode() == 'B' &&
					(chipsToSend[x+2].GetComponent<ChipBehavior>().getCode() == 'C' || chipsToSend[x+2].GetComponent<ChipBehavior>().getCode() == '*')) {
						// Only the first chip's name is checked here. The next two need only the
						// codes B and then C or '*'.
						chipsToSend[x] = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Chips/ChipGigaCannon1"), players[currentPlayer].gameObject.layer);
						 chipsToSend.RemoveAt(x + 1);
						 chipsToSend.RemoveAt(x + 1);
						 break;
					}
				}
			}
		}
	
	/// <summary>
	/// Re-enables every MonoBehaviour under both players and under ControllerBehavior.onScreen, and
	/// resumes animations on the on-screen objects. It mirrors pausePlayers.
	/// </summary>
	private void unpausePlayers()
	{
		MonoBehaviour[] activeBehaviors= players[0].gameObject.GetComponentsInChildren<MonoBehaviour>();
		foreach(MonoBehaviour script in activeBehaviors)
			script.enabled = true;
		if (ControllerBehavior.multi)
		{
			MonoBehaviour[] activeBehaviors2= players[1].gameObject.GetComponentsInChildren<MonoBehaviour>();
			foreach(MonoBehaviour script in activeBehaviors2)
				script.enabled = true;
		}
		foreach(MonoBehaviour script in ControllerBehavior.onScreen.GetComponentsInChildren<MonoBehaviour>())
		{
			script.enabled = true;
			ControllerBehavior.resumeAllAnimations(script.gameObject);
		}
			
	}
	
	/// <summary>
	/// Disables the same scripts and pauses on-screen animations. It is called on the first menu
	/// frame and on every frame after the battle ends.
	/// </summary>
	private void pausePlayers()
	{
		MonoBehaviour[] activeBehaviors= players[0].gameObject.GetComponentsInChildren<MonoBehaviour>();
		foreach(MonoBehaviour script in activeBehaviors)
			script.enabled = false;
		if (ControllerBehavior.multi)
		{
			MonoBehaviour[] activeBehaviors2= players[1].gameObject.GetComponentsInChildren<MonoBehaviour>();
			foreach(MonoBehaviour script in activeBehaviors2)
				script.enabled = false;
		}
		foreach(MonoBehaviour script in ControllerBehavior.onScreen.GetComponentsInChildren<MonoBehaviour>())
		{
			script.enabled = false;
			ControllerBehavior.pauseAllAnimations(script.gameObject);
		}
			
	}
	
}
