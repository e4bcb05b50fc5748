/*
 * Scripts battles through the static Game and Host harness and checks viruses and enemy attack
 * parts by panel index, HP and panel flags. battle loads a stage and returns the first player;
 * virus and panel read components from ControllerBehavior's static enemies and panels lists, part
 * instantiates an attack prefab, and look reads a virus's body material. Every test calls battle
 * first, so the other helpers see the lists of the battle just built. Most tests end by requiring
 * Host.errors to be empty.
 */
using UnityEngine;
using Xunit;

// Viruses and enemy attack parts in battles built as the start builds them: the stage is carried
// in by a LevelData object, the first custom screen is closed with OK and the fight runs.
public class VirusTests
{
	static PlayerBehavior battle(string stage)
	{
		Game.load("BattleScene");
		GameObject data = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Other/LevelData")) as GameObject;
		data.GetComponent<PersistentLevelData>().setStage(stage);
		// setStage runs on the new LevelData before ControllerBehavior.levelData is pointed at it,
		// and both happen before any frame of the battle runs.
		ControllerBehavior.levelData = data;
		Game.frames(80);
		Game.tap(KeyCode.LeftArrow);
		Game.tap(KeyCode.Z);
		Game.frames(66);
		// Only player[0] is returned; virus indices are positions in ControllerBehavior.enemies,
		// which shrinks when a virus is deleted, so an index can move to another virus mid-test.
		return ControllerBehavior.player[0].GetComponent<PlayerBehavior>();
	}

	static EnemyBehavior virus(int i)
	{
		return ControllerBehavior.enemies[i].GetComponent<EnemyBehavior>();
	}

	static BattlesquareBehavior panel(int i)
	{
		return ControllerBehavior.panels[i].GetComponent<BattlesquareBehavior>();
	}

	static T part<T>(string name) where T : Component
	{
		// Each call instantiates a new copy of the prefab and returns its component of type T; the
		// caller then starts it with spawn, setup or Setup.
		return (Object.Instantiate(Resources.Load<GameObject>("Prefabs/Attacks/" + name)) as GameObject).GetComponent<T>();
	}

	static string look(EnemyBehavior e)
	{
		// Tests compare this material name with "white" and "stun" to see hit flashes and the
		// stunned look.
		return NaviHelperMethods.findObjectInNavi(e.gameObject, "Body").renderer.sharedMaterial.name;
	}

	[Fact]
	public void swordySlidesAheadThenLongSwordHitsPlayerInRow()
	{
		PlayerBehavior p = battle("1b");
		EnemyBehavior s = virus(0);
		Game.frames(170);
		Assert.Equal(14, s.panelLocation);
		// Precision 0 compares the x positions rounded to whole units, so the virus must stand
		// over panel 14 and not only carry its index.
		Assert.Equal(ControllerBehavior.panels[14].transform.position.x, s.transform.position.x, 0);
		Assert.True(panel(14).isOccupied);
		Assert.False(panel(15).isOccupied);
		Assert.Equal(100, p.HP);
		Game.frames(200);
		// The next 200 frames cost the player 40 HP, from 100 to 60.
		Assert.Equal(60, p.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void swordyChangesRowTowardPlayer()
	{
		PlayerBehavior p = battle("1c");
		Game.frames(170);
		Assert.Equal(14, virus(1).panelLocation);
		Assert.True(panel(14).isOccupied);
		Assert.False(panel(4).isOccupied);
		Assert.Equal(100, p.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void swordyStealsNearestRedColumnOnTenthCountedAction()
	{
		PlayerBehavior p = battle("1b");
		Game.tap(KeyCode.DownArrow);
		Game.tap(KeyCode.LeftArrow);
		// Polls one frame at a time and stops on the first frame panel 23 is stolen, capped at
		// 1800 frames so a failure ends instead of hanging.
		for(int i = 0; i < 1800 && !panel(23).stolen; i++)
		{
			Game.frames(1);
		}
		// Panels 3, 13 and 23 share units digit 3, one per tens digit; all three must be stolen
		// and no longer red, while 2 and 22 stay red.
		foreach(int i in new[] { 3, 13, 23 })
		{
			Assert.True(panel(i).stolen);
			Assert.False(panel(i).isRed);
		}
		Assert.True(panel(2).isRed && panel(22).isRed);
		Assert.Equal(21, p.currentPanelIndex);
		Assert.Equal(100, p.HP);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData("1f", 0, 2)]
	[InlineData("p", 1, 0)]
	public void swordyBlockedInPlayersRowBeyondReachKeepsItsRow(string stage, int blocker, int swordy)
	{
		battle(stage);
		// Each stage row names which enemy index blocks and which is the swordy; both are moved by
		// hand to panels 5 and 6, side by side under tens digit 0.
		virus(blocker).changeLocation(5);
		virus(swordy).changeLocation(6);
		Game.tap(KeyCode.UpArrow);
		Game.tap(KeyCode.LeftArrow);
		Game.frames(130);
		Assert.Equal(6, virus(swordy).panelLocation);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void swordy2StealsThePlayersOnlyColumn()
	{
		PlayerBehavior p = battle("1f");
		virus(2).changeLocation(6);
		Game.tap(KeyCode.DownArrow);
		Game.tap(KeyCode.LeftArrow);
		// Marks units digits 2 and 3 non-red under every tens digit, leaving the player fewer red
		// panels before the steal.
		foreach(int i in new[] { 2, 3, 12, 13, 22, 23 })
		{
			panel(i).setRed(false, p.gameObject);
		}
		// Stops when either panel 11 or panel 26 is stolen, capped at 1500 frames; only panel 11
		// is then required stolen.
		for(int i = 0; i < 1500 && !panel(11).stolen && !panel(26).stolen; i++)
		{
			Game.frames(1);
		}
		Assert.True(panel(11).stolen);
		Assert.False(panel(1).isRed || panel(11).isRed || panel(26).isRed);
		Assert.Equal(6, virus(2).panelLocation);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void swordy2WideSlashHitsPlayerOnDiagonal()
	{
		PlayerBehavior p = battle("2a");
		Game.tap(KeyCode.UpArrow);
		Game.tap(KeyCode.RightArrow);
		Assert.Equal(3, p.currentPanelIndex);
		Game.frames(190);
		Assert.Equal(14, virus(0).panelLocation);
		Assert.Equal(40, p.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void swordy3CounteredInSwingIsStunnedAndHoldsBlade()
	{
		PlayerBehavior p = battle("2c");
		EnemyBehavior s = virus(0);
		// Waits until the swordy opens its counter window, then hits its current panel at once so
		// the hit lands inside that window.
		for(int i = 0; i < 400 && !s.counterable; i++)
		{
			Game.frames(1);
		}
		panel(s.panelLocation).ApplyDamageBlue(10, true, ControllerBehavior.Element.Null, p.gameObject);
		Game.frames(1);
		Assert.Equal(180, s.HP);
		Assert.True(s.stunned);
		Assert.Equal(2, p.getEmotion());
		Game.frames(2);
		Assert.Equal("stun", look(s));
		// HP stays at 100 for 150 frames while the virus is stunned; within 80 more the stun ends
		// and the player is down to 10.
		Game.frames(150);
		Assert.Equal(100, p.HP);
		Game.frames(80);
		Assert.False(s.stunned);
		Assert.Equal(10, p.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void swordySPLifeSwordDeletesPlayerInOneStroke()
	{
		PlayerBehavior p = battle("f");
		Game.frames(180);
		Assert.Equal(14, virus(0).panelLocation);
		Assert.Equal(100, p.HP);
		Game.frames(20);
		// Twenty more frames take HP from 100 straight to 0 and set
		// ControllerBehavior.playerDeleted.
		Assert.Equal(0, p.HP);
		Assert.True(ControllerBehavior.playerDeleted);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void spooky1WarpsOutOfPlayersRow()
	{
		battle("1c");
		EnemyBehavior s = virus(0);
		Game.frames(20);
		// GameObject.Find matches the name Unity gives an instantiated prefab, its name plus
		// "(Clone)".
		Assert.NotNull(GameObject.Find("warping(Clone)"));
		Game.frames(30);
		// panelLocation / 10 is the tens digit of the panel index; panel 15 gives 1, so the virus
		// must end under another tens digit than 15.
		Assert.NotEqual(1, s.panelLocation / 10);
		Assert.True(panel(s.panelLocation).isOccupied);
		Assert.False(panel(15).isOccupied);
		Assert.True(NaviHelperMethods.findObjectInNavi(s.gameObject, "Body").renderer.enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void spooky1VanishesThenStrikesPlayerAndReturns()
	{
		PlayerBehavior p = battle("1d");
		EnemyBehavior s = virus(2);
		Game.frames(310);
		// After 310 frames the virus must be both invisible and invulnerable, with its Body
		// renderer off.
		Assert.True(s.isInvisible && s.invul);
		Assert.False(NaviHelperMethods.findObjectInNavi(s.gameObject, "Body").renderer.enabled);
		Game.frames(120);
		Assert.Equal(13, s.panelLocation);
		Assert.True(s.counterable);
		Assert.Equal(100, p.HP);
		Game.frames(40);
		Assert.Equal(85, p.HP);
		Game.frames(40);
		Assert.Equal(25, s.panelLocation);
		Assert.False(s.counterable || s.invul);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void stonecubeStaysInertWithHPHidden()
	{
		PlayerBehavior p = battle("debug");
		Game.frames(600);
		// ConvertAll keeps list order, so the three stone cubes must sit on 4, 15 and 26 in
		// exactly that order.
		Assert.Equal(new[] { 4, 15, 26 }, ControllerBehavior.enemies.ConvertAll(e => e.GetComponent<EnemyBehavior>().panelLocation));
		Assert.Equal(200, virus(1).HP);
		Assert.Equal(100, p.HP);
		// No recorded draw may be 24 wide.
		Assert.DoesNotContain(Host.draws, d => d.rect.width == 24);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void canodumbInPlayersRowLocksOnAndFires()
	{
		PlayerBehavior p = battle("1a");
		Game.tap(KeyCode.UpArrow);
		Game.frames(100);
		Assert.Equal(80, p.HP);
		// After 100 frames the shot has hit, costing 20 HP, and attacking is already false again.
		Assert.False(virus(2).GetComponent<CanodumbBehavior>().attacking);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void reticleOfDeletedCanodumbGoesWithIt()
	{
		PlayerBehavior p = battle("1a");
		Game.tap(KeyCode.UpArrow);
		Game.frames(10);
		Assert.NotNull(GameObject.Find("reticle(Clone)"));
		// The 60 damage on panel 6 must delete a canodumb: 90 frames later only two enemies remain
		// and its reticle is destroyed too.
		panel(6).ApplyDamageBlue(60, false, ControllerBehavior.Element.Null, p.gameObject);
		Game.frames(90);
		Assert.Null(GameObject.Find("reticle(Clone)"));
		Assert.Equal(2, ControllerBehavior.enemies.Count);
		Assert.Equal(100, p.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void canodumbWithPlayerElsewhereDoesNotFire()
	{
		PlayerBehavior p = battle("1a");
		Game.frames(120);
		Assert.False(virus(1).GetComponent<CanodumbBehavior>().attacking);
		Assert.False(virus(2).GetComponent<CanodumbBehavior>().attacking);
		Assert.Null(GameObject.Find("reticle(Clone)"));
		Assert.Equal(100, p.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void canodumb2ReticleRunsOffRowPlayerLeft()
	{
		PlayerBehavior p = battle("1d");
		Game.tap(KeyCode.UpArrow);
		Game.frames(10);
		Assert.True(virus(1).GetComponent<Canodumb2Behavior>().attacking);
		// Leaving the row after lock-on must end the attack: attacking clears and the reticle is
		// gone without a shot landing.
		Game.tap(KeyCode.DownArrow);
		Game.frames(80);
		Assert.False(virus(1).GetComponent<Canodumb2Behavior>().attacking);
		Assert.Null(GameObject.Find("reticle(Clone)"));
		Assert.Equal(100, p.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void canodumb3LockedShotMissesPlayerWhoStepsAway()
	{
		PlayerBehavior p = battle("2c");
		Game.tap(KeyCode.UpArrow);
		Game.frames(12);
		// Twelve frames after the player moves up, the reticle is locked on panel 2 and the cannon
		// plays Attack.
		Assert.Equal(2, GameObject.Find("reticle(Clone)").GetComponent<ReticleBehaviour>().currentPanel);
		Assert.True(virus(1).animation.IsPlaying("Attack"));
		Game.tap(KeyCode.DownArrow);
		Game.frames(40);
		Assert.Equal(12, p.currentPanelIndex);
		Assert.Equal(100, p.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void virusTakesDamageTimesWeaknessAndFlashesWhite()
	{
		battle("2a");
		EnemyBehavior s = virus(0);
		// Panel 14 is set to type 5 before the X tap; HP must read 138 on that same frame, and the
		// white flash must be gone within 4 frames.
		panel(14).changePanelType(5);
		Game.tap(KeyCode.X);
		Assert.Equal(138, s.HP);
		Assert.Equal("white", look(s));
		Game.frames(4);
		Assert.NotEqual("white", look(s));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void deletedVirusLeavesEnemiesAndPanel()
	{
		PlayerBehavior p = battle("debug");
		GameObject cube = ControllerBehavior.enemies[1];
		panel(15).ApplyDamageBlue(200, false, ControllerBehavior.Element.Null, p.gameObject);
		Game.frames(2);
		// Right after the lethal hit the cube is still listed but its EnemyBehavior is disabled;
		// 40 frames later it is removed and its panel freed.
		Assert.Contains(cube, ControllerBehavior.enemies);
		Assert.False(cube.GetComponent<EnemyBehavior>().enabled);
		Game.frames(40);
		Assert.Equal(2, ControllerBehavior.enemies.Count);
		Assert.DoesNotContain(cube, ControllerBehavior.enemies);
		Assert.False(panel(15).isOccupied);
		Assert.Null(GameObject.Find("VirusDeath(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void arrowHitsAndStunsPlayerAndEndsOnItsPanel()
	{
		PlayerBehavior p = battle("debug");
		ArrowBehavior a = part<ArrowBehavior>("Arrow");
		// Within 7 frames panel 13 must show red stun, yellow and a red damage value of 10.
		a.spawn(14, 10, 0, 1);
		Game.frames(7);
		Assert.True(panel(13).isRedStun && panel(13).isYellow && panel(13).damageValueRed == 10);
		Game.frames(20);
		Assert.Equal(90, p.HP);
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not,
		// since it checks the reference itself.
		Assert.True(a == null);
		Game.frames(20);
		Game.tap(KeyCode.UpArrow);
		Assert.Equal(12, p.currentPanelIndex);
		Game.frames(40);
		// The second tap moves the player from 12 to 2.
		Game.tap(KeyCode.UpArrow);
		Assert.Equal(2, p.currentPanelIndex);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void elecringHitsAndStunsAlongRowUntilItLeavesBoard()
	{
		PlayerBehavior p = battle("debug");
		elecringBehavior r = part<elecringBehavior>("elecring");
		r.spawn(14, 10, 0, 1);
		Game.frames(7);
		Assert.True(panel(13).isRedStun && panel(13).isYellow && panel(13).damageValueRed == 10);
		bool passed = false;
		for(int i = 0; i < 40; i++)
		{
			Game.frames(1);
			// Ors in each frame's stun flag, since the ring stuns panel 11 only briefly as it
			// passes.
			passed |= panel(11).isRedStun;
		}
		Assert.True(passed);
		Assert.True(r == null);
		Assert.False(panel(11).isRedStun || panel(11).isYellow);
		Assert.Equal(90, p.HP);
		Game.tap(KeyCode.UpArrow);
		Assert.Equal(12, p.currentPanelIndex);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void fireRingBurnsItsPanelForFourSeconds()
	{
		PlayerBehavior p = battle("debug");
		FireRingBehavior f = part<FireRingBehavior>("FireRing");
		// Damage lands twice, 100 to 90 at once and 90 to 80 within 60 frames; after 180 more the
		// ring is destroyed and panel 12 loses its yellow mark.
		f.setup(12, 10);
		Game.frames(2);
		Assert.Equal(90, p.HP);
		Assert.True(panel(12).isYellow);
		Game.frames(60);
		Assert.Equal(80, p.HP);
		Game.frames(180);
		Assert.True(f == null);
		Assert.False(panel(12).isYellow);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void fireRingLeavesNoFireOnItsPanelOnceGone()
	{
		PlayerBehavior p = battle("debug");
		FireRingBehavior f = part<FireRingBehavior>("FireRing");
		f.setup(11, 10);
		// 242 frames is the 2 + 60 + 180 the previous test needs for the ring to be gone, so
		// stepping onto panel 11 afterwards must cost no HP.
		Game.frames(242);
		Assert.True(f == null);
		Game.tap(KeyCode.LeftArrow);
		Game.frames(2);
		Assert.Equal(11, p.currentPanelIndex);
		Assert.Equal(100, p.HP);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void fireTowerChainsTowardPlayerRowAndStopsAtEdge()
	{
		PlayerBehavior p = battle("debug");
		part<FireTowerBehavior>("FireTower").setup(24, 10, true);
		Game.frames(40);
		// Started on 24, the chain must reach 13 while 23 stays unmarked.
		Assert.True(panel(13).isYellow);
		Assert.False(panel(23).isYellow);
		Game.frames(30);
		Assert.Equal(90, p.HP);
		Game.frames(360);
		Assert.Null(GameObject.Find("FireTower(Clone)"));
		Assert.False(panel(11).isYellow);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void fireTowerNotOfEnemyChainsTowardVirusRowAndHitsIt()
	{
		battle("debug");
		part<FireTowerBehavior>("FireTower").setup(13, 10, false);
		Game.frames(40);
		// The virus must be damaged but not deleted.
		Assert.InRange(virus(0).HP, 1, 190);
		Game.frames(40);
		// The chain must leave no yellow mark and no red damage value on the panels it crossed.
		Assert.False(panel(3).isYellow || panel(4).isYellow);
		Assert.Equal(0, panel(3).damageValueRed);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void fighterSwordHitsThreePanelsAheadThenClears()
	{
		PlayerBehavior p = battle("debug");
		FighterSwordBehavior f = part<FighterSwordBehavior>("FighterSword");
		// virus(1) is passed as the sword's owner; the sword must mark panels 13 and 14 yellow and
		// hit the player for 10 within 2 frames.
		f.spawn(14, 10, 0, virus(1).gameObject);
		Game.frames(2);
		Assert.Equal(90, p.HP);
		Assert.True(panel(13).isYellow && panel(14).isYellow);
		Game.frames(30);
		Assert.True(f == null);
		Assert.False(panel(13).isYellow || panel(14).isYellow);
		Assert.Equal(0, panel(13).damageValueRed);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void protoshieldMakesOwnerInvulnerableUntilItFades()
	{
		battle("debug");
		EnemyBehavior cube = virus(1);
		protoshieldBehavior s = part<protoshieldBehavior>("protoshield");
		s.Setup(15, cube);
		Game.frames(30);
		Assert.True(cube.invul);
		Game.tap(KeyCode.X);
		// The X tap must not change the cube's 200 HP while the shield holds.
		Assert.Equal(200, cube.HP);
		// extend is called before 90 more frames; invulnerability still holds then and is gone 60
		// frames later, with the shield destroyed.
		s.extend();
		Game.frames(90);
		Assert.True(cube.invul);
		Game.frames(60);
		Assert.False(cube.invul);
		Assert.True(s == null);
		Assert.Empty(Host.errors);
	}
}
