/*
 * Runs the folder-editing screen: a scrolling row of the current folder's chips across the top,
 * the pack's chips across the bottom, and the highlighted chip's picture, damage, element and
 * wrapped description in between. Update polls input through ButtonPress and advances the frame
 * counter behind the arrow bob and highlight fade, and OnGUI redraws everything from cached
 * arrays. Each chip's details come from instantiating its prefab in RetrieveInfo, and its picture
 * is loaded by display name. updateImages rebuilds the per-chip caches and ends in updateInfo,
 * which refreshes the info panel. Swapping a folder chip with a pack chip writes both collections
 * back into DataAccess and saves immediately.
 */
using UnityEngine;
using System;
public class FolderEditBehavior : MonoBehaviour {
	private Folders folder1, folder2, folder3;
	private Pack pack;
	private Folders [] folders;
	private Folders currentFolder;
	private Texture [] folderImages;
	private char [] folderCodes;
	private Texture [] packImages;
	private char [] packCodes;
	private Texture border, bordervert, bg;
	private Texture arrowUp, arrowDown, chipbg, select;
	private Texture Fire, Aqua, Wind, Elec, Crack, Wood, Recovery, Plus, Obstacle, Cursor, Sword, Break, Null, Invisible;
	/// <summary>
	/// Which row holds the cursor: 0 is the folder chips, 1 is the folder label or folder list, and
	/// 2 is the pack chips. Down steps from 0 to 1 to 2 and Up steps back.
	/// </summary>
	private int selectionMode = 0;
	/// <summary>
	/// The Index fields give the scroll offset (the first visible chip) and the arrow fields give
	/// the cursor's on-screen column. Their sum is the chip's position, e.g. offset 2 and column 3
	/// select chip 5; the pack pair works the same way.
	/// </summary>
	private int selectionIndexFolder = 0;
	private int selectionIndexPack = 0;
	private int arrowFolderIndex = 0;
	private int arrowPackIndex = 0;
	/// <summary>
	/// Vertical bob of the two arrows, at most 3 pixels either way; only the active row's value is
	/// recomputed, so the other keeps its last offset.
	/// </summary>
	private float waveUp = 0;
	private float waveDown = 0;
	private float alpha = 0;
	private float x = 0;
	private int dmg;
	private int currentFolderIndex = 0;
	/// <summary>
	/// changeFolder is true while the folder list is open in row 1; swapChip is true between the
	/// first and second Accept of a swap.
	/// </summary>
	private bool changeFolder = false, swapChip = false;
	private Texture currentImage;
	private string description;
	private string[] info;
	private ControllerBehavior.Element elem;
	/// <summary>
	/// selectedIndex is the chip position picked by the first Accept of a swap, counted in the row
	/// it was picked from.
	/// </summary>
	private int folderSelectIndex = 0, selectedIndex;
	/// <summary>
	/// Holds the chip about to be overwritten so it can be written into the other collection after
	/// the first ReplaceChip.
	/// </summary>
	private string savedChip; private char savedCode;

	void Start () {
		// Update advances x once per frame, so at 30 fps one arrow bob period (2π·16 ≈ 100 frames)
		// lasts about 3.4 seconds.
		Application.targetFrameRate = 30;
		folders = DataAccess.getData().folder;
		pack = DataAccess.getData().pack;
		currentFolder = folders[currentFolderIndex];
		// Must run before the first OnGUI, because drawInfo reads info, currentImage and
		// description, which only updateInfo sets.
		updateImages();
		border = loadTexture("border");
		bg = loadTexture("BG");
		chipbg = loadTexture("chipbg");
		bordervert = loadTexture("bordervert");
		arrowUp = loadTexture("arrowUp");
		arrowDown = loadTexture("arrowDown");
		select = loadTexture("select");
		Fire = loadTexture("Elements/Fire");
		Aqua = loadTexture("Elements/Aqua");
		Wind = loadTexture("Elements/Wind");
		Elec = loadTexture("Elements/Elec");
		Crack = loadTexture("Elements/Crack");
		Wood = loadTexture("Elements/Wood");
		Recovery = loadTexture("Elements/Recovery");
		Plus = loadTexture("Elements/Plus");
		Obstacle = loadTexture("Elements/Obstacle");
		Cursor = loadTexture("Elements/Cursor");
		Sword = loadTexture("Elements/Sword");
		Break = loadTexture("Elements/Break");
		Null = loadTexture("Elements/Null");
		Invisible = loadTexture("Elements/Invisible");
		ControllerBehavior.loadAllFonts();
	}
	
	void Update () {
		ButtonPress();
		if(selectionMode == 0){
			waveUp = Mathf.Sin(x/16)*3;
		}else if(selectionMode == 2){
			waveDown = Mathf.Sin(x/16)*3;
		}
		// Swings between -0.5 and 1.5 and sets the transparency of the pulsing swap overlay.
		alpha = Mathf.Sin(x/100) + 0.5f;
		x++;
	}
	
	void OnGUI () {
		//draws the background
		GUI.DrawTexture(new Rect(0, border.height + 144, Screen.width, Screen.height - (border.height*2 + 288)), bg);
		// Slots are 175 pixels apart (a 168-wide chip plus a 7-pixel gap), and the loop covers the
		// width, e.g. ceil(1280/168) = 8 slots.
		for(int a = 0; a < System.Math.Ceiling((float)Screen.width/168); a++){
			//The backimage of the chip
			GUI.DrawTexture(new Rect((168*a + 7*a + 7), 0, 168, 144), chipbg);
			GUI.DrawTexture(new Rect((168*a + 7*a + 7), Screen.height - 144, 168, 144), chipbg);
			//borders
			Draw(a*168, 144, border, 1);
			Draw(a*168, Screen.height - 144 - border.height, border, 1);
			Draw(a*175, 0, bordervert, 1);
			Draw(a*175, Screen.height - 146, bordervert, 1);
		}
		drawPack();
		drawInfo();
		drawFolder();
		// The arrows are drawn last so they sit on top. They are placed at 21 + 175 per column,
		// centred on the border line of their row.
		Draw(21 + 175*arrowFolderIndex, (int)(144 - arrowUp.height/2 + waveUp), arrowUp, 1);
		Draw(21 + 175*arrowPackIndex, (int)(Screen.height - 144 - arrowUp.height/2 + waveDown), arrowDown, 1);
	}
	
	private void ButtonPress(){
		if(InputHandler.isKeyPressed(InputHandler.Buttons.Accept, ControllerBehavior.playerControllerMode[0])){
			// In row 1, the first Accept opens the folder list. The second switches to the
			// highlighted folder and resets both folder cursors, so the position stays inside the
			// new folder.
			if(selectionMode == 1 && !changeFolder){
				changeFolder = true;
			}else if(selectionMode == 1 && changeFolder){
				currentFolder = folders[folderSelectIndex];
				currentFolderIndex = folderSelectIndex;
				changeFolder = false;
				folderSelectIndex = 0;
				arrowFolderIndex = 0;
				selectionIndexFolder = 0;
				updateImages();
			}
			// A swap takes two Accepts in different rows. The first records selectedIndex and
			// jumps to the other row; the second exchanges the chips. The chain is else-if, so a
			// mode change made by one branch cannot fire another branch on the same press.
			if(selectionMode == 0 && swapChip){
				// The first pick came from the pack. The pack cursor has not moved since, because
				// Up and Down are locked during a swap and Left and Right move only the active
				// row, so arrowPackIndex + selectionIndexPack still equals selectedIndex.
				savedChip = currentFolder.chipNames[selectionIndexFolder + arrowFolderIndex];
				savedCode = currentFolder.chipCodes[selectionIndexFolder + arrowFolderIndex];
				print(savedChip + " " + savedCode + " f to p");
					currentFolder.ReplaceChip(pack.chipNames[selectedIndex], pack.chipCodes[selectedIndex], arrowFolderIndex + selectionIndexFolder);
				// Both edited collections go back into the shared data and are saved. The cursor
				// then returns to the pack row, where the swap began.
				DataAccess.getData().folder[currentFolderIndex] = currentFolder;
				pack.ReplaceChip(savedChip, savedCode, arrowPackIndex + selectionIndexPack);
				DataAccess.getData().pack = pack;
				DataAccess.Save();
				swapChip = false;
				selectionMode = 2;
				savedChip = string.Empty;
				savedCode = ' ';
				updateImages();
			}else if(selectionMode == 0 && !swapChip){
				swapChip = true;
				selectedIndex = arrowFolderIndex + selectionIndexFolder;
				selectionMode = 2;
			}else if(selectionMode == 2 && swapChip){
				savedChip = pack.chipNames[selectionIndexPack + arrowPackIndex];
				savedCode = pack.chipCodes[selectionIndexPack + arrowPackIndex];
				print(savedChip + " " + savedCode + " p to f");
				pack.ReplaceChip(currentFolder.chipNames[selectedIndex], currentFolder.chipCodes[selectedIndex], arrowPackIndex + selectionIndexPack);
				DataAccess.getData().pack = pack;
				currentFolder.ReplaceChip(savedChip, savedCode, arrowFolderIndex + selectionIndexFolder);
				DataAccess.getData().folder[currentFolderIndex] = currentFolder;
				DataAccess.Save();
				swapChip = false;
				selectionMode = 0;
				savedChip = string.Empty;
				savedCode = ' ';
				updateImages();
			}else if(selectionMode == 2 && !swapChip){
				swapChip = true;
				selectedIndex = arrowPackIndex + selectionIndexPack;
				selectionMode = 0;
			}
		}else if(InputHandler.isKeyPressed(InputHandler.Buttons.Decline, ControllerBehavior.playerControllerMode[0])){
			// Decline backs out one level. It closes the folder list, or cancels a pending swap
			// while leaving the cursor in the row it jumped to, or else leaves the scene.
			if(changeFolder){
				changeFolder = false;
				folderSelectIndex = 0;
			}else if(swapChip){
				swapChip = false;
			}else{
				// The flag is set by the scene that opened this one; MenuBehavior clears it before
				// loading EditScene, so that path returns to MenuScene.
				if(!StateManager.levelSelect){
					Application.LoadLevel("MenuScene");
				}else{
					Application.LoadLevel("LevelSelect");
				}
			}
		}else if(InputHandler.isKeyPressed(InputHandler.Buttons.Down, ControllerBehavior.playerControllerMode[0])){
			// Vertical movement is locked during a swap so the second pick stays in the opposite
			// row.
			if(!swapChip){
				if(selectionMode == 0){
					selectionMode = 1;
				}else if(selectionMode == 1 && !changeFolder){
					selectionMode = 2;
				}else if(selectionMode == 1 && changeFolder && folderSelectIndex < folders.Length - 1){
					folderSelectIndex++;
				}
			}
			// Every direction key refreshes the info panel so it follows the cursor.
			updateInfo();
		}else if(InputHandler.isKeyPressed(InputHandler.Buttons.Up, ControllerBehavior.playerControllerMode[0])){
			if(!swapChip){
				if(selectionMode == 2){
					selectionMode = 1;
				}else if(selectionMode == 1 && !changeFolder){
					selectionMode = 0;
				}else if(selectionMode == 1 && changeFolder && folderSelectIndex > 0){
					folderSelectIndex--;
				}
			}
			updateInfo();
		}else if(InputHandler.isKeyPressed(InputHandler.Buttons.Left, ControllerBehavior.playerControllerMode[0])){
			if(selectionMode == 0){
				// Scrolls only when the cursor already sits at column 0, and the offset is clamped
				// at 0.
				if(arrowFolderIndex == 0){
					selectionIndexFolder--;
					if(selectionIndexFolder < 0){
						selectionIndexFolder = 0;
					}
				}else{
					arrowFolderIndex--;
				}
			}else if(selectionMode == 2){
				if(arrowPackIndex == 0){
					selectionIndexPack--;
					if(selectionIndexPack < 0){
						selectionIndexPack = 0;
					}
				}else{
					arrowPackIndex--;
				}
			}
			updateInfo();
		}else if(InputHandler.isKeyPressed(InputHandler.Buttons.Right, ControllerBehavior.playerControllerMode[0])){
			if(selectionMode == 0){
				// Moves the arrow up to the last whole column, Screen.width/175 - 1 (6 on a
				// 1280-wide screen), then scrolls instead. Both stop at the last chip.
				if(arrowFolderIndex == (Screen.width/175 - 1) && selectionIndexFolder + arrowFolderIndex != (currentFolder.chipNames.Length - 1)){
					selectionIndexFolder++;
				}else if(selectionIndexFolder + arrowFolderIndex != (currentFolder.chipNames.Length - 1)){
					arrowFolderIndex++;
				}
			}else if(selectionMode == 2){
				if(arrowPackIndex == (Screen.width/175 -1) && selectionIndexPack + arrowPackIndex != (pack.chipNames.Count - 1)){
					selectionIndexPack++;
				}else if(selectionIndexPack + arrowPackIndex != (pack.chipNames.Count - 1)){
					arrowPackIndex++;
				}
			}
			updateInfo();
		}
	}
	
	private void drawFolder(){
		int a = 0;
		foreach(Texture f in folderImages){
			// Chip a is drawn at x = 175·(a - offset) + 7, e.g. chip 4 with offset 2 lands at 357.
			// Chips before the offset get negative x.
			GUI.DrawTexture(new Rect((168*(a - selectionIndexFolder) + 7*(a - selectionIndexFolder)) + 7, 0, 168, 144), f);
			// The chip code letter sits near the chip's lower right, 130 pixels in from its left
			// edge.
			ControllerBehavior.drawText(ControllerBehavior.General, 5,  folderCodes[a].ToString(), new Vector2(((168*(a - selectionIndexFolder) + 7*(a - selectionIndexFolder)) + 7)+130, 104));
			// Marks the folder chip chosen first while the cursor waits in the pack row for its
			// partner.
			if(swapChip && selectionMode == 2 && a == selectedIndex){
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
				GUI.DrawTexture(new Rect((168*(a - selectionIndexFolder) + 7*(a - selectionIndexFolder)) + 7, 0, 168, 144), select);
				GUI.color = Color.white;
			}
			a++;
		}
		Vector2 location = new Vector2(10, 159);
		// The label turns cyan when row 1 is active; while the list is open it is replaced by one
		// entry per folder, 46 pixels apart.
		if(selectionMode == 1 && !changeFolder){
			ControllerBehavior.drawText(ControllerBehavior.General, 4, "Folder " + (currentFolderIndex + 1), location, Color.cyan);
		}else if(selectionMode == 0 || selectionMode == 2){
			if(!changeFolder)
				ControllerBehavior.drawText(ControllerBehavior.General, 4, "Folder " + (currentFolderIndex + 1), location);
		}
		if(selectionMode == 1 && changeFolder){
			a = 0;
			foreach(Folders f in folders){
				if(a == folderSelectIndex)
					ControllerBehavior.drawText(ControllerBehavior.General, 4, "Folder " + (a + 1), new Vector2(location.x, (location.y + 46*a)), Color.cyan);
				else
					ControllerBehavior.drawText(ControllerBehavior.General, 4, "Folder " + (a + 1), new Vector2(location.x, (location.y + 46*a)));
				a++;
			}
		}
	}
	
	private void drawPack(){
		int a = 0;
		ControllerBehavior.drawText(ControllerBehavior.General, 4, "Pack", new Vector2(10, Screen.height - 144 - 45));
		foreach(Texture f in packImages){
			GUI.DrawTexture(new Rect((168*(a - selectionIndexPack) + 7*(a - selectionIndexPack)) + 7, Screen.height - 144, 168, 144), f);
			ControllerBehavior.drawText(ControllerBehavior.General, 5,  packCodes[a].ToString(), new Vector2(((168*(a - selectionIndexPack) + 7*(a - selectionIndexPack)) + 7)+130, Screen.height - 40));
			// Marks the pack chip chosen first while the cursor waits in the folder row.
			if(swapChip && selectionMode == 0 && a == selectedIndex){
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
				GUI.DrawTexture(new Rect((168*(a - selectionIndexPack) + 7*(a - selectionIndexPack)) + 7, Screen.height - 144, 168, 144), select);
				GUI.color = Color.white;
			}
			a++;
		}
	}
	
	private void drawInfo(){ // draws the image, name text, damage, and description of the chip
		int heightoffset = 20;
		GUI.DrawTexture(new Rect(Screen.width/4 - 252, 180 + heightoffset, 252, 220), currentImage);
		int a = 0;
		ControllerBehavior.drawText(ControllerBehavior.General, 6, dmg.ToString(), new Vector2(Screen.width/4 - 252, 425 + heightoffset));
		Texture elementIcon = new Texture();
		// Elements with no case here, such as Obstacle, keep the Texture constructed above.
		switch(elem){
		case ControllerBehavior.Element.Aqua: elementIcon = Aqua; break;
		case ControllerBehavior.Element.Null: elementIcon = Null; break;
		case ControllerBehavior.Element.Plus: elementIcon = Plus; break;
		case ControllerBehavior.Element.Break: elementIcon = Break; break;
		case ControllerBehavior.Element.Wind: elementIcon = Wind; break;
		case ControllerBehavior.Element.Recovery: elementIcon = Recovery; break;
		case ControllerBehavior.Element.Fire: elementIcon = Fire; break;
		case ControllerBehavior.Element.Elec: elementIcon = Elec; break;
		case ControllerBehavior.Element.Cursor: elementIcon = Cursor; break;
		case ControllerBehavior.Element.GroundCracking: elementIcon = Crack; break;
		case ControllerBehavior.Element.Wood: elementIcon = Wood; break;
		case ControllerBehavior.Element.Invisible: elementIcon = Invisible; break;
		case ControllerBehavior.Element.Sword: elementIcon = Sword; break;
		}
		Draw(Screen.width/4 - 70, 410 + heightoffset, elementIcon, 4);
		// Lays out "Name - Type Chip" at 28 pixels per character. The type starts after the name
		// plus " - " (3 characters), e.g. a 6-letter name puts it 252 pixels in.
		ControllerBehavior.drawText(ControllerBehavior.General, 4,  info[0] + " - ", new Vector2(Screen.width/4 + 50, 184 + heightoffset));
		// Standard is grey, Mega blue and Giga red. The colour is reset to white afterwards so the
		// rest of the text is untinted.
		if(info[4] == "Standard"){
			GUI.color = new Color(0.7f, 0.7f, 0.7f);
		}else if(info[4] == "Mega"){
			GUI.color = Color.blue;
		}else if(info[4] == "Giga"){
			GUI.color = Color.red;
		}
		ControllerBehavior.drawText(ControllerBehavior.General, 4, info[4], new Vector2(Screen.width/4 + 50 + 28*(info[0].Length + 3), 184 + heightoffset));
		GUI.color = Color.white;
		ControllerBehavior.drawText(ControllerBehavior.General, 4, " Chip", new Vector2(Screen.width/4 + 50 + 28*(info[0].Length + 3 + info[4].Length), 184 + heightoffset));
		// Draws all eight slots from splitDescription, 46 pixels apart; unused slots are empty
		// strings.
		foreach(string line in splitDescription(description)){
			ControllerBehavior.drawText(ControllerBehavior.General, 4, line, new Vector2(Screen.width/4 + 50, 230 + a*46 + heightoffset));
			a++;
		}
	}
	
	private void updateInfo(){ // updates the chip name, damage, and correct image when the index changes
		string currentChip;
		// Row 0 shows the folder chip under the cursor. Rows 1 and 2, or an empty folder, show the
		// pack chip under the pack cursor.
		if(selectionMode == 0 && currentFolder.chipNames.Length > 0){
			currentChip = currentFolder.chipNames[selectionIndexFolder + arrowFolderIndex];
		}else{
			currentChip = pack.chipNames[selectionIndexPack + arrowPackIndex];
		}
		// RetrieveInfo also sets elem, so the element icon matches this chip.
		info = RetrieveInfo(currentChip);
		currentImage = RetrieveImage(info[0]);
		description = info[2];
		// Damage is parsed back from the string stored in info[3].
		dmg = Convert.ToInt16(info[3]);
	}
	
	private void updateImages(){ // updates the folder chips and pack chips if changed
		// The arrays are resized from the current collections, so their lengths match after any
		// swap or folder change.
		folderImages = new Texture[currentFolder.chipNames.Length];
		folderCodes = new char[folderImages.Length];
		int a = 0;
		string[] chipInfo;
		foreach(string x in currentFolder.chipNames){
			chipInfo = RetrieveInfo(x);
			// Pictures are looked up by the chip's display name (info[0]), not by the prefab name
			// used to instantiate it.
			folderImages[a] = RetrieveImage(chipInfo[0]);
			folderCodes[a] = currentFolder.chipCodes[a];
		a++;
		}
		a = 0;
		packImages = new Texture[pack.chipNames.Count];
		packCodes = new char[packImages.Length];
		foreach(string x in pack.chipNames){
			chipInfo = RetrieveInfo(x);
			packImages[a] = RetrieveImage(chipInfo[0]);
			packCodes[a] = pack.chipCodes[a];
		a++;
		}
		updateInfo();
	}
	
	/// <summary>
	/// Builds a chip prefab instance for every lookup, destroyed once read, and sets elem as a side
	/// effect. drawInfo relies on elem matching the most recent call, and updateImages finishes with
	/// updateInfo for that reason.
	/// </summary>
	private string[] RetrieveInfo(string chip){ // gets all the chip text information
		GameObject prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Chips/" + chip)) as GameObject;
		// Layout: [0] display name, [1] code, [2] description, [3] damage, [4] type name such as
		// Standard, Mega or Giga.
		string[] info = new string[5];
		info[0] = prefab.GetComponent<ChipBehavior>().getName();
		info[1] = prefab.GetComponent<ChipBehavior>().getCode().ToString();
		info[2] = prefab.GetComponent<ChipBehavior>().getText();
		info[3] = prefab.GetComponent<ChipBehavior>().getDmg().ToString();
		info[4] = prefab.GetComponent<ChipBehavior>().getType().ToString();
		elem = prefab.GetComponent<ChipBehavior>().getElement();
		Destroy(prefab);
		return info;
	}
	
	private Texture RetrieveImage(string chip){ // gets the image icon of the chip
		Texture image = Resources.Load<Texture>("Textures/ChipImages/" + chip);
		// A missing picture prints the chip name and returns null to the caller.
		if(image == null){
			print(chip);
		}
		return image;
	}
				
	private Texture loadTexture(string asset){
		return Resources.Load<Texture>("Textures/Menu/Folder/" + asset);
	}
	
	/// <summary>
	/// The scale multiplies the texture's native size; drawInfo draws the element icon at 4x.
	/// </summary>
	private void Draw(int x, int y, Texture tex, int scale){
		 GUI.DrawTexture(new Rect(x,y,tex.width*scale,tex.height*scale), tex);
	}
	
	private string[] splitDescription(string text){ // splits the description of the chip every 28 characters and checks for spaces
		// Always returns eight entries, each initialised to empty so callers can draw every slot.
		string[] lines = new string[8];
		for(int a = 0; a < lines.Length; a++)
			lines[a] = string.Empty;
		int chars = 0;
		int index = 0;
		bool maxreached = false;
		foreach(char letter in text){
			lines[index] = lines[index] + letter;
			chars++;
			// Once a line passes 27 characters, it ends at the next space, which stays at the
			// line's end. A long word therefore runs past 28 characters.
			if(chars > 27)
				maxreached = true;
			if(maxreached && letter == ' '){
				index++;
				chars = 0;
				maxreached = false;
				// Stops after the eighth line is filled; any remaining text is not shown.
				if(index == lines.Length)
					break;
			}
		}
		return lines;
	}
}
