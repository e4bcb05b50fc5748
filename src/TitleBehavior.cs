/*
 * Title screen: Start loads fonts and four textures and starts a blink loop. OnGUI draws the
 * textures and a blinking "Press Start". Update loads BattleScene once InputHandler reports Accept
 * released for index 0.
 */
using UnityEngine;
using System.Collections;

public class TitleBehavior : MonoBehaviour
{
	private Texture2D logo;
	private Texture2D heat;
	private Texture2D teamlogo;
	private Texture2D Capcom;
	private bool blink = true;

	// Use this for initialization
	void Start ()
	{
		ControllerBehavior.loadAllFonts ();
		StartCoroutine(blinkTimer());
		logo = Resources.Load<Texture2D>("Textures/Title/logo");
		teamlogo = Resources.Load<Texture2D>("Textures/Title/teamlogo");
		Capcom = Resources.Load<Texture2D>("Textures/Title/capcom");
		heat = Resources.Load<Texture2D>("Textures/Title/heat");
	}

	void Update ()
	{
		if (InputHandler.isKeyReleased (InputHandler.Buttons.Accept, 0)) {
			Application.LoadLevel ("BattleScene");
		}
	}

	void OnGUI ()
	{
				Draw (Screen.width / 2 - logo.width / 2, Screen.height / 4 - logo.height / 2, logo, 1.0f);
				Draw (Screen.width / 4 - teamlogo.width / 2, Screen.height / 4 * 3 + 10, teamlogo, 0.5f);
				Draw (Screen.width / 2 - Capcom.width / 2 / 2, Screen.height / 4 * 3, Capcom, 0.4f);
				Draw (Screen.width / 4 * 3 - heat.width / 2 / 2, Screen.height / 4 * 3, heat, 0.7f);
				if(blink){
					// Centers the prompt by taking its width as 11 characters × glyph size × 8 and
					// subtracting half of that from mid-screen.
					ControllerBehavior.drawText(ControllerBehavior.General, 8, "Press Start", new Vector2(Screen.width / 2 - ("Press Start".Length * ControllerBehavior.General.getGlyphSize() * 8) / 2, Screen.height * 0.6f));
				}
	}
	
	/// <summary>
	/// Waits 0.7s, flips blink, then starts a fresh copy of itself, so the prompt keeps toggling
	/// while this object lives.
	/// </summary>
	IEnumerator blinkTimer(){
		yield return new WaitForSeconds(0.7f);
		blink = !blink;
		StartCoroutine(blinkTimer());
	}
	
	void Draw (int x, int y, Texture tex, float scale)
	{
		GUI.DrawTexture (new Rect (x, y, tex.width * scale, tex.height * scale), tex);
	}
}
