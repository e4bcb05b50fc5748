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
		Game.load("TitleScene");
		GameObject data = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/Other/LevelData"));
		data.GetComponent<PersistentLevelData>().setStage(stage);
		Application.LoadLevel("BattleScene");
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

	static void kill(EnemyBehavior virus)
	{
		panel(virus.panelLocation).ApplyDamageBlue(virus.HP, false, ControllerBehavior.Element.Null);
	}

	[Fact]
	public void playerMovesOnlyOntoFreePanelsOfItsColour()
	{
		battle("debug");
		fight();
		PlayerBehavior p = player();
		Assert.Equal(12, p.currentPanelIndex);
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
		EnemyBehavior cube = ControllerBehavior.isEnemyOnPanel(15).GetComponent<EnemyBehavior>();
		EnemyBehavior behind = ControllerBehavior.isEnemyOnPanel(26).GetComponent<EnemyBehavior>();
		int hp = cube.HP;
		Game.tap(KeyCode.X);
		Game.frames(30);
		Assert.Equal(hp - player().damage, cube.HP);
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
		Assert.Equal(0, panel(12).damageValueRed);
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
		foreach(GameObject e in ControllerBehavior.enemies.ToArray()) kill(e.GetComponent<EnemyBehavior>());
		Game.frames(60);
		Assert.True(ControllerBehavior.battleDone);
		Assert.True(drawn("resultsWindow"));
		string[] results = GameObject.Find("Controller").GetComponent<ControllerBehavior>().results();
		Data saved;
		using(Stream s = File.OpenRead("eguze.sav")) saved = (Data)new BinaryFormatter().Deserialize(s);
		stageState record = saved.stageData.Single(st => st.name == "1b");
		Assert.True(record.beaten);
		Assert.Equal(results[1], record.rank);
		Assert.Equal(results[0], record.time);
		Game.tap(KeyCode.Z);
		Game.frames(100);
		Assert.Equal("bunnytest3", ControllerBehavior.currentStage);
		Assert.Equal(3, ControllerBehavior.enemies.Count);
		Game.tap(KeyCode.LeftArrow);
		Game.tap(KeyCode.Z);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void onlyAFasterClearReplacesTheRecord()
	{
		foreach(string old in new[] { "59:00:000", "00:00:001" })
		{
			battle("1b");
			DataAccess.getData().stageData.Add(new stageState("1b", true, "1", old));
			fight();
			foreach(GameObject e in ControllerBehavior.enemies.ToArray()) kill(e.GetComponent<EnemyBehavior>());
			Game.frames(60);
			stageState record = DataAccess.getData().stageData.Single(st => st.name == "1b");
			string[] results = GameObject.Find("Controller").GetComponent<ControllerBehavior>().results();
			Assert.Equal(old == "59:00:000" ? results[0] : old, record.time);
		}
	}
}
