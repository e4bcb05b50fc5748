/*
 * Draws the main menu and its two submenus with IMGUI and moves between them on controller input.
 * The static mode picks the screen: 0 is main, 1 is the network stage picker and 2 is folder.
 * Start restores mode from StateManager.menu, so the screen persists across scene loads. Update
 * reads input through ButtonPress, and OnGUI draws the current screen and sets menuSet.
 * MoveToNextMenu acts on Accept, either changing mode or loading another scene.
 */
using UnityEngine;

public class MenuBehavior : MonoBehaviour {

	private Texture title, highlight, exit, exithigh, arrowLeft, arrowRight, selection, selectionhighlight;
	/// <summary>
	/// selectionIndex runs from 0 to buttons[menuSet].Length, and the last value stands for the
	/// exit button.
	/// </summary>
	private int buttonSpace, selectionIndex, menuSet;
	private GameObject navi;
	public static int mode = 0;
	private string[] stages;
	private int selectedStage;
	
	/// <summary>
	/// Only sets 0 (main) and 1 (folder) are loaded in Start.
	/// </summary>
	public Texture[][] buttons = new Texture[5][];
	
	void Start () {
		buttons[0] = Resources.LoadAll<Texture>("Textures/Menu/Main/Buttons/Main");
		buttons[1] = Resources.LoadAll<Texture>("Textures/Menu/Main/Buttons/Folder");
		title = mainMenuLoader("Title");
		highlight = mainMenuLoader("Highlight");
		exit = mainMenuLoader("Exit");
		exithigh = mainMenuLoader("ExitHighlight");
		arrowLeft = mainMenuLoader("Buttons/JackIn/arrowLeft");
		arrowRight = mainMenuLoader("Buttons/JackIn/arrowRight");
		selection = mainMenuLoader("Buttons/JackIn/Selection");
		selectionhighlight = mainMenuLoader("selectionhighlight");
		menuSet = 0; buttonSpace = 75;
		navi = Instantiate(Resources.Load<GameObject>("Prefabs/Menu/MegaNavi")) as GameObject;
		ControllerBehavior.loadAllFonts();
		if(StateManager.menu != -1)
			mode = StateManager.menu;
		stages = new string[1];
		stages[0] = "IDK";
	}
	
	void OnGUI () {
		Draw(0, 0, title, 1);
		
		if(mode == 0){
			drawMain();
		}else if(mode == 1){
			drawNet();
		}else if(mode == 2){		
			drawFolder();
		}
	}
	
	private void drawMain(){
		menuSet = 0;
		int a = 0;
		
		DrawText(ControllerBehavior.General, 7, "Menu", new Vector2(15,15));
		Draw(Screen.width - exit.width, Screen.height - exit.height, exit, 1);
		
		foreach(Texture x in buttons[menuSet]){
			// Buttons are spaced 150 pixels apart from the centre minus 150, e.g. y = 210, 360,
			// 510 on a 720-high screen.
			Draw(x.width/2, Screen.height/2 - (buttonSpace*2) + buttonSpace*2*a, x, 1);
			a++;
		}
		drawHighlight();
	}
	
	private void drawNet(){
		DrawText(ControllerBehavior.General, 6, "Network", new Vector2(15,15));
		Draw(selection.width/2, Screen.height/2 - (buttonSpace*2) + buttonSpace*2*1, selection, 1);
		// Centres the name on the selection box at 42 pixels per character, e.g. "IDK" gives
		// 42·3/2 = 63 left of selection.width, the box's centre.
		DrawText(ControllerBehavior.General, 6, stages[selectedStage], new Vector2(selection.width - (42 * stages[selectedStage].Length/2), 15 + (Screen.height/2 - (buttonSpace*2) + buttonSpace*2*1)));
		Draw((selection.width/2) - arrowLeft.width/2 - arrowLeft.width, Screen.height/2 - (buttonSpace*2) + buttonSpace*2*1, arrowLeft, 1);
		Draw((selection.width/2) + selection.width + arrowLeft.width/2, Screen.height/2 - (buttonSpace*2) + buttonSpace*2*1, arrowRight, 1);
		Draw(Screen.width - exit.width, Screen.height - exit.height, exit, 1);
		
		drawHighlightNet();
	}
	
	private void drawFolder(){
		DrawText(ControllerBehavior.General, 6, "Folder", new Vector2(15,15));
		menuSet = 1;
		int a = 0;
		Draw(Screen.width - exit.width, Screen.height - exit.height, exit, 1);
		foreach(Texture x in buttons[menuSet]){
			Draw(x.width/2, Screen.height/2 - (buttonSpace*2) + buttonSpace*2*a, x, 1);
			a++;
		}
		drawHighlight();
	}
	
	void Update () {
		ButtonPress();
	}
	
	private void Draw(int x, int y, Texture tex, int scale){
		 GUI.DrawTexture(new Rect(x,y,tex.width*scale,tex.height*scale), tex);
	}
	
	private void DrawText(ControllerBehavior.Font f, int s, string t, Vector2 p){
			ControllerBehavior.drawText(f, s, t, p);
	}
	
	private void drawHighlight(){
		// An index equal to the button count highlights the exit button instead.
		if(selectionIndex != buttons[menuSet].Length)
			Draw(highlight.width/2, Screen.height/2 - (buttonSpace*2) + buttonSpace*2*selectionIndex, highlight, 1);
		else
			Draw(Screen.width - exit.width, Screen.height - exit.height, exithigh, 1);
	}
	
	private void drawHighlightNet(){
		if(selectionIndex == 0){
			Draw(selection.width/2, Screen.height/2 - (buttonSpace*2) + buttonSpace*2*1, selectionhighlight, 1);
		}else if(selectionIndex == 1){
			Draw(Screen.width - exit.width, Screen.height - exit.height, exithigh, 1);
		}
	}
	
	private void ButtonPress(){
		if(InputHandler.isKeyPressed(InputHandler.Buttons.Accept, ControllerBehavior.playerControllerMode[0])){
			MoveToNextMenu(selectionIndex);
		}else if(InputHandler.isKeyPressed(InputHandler.Buttons.Decline, ControllerBehavior.playerControllerMode[0])){
			MoveToPrevious();
	    	}else if(InputHandler.isKeyPressed(InputHandler.Buttons.Down, ControllerBehavior.playerControllerMode[0])){
	    		selectionIndex++;
		}else if(InputHandler.isKeyPressed(InputHandler.Buttons.Up, ControllerBehavior.playerControllerMode[0])){
			selectionIndex--;
		}else if(InputHandler.isKeyPressed(InputHandler.Buttons.Right, ControllerBehavior.playerControllerMode[0])){
			if(mode == 1){
				if(selectedStage < stages.Length - 1)
					selectedStage++;
			}
		}else if(InputHandler.isKeyPressed(InputHandler.Buttons.Left, ControllerBehavior.playerControllerMode[0])){
			if(mode == 1){
				if(selectedStage > 0)
					selectedStage--;
			}
		}
		// The network screen clamps to 0 (stage picker) or 1 (exit). The other screens wrap, e.g.
		// with 4 buttons, Up from 0 goes to 4 (exit) and Down from 4 goes back to 0.
		if(mode == 1){
			if(selectionIndex < 0)
				selectionIndex = 0;
			else if(selectionIndex > 1)
				selectionIndex = 1;
		}else{
		if(selectionIndex < 0)
			selectionIndex = buttons[menuSet].Length;
		else if (selectionIndex > buttons[menuSet].Length)
			selectionIndex = 0;
		}
	}
	
	private void MoveToNextMenu(int indexPressed){
		// Records the screen before acting, so a scene that comes back to this menu reopens the
		// same screen.
		StateManager.menu = mode;
		if(indexPressed == 0 && menuSet == 0 && mode == 0){
			mode = 1;
			return;
		}
		if(indexPressed == 1 && menuSet == 0 && mode == 0){
			// Returns before the reset below, so the folder screen opens with the cursor still at
			// index 1.
			mode = 2;
			return;
		}
		if(indexPressed == 2 && menuSet == 0 && mode == 0){
			return;
		}
		if(indexPressed == 3 && menuSet == 0 && mode == 0){ // controller settings
			return;
		}
			
		if(indexPressed == 0 && menuSet == 1 && mode == 2){ // organize
			return;
		}
		if(indexPressed == 1 && menuSet == 1 && mode == 2){
			// Tells the edit scene to return here, not to LevelSelect, when the player backs out.
			StateManager.levelSelect = false;
			Application.LoadLevel("EditScene");
			return;
		}
		if(indexPressed == 2 && menuSet == 1 && mode == 2){
			return;
		}
		if(indexPressed == 0 && menuSet == 0 && mode == 1){
			// Passes the chosen stage index to the next scene.
			StateManager.selectedLevel = selectedStage;
			Application.LoadLevel("LevelSelect");
			return;
		}
		if(indexPressed == 1 && menuSet == 0 && mode == 1){
			MoveToPrevious();
			return;
		}
		// Any other combination, including exit on the main or folder screen, only moves the
		// cursor back to the first entry.
		selectionIndex = 0;
	}
	
	/// <summary>
	/// Both submenus return to main; on main, only the cursor is reset.
	/// </summary>
	private void MoveToPrevious(){
		if(mode == 1)
			mode = 0;
		if(mode == 2)
			mode = 0;
		selectionIndex = 0;
	}
	
	private Texture mainMenuLoader(string filename){
		return Resources.Load<Texture>("Textures/Menu/Main/" + filename);
	}
}
