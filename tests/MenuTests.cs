/*
 * Drives the menu, level select, folder editor and save code through Game. It checks the loaded
 * scene, static modes, drawn textures and the files written. text rebuilds the General font's text
 * from Host.draws by matching each draw's texture to a glyph, so tests can assert on the words
 * shown. cleared writes stage clears and marks DataAccess uninitialized, so the next read comes
 * from disk. Most tests also assert that Host.errors stayed empty.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// A Pack subclass defined only in the test assembly, saved to see whether reading the save
	/// refuses a foreign type.
	/// </summary>
	[System.Serializable]
	class ForeignPack : Pack
	{
	}

	/// <summary>
	/// Glyph i is drawn with the texture Textures/Fonts/General/i, so the position in this string
	/// gives the character.
	/// </summary>
	const string glyphs = "0123456789abcdefghijklmnopqrstuvwxyz!?+*:/.,-";

	// The General font's text drawn in the last frame, one line per run of glyphs.
	static string text()
	{
		StringBuilder s = new StringBuilder();
		// y of -1 matches no draw, so the first glyph always starts a line.
		Rect last = new Rect(0, -1, 0, 0);
		foreach(Host.Draw d in Host.draws)
		{
			int i = 0;
			while(i < glyphs.Length && Resources.Load<Texture>("Textures/Fonts/General/" + i) != d.texture) i++;
			if(i == glyphs.Length) continue;
			// A glyph starts a new line when its y changes or its x does not move right. Otherwise
			// gaps become spaces: at x 30 after x 10 with width 10, round(20 / 10) - 1 = 1 space.
			if(d.rect.y != last.y || d.rect.x <= last.x) s.Append('\n');
			else s.Append(' ', System.Math.Max(0, (int)System.Math.Round((d.rect.x - last.x) / d.rect.width) - 1));
			s.Append(glyphs[i]);
			last = d.rect;
		}
		return s.ToString();
	}

	static bool drawn(string texture)
	{
		return Host.draws.Exists(d => d.texture.name == texture);
	}

	// A save on disk with these stages cleared, read afresh as by a new run.
	static void cleared(params string[] stages)
	{
		foreach(string s in stages) DataAccess.getData().stageData.Add(new stageState(s, true, "S", "0:42"));
		DataAccess.Save();
		DataAccess.initialized = false;
	}

	static void taps(KeyCode key, int n)
	{
		for(int i = 0; i < n; i++) Game.tap(key);
	}

	[Fact]
	public void menuListWrapsAndOpensViews()
	{
		Game.load("MenuScene");
		Game.frames(2);
		MenuBehavior menu = GameObject.Find("Menu").GetComponent<MenuBehavior>();
		// The menu has two button rows, holding 4 and 3 buttons.
		Assert.Equal(new[] { 4, 3 }, new[] { menu.buttons[0].Length, menu.buttons[1].Length });
		Assert.Equal(new Vector3(8.47f, 0.25f, -31.37f), GameObject.Find("MegaNavi(Clone)").transform.localPosition);
		// Up from the first entry wraps to Exit. Two downs from there reach the entry whose view
		// is mode 2 and shows "folder".
		Game.tap(KeyCode.UpArrow);
		Assert.True(drawn("ExitHighlight"));
		taps(KeyCode.DownArrow, 2);
		Game.tap(KeyCode.Z);
		Assert.Equal(2, MenuBehavior.mode);
		Assert.Contains("folder", text());
		Game.tap(KeyCode.X);
		Game.tap(KeyCode.Z);
		Assert.Equal(1, MenuBehavior.mode);
		Assert.Contains("network", text());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void menuNetworkOpensLevelSelectWhoseDeclineReturnsToNetworkView()
	{
		Game.load("MenuScene");
		Game.frames(2);
		// The first accept opens the network view and the second opens LevelSelect.
		// StateManager.menu holds 1, and decline then brings back the network view.
		taps(KeyCode.Z, 2);
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Assert.Equal(1, StateManager.menu);
		Game.tap(KeyCode.X);
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Contains("network", text());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void menuFolderOpensEditorWhoseDeclineReturnsToFolderView()
	{
		Game.load("MenuScene");
		Game.frames(2);
		Game.tap(KeyCode.DownArrow);
		taps(KeyCode.Z, 2);
		Assert.Equal("EditScene", Application.loadedLevelName);
		Game.tap(KeyCode.X);
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Equal(2, MenuBehavior.mode);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void levelSelectCursorStepsOnlyOntoAccessiblePillars()
	{
		Game.load("LevelSelect");
		Game.frames(2);
		// Right twice from the start stops at x 6, because with no clears the next pillar cannot
		// be reached. In the round-trip test, one right also gives x 6.
		Game.tap(KeyCode.UpArrow);
		taps(KeyCode.RightArrow, 2);
		Assert.Equal(new Vector3(6, 0, 0), LevelSelectController.cursor.transform.position);
		Game.tap(KeyCode.X);
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void levelSelectTakesClearsFromSaveAndSwapsAreaBackground()
	{
		Game.load("MenuScene");
		cleared("1a", "1b", "1c");
		taps(KeyCode.Z, 2);
		// With three stages cleared, five rights end at x 24 in place of x 6. After 150 frames the
		// area text reads "oven" and the second background is swapped.
		taps(KeyCode.RightArrow, 5);
		Game.frames(150);
		Assert.Equal(24, LevelSelectController.cursor.transform.position.x);
		Assert.Contains("oven", text());
		GameObject second = GameObject.Find("SecondBackground");
		Assert.StartsWith("navilogo", second.renderer.material.mainTexture.name);
		Assert.Equal(-0.04f, second.transform.localPosition.y);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void levelSelectStageMenuShowsLevelFileAndRecord()
	{
		Game.load("MenuScene");
		cleared("1a");
		taps(KeyCode.Z, 2);
		Game.tap(KeyCode.RightArrow);
		Game.tap(KeyCode.Z);
		Assert.True(drawn("buttonsbox") && drawn("1a"));
		Level level = LevelLoader.LoadLevel("1a");
		string shown = text();
		// The font has lowercase glyphs only, so the level's name and its first 20 characters of
		// text are lowered before matching.
		Assert.Contains(level.name.ToLower(), shown);
		Assert.Contains(level.text.ToLower().Substring(0, 20), shown);
		Assert.Contains("record time: 0:42", shown);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void levelSelectFolderEditorRoundTripThenBattleOnThatStage()
	{
		Game.load("LevelSelect");
		Game.frames(2);
		Game.tap(KeyCode.RightArrow);
		taps(KeyCode.Z, 2);
		Assert.Equal("EditScene", Application.loadedLevelName);
		// Decline from the editor returns to the stage menu with the folder button selected. The
		// cursor is still at x 6 and there are 12 levels.
		Game.tap(KeyCode.X);
		Assert.True(drawn("buttonsbox") && drawn("folderselected"));
		Assert.Equal(6, LevelSelectController.cursor.transform.position.x);
		Assert.Equal(12, LevelSelectController.levels.Count);
		Game.tap(KeyCode.RightArrow);
		Game.tap(KeyCode.Z);
		Game.frames(40);
		// 40 frames after starting the battle, a whiteOut draw is more than half opaque. 30 more
		// frames reach BattleScene on stage 1a.
		Assert.Contains(Host.draws, d => d.texture.name == "whiteOut" && d.color.a > 0.5f);
		Game.frames(30);
		Assert.Equal("BattleScene", Application.loadedLevelName);
		Assert.Equal("1a", ControllerBehavior.currentStage);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void editorShowsChipDetailsAndSwitchesFolders()
	{
		Game.load("EditScene");
		Game.frames(2);
		// The chip codes are spread out, so text() turns their gaps into three spaces each.
		Assert.Contains("*   *   *   s", text());
		Assert.Contains("recov10 -", text());
		Assert.Contains("recover 10hp", text());
		Assert.True(drawn("Recovery"));
		taps(KeyCode.RightArrow, 3);
		// The damage 80 is drawn on a line of its own.
		Assert.Contains("\n80\n", text());
		Assert.Contains("cuts enemy in front!", text());
		Assert.True(drawn("Null"));
		Assert.Null(GameObject.Find("ChipRecov10(Clone)"));
		// Down and accept, then three downs and accept, switch to folder 3. Its view must not draw
		// Widesword at y 0.
		Game.tap(KeyCode.DownArrow);
		Game.tap(KeyCode.Z);
		taps(KeyCode.DownArrow, 3);
		Game.tap(KeyCode.Z);
		Assert.Contains("folder 3", text());
		Assert.DoesNotContain(Host.draws, d => d.rect.y == 0 && d.texture.name == "Widesword");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void editorSwapsFolderAndPackChipsEitherWayAndSaves()
	{
		Game.load("EditScene");
		Game.frames(2);
		Game.tap(KeyCode.Z);
		taps(KeyCode.RightArrow, 3);
		Game.tap(KeyCode.Z);
		taps(KeyCode.DownArrow, 2);
		Game.tap(KeyCode.Z);
		taps(KeyCode.RightArrow, 7);
		Game.tap(KeyCode.Z);
		Game.tap(KeyCode.Z);
		Game.tap(KeyCode.X);
		Assert.Equal("EditScene", Application.loadedLevelName);
		// Resetting initialized makes getData read the save file, so the asserts check the swapped
		// chips as written to disk.
		DataAccess.initialized = false;
		Data saved = DataAccess.getData();
		Assert.Equal(new[] { "ChipWidesword", "ChipRecov10" }, new[] { saved.folder[0].chipNames[0], saved.folder[0].chipNames[7] });
		Assert.Equal(new[] { 'S', '*' }, new[] { saved.folder[0].chipCodes[0], saved.folder[0].chipCodes[7] });
		Assert.Equal("ChipLongsword", saved.pack.chipNames[3]);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void saveDataDefaultIsWrittenAndReadBack()
	{
		Game.load("MenuScene");
		Data data = DataAccess.getData();
		Assert.True(File.Exists("eguze.sav"));
		// The saved folder's name array is a separate copy, not FolderSaveLoad.chipNames itself,
		// though its contents equal the default folder's.
		Assert.NotSame(FolderSaveLoad.chipNames, data.folder[0].chipNames);
		Assert.Equal(FolderSaveLoad.defaultFolder().chipNames, data.folder[0].chipNames);
		Assert.Equal(FolderSaveLoad.defaultFolder().chipCodes, data.pack.chipCodes);
		Assert.Empty(data.stageData);
	}

	[Fact]
	public void saveDataBinderRefusesSaveHoldingForeignType()
	{
		Game.load("MenuScene");
		DataAccess.getData().pack = new ForeignPack();
		DataAccess.Save();
		DataAccess.initialized = false;
		// The save holding ForeignPack can be written, but reading it back throws
		// SerializationException.
		Assert.Throws<SerializationException>(() => DataAccess.getData());
	}

	[Fact]
	public void folderFilesAreWrittenReadAndFallBackToDefaults()
	{
		Game.load("MenuScene");
		// With no file "2" on disk, LoadFolder gives the default folder.
		Assert.Equal(FolderSaveLoad.defaultFolder().chipNames, FolderSaveLoad.LoadFolder("2").chipNames);
		Assert.True(File.Exists("pack"));
		FolderSaveLoad.SaveFolder("1", new[] { "ChipCannon" }, new[] { 'B' });
		Folders one = FolderSaveLoad.LoadFolder("1");
		Assert.Equal(new[] { "ChipCannon" }, one.chipNames);
		Assert.Equal(new[] { 'B' }, one.chipCodes);
		// Named folders use files named after them, and the unnamed overloads use Folder.bin.
		// Deleting file 3 or Folder.bin brings back defaults for that folder only, while folder 1
		// keeps ChipCannon.
		FolderSaveLoad.SaveFolder(new[] { "ChipSword" }, new[] { 'C' });
		File.Delete("3");
		Assert.Equal(FolderSaveLoad.defaultFolder().chipNames, FolderSaveLoad.LoadFolder("3").chipNames);
		Assert.Equal(new[] { "ChipSword" }, FolderSaveLoad.LoadFolder().chipNames);
		File.Delete("Folder.bin");
		Assert.Equal(FolderSaveLoad.defaultFolder().chipNames, FolderSaveLoad.LoadFolder().chipNames);
		Assert.Equal(new[] { "ChipCannon" }, FolderSaveLoad.LoadFolder("1").chipNames);
	}

	[Fact]
	public void musicPlaysTrackByBattleCounterAndLoops()
	{
		Game.load("BattleScene");
		// battleCounter 1 picks the Battle2 track over Battle1. After 2420 frames that track plays
		// on at a time between 3.1 and 3.2 seconds.
		DataAccess.battleCounter = 1;
		Game.frames(1);
		AudioSource song = GameObject.Find("Battle2").audio;
		Assert.True(song.isPlaying && !GameObject.Find("Battle1").audio.isPlaying);
		Game.frames(2420);
		Assert.InRange(song.time, 3.1f, 3.2f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void dataAccessIndicatorsRemoveThemselves()
	{
		Game.load("MenuScene");
		// Each save shows an indicator object. After one frame one exists, and 30 frames later
		// none is left.
		for(int i = 0; i < 3; i++) DataAccess.Save();
		Game.frames(1);
		Assert.NotNull(GameObject.Find("New Game Object"));
		Game.frames(30);
		Assert.Null(GameObject.Find("New Game Object"));
		Assert.Empty(Host.errors);
	}
}
