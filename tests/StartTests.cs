/*
 * Smoke tests: each listed scene, or the title after a Z tap, must run its frames without the Host
 * harness recording errors or warnings.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Theory]
	[InlineData("TitleScene")]
	[InlineData("MenuScene")]
	[InlineData("LevelSelect")]
	[InlineData("EditScene")]
	[InlineData("BattleScene")]
	public void eachSceneRunsWithoutErrors(string scene)
	{
		Game.load(scene);
		Game.frames(600);
		// The message joins at most the first two errors, and Math.Min keeps GetRange in bounds
		// when fewer than two exist.
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors.GetRange(0, System.Math.Min(2, Host.errors.Count))));
		Assert.Empty(Host.warnings);
	}

	[Fact]
	public void titleAcceptOpensBattleCustomScreen()
	{
		Game.load("TitleScene");
		Game.frames(30);
		Game.tap(KeyCode.Z);
		Game.frames(600);
		Assert.Equal("BattleScene", Application.loadedLevelName);
		Assert.True(ControllerBehavior.isMenu);
		Assert.Equal(0, GameObject.Find("Controller").GetComponent<GUIBehavior>().chipWindowX);
		Assert.Equal(0f, Time.timeScale);
	}
}
