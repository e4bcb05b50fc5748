/*
 * Runs whole battles through the Game helpers and checks what comes out. Each test loads a scene,
 * advances frames and taps keys. It then reads the battle's static state on ControllerBehavior,
 * the panels' materials and the textures Host recorded as drawn. battle must come before fight,
 * because battle's Game.load wipes statics and save files. The hand, queued and pick helpers reach
 * private GUIBehavior fields by reflection to set up and inspect the custom screen without playing
 * it. Most tests end by asserting that Host.errors stayed empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// The stage is handed on as the demo and the stage select do: a LevelData object, then BattleScene.
	static void battle(string stage)
	{
		// Game.load restores every mutable static field and deletes the save files, so each battle
		// starts from a fresh program's state.
		Game.load("TitleScene");
		GameObject data = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/Other/LevelData"));
		data.GetComponent<PersistentLevelData>().setStage(stage);
		Application.LoadLevel("BattleScene");
		// 100 frames let BattleScene start up and reach its first custom screen, which fight then
		// closes.
		Game.frames(100);
	}

	// Closes the custom screen with OK and waits until the players take input again.
	static void fight()
	{
		Game.tap(KeyCode.LeftArrow);
		Game.tap(KeyCode.Z);
		Game.frames(120);
	}

	static PlayerBehavior player(int i = 0)
	{
		return ControllerBehavior.player[i].GetComponent<PlayerBehavior>();
	}

	/// <summary>
	/// Panels are numbered in rows of ten, so on the debug stage panel 12 is row 1, column 2, and
	/// columns 0 to 3 are red.
	/// </summary>
	static BattlesquareBehavior panel(int i)
	{
		return ControllerBehavior.panels[i].GetComponent<BattlesquareBehavior>();
	}

	static GUIBehavior gui()
	{
		return GameObject.Find("Controller").GetComponent<GUIBehavior>();
	}

	static bool drawn(string texture)
	{
		return Host.draws.Any(d => d.texture.name == texture);
	}

	/// <summary>
	/// Deals exactly the virus's remaining HP on the panel it stands on, so one call brings it to
	/// zero.
	/// </summary>
	static void kill(EnemyBehavior virus)
	{
		panel(virus.panelLocation).ApplyDamageBlue(virus.HP, false, ControllerBehavior.Element.Null);
	}

	/// <summary>
	/// Slot 0 holds the base red or blue texture and slot 1 the panel-type overlay, as the asserts
	/// below read them.
	/// </summary>
	static string texture(int i, int slot)
	{
		return ControllerBehavior.panels[i].GetComponentInChildren<Renderer>().materials[slot].mainTexture.name;
	}

	[Fact]
	public void panelsShowTheirTypeAndStolenEdgePanelsComeBack()
	{
		battle("2b");
		Assert.Equal("panel overlay poison", texture(4, 1));
		Assert.Equal("panel overlay ice", texture(11, 1));
		Assert.Equal("panel overlay lava", texture(16, 1));
		battle("debug");
		fight();
		// Panel 1 is on the red side and panel 6 on the blue side. After 610 frames both must be
		// back and show their own colour again.
		panel(1).steal();
		panel(6).steal();
		Game.frames(610);
		Assert.False(panel(1).stolen || panel(6).stolen);
		Assert.Equal("battlesquare red", texture(1, 0));
		Assert.Equal("battlesquare blue", texture(6, 0));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void destroyedPlayerEndsTheBattleAsDeleted()
	{
		battle("debug");
		fight();
		// The player object is destroyed outright, not brought to zero HP. Two frames give the
		// controller time to see it gone.
		Object.Destroy(ControllerBehavior.player[0]);
		Game.frames(2);
		Assert.True(ControllerBehavior.playerDeleted);
		Assert.True(ControllerBehavior.battleDone);
		// Accept after the deleted state moves on to bunnytest3, the same stage the won 1b battle
		// leads to.
		Game.tap(KeyCode.Z);
		Assert.Equal("bunnytest3", ControllerBehavior.currentStage);
	}

	[Fact]
	public void playerMovesOnlyOntoFreePanelsOfItsColour()
	{
		battle("debug");
		fight();
		PlayerBehavior p = player();
		Assert.Equal(12, p.currentPanelIndex);
		// From 12, the first right reaches 13 and the second is refused because 14 is in blue
		// column 4. The first up reaches 3 and the second is refused at the top row. That gives
		// index 3 with two movements counted.
		Game.tap(KeyCode.RightArrow);
		Game.tap(KeyCode.RightArrow);
		Game.tap(KeyCode.UpArrow);
		Game.tap(KeyCode.UpArrow);
		Assert.Equal(3, p.currentPanelIndex);
		Assert.True(panel(3).isOccupied);
		Assert.False(panel(12).isOccupied);
		Assert.Equal(2, p.movements());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void busterHitsTheFirstVirusAheadInTheRow()
	{
		battle("debug");
		fight();
		// Viruses stand at 15, in the player's row 1, and at 26, in row 2. A buster shot from 12
		// must stop at 15.
		EnemyBehavior cube = ControllerBehavior.isEnemyOnPanel(15).GetComponent<EnemyBehavior>();
		EnemyBehavior behind = ControllerBehavior.isEnemyOnPanel(26).GetComponent<EnemyBehavior>();
		int hp = cube.HP;
		Game.tap(KeyCode.X);
		Game.frames(30);
		Assert.Equal(hp - player().damage, cube.HP);
		// Down moves the player from 12 to 22, whose row holds the virus at 26.
		Game.tap(KeyCode.DownArrow);
		int hpBehind = behind.HP;
		Game.tap(KeyCode.X);
		Game.frames(30);
		Assert.Equal(hpBehind - player().damage, behind.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void virusHitLowersPlayerHPOnceAndCounts()
	{
		battle("debug");
		fight();
		PlayerBehavior p = player();
		int hp = p.HP;
		panel(12).ApplyDamageRed(30, false, ControllerBehavior.Element.Aqua);
		Game.frames(1);
		Assert.Equal(hp - 30, p.HP);
		// The panel's pending red damage is 0 again one frame after the hit, so the hit is taken
		// up within that frame.
		Assert.Equal(0, panel(12).damageValueRed);
		// A second hit one frame later must leave HP at hp - 30 and the hit count at 1.
		panel(12).ApplyDamageRed(30, false, ControllerBehavior.Element.Null);
		Game.frames(1);
		Assert.Equal(hp - 30, p.HP);
		Assert.Equal(1, p.hits());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void playerAtZeroHPShowsDeletedAndAcceptGoesOn()
	{
		battle("1b");
		fight();
		player().HP = 10;
		// 30 damage on 10 HP takes the player to zero or below. Two frames later the Deleted
		// texture must be drawn in place of the results window.
		panel(12).ApplyDamageRed(30, false, ControllerBehavior.Element.Null);
		Game.frames(2);
		Assert.True(ControllerBehavior.playerDeleted);
		Assert.True(drawn("Deleted"));
		Assert.False(drawn("resultsWindow"));
		Game.tap(KeyCode.Z);
		Assert.Equal(1, DataAccess.battleCounter);
		Assert.Equal("bunnytest3", ControllerBehavior.currentStage);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void wonBattleShowsResultsSavesRecordAndGoesToNextDemoStage()
	{
		battle("1b");
		fight();
		// The list is copied with ToArray so the loop is not disturbed if removing viruses changes
		// ControllerBehavior.enemies.
		foreach(GameObject e in ControllerBehavior.enemies.ToArray()) kill(e.GetComponent<EnemyBehavior>());
		Game.frames(60);
		Assert.True(ControllerBehavior.battleDone);
		Assert.True(drawn("resultsWindow"));
		string[] results = GameObject.Find("Controller").GetComponent<ControllerBehavior>().results();
		Data saved;
		// The save file is read straight from disk, so the record checked is the one written, not
		// the one in memory.
		using(Stream s = File.OpenRead("eguze.sav")) saved = (Data)new BinaryFormatter().Deserialize(s);
		stageState record = saved.stageData.Single(st => st.name == "1b");
		Assert.True(record.beaten);
		// results() gives the time at index 0 and the rank at index 1, the same values the record
		// stores.
		Assert.Equal(results[1], record.rank);
		Assert.Equal(results[0], record.time);
		Game.tap(KeyCode.Z);
		Game.frames(100);
		Assert.Equal("bunnytest3", ControllerBehavior.currentStage);
		// The next demo stage, bunnytest3, starts with three viruses. Its custom screen is then
		// closed the way fight does it.
		Assert.Equal(3, ControllerBehavior.enemies.Count);
		Game.tap(KeyCode.LeftArrow);
		Game.tap(KeyCode.Z);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void stageSelectBattleWonGoesBackToStageSelect()
	{
		Game.load("LevelSelect");
		Game.frames(2);
		// In LevelSelect, right and accept open the stage menu on stage 1a, then right and accept
		// start its battle. 170 frames cover the move into BattleScene.
		Game.tap(KeyCode.RightArrow);
		Game.tap(KeyCode.Z);
		Game.tap(KeyCode.RightArrow);
		Game.tap(KeyCode.Z);
		Game.frames(170);
		fight();
		foreach(GameObject e in ControllerBehavior.enemies.ToArray()) kill(e.GetComponent<EnemyBehavior>());
		Game.frames(60);
		Game.tap(KeyCode.Z);
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Assert.True(DataAccess.getData().stageData.Single(st => st.name == "1a").beaten);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void onlyAFasterClearReplacesTheRecord()
	{
		// A 59-minute record is slower than any clear here and must be replaced by the new time. A
		// 1 ms record is faster and must stay.
		foreach(string old in new[] { "59:00:000", "00:00:001" })
		{
			battle("1b");
			// The record is added after battle(), because Game.load inside it resets the save
			// data.
			DataAccess.getData().stageData.Add(new stageState("1b", true, "1", old));
			fight();
			foreach(GameObject e in ControllerBehavior.enemies.ToArray()) kill(e.GetComponent<EnemyBehavior>());
			Game.frames(60);
			stageState record = DataAccess.getData().stageData.Single(st => st.name == "1b");
			string[] results = GameObject.Find("Controller").GetComponent<ControllerBehavior>().results();
			Assert.Equal(old == "59:00:000" ? results[0] : old, record.time);
		}
	}

	static readonly BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;

	// Puts these chips ("Name:Code") into player 1's hand, the rest of the hand empty.
	static void hand(params string[] chips)
	{
		// chips is an array of hands per player, and index 0 is player 1's. Every slot is cleared
		// first, so slots past the given chips stay null.
		GameObject[] slots = ((GameObject[][])typeof(GUIBehavior).GetField("chips", hidden).GetValue(gui()))[0];
		for(int i = 0; i < slots.Length; i++)
		{
			slots[i] = null;
			if(i >= chips.Length) continue;
			string[] c = chips[i].Split(':');
			slots[i] = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/Chips/Chip" + c[0]));
			// The code is the first character after the colon, so "Recov10:*" gives '*'.
			slots[i].GetComponent<ChipBehavior>().setCode(c[1][0]);
		}
	}

	static List<GameObject> queued()
	{
		return (List<GameObject>)typeof(GUIBehavior).GetField("chipsToSend", hidden).GetValue(gui());
	}

	// Accept on each hand slot in turn, moving right along the top row.
	static void pick(int count)
	{
		gui().cursorPos = 0;
		for(int i = 0; i < count; i++)
		{
			Game.tap(KeyCode.Z);
			Game.tap(KeyCode.RightArrow);
		}
	}

	static string[] names(IEnumerable<GameObject> chips)
	{
		return chips.Select(c => c.GetComponent<ChipBehavior>().getName()).ToArray();
	}

	[Fact]
	public void customScreenQueuesByNameCodeOrStarAndDeclineReturnsTheLast()
	{
		battle("debug");
		hand("Sword:S", "Sword:L", "Cannon:L", "Recov10:*", "Vulcan1:A");
		// Only chips that match the queue are taken. Sword S and Sword L share a name, Cannon L
		// matches neither that name nor code S, Recov10 * is taken as a star, and Vulcan1 A is
		// refused.
		pick(5);
		Assert.Equal(new[] { "Sword", "Sword", "Recov10" }, names(queued()));
		gui().cursorPos = 0;
		// Decline with the cursor on slot 0 takes back only the last queued chip, Recov10.
		Game.tap(KeyCode.X);
		Assert.Equal(new[] { "Sword", "Sword" }, names(queued()));
		queued().Clear();
		// Cannon, Vulcan1 and Sword share code A and are queued, while Roll B is refused.
		hand("Cannon:A", "Vulcan1:A", "Sword:A", "Roll:B");
		pick(4);
		Assert.Equal(new[] { "Cannon", "Vulcan1", "Sword" }, names(queued()));
		queued().Clear();
		hand("Roll:*", "Roll:*", "Roll:*", "Roll:*", "Roll:*", "Roll:*");
		pick(5);
		// Six star chips are offered, but after the sixth accept the queue still holds five.
		gui().cursorPos = 5;
		Game.tap(KeyCode.Z);
		Assert.Equal(5, queued().Count);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void programAdvancesReplaceTheirThreeChipsAndTheGaugeReopensTheScreen()
	{
		battle("debug");
		hand("Sword:L", "Widesword:L", "Longsword:L");
		pick(3);
		// cursorPos 10 is the button that sends the queue. Sword L, Widesword L and Longsword L
		// must arrive as the single Lifesword chip.
		gui().cursorPos = 10;
		Game.tap(KeyCode.Z);
		Assert.Equal("ChipLifesword(Clone)", player().chips.Single().name);
		Game.frames(100);
		Game.tap(KeyCode.A);
		Assert.False(ControllerBehavior.isMenu);
		// After A, Mega is drawn at a non-zero angle and customRing at angle 0, with the custom
		// screen still closed.
		Assert.NotEqual(0, Host.draws.Single(d => d.texture.name == "Mega").angle);
		Assert.Equal(0, Host.draws.Single(d => d.texture.name == "customRing").angle);
		// 525 more frames pass before S, and 20 frames after it the custom screen is open again.
		// There, Cannon A, B and * combine into GigaCannon1.
		Game.frames(525);
		Game.tap(KeyCode.S);
		Game.frames(20);
		Assert.True(ControllerBehavior.isMenu);
		hand("Cannon:A", "Cannon:B", "Cannon:*");
		pick(3);
		gui().cursorPos = 10;
		Game.tap(KeyCode.Z);
		Assert.Equal("ChipGigaCannon1(Clone)", player().chips.Single().name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void addDropsTheQueueAndGrowsTheHandUpToTen()
	{
		battle("debug");
		// maxChips holds one hand size per player. It is set to 8, and the add button at cursorPos
		// 11 leaves it at 10 while dropping the queue, sending no chips and closing the screen.
		int[] max = (int[])typeof(GUIBehavior).GetField("maxChips", hidden).GetValue(gui());
		max[0] = 8;
		hand("Sword:L", "Sword:L", "Sword:L");
		pick(3);
		gui().cursorPos = 11;
		Game.tap(KeyCode.Z);
		Assert.Equal(10, max[0]);
		Assert.Empty(queued());
		Assert.Empty(player().chips);
		Assert.False(ControllerBehavior.isMenu);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void rankFollowsTimeHitsMovesAndCounters()
	{
		battle("debug");
		ControllerBehavior c = GameObject.Find("Controller").GetComponent<ControllerBehavior>();
		PlayerBehavior p = player();
		// Each call sets points to 1 and the timer to t before calculatePoints runs. hitCount,
		// moveCount and the sync calls are never reset between calls, so each case adds to the one
		// before.
		System.Func<float, string> rank = t =>
		{
			typeof(ControllerBehavior).GetField("points", hidden).SetValue(c, 1);
			typeof(ControllerBehavior).GetField("timer", hidden).SetValue(c, t);
			return (string)typeof(ControllerBehavior).GetMethod("calculatePoints", hidden).Invoke(c, null);
		};
		// With no hits or moves, 5 seconds rank S. Then 2 hits at 10 s give 9, adding 3 moves at
		// 30 s gives 5, and 5 hits at 40 s give 2.
		Assert.Equal("S", rank(5));
		typeof(PlayerBehavior).GetField("hitCount", hidden).SetValue(p, 2);
		Assert.Equal("9", rank(10));
		typeof(PlayerBehavior).GetField("moveCount", hidden).SetValue(p, 3);
		Assert.Equal("5", rank(30));
		typeof(PlayerBehavior).GetField("hitCount", hidden).SetValue(p, 5);
		Assert.Equal("2", rank(40));
		// Four sync calls raise the same 40-second case from 2 to 5.
		p.setSync(true);
		p.setSync(true);
		p.setSync(true);
		p.setSync(true);
		Assert.Equal("5", rank(40));
	}

	[Fact]
	public void timeIsWrittenAsMinutesSecondsMillisecondsAndReadBack()
	{
		battle("debug");
		ControllerBehavior c = GameObject.Find("Controller").GetComponent<ControllerBehavior>();
		// 75.5 s is 1 minute, 15 seconds and 500 ms, written as 01:15:500. parseTime turns that
		// text into 75500 ms.
		typeof(ControllerBehavior).GetField("timer", hidden).SetValue(c, 75.5f);
		string time = (string)typeof(ControllerBehavior).GetMethod("time", hidden).Invoke(c, null);
		Assert.Equal("01:15:500", time);
		Assert.Equal(75500, typeof(ControllerBehavior).GetMethod("parseTime", hidden).Invoke(c, new object[] { time }));
	}

	[Fact]
	public void weaknessDoublesOnlyTheBeatingElement()
	{
		// Each pair gives 2 where the second element beats the first in the cycle Aqua over Fire,
		// Elec over Aqua, Wood over Elec, Fire over Wood. The reverse pair and a Null first
		// element give 1.
		Assert.Equal(2, ControllerBehavior.calculateWeakness(ControllerBehavior.Element.Fire, ControllerBehavior.Element.Aqua));
		Assert.Equal(2, ControllerBehavior.calculateWeakness(ControllerBehavior.Element.Aqua, ControllerBehavior.Element.Elec));
		Assert.Equal(2, ControllerBehavior.calculateWeakness(ControllerBehavior.Element.Elec, ControllerBehavior.Element.Wood));
		Assert.Equal(2, ControllerBehavior.calculateWeakness(ControllerBehavior.Element.Wood, ControllerBehavior.Element.Fire));
		Assert.Equal(1, ControllerBehavior.calculateWeakness(ControllerBehavior.Element.Aqua, ControllerBehavior.Element.Fire));
		Assert.Equal(1, ControllerBehavior.calculateWeakness(ControllerBehavior.Element.Null, ControllerBehavior.Element.Elec));
	}

	[Fact]
	public void twoPlayersHitAcrossTheGridAndTheFirstAtZeroLoses()
	{
		Game.load("TitleScene");
		// multi is set after Game.load, which would reset it, and before BattleScene loads.
		ControllerBehavior.multi = true;
		Application.LoadLevel("BattleScene");
		Game.frames(100);
		// The two fight calls run while the second player's controller mode is 0. The mode goes
		// back to 1 before the hits are tested.
		ControllerBehavior.playerControllerMode[1] = 0;
		fight();
		fight();
		ControllerBehavior.playerControllerMode[1] = 1;
		PlayerBehavior second = player(1);
		Assert.Equal(9, second.gameObject.layer);
		int hp = second.HP;
		Game.tap(KeyCode.X);
		Game.frames(30);
		// Player 1's buster crosses the grid and lowers player 2's HP by player 1's damage.
		Assert.Equal(hp - player().damage, second.HP);
		// Setting panel 4 to blue for player 2 must also leave panel 3 blue.
		panel(4).setRed(false, second.gameObject);
		Assert.Equal("battlesquare blue", texture(3, 0));
		Assert.Equal("battlesquare blue", texture(4, 0));
		second.HP = 0;
		Game.frames(1);
		Assert.True(GameObject.Find("Controller").GetComponent<ControllerBehavior>().multiover);
		// After the round ends, player(1) is looked up again and must have its starting HP.
		Game.frames(200);
		Assert.Equal(hp, player(1).HP);
		Assert.Empty(Host.errors);
	}
}
