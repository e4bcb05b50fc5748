using UnityEngine;

/// <summary>
/// The scenes as the editor held them: the objects the scripts find by name and the ones that
/// carry each scene's behaviours.
/// </summary>
public static partial class Program
{
	static void registerScenes()
	{
		Host.RegisterScene("TitleScene", () => { camera(new Vector3(0, 1, -10)); make("Title", null, typeof(TitleBehavior)); });
		Host.RegisterScene("MenuScene", () =>
		{
			camera(new Vector3(0, 1, -10));
			part("Background", null, typeof(MenuBackgroundBehavior)).transform.localScale = new Vector3(20, 20, 1);
			make("Menu", null, typeof(MenuBehavior));
		});
		Host.RegisterScene("LevelSelect", levelSelect);
		Host.RegisterScene("EditScene", () => { camera(new Vector3(0, 1, -10)); make("FolderEdit", null, typeof(FolderEditBehavior)); });
		Host.RegisterScene("BattleScene", battle);
	}

	/// <summary>
	/// The 6x3 grid under OnScreen at the local positions BattlesquareBehavior.checkLocation reads,
	/// the scrolling background, the controller with the custom screen's sounds, the music.
	/// </summary>
	static void battle()
	{
		camera(new Vector3(1, 6, -10));
		GameObject onScreen = make("OnScreen", null);
		for(int z = 2; z >= -2; z -= 2)
		{
			for(int x = -4; x <= 6; x += 2)
			{
				part("Battlesquare", onScreen, typeof(BattlesquareBehavior)).transform.localPosition = new Vector3(x, 0, z);
			}
		}
		GameObject background = part("Background", null, typeof(BackgroundBehavior));
		background.transform.position = new Vector3(1, -1, 10);
		background.transform.localScale = new Vector3(40, 40, 1);
		GameObject controller = make("Controller", null, typeof(ControllerBehavior), typeof(GUIBehavior));
		foreach(string clip in new string[] {"Confirm", "Selection Movement", "Decline", "CustFull"})
		{
			sound(make(clip, controller), clip);
		}
		GameObject music = make("MusicPlayer", null, typeof(MusicPlayer));
		foreach(string clip in new string[] {"Battle1", "Battle2", "Battle3"})
		{
			sound(make(clip, music), clip, 60);
		}
	}

	/// <summary>
	/// The stage map: two backgrounds to cross-fade, the cursor, the LevelData that carries the
	/// chosen stage into the battle, the controller with its five sounds (move, confirm, decline,
	/// unused, battle start) on itself.
	/// </summary>
	static void levelSelect()
	{
		camera(new Vector3(0, 20, -12));
		make("LevelData", null, typeof(PersistentLevelData));
		part("Background", null, typeof(BackgroundBehavior));
		part("SecondBackground", null, typeof(BackgroundBehavior));
		part("Cursor", null, typeof(CursorBehavior));
		GameObject controller = make("LevelSelectController", null, typeof(LevelSelectController));
		foreach(string clip in new string[] {"Selection Movement", "Confirm", "Decline", "Error", "Battle Start"})
		{
			sound(controller, clip);
		}
	}

	static void camera(Vector3 position)
	{
		GameObject go = make("Main Camera", null, typeof(Camera));
		go.tag = "MainCamera";
		go.transform.position = position;
	}
}
