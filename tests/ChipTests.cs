/*
 * Checks each chip's effect on the debug stage by the viruses' HP afterward. ready starts the
 * battle from LevelSelect, closes the custom screen and walks the player. give puts a chip
 * straight into the player's hands through receiveChips, skipping the custom screen, and use then
 * presses accept and runs frames. hp reads the HP of whatever virus stands on a panel, or 0 if
 * none does. The frame counts are chosen so each attack finishes before its asserts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ChipTests
{
	/// <summary>
	/// A battle on the debug stage (Stonecubes of 200 HP at 4, 15 and 26) past its first custom
	/// screen, the player walked from panel 12 by the given keys.
	/// </summary>
	static PlayerBehavior ready(params KeyCode[] moves)
	{
		Game.load("LevelSelect");
		// LevelSelect already holds a LevelData object, so the stage is set on it, not on a new
		// instance.
		GameObject.Find("LevelData").GetComponent<PersistentLevelData>().setStage("debug");
		Application.LoadLevel("BattleScene");
		Game.frames(100);
		// cursorPos 10 with accept closes the custom screen. The player then gets 90 frames before
		// the moves.
		GameObject.Find("Controller").GetComponent<GUIBehavior>().cursorPos = 10;
		Game.tap(KeyCode.Z);
		Game.frames(90);
		foreach(KeyCode k in moves)
		{
			Game.tap(k);
		}
		return ControllerBehavior.player[0].GetComponent<PlayerBehavior>();
	}

	static void give(PlayerBehavior p, string chip)
	{
		p.receiveChips(new List<GameObject> { Object.Instantiate(Resources.Load<GameObject>("Prefabs/Chips/" + chip)) as GameObject });
	}

	static void use(PlayerBehavior p, string chip, int frames)
	{
		give(p, chip);
		Game.tap(KeyCode.Z);
		Game.frames(frames);
	}

	/// <summary>
	/// HP of the virus on the panel, 0 once it is deleted.
	/// </summary>
	static int hp(int panel)
	{
		GameObject e = ControllerBehavior.isEnemyOnPanel(panel);
		return e == null ? 0 : e.GetComponent<EnemyBehavior>().HP;
	}

	[Fact]
	public void cannonHitsOnlyTheFirstVirusInTheRow()
	{
		// From 12 the cannon hits 15, taking it from 200 to 160, so 40 damage. The virus at 4 and
		// the one at 26 must be untouched.
		use(ready(), "ChipCannon", 15);
		Assert.True(GameObject.Find("explosion(Clone)").transform.position.y < ControllerBehavior.panels[15].transform.position.y);
		Game.frames(75);
		Assert.Equal(new[] { 200, 160, 200 }, new[] { hp(4), hp(15), hp(26) });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void fullSynchroDoublesTheChipDamageOnce()
	{
		// Synchro doubles the hit, so 200 - 2 × 40 = 120. The emotion is back to 0 after that one
		// use.
		PlayerBehavior p = ready();
		p.setSync(true);
		use(p, "ChipCannon", 90);
		Assert.Equal(120, hp(15));
		Assert.Equal(0, p.getEmotion());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void swordCutsThePanelInFront()
	{
		// Up then right walks 12 to 2 to 3. The sword cuts panel 4 for 80, while 15 stays at 200.
		use(ready(KeyCode.UpArrow, KeyCode.RightArrow), "ChipSword", 60);
		Assert.Equal(new[] { 120, 200 }, new[] { hp(4), hp(15) });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void wideswordCutsTheColumnInFront()
	{
		// From 13 the column in front is 4, 14 and 24, so only the virus at 4 loses 80.
		use(ready(KeyCode.RightArrow), "ChipWidesword", 60);
		Assert.Equal(new[] { 120, 200, 200 }, new[] { hp(4), hp(15), hp(26) });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void longswordReachesTwoPanels()
	{
		// From 13 the longsword reaches 14 and 15, so 15 loses 80 and 4 is missed.
		use(ready(KeyCode.RightArrow), "ChipLongsword", 60);
		Assert.Equal(new[] { 200, 120 }, new[] { hp(4), hp(15) });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void lifeswordCutsTwoColumnsOfThreePanels()
	{
		// From 13 the two columns 4 and 5 are cut in all three rows. The viruses at 4 and 15 are
		// deleted, and 26 in column 6 is untouched.
		use(ready(KeyCode.RightArrow), "ChipLifesword", 60);
		Assert.Equal(new[] { 0, 0, 200 }, new[] { hp(4), hp(15), hp(26) });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void airHocRicochetsThroughAVirusUntilItIsGone()
	{
		// The puck keeps hitting 15 until that virus is deleted, then must be gone itself.
		use(ready(), "ChipAirHoc", 120);
		Assert.Equal(new[] { 200, 0, 200 }, new[] { hp(4), hp(15), hp(26) });
		Assert.Null(GameObject.Find("AirHoc(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void areaGrabStealsTheFirstBlueColumnAndHitsItsOccupant()
	{
		// Column 4 becomes red at 14 and 24. Panel 4 stays blue with its virus on it and takes 10
		// damage. Column 5 stays blue.
		use(ready(), "ChipAreaGrab", 60);
		BattlesquareBehavior[] b = { ControllerBehavior.panels[4].GetComponent<BattlesquareBehavior>(), ControllerBehavior.panels[14].GetComponent<BattlesquareBehavior>(), ControllerBehavior.panels[24].GetComponent<BattlesquareBehavior>() };
		Assert.Equal(new[] { false, true, true }, new[] { b[0].isRed, b[1].isRed, b[2].isRed });
		Assert.Equal(190, hp(4));
		Assert.False(ControllerBehavior.panels[5].GetComponent<BattlesquareBehavior>().isRed);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void gunDelSolShinesWhileAcceptIsHeld()
	{
		// From 13, holding accept for 60 frames takes 15 to 160. After release its HP must not
		// change and both effect objects must be gone.
		PlayerBehavior p = ready(KeyCode.RightArrow);
		give(p, "ChipGunDelSol1");
		Game.hold(KeyCode.Z, 60);
		int held = hp(15);
		Game.frames(60);
		Assert.Equal(160, held);
		Assert.Equal(held, hp(15));
		Assert.Null(GameObject.Find("gundelsol(Clone)"));
		Assert.Null(GameObject.Find("sunlight(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void gunDelSolEndsAfterThreeSecondsThoughAcceptIsHeld()
	{
		PlayerBehavior p = ready(KeyCode.RightArrow);
		give(p, "ChipGunDelSol1");
		// Holding for 240 frames stops at 80, so the attack ends by itself.
		Game.hold(KeyCode.Z, 240);
		Assert.Equal(80, hp(15));
		Assert.Null(GameObject.Find("gundelsol(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void miniBombLandsThreePanelsAheadAndExplodes()
	{
		// The bomb lands on 15, three panels ahead of 12, for 50 damage, and leaves an explosion
		// object.
		use(ready(), "ChipMiniBomb", 90);
		Assert.Equal(new[] { 200, 150 }, new[] { hp(4), hp(15) });
		Assert.NotNull(GameObject.Find("explosion(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void bombTossedWithADelayLandsBeforeItGoes()
	{
		ready();
		GameObject bomb = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Attacks/minibomb")) as GameObject;
		// The bomb is set up directly rather than through a chip. 120 frames later 15 has lost 50
		// and the bomb object is gone.
		bomb.GetComponent<tossedObjectBehavior>().setup(12, 15, false, 50, ControllerBehavior.Element.Null, true, 0.5f);
		Game.frames(120);
		Assert.Equal(150, hp(15));
		Assert.Null(GameObject.Find("minibomb(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void recov10HealsTenUpToFullHP()
	{
		PlayerBehavior p = ready();
		// From fullHP - 15, the first heal gives fullHP - 5. The second adds only 5, because HP
		// stops at fullHP.
		p.HP = p.fullHP - 15;
		use(p, "ChipRecov10", 30);
		Assert.Equal(p.fullHP - 5, p.HP);
		use(p, "ChipRecov10", 30);
		Assert.Equal(p.fullHP, p.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void rollStrikesTheFirstVirus()
	{
		// Roll takes 30 from the virus at 4 and leaves 15 alone.
		use(ready(), "ChipRoll", 180);
		Assert.Equal(new[] { 170, 200 }, new[] { hp(4), hp(15) });
		Assert.Null(GameObject.Find("Roll(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void rushSlashesTheVirusesInTurn()
	{
		// Rush cuts 60 from 4 and then 60 from 15, and 26 stays at 200.
		use(ready(), "ChipRush", 300);
		Assert.Equal(new[] { 140, 140, 200 }, new[] { hp(4), hp(15), hp(26) });
		Assert.Null(GameObject.Find("Rush(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void shockwaveRunsAlongTheRow()
	{
		// From 13 the wave runs along row 1 and hits 15 for 60, missing 4.
		use(ready(KeyCode.RightArrow), "ChipShockwave", 120);
		Assert.Equal(new[] { 200, 140 }, new[] { hp(4), hp(15) });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void thunderRollsToTheFirstVirus()
	{
		// The bolt reaches the virus at 4 for 40 and leaves 15 untouched.
		use(ready(), "ChipThunder", 180);
		Assert.Equal(new[] { 160, 200 }, new[] { hp(4), hp(15) });
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// The last virus goes just as the bolt ends a step, before the battle's end stops it.
	/// </summary>
	[Fact]
	public void thunderOutlivesTheLastVirus()
	{
		PlayerBehavior p = ready();
		// With every virus at 1 HP, the buster from 12 deletes 15. Up moves to 2 and the buster
		// deletes 4. Two downs reach 22, and the buster there deletes 26 while the bolt is still
		// moving after 28 frames.
		foreach(GameObject e in ControllerBehavior.enemies) e.GetComponent<EnemyBehavior>().HP = 1;
		Game.tap(KeyCode.X);
		Game.frames(30);
		Game.tap(KeyCode.UpArrow);
		Game.tap(KeyCode.X);
		Game.frames(30);
		Game.tap(KeyCode.DownArrow);
		Game.tap(KeyCode.DownArrow);
		use(p, "ChipThunder", 28);
		Game.tap(KeyCode.X);
		Game.frames(120);
		Assert.Empty(ControllerBehavior.enemies);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void vulcan1FiresThreeShots()
	{
		// Three shots take 30 in all from 15, and 4 is not hit.
		use(ready(), "ChipVulcan1", 90);
		Assert.Equal(new[] { 200, 170 }, new[] { hp(4), hp(15) });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void gigaCannon1AlsoHitsThePanelsAroundTheTarget()
	{
		// From 12 the blast on 15 also reaches the panels around it, diagonal 4 and 26 included,
		// so every virus is deleted.
		use(ready(), "ChipGigaCannon1", 90);
		Assert.Empty(ControllerBehavior.enemies);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void gigaCannon1AtTheGridEdgeHitsOnlyPanelsOnTheGrid()
	{
		// From 22 the target is 26 in the bottom row, so only panels on the grid are hit. The
		// diagonal 15 is deleted, and 4 in row 0 stays at 200.
		use(ready(KeyCode.DownArrow), "ChipGigaCannon1", 90);
		Assert.Equal(new[] { 200, 0, 0 }, new[] { hp(4), hp(15), hp(26) });
		Assert.Empty(Host.errors);
	}
}
